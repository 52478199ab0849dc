/*
 * Builds the episode selection screen. Show loads the player data, collects every UIEpisodeButton
 * child, sorts them by GameObject name and numbers them in that order from 1. Only the first tile
 * gets the real kill target and stage; the rest get zeros, so their labels stay unchanged. Each
 * tile is wired to log its episode's analytics and then dispatch a menu change. Unlocked tiles go
 * to Loading and locked ones to BuyEpisode. Back and escape return to the main menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIEpisodeMenu : UIBaseMenu
{
	List<UIEpisodeButton> buttons;

	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.EpisodeSelection;
	}

	public override void Show (params Action[] callbacks)
	{
		base.Show ();
		PlayerGameData.InitGameData();

		this.buttons = GetChildObjects<UIEpisodeButton>();

		// Ordering is by string comparison of names, so a tile named "Ep10" would sort before
		// "Ep2".
		buttons.Sort((x, y) =>
		{
			return x.name.CompareTo(y.name);
		});
		
		int level = 1;
		int stage = PlayerGameData.Stage;

		foreach(var button in buttons)
		{
			// Only the tile reached first (level 1) receives PlayerGameData values.
			if (level == 1)
			     button.Show(PlayerGameData.NeedKills, PlayerGameData.Stage);
			else
				button.Show(0,0);
			if (!button.Locked)
			{
				// Locked is read once, when Show runs, so changing it later has no effect until
				// the menu is shown again.
				OnBtnClick(button.GetComponent<EventButton>(), (e) =>
			           {     
							if (e.button.type.Equals("1"))
							{
								FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Ep_1_Click);
								FlurryHelper.SetEvents(FlurryEvents.FT_Click_Ep_1_1 );
							}

							if (e.button.type.Equals("2"))
							{
								FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Ep_2_Click);
								FlurryHelper.SetEvents( FlurryEvents.FT_Click_Ep_2_1 );
							}
							if (e.button.type.Equals("3"))
							{
								FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Ep_3_Click);
								FlurryHelper.SetEvents( FlurryEvents.FT_Click_Ep_3_1 );
							}

						

						// The Loading menu starts loading the game scene asynchronously.
						Responder.Dispatch<MenuEvent>(this, CEvent.MenuEvent_ChangeState, new MenuEvent(){Type = MenuType.Loading});
				});
			}
			else
			{
				OnBtnClick(button.GetComponent<EventButton>(), (e) =>
			           {							
							if (e.button.type.Equals("1"))
							{
								FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Ep_1_Click);
								FlurryHelper.SetEvents( FlurryEvents.FT_Click_Ep_1_1 );
							}

							if (e.button.type.Equals("2"))
							{
								FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Ep_2_Click);
								FlurryHelper.SetEvents( FlurryEvents.FT_Click_Ep_2_1 );
							}
							if (e.button.type.Equals("3"))
							{
								FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_Ep_3_Click);
								FlurryHelper.SetEvents( FlurryEvents.FT_Click_Ep_3_1 );
							}
							

							// Same analytics as the unlocked branch; only the target menu differs.
							Responder.Dispatch<MenuEvent>(this, CEvent.MenuEvent_ChangeState, new MenuEvent(){Type = MenuType.BuyEpisode});
				});
			}
			// Incremented for every button, locked or not, so the level number equals the button's
			// 1-based position after sorting.
			level++;
		}

		OnBtnClick(GetChildObject<EventButton>("BackButton"), (e) =>
		           {
						UIMainControl.ShowMenu(MenuType.MainMenu,MenuType.None,true);
		           });
	}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		UIMainControl.ShowMenu(MenuType.MainMenu,MenuType.None,true);
	}
}
