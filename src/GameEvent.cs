/// <summary>
/// Payload of the game events (fire, shot, grenade, reload, pause); the event id says it all.
/// </summary>
public class GameEvent
{
}
