/*
 * Shows the "no healing" popup during a game. Showing it logs an analytics event. Its buttons are
 * only bound one second later, so taps in the first second do nothing. Buy opens a sorry popup
 * whose close state goes to EndGame, while close and back go to EndGame directly.
 */
using UnityEngine;
using System;

public class UINoHealMenu : UIBaseMenu
{
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.NoHealGame;
	}

	public override void Show (params Action[] callbacks)
	{
		base.Show ();

		FlurryAgent.Instance.logEvent(FlurryEvents.FT_No_Have_Money_HP_POPUP);

		this.Wait(1.0f, () =>
		{
			OnBtnClick(GetChildObject<EventButton>("BuyButton"), e => 
			           {
						FlurryAgent.Instance.logEvent(FlurryEvents.FT_No_Have_Money_HP_POPUP_BUY);

						// TypeOpened EndGame means dismissing the sorry popup continues to the end
						// screen instead of back to this popup.
						UIGameControl.ShowSorryMenu( "#no_buy_hp_title", "#no_buy_hp_desc", MenuType.Game, false, new UIGameState(){TypeOpened = MenuType.EndGame, TypeNoHide = MenuType.None});
			           });
			
			OnBtnClick(GetChildObject<EventButton>("CloseButton"), e => 
			           {
						UIGameControl.ShowMenu(MenuType.EndGame, MenuType.None, true);
			           });

			OnBtnClick(GetChildObject<EventButton>("BackButton"), e => 
			           {
						UIGameControl.ShowMenu(MenuType.EndGame, MenuType.None, true);
			           });
		});
	}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		// The check keeps an escape that arrives after this popup is replaced from jumping to
		// EndGame.
		if (UIGameControl.MenuIsActive(MenuType.NoHealGame))
			UIGameControl.ShowMenu(MenuType.EndGame, MenuType.None, true);
	}
}
