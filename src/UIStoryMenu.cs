/*
 * Scrolling story screen: Show marks the story as seen, localizes its text and wires the up and
 * down buttons, which move the bar by 0.004 per repeat event while held and tween it by 0.8 over
 * half a second on click. Update does nothing until the first Show; after that it hides each arrow
 * at its end of the range and records when the reader gets near the bottom. Close logs that flag
 * and moves on to episode selection.
 */
using System.Collections.Generic;
using Holoville.HOTween;

public class UIStoryMenu : UIBaseMenu
{
    private EventButton btnDown;
    private EventButton btnUp;
    private UIScrollBar scrollBar;
    private bool shown;
    private bool hasScrolled;

    public UIStoryMenu()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        Type = MenuType.Story;
        scrollBar = GetChildObject<UIScrollBar>();
        scrollBar.scrollValue = 1f;
    }

    public override void Show(params System.Action[] callbacks)
    {
        base.Show(new System.Action[0]);
        hasScrolled = false;
        FlurryAgent.Instance.logEvent(FlurryEvents.FT_Story_Shown);
        UserData.PlayFC = true;
        shown = true;
        btnDown = GetChildObject<EventButton>("ScrollDownBtn");
        btnDown.SetPermanentClick(true, 0.2f);
        btnUp = GetChildObject<EventButton>("ScrollUpBtn");
        btnUp.SetPermanentClick(true, 0.2f);
        scrollBar = GetChildObject<UIScrollBar>();
        // Starts at 0.2 and is set to 0 a hundredth of a second later, so the text opens at the
        // top, where only the down arrow shows.
        scrollBar.scrollValue = 0.2f;
        Wait(0.01f, delegate { scrollBar.scrollValue = 0f; });
        Responder.Listen<ButtonEvent>(btnDown, CEvent.ButtonEvent_ClickedPermanent,
            delegate(ButtonEvent e) { scrollBar.scrollValue += 0.004f; }, false, false);
        Responder.Listen<ButtonEvent>(btnUp, CEvent.ButtonEvent_ClickedPermanent,
            delegate(ButtonEvent e) { scrollBar.scrollValue -= 0.004f; }, false, false);
        OnBtnClick(btnUp, delegate
        {
            // A click jumps 0.8 of the range from the current value, e.g. from 0.9 a down click
            // targets 1.7 and from 0.5 an up click targets -0.3.
            HOTween.To(scrollBar, 0.5f, new TweenParms().Prop("scrollValue", scrollBar.scrollValue - 0.8f));
        });
        OnBtnClick(btnDown, delegate
        {
            HOTween.To(scrollBar, 0.5f, new TweenParms().Prop("scrollValue", scrollBar.scrollValue + 0.8f));
        });
        var labelDesc = GetChildObject<UILabel>("LabelDesc");
        labelDesc.text = LocalizeManager.Get("#story");
        OnBtnClick(GetChildObject<EventButton>("CloseButton"), delegate
        {
            var dictionary = new Dictionary<string, string>()
            {
                { "Scroll", hasScrolled ? "1" : "0" }
            };
            FlurryAgent.Instance.logEvent(FlurryEvents.FT_Story_Click_Close_Button, dictionary);
            UIMainControl.ShowMenu(MenuType.EpisodeSelection, MenuType.None, true);
        });
    }

    protected override void Update()
    {
        base.Update();
        if (!shown)
            return;
        // An arrow that is deactivated while held has its pressed state reset so it does not stay
        // pressed.
        if (!btnUp.gameObject.activeSelf)
            btnUp.ResetPressed();
        if (!btnDown.gameObject.activeSelf)
            btnDown.ResetPressed();
        // Up shows above 0.02 and Down below 1, so at 0 only Down is visible and at 1 only Up.
        btnUp.SetActive(scrollBar.scrollValue > 0.02f);
        btnDown.SetActive(scrollBar.scrollValue < 1f);
        // Passing 0.94 counts as reaching the end; the flag is cleared only when Show runs again.
        if (scrollBar.scrollValue > 0.94f)
            hasScrolled = true;
    }

    protected override void OnEscape()
    {
        base.OnEscape();
        UIMainControl.GoBack();
    }
}
