/// <summary>
/// Payload of the menu events: the menu to open, the one left visible under it, whether the
/// current state becomes the Back target, and the texts and closing state of a notice.
/// </summary>
public class MenuEvent
{
    public MenuType Type;
    public MenuType TypeNoHide;
    public bool Remember;
    public string Title;
    public string Desc;
    public UIGameState StateOnClose;
}
