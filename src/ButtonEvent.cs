/// <summary>
/// Payload of the button events; button is the EventButton that sent it.
/// </summary>
public class ButtonEvent
{
    public EventButton button;
}
