/*
 * Shows the info screen. Its close button and the escape key return to the previous menu, and the
 * comment button logs an analytics event before opening UserData.APPURL.
 */
using UnityEngine;
using System;

public class UIInfoMenu : UIBaseMenu
{
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.Info;
	}

	public override void Show (params Action[] callbacks)
	{
		base.Show ();
		OnBtnClick(GetChildObject<EventButton>("CloseButton"), (e) =>
		{
			Debug.Log("CLOSE BTN!");			
					UIMainControl.GoBack();
		});

		OnBtnClick("CommentButton", e => 
		           {
						FlurryAgent.Instance.logEvent(FlurryEvents.FT_Game_Info_Feedback);
						Application.OpenURL(UserData.APPURL);

		           }, true);
	}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		UIMainControl.GoBack();
	}
}
