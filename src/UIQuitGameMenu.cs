/*
 * Asks the player to confirm leaving a game. No, close and escape go back to the previous menu.
 * Yes reloads the "Menu" scene, first logging an unfinished-level analytics event when the game is
 * not complete and the player is still alive.
 */
using UnityEngine;
using System;

public class UIQuitGameMenu : UIBaseMenu
{
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.QuitGame;
	}

	public override void Show (params Action[] callbacks)
	{
		base.Show ();
		OnBtnClick(GetChildObject<EventButton>("NoButton"), (e) => {UIGameControl.GoBack();});
		OnBtnClick(GetChildObject<EventButton>("CloseButton"), (e) => {UIGameControl.GoBack();});
		OnBtnClick(GetChildObject<EventButton>("YesButton"), (e) => 
		           {
						// The event is skipped if the round was completed or the player has no
						// health left.
						if ( !GameController.GameComplete )
						if ( PlayerGameData.Health > 0)
							FlurryHelper.SetEvents( FlurryEvents.Fight_Level_N_Finish );
						// Loading the menu scene discards the game scene's objects, this menu
						// included.
						Application.LoadLevel("Menu");
		           });
	}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		UIGameControl.GoBack();
	}
}
