/// <summary>
/// Event identifiers for Responder.Listen; the weapon controller subscribes to Fire, Shot, Grenade
/// and Reload.
/// </summary>
public enum CEvent
{
    ButtonEvent_Clicked,
    ButtonEvent_ClickedPermanent,
    ButtonEvent_MouseDown,
    ButtonEvent_MouseUp,
    ButtonEvent_MouseUpPermanent,
    ButtonEvent_MouseDrag,
    MenuEvent_ChangeState,
    MenuEvent_Back,

    GameEvent_Grenade,
    GameEvent_Reload,
    GameEvent_Pause,
    GameEvent_Fire,
    GameEvent_FireComplete,

    GameEvent_Shot,
}
