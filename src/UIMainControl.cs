/*
 * Routes every menu change through the Responder event system: the static ShowMenu, ShowSorryMenu
 * and GoBack only dispatch MenuEvents, and the two listeners registered in Awake pass them to
 * ChangeState. ChangeState hides the registered menus except one optional TypeNoHide menu, shows
 * the requested menu and switches the two logo sprites. It keeps the current state plus one
 * previous state, so Back can return only a single step. Awake must run before anything
 * dispatches, because it fills the menu table and registers the listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMainControl : BaseMonoBehaviour
{
    public static UIMainControl Instance { get; set; }

    private UIGameState currentState;
    private UIGameState prevState;

    private UISprite logoSmall;
    private UISprite logoBig;

    private string all_labels = string.Empty;

    private Dictionary<MenuType, UIBaseMenu> menu = new Dictionary<MenuType, UIBaseMenu>();

    /// <summary>
    /// Only dispatches with a null sender; remember defaults to true, so the screen being left
    /// becomes the Back target.
    /// </summary>
    public static void ShowMenu(MenuType type, MenuType dontHide = MenuType.None, bool remember = true)
    {
        Responder.Dispatch(null, CEvent.MenuEvent_ChangeState,
            new MenuEvent { Type = type, TypeNoHide = dontHide, Remember = remember });
    }

    public static void ShowSorryMenu(string title, string desc, MenuType dontHide = MenuType.None,
        bool remember = true, UIGameState stateOnClose = null, bool email = false)
    {
        Responder.Dispatch(null, CEvent.MenuEvent_ChangeState,
            new MenuEvent
            {
                Type = email ? MenuType.SorryEmail : MenuType.Sorry, Title = title, Desc = desc,
                TypeNoHide = dontHide,
                Remember = remember,
                StateOnClose = stateOnClose
            });
    }

    public static void GoBack()
    {
        // The Type set here is not read by the Back listener, which rebuilds the event from
        // prevState.
        Responder.Dispatch(null, CEvent.MenuEvent_Back, new MenuEvent { Type = MenuType.None });
    }

    protected override void Awake()
    {
        base.Awake();
        SoundManager.InitInstance();
        SoundManager.Volume = 1f;
        SoundManager.StopAll();
        UFOSound.PlayMainTheme();
        LocalizeManager.Instance.enabled = true;
        // prevState starts as None/None and is overwritten only by ChangeState calls that have
        // Remember set.
        prevState = new UIGameState
        {
            TypeNoHide = MenuType.None,
            TypeOpened = MenuType.None
        };
        // Each key maps to a child component found under this object; a new MenuType needs an
        // entry here, or ChangeState's menu[e.Type] lookup throws KeyNotFoundException.
        menu = new Dictionary<MenuType, UIBaseMenu>();
        menu.Add(MenuType.BuyEpisode, GetChildObject<UIBuyEpisodeMenu>());
        menu.Add(MenuType.EpisodeSelection, GetChildObject<UIEpisodeMenu>());
        menu.Add(MenuType.MainMenu, GetChildObject<UIMainMenu>());
        menu.Add(MenuType.Sorry, GetChildObject<UISorryMenu>());
        menu.Add(MenuType.SorryEmail, GetChildObject<UISorryEmailMenu>());
        menu.Add(MenuType.Loading, GetChildObject<UILoadingMenu>());
        menu.Add(MenuType.Settings, GetChildObject<UISettingsMenu>());
        menu.Add(MenuType.Quit, GetChildObject<UIQuitMenu>());
        menu.Add(MenuType.Story, GetChildObject<UIStoryMenu>());
        menu.Add(MenuType.Info, GetChildObject<UIInfoMenu>());
        // Existing MenuEvent listeners are dropped before these two are added, so a change event
        // is handled only by the handlers below.
        Responder.Remove<MenuEvent>();
        Responder.Listen<MenuEvent>(CEvent.MenuEvent_ChangeState, delegate(MenuEvent e) { ChangeState(e); },
            false, false);
        Responder.Listen<MenuEvent>(CEvent.MenuEvent_Back, delegate(MenuEvent e)
            {
                // Back replays the saved pair; Remember is not set in this initializer, so
                // prevState is updated here only if MenuEvent's default for Remember is true.
                ChangeState(new MenuEvent { Type = prevState.TypeOpened, TypeNoHide = prevState.TypeNoHide });
            },
            false, false);
        ShowMenu(MenuType.MainMenu);
        // Runs once after the first ShowMenu and recurses over every descendant, inactive ones
        // included, replacing each label's text with its localized value.
        ChangeLabelsName(transform);
    }

    private void ChangeLabelsName(Transform t)
    {
        var label = t.GetComponent<UILabel>();
        if (label != null)
        {
            // Collects the original texts, one per line, before they are replaced by localized
            // ones.
            all_labels += label.text + "\n";
            label.text = LocalizeManager.Get(label.text);
        }

        foreach (Transform child in t)
            ChangeLabelsName(child);
    }

    public void ChangeState(MenuEvent e)
    {
        // Fields are copied rather than the reference, because currentState is changed in place
        // below; sharing one object would make prevState follow every change.
        if (e.Remember && currentState != null)
        {
            prevState.TypeOpened = currentState.TypeOpened;
            prevState.TypeNoHide = currentState.TypeNoHide;
        }

        if (currentState == null)
            currentState = new UIGameState();
        currentState.TypeOpened = e.Type;
        currentState.TypeNoHide = e.TypeNoHide;
        foreach (var m in menu.Values)
        {
            // A menu whose Type equals TypeNoHide stays visible, e.g. Info opened from the main
            // menu passes MainMenu, so the main menu remains under it.
            if (m.Type != currentState.TypeNoHide)
                m.Hide();
        }

        // Sorry and SorryEmail are cast so their title and description overloads can be called;
        // every other type uses the parameterless Show.
        if (e.Type == MenuType.Sorry)
        {
            ((UISorryMenu) menu[e.Type]).Show(e.Title, e.Desc);
        }
        else if (e.Type == MenuType.SorryEmail)
        {
            ((UISorryEmailMenu) menu[e.Type]).Show(e.Title, e.Desc);
        }
        else
        {
            menu[e.Type].Show();
        }

        // Logos are looked up by child name on the first change and then cached in the fields.
        if (logoBig == null)
            logoBig = GetChildObject<UISprite>("BigLogo");
        if (logoSmall == null)
            logoSmall = GetChildObject<UISprite>("SmallLogo");
        // Only Loading shows the big logo, and the small one is hidden on Loading,
        // EpisodeSelection, Settings and Story, so the two are never shown together.
        logoBig.gameObject.SetActive(e.Type == MenuType.Loading);
        logoSmall.gameObject.SetActive(
            e.Type != MenuType.Loading && e.Type != MenuType.EpisodeSelection && e.Type != MenuType.Settings &&
            e.Type != MenuType.Story);
    }

    private void Update()
    {
        base.Update();
    }
}
