/// <summary>
/// Lists four hit kinds: bloody, metal, ground and wall.
/// </summary>
public enum HitsType
{
	bloody,
	metal,
	ground,
	wall
}
