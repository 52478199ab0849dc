/*
 * Shows the in-game pause menu. Resume, close and a tap on the fade backdrop all call Close, which
 * unbinds the fade button and shows the Game HUD again. The main-menu button and the escape key
 * both open the quit confirmation with Game kept visible underneath. Settings records where it was
 * opened from before switching menus.
 */
using UnityEngine;
using System;

public class UIPauseGameMenu : UIBaseMenu
{
	public EventButton FadeBtn;
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.PauseGame;
	}

	public override void Show (params Action[] callbacks)
	{
		base.Show ();

		// The string overload of OnBtnClick looks up the child button by name.
		OnBtnClick("ResumeButton", (e) => {Close();}, true);
		OnBtnClick("MainMenuButton", (e) => {UIGameControl.ShowMenu(MenuType.QuitGame, MenuType.Game, true);}, true);
		OnBtnClick("SettingsButton", (e) => 
		           {
						FlurryAgent.Instance.logEvent(FlurryEvents.AE_Click_Settings_GAME, new System.Collections.Generic.Dictionary<string, string>(){{"Place", "Pause"}});
						// UISettingsMenu reads this static value to know that it was opened from
						// the pause menu.
						UISettingsMenu.LastOpenedPlace = "Pause";
						UIGameControl.ShowMenu(MenuType.Settings, MenuType.Game, true);
		           }, true);
		OnBtnClick("CloseButton", (e) => {Close();}, true);

		OnBtnClick(FadeBtn, (e) => 
		           {
						Close();
		           });
	}

	void Close()
	{
		// FadeBtn is a serialized reference rebound on every Show, so its listeners are removed
		// here first.
		Responder.Remove<ButtonEvent> (FadeBtn);
		UIGameControl.ShowMenu(MenuType.Game, MenuType.None, true);
	}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		Debug.Log("ESCAPE!");
		UIGameControl.ShowMenu(MenuType.QuitGame, MenuType.Game, true);
	}
}
