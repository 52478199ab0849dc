/*
 * Shows a generic "sorry" popup with localized title and description keys. The UIGameState passed
 * to Show decides where closing leads: a null state goes back to the previous menu, otherwise
 * TypeOpened is shown and TypeNoHide stays visible. Close, a tap on the fade backdrop and escape
 * all go through Close. Close does nothing unless this popup is still the active menu.
 */
using UnityEngine;
using System;

public class UISorryGameMenu : UIBaseMenu
{
	/// <summary>
	/// Kept so OnEscape can close with the same state that Show received.
	/// </summary>
	UIGameState stateOnClose;
	protected override void Awake ()
	{
		base.Awake ();
		Type = MenuType.SorryGame;
	}

	public void Show(string title = "", string description = "", UIGameState stateOnClose = null, params Action[] callbacks)
	{
		base.Show ();
		this.stateOnClose = stateOnClose;

		var labelTitle = GetChildObject<UILabel>("LabelTitle");
		// An empty key leaves the label's existing text, so the prefab's default text shows.
		labelTitle.text = title.Equals(string.Empty) ? labelTitle.text : LocalizeManager.Get(title);
		var labelDesc = GetChildObject<UILabel>("LabelDesc");
		labelDesc.text = description.Equals(string.Empty) ? labelDesc.text : LocalizeManager.Get( description); 

		OnBtnClick(GetChildObject<EventButton>("CloseButton"), (e) => 
		           {
						Close(stateOnClose);
		           });
		OnBtnClick(GetChildObject<EventButton>("Fade"), (e) =>
		           {
						Close(stateOnClose);
		           });

	}

	void Close(UIGameState stateOnClose)
	{
		// Guards against a second close trigger, e.g. fade and close both firing, once another
		// menu is already active.
		if (!UIGameControl.MenuIsActive(MenuType.SorryGame))
			return;
		if (stateOnClose == null)
			UIGameControl.GoBack();
		else
		{
			// The final false is passed to UIGameControl.ShowMenu, while GoBack is used only when
			// no state was given.
			UIGameControl.ShowMenu(stateOnClose.TypeOpened, stateOnClose.TypeNoHide, false);
		}
	}

	 protected override void OnEscape ()
	 {
		 base.OnEscape();
		 if (UIGameControl.MenuIsActive(MenuType.SorryGame))
			Close(stateOnClose);
	 }
}
