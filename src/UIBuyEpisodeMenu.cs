/*
 * Runs the screen shown when a locked episode is tapped. Its two purchase-style buttons each log
 * their own analytics event, record which one was pressed in LastClickedBtn, and open the same
 * "sorry" popup. That popup is given a UIGameState whose TypeOpened is BuyEpisode, so closing it
 * returns here. The Back button and the escape key both lead to episode selection.
 */
using UnityEngine;
using System;

public class UIBuyEpisodeMenu : UIBaseMenu
{
	/// <summary>
	/// Static, so it keeps its value after this menu closes; set to "Buy" or "Ask" by the matching
	/// button.
	/// </summary>
	static public string LastClickedBtn = string.Empty;
	
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.BuyEpisode;
	}

	public override void Show (params Action[] callbacks)
	{
		base.Show ();

		OnBtnClick(GetChildObject<EventButton>("BuyInappButton"), (e) =>
		           {
						FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_No_Money_Full_Buy);


						LastClickedBtn = "Buy";
							// Both buttons open identical popups; only the analytics event and
							// LastClickedBtn tell them apart.
							UIMainControl.ShowSorryMenu("#no_buy_inapp_title", 
				                                         "#no_buy_inapp_desc", 
				                                         MenuType.None, true, new UIGameState(){TypeOpened = MenuType.BuyEpisode}, true);
		           });
		OnBtnClick(GetChildObject<EventButton>("AskButton"), (e) => 
		           {
						FlurryAgent.Instance.logEvent(FlurryEvents.FT_Menu_No_Money_Full_Ask);

						LastClickedBtn = "Ask";
							UIMainControl.ShowSorryMenu("#no_buy_inapp_title", 
				                                         "#no_buy_inapp_desc", 
				                                         MenuType.None, true, new UIGameState(){TypeOpened = MenuType.BuyEpisode}, true);
		           });

		OnBtnClick(GetChildObject<EventButton>("BackButton"), (e) => 
		           {
						UIMainControl.ShowMenu(MenuType.EpisodeSelection, MenuType.None,false);
		           });
	}
	 protected override void OnEscape ()
	{
		 base.OnEscape();
		UIMainControl.ShowMenu(MenuType.EpisodeSelection, MenuType.None, false);
	}
}
