/*
 * Prepares the briefing screen before a round. Show starts the game theme, loads player data and
 * fills the goal, grenade count and stage labels from PlayerGameData. It then binds Buy to a sorry
 * popup that reopens this screen, and Play to starting the round. Finally it disables the weapon
 * view and shows the config menu button.
 */
using UnityEngine;
using System;

public class UIPrepareMenu : UIBaseMenu
{
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.PrepareGame;
	}

	public override void Show (params Action[] callbacks)
	{		  
		base.Show ();

		UFOSound.PlayGameTheme ();
		PlayerGameData.InitGameData();

		GetChildObject<UILabel>("LabelGoalTitle").text = LocalizeManager.Get("#goal") + " :";
		GetChildObject<UILabel>("LabelAmmoTitle").text = LocalizeManager.Get("#ammo") + " :";


		string goal = LocalizeManager.Get("#goal_desc_briefing");
		// The localized briefing text carries a "{}" placeholder, so a NeedKills of 25 puts "25"
		// in its place.
		goal = goal.Replace("{}", PlayerGameData.NeedKills.ToString());

		GetChildObject<UILabel>("LabelGoal").text = goal;
		// Shown as e.g. "X3" for three grenades.
		GetChildObject<UILabel>("LabelCount").text = "X" + PlayerGameData.Grenade;
		GetChildObject<UILabel>("LabelStage").text = PlayerGameData.Stage.ToString ();

		OnBtnClick(GetChildObject<EventButton>("BuyButton"), (e) => 
		           {
						FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Briefing_Buy);

						Debug.Log("BUY CLICK");

						UIGameControl.ShowSorryMenu( "#no_buy_grenade_title", "#no_buy_grenade_desc", MenuType.None, true, new UIGameState(){TypeOpened = MenuType.PrepareGame, TypeNoHide = MenuType.None});


		           });
		OnBtnClick(GetChildObject<EventButton>("PlayButton"), (e) => 
		           {
						FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Briefing_Start);


						FlurryHelper.SetEvents(FlurryEvents.FT_Click_Start);
						Debug.Log("Dispatch");
						// Play switches the menu to Game, hides every config menu element, then
						// has GameController initialise the round.
						Responder.Dispatch<MenuEvent>(this, CEvent.MenuEvent_ChangeState, new MenuEvent(){Type = MenuType.Game});
						UIConfigMenu.Instance.HideAll();
						GameController.Instance.InitGame();
		           });

		WeaponLookController.instance.setWeaponState (false);
		UIConfigMenu.Instance.ShowButton();
	}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		UIGameControl.ShowMenu(MenuType.QuitGame, MenuType.None, true);
	}
}
