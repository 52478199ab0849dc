/*
 * Dialog with a text input that is opened with a title and a description. Non-empty strings are
 * localized and replace the label text; empty strings keep the existing text. Submitting logs
 * Email_Entered with UIBuyEpisodeMenu.LastClickedBtn as its place and disables the input. Close
 * and Escape go back through UIMainControl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISorryEmailMenu : UIBaseMenu
{
	private UIInput InputText;

	protected override void Awake()
	{
		base.Awake();
		base.Type = MenuType.SorryEmail;
	}

	public void Show(string title, string description, params Action[] callbacks)
	{
		base.Show();
		InputText = this.GetChildObject<UIInput>();
		// Re-enabled on every Show because a submit disables it.
		InputText.enabled = true;
		InputText.onSubmit = delegate(string inputString)
		{
			FlurryAgent.Instance.logEvent(FlurryEvents.Email_Entered, new Dictionary<string, string> { 
			{
				"Place",
				UIBuyEpisodeMenu.LastClickedBtn
			} });
			InputText.enabled = false;
			Debug.Log("OnSUBMIT");
		};
		UILabel labelTitle = this.GetChildObject<UILabel>("LabelTitle");
		// A null title or description throws NullReferenceException from Equals.
		labelTitle.text = ((!title.Equals(string.Empty)) ? LocalizeManager.Get(title) : labelTitle.text);
		UILabel labelDesc = this.GetChildObject<UILabel>("LabelDesc");
		labelDesc.text = ((!description.Equals(string.Empty)) ? LocalizeManager.Get(description) : labelDesc.text);
		OnBtnClick(this.GetChildObject<EventButton>("CloseButton"), delegate(ButtonEvent e)
		{
			UIMainControl.GoBack();
		});
	}

	protected override void OnEscape()
	{
		base.OnEscape();
		UIMainControl.GoBack();
	}
}
