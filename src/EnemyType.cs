/// <summary>
/// Enemy families, NONE being 0; Shoot checks MUTANT to choose a bloody hit mark.
/// </summary>
public enum EnemyType
{
    NONE = 0,
    BUG = 1,
    MUTANT = 2,
    HUMANOID = 3
}
