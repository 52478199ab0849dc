using UnityEngine;

/// <summary>
/// Button that turns NGUI's press, click and drag into ButtonEvents sent as itself through the
/// Responder. With permanent click on, holding it repeats ClickedPermanent every interval and the
/// release then sends MouseUpPermanent instead of a click.
/// </summary>
public class EventButton : BaseMonoBehaviour
{
    /// <summary>
    /// Free tag for listeners; the episode buttons keep their level here.
    /// </summary>
    public string type;

    private UILabel label;
    private UISprite background;
    private bool buttonEnabled = true;
    private bool permanentClick;
    private float permanentInterval;
    private bool pressed;
    private float holdTime;
    /// <summary>
    /// Set once the current press has repeated, so its release is not also a click.
    /// </summary>
    private bool permanentSent;

    /// <summary>
    /// First UILabel on the button or below it.
    /// </summary>
    public UILabel Label
    {
        get
        {
            if (label == null)
                label = GetChildObject<UILabel>();
            return label;
        }
    }

    /// <summary>
    /// First UISprite on the button or below it.
    /// </summary>
    public UISprite Background
    {
        get
        {
            if (background == null)
                background = GetChildObject<UISprite>();
            return background;
        }
    }

    public void ChangeLabel(string text)
    {
        Label.text = text;
    }

    public void SetAlpha(float alpha)
    {
        SetAlpha(transform, 0f, alpha);
    }

    /// <summary>
    /// A disabled button sends nothing.
    /// </summary>
    public void SetEnabled(bool value)
    {
        buttonEnabled = value;
    }

    public void SetPermanentClick(bool permanent, float interval)
    {
        permanentClick = permanent;
        permanentInterval = interval;
    }

    /// <summary>
    /// Forgets a press whose release will never come (the button was hidden while held).
    /// </summary>
    public void ResetPressed()
    {
        pressed = false;
        permanentSent = false;
        holdTime = 0f;
    }

    protected override void Update()
    {
        base.Update();
        if (!pressed || !permanentClick)
            return;
        holdTime += Time.deltaTime;
        if (holdTime < permanentInterval)
            return;
        holdTime -= permanentInterval;
        permanentSent = true;
        Send(CEvent.ButtonEvent_ClickedPermanent);
    }

    void OnPress(bool isDown)
    {
        pressed = isDown && buttonEnabled;
        if (isDown)
        {
            holdTime = 0f;
            permanentSent = false;
            Send(CEvent.ButtonEvent_MouseDown);
            return;
        }
        Send(CEvent.ButtonEvent_MouseUp);
        if (permanentClick)
            Send(CEvent.ButtonEvent_MouseUpPermanent);
    }

    void OnClick()
    {
        if (!buttonEnabled || permanentSent)
            return;
        SoundManager.Play(Sound.SOUND_BUTTON);
        Send(CEvent.ButtonEvent_Clicked);
    }

    void OnDrag(Vector2 delta)
    {
        Send(CEvent.ButtonEvent_MouseDrag);
    }

    private void Send(CEvent e)
    {
        if (buttonEnabled)
            Responder.Dispatch(this, e, new ButtonEvent { button = this });
    }
}
