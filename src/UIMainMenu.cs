/*
 * Main menu panel: each Show logs a shown event and binds five buttons, each logging analytics
 * before asking UIMainControl to switch menus; Escape opens the quit menu.
 */
using System;
using UnityEngine;

public class UIMainMenu : UIBaseMenu
{
    public UIMainMenu()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        Type = MenuType.MainMenu;
    }

    public override void Show(params Action[] callbacks)
    {
        // Callbacks passed in are discarded; the base always receives an empty array.
        base.Show(new Action[0]);
        FlurryAgent.Instance.logEvent(FlurryEvents.FT_Shown_Main_Menu);
        FlurryHelper.SetEvents(FlurryEvents.FT_Shown_Main_Menu);
        OnBtnClick(GetChildObject<EventButton>("PlayButton"), delegate
        {
            FlurryAgent.Instance.logEvent(FlurryEvents.FT_Click_Play);
            FlurryHelper.SetEvents(FlurryEvents.FT_Click_Play);
            // PlayFC stays false until the story menu is first shown, so the first Play leads to
            // the story and later ones go straight to episode selection.
            if (!UserData.PlayFC)
                UIMainControl.ShowMenu(MenuType.Story, MenuType.None, true);
            else
                UIMainControl.ShowMenu(MenuType.EpisodeSelection, MenuType.None, true);
        });
        OnBtnClick(GetChildObject<EventButton>("SettingsButton"), delegate
        {
            // Set before the switch so the value is already in place when the settings menu is
            // shown.
            UISettingsMenu.LastOpenedPlace = "Main";
            FlurryAgent.Instance.logEvent(FlurryEvents.FT_Click_Settings,
                new System.Collections.Generic.Dictionary<string, string> {{"Place", "Main"}});
            UIMainControl.ShowMenu(MenuType.Settings, MenuType.None, true);
        });
        OnBtnClick(GetChildObject<EventButton>("LoginButton"), delegate
        {
            FlurryAgent.Instance.logEvent(FlurryEvents.FT_Click_Login);
            // Login is not offered; these localization keys are shown in the sorry dialog instead.
            UIMainControl.ShowSorryMenu("#no_login_title", "#no_login_desc");
        });
        OnBtnClick("InfoButton", delegate(ButtonEvent e)
        {
            FlurryAgent.Instance.logEvent(FlurryEvents.FT_Info_Click_Button);
            // Passing MainMenu as TypeNoHide keeps this menu visible behind the info panel.
            UIMainControl.ShowMenu(MenuType.Info, MenuType.MainMenu, true);
        }, true);
        OnBtnClick(GetChildObject<EventButton>("QuitButton"),
            delegate { UIMainControl.ShowMenu(MenuType.Quit, MenuType.None, true); });
    }

    protected override void OnEscape()
    {
        base.OnEscape();
        UIMainControl.ShowMenu(MenuType.Quit, MenuType.None, true);
    }
}
