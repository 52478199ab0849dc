/*
 * Shows the rate-the-game popup and logs its display. "Later" stores a short postpone count and
 * closes. "Yes" marks the game as rated, closes and opens UserData.APPURL. Escape just goes back.
 */
using UnityEngine;
using System;

public class UIRateMenu : UIBaseMenu
{
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.Rate;
	}

	public override void Show (params Action[] callbacks)
		{
			base.Show ();

			FlurryAgent.Instance.logEvent(FlurryEvents.FT_Like_Game_Popup);

			OnBtnClick(GetChildObject<EventButton>("NoButton"), (e) => 
			           {
							FlurryAgent.Instance.logEvent(FlurryEvents.FT_Like_Info_Popup_Later);

							// Random.value lies in 0..1 inclusive, so this is 1 or 2 (e.g. 0.4 →
							// 1.8 → 1, 0.7 → 2.4 → 2). It is 3 only when value is exactly 1.0.
							UserData.RateLaterCount = (int)(UnityEngine.Random.value*2+1);
							UIGameControl.GoBack();
			           });
			OnBtnClick(GetChildObject<EventButton>("YesButton"), (e) => 
			           {
							FlurryAgent.Instance.logEvent(FlurryEvents.FT_Like_Info_Popup_Not);


							UserData.RateClicked = true;
							UIGameControl.GoBack();
							// The popup is closed before the URL is opened.
							Application.OpenURL(UserData.APPURL);
						});
		}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		UIGameControl.GoBack();
	}
}
