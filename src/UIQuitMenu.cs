/*
 * Quit confirmation dialog for the main UI. No, Close and Escape return to MainMenu. Yes logs an
 * analytics event and then calls Application.Quit. The button handlers are attached each time Show
 * runs.
 */
using System;
using UnityEngine;

public class UIQuitMenu : UIBaseMenu
{
	protected override void Awake()
	{
		base.Awake();
		base.Type = MenuType.Quit;
	}

	public override void Show(params Action[] callbacks)
	{
		base.Show();
		OnBtnClick(this.GetChildObject<EventButton>("NoButton"), delegate(ButtonEvent e)
		{
			UIMainControl.ShowMenu(MenuType.MainMenu, MenuType.None, true);
		});
		OnBtnClick(this.GetChildObject<EventButton>("CloseButton"), delegate(ButtonEvent e)
		{
			UIMainControl.ShowMenu(MenuType.MainMenu, MenuType.None, true);
		});
		OnBtnClick(this.GetChildObject<EventButton>("YesButton"), delegate(ButtonEvent e)
		{
			FlurryHelper.SetEvents(FlurryEvents.Shooting_Accuracy_All_Time);
			Application.Quit();
		});
	}

	protected override void OnEscape()
	{
		base.OnEscape();
		UIMainControl.ShowMenu(MenuType.MainMenu, MenuType.None, true);
	}
}
