/*
 * Settings dialog that toggles sound, music and effects and holds a sensitivity slider. Show takes
 * a snapshot of the current values. Toggles apply immediately. Sensitivity is stored only on
 * Close, which then compares the new values with the snapshot and logs a Settings_Change analytics
 * event that lists what changed and LastOpenedPlace.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISettingsMenu : UIBaseMenu
{
	/// <summary>
	/// Offset between the stored Sensitive and sliderValue. A sliderValue of 0–2 corresponds to a
	/// Sensitive of 0.5–2.5.
	/// </summary>
	public const float SLIDERDIFF = 0.5f;

	public bool Sound;

	public bool Music;

	public bool Effects;

	private EventButton SoundBtn;

	private EventButton MusicBtn;

	private EventButton EffectsBtn;

	public EventButton FadeBtn;

	private UISlider Slider;

	/// <summary>
	/// Twice the slider's 0–1 position, so 1 is the middle.
	/// </summary>
	private float sliderValue = 1f;

	private bool prevMusic;

	private bool prevSound;

	private bool prevEffects;

	private float prevSensitive;

	public static string LastOpenedPlace = string.Empty;

	protected override void Awake()
	{
		base.Awake();
		base.Type = MenuType.Settings;
		Slider = this.GetChildObject<UISlider>();
		SoundBtn = this.GetChildObject<EventButton>("SoundButton");
		MusicBtn = this.GetChildObject<EventButton>("MusicButton");
		EffectsBtn = this.GetChildObject<EventButton>("EffectsButton");
	}

	public override void Show(params Action[] callbacks)
	{
		base.Show();
		Music = !SoundManager.MuteMusic;
		Sound = !SoundManager.MuteSound;
		Effects = UserData.Effects;
		// For example, a Sensitive of 1.5 gives a sliderValue of 1.0, which shows the slider at
		// 0.5.
		sliderValue = UserData.Sensitive - SLIDERDIFF;
		prevMusic = Music;
		prevSound = Sound;
		prevSensitive = UserData.Sensitive;
		prevEffects = UserData.Effects;
		// A stored Sensitive of exactly 0.5 would give 0. It is reset to the middle instead: a
		// sliderValue of 1 and a Sensitive of 1.5.
		if (sliderValue == 0f)
		{
			sliderValue = 1f;
			UserData.Sensitive = 1.5f;
		}
		UpdateSlider();
		UpdateButtons();
		OnBtnClick(this.GetChildObject<EventButton>("CloseButton"), delegate(ButtonEvent e)
		{
			Close();
		});
		if (FadeBtn != null)
		{
			OnBtnClick(FadeBtn, delegate(ButtonEvent e)
			{
				Close();
			});
		}
		OnBtnClick(SoundBtn, delegate(ButtonEvent e)
		{
			Sound = !Sound;
			SoundManager.SetMuteSound(!Sound, true);
			UpdateButtons();
		});
		OnBtnClick(MusicBtn, delegate(ButtonEvent e)
		{
			Music = !Music;
			SoundManager.SetMuteMusic(!Music);
			UpdateButtons();
		});
		OnBtnClick(EffectsBtn, delegate(ButtonEvent e)
		{
			Effects = !Effects;
			UserData.Effects = Effects;
			UpdateButtons();
		});
	}

	private void Close()
	{
		if (FadeBtn != null)
		{
			Responder.Remove<ButtonEvent>(FadeBtn);
		}
		// The sensitivity is written before going back and before it is compared with the
		// snapshot.
		UserData.Sensitive = sliderValue + SLIDERDIFF;
		UIMainControl.GoBack();
		string direction = string.Empty;
		float difference = UserData.Sensitive - prevSensitive;
		// Changes of 0.01 or less count as no change. Otherwise the direction is ">" when the
		// value was raised and "<" when it was lowered.
		if (Mathf.Abs(difference) > 0.01f)
		{
			direction = ((!(difference > 0f)) ? "<" : ">");
		}
		// Only the changed items are added to the event parameters, but Place is always sent.
		if (!direction.Equals(string.Empty) || prevMusic != UserData.Music || prevSound != UserData.Sound || prevEffects != UserData.Effects)
		{
			Dictionary<string, string> param = new Dictionary<string, string>();
			if (prevMusic != UserData.Music)
			{
				param.Add("Music", (!UserData.Music) ? "OFF" : "ON");
			}
			if (prevSound != UserData.Sound)
			{
				param.Add("Sound", (!UserData.Sound) ? "OFF" : "ON");
			}
			if (prevEffects != UserData.Effects)
			{
				param.Add("Effects", (!UserData.Effects) ? "LOW" : "HI");
			}
			if (!direction.Equals(string.Empty))
			{
				param.Add("Sensitivity", direction);
			}
			param.Add("Place", LastOpenedPlace);
			FlurryAgent.Instance.logEvent(FlurryEvents.Settings_Change, param);
		}
	}

	protected override void OnEscape()
	{
		base.OnEscape();
		Close();
	}

	/// <summary>
	/// For example, a position of 0.75 gives a sliderValue of 1.5, which Close stores as a
	/// Sensitive of 2.0.
	/// </summary>
	private void OnSliderChange(float value)
	{
		sliderValue = value * 2f;
		UpdateSlider();
	}

	private void UpdateSlider()
	{
		// Only the displayed position is clamped: below 0.06 it shows 0.03 and above 0.94 it shows
		// 0.97. sliderValue itself is unchanged.
		Slider.sliderValue = sliderValue / 2f;
		if (Slider.sliderValue < 0.06f)
		{
			Slider.sliderValue = 0.03f;
		}
		if (Slider.sliderValue > 0.94f)
		{
			Slider.sliderValue = 0.97f;
		}
	}

	private void UpdateButtons()
	{
		SoundBtn.ChangeLabel(string.Format("SOUND [{0}]", (!Sound) ? "OFF" : "ON"));
		MusicBtn.ChangeLabel(string.Format("MUSIC [{0}]", (!Music) ? "OFF" : "ON"));
		EffectsBtn.ChangeLabel(string.Format("EFFECTS [{0}]", (!Effects) ? "LOW" : "HI"));
	}
}
