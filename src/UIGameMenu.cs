/*
 * Runs the in-game HUD. Awake stores a static Instance and looks up the labels, buttons, health
 * slider and effect panels. The static helpers (DrawHit, AddSplatter, ExploseGrenade, RefreshUI)
 * use that instance to draw effects and refresh the HUD, and they do nothing while it is null.
 * Show clears old effects, wires reload, grenade, pause and fire buttons to GameEvent dispatches,
 * and runs a two-step countdown. When the countdown finishes it sets Ready, enables pause and
 * unpauses the GameController. Escape and app suspension only pause once Ready is true and the
 * Game menu is active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIGameMenu : UIBaseMenu
{
  /// <summary>
  /// False from the start of each Show until the one-second countdown finishes.
  /// </summary>
  public static bool Ready { get; private set; }

	public GameObject SplatterPrefab; 
	/// <summary>
	/// DrawHit indexes this list up to element 6, so it needs at least seven prefabs.
	/// </summary>
	public List<GameObject> HitsPrefab;
	GameObject SplatterPanel;
	GameObject HitsPanel;

	UISprite grenadeExplosion;

	public GameObject grenadePrefab;

	static private UIGameMenu _instance;
	static public UIGameMenu Instance
	{
		get {return _instance;}
		private set {_instance = value;}
	}

	UISlider HealthBar;
	UILabel LabelKills;
	UILabel LabelAmmo;
	UILabel LabelGrenade;
	UILabel LabelGame;
	EventButton PauseButton;
	EventButton GrenadeButton;

	protected override void Awake ()
	{
		base.Awake ();
		// The last Awake wins; the static helpers draw into whichever HUD set this.
		Instance = this;
		Type = MenuType.Game;

		grenadeExplosion = GameObject.Find("grenadeExplosion").GetComponent<UISprite>();
		
		this.PauseButton = GetChildObject<EventButton>("PauseButton");
		this.GrenadeButton = GetChildObject<EventButton>("GrenadeButton");
		LabelGame = GetChildObject<UILabel>("LabelGame");
		LabelAmmo = GetChildObject<UILabel>("LabelAmmo");
		LabelGrenade = GetChildObject<UILabel>("LabelGrenade");
		LabelKills = GetChildObject<UILabel>("LabelKills");
		HealthBar = GetChildObject<UISlider>();

		SplatterPanel = GetChildObject("SplatterPanel");
		HitsPanel = GetChildObject("HitsPanel");
	}

	public override void Show (params Action[] callbacks)
	{
		base.Show ();

		// Splatters and hit marks from a previous round are removed before a new one starts.
		Utils.RemoveAllChildrens(SplatterPanel);
		Utils.RemoveAllChildrens(HitsPanel);


		OnBtnClick(GetChildObject<EventButton>("ReloadButton"), e => 
		           {
					// A reload with a full magazine does nothing and dispatches no event.
					if (PlayerGameData.Ammo == PlayerGameData.AmmoMax)
						return;


					PlayerGameData.ResetAmmo();
					UpdateData();
			
					Responder.Dispatch<GameEvent> (this, CEvent.GameEvent_Reload, new GameEvent ());
			  
					});

		OnBtnClick (GrenadeButton, OnGrenadeClick);
 
		OnBtnClick (PauseButton, e => 
		            {
						FlurryAgent.Instance.logEvent(FlurryEvents.FT_Click_Pause);
						PauseGameClick();
		            });

		
		var fireButton = GetChildObject<EventButton>("FireButton");
		// ClickedPermanent dispatches Fire, the plain click dispatches Shot, and MouseUpPermanent
		// dispatches FireComplete.
		fireButton.SetPermanentClick(true, 0.2f);
		fireButton.ResetPressed();
		
		Responder.Listen<ButtonEvent>(fireButton, CEvent.ButtonEvent_ClickedPermanent, e => 
		                              {
								Responder.Dispatch<GameEvent> (this, CEvent.GameEvent_Fire, new GameEvent ());
							}, true, true);
		
		OnBtnClick (fireButton, e => 
		            {
						Responder.Dispatch<GameEvent> (this, CEvent.GameEvent_Shot, new GameEvent ());
		            });

		OnBtnUp(fireButton, e => 
		            {
						
		            });

		Responder.Listen<ButtonEvent>(fireButton, CEvent.ButtonEvent_MouseUpPermanent, e => 
		                              {	
						Responder.Dispatch<GameEvent> (this, CEvent.GameEvent_FireComplete, new GameEvent ());

							}, false, false);
		
		RefreshUI();

		// Ready stays false during the countdown, so escape and app suspension do not pause in
		// this window.
		Ready = false;

		SetPauseEnabled(false);

		SetLabelGameActive(true);

		SetLabelGameTitle("Get ready!");
		// Total delay is 0.5 s of "Get ready!" plus 0.5 s of "Fire!"; after that the title hides
		// and the game is unpaused.
		this.Wait(0.5f, () => 
		          {
					SetLabelGameTitle("Fire!");
					this.Wait(0.5f, () => 
					          {
								Ready = true;
								SetPauseEnabled(true);
								SetLabelGameActive(false);	
								GameController.Instance.UnpauseGame();
							});
		          });
	}

	void OnGrenadeClick(ButtonEvent e)
	{
		UpdateData();
		PlayerGameData.Grenade--;
		UpdateData();
		PlayerGameData.Grenade++;

		Grenade.Show(grenadePrefab, 1.5f);
		
		Responder.Dispatch<GameEvent> (this, CEvent.GameEvent_Grenade, new GameEvent ());
		// Unbinding the button and rebinding it after 1 s makes taps in that second do nothing.
		Responder.Remove<ButtonEvent>(GrenadeButton);

		this.Wait(1.0f, () =>
		{
			OnBtnClick (GrenadeButton, OnGrenadeClick);
		});
	}
	
	/// <summary>
	/// Toggles the pause state. While play is running it opens PauseGame and keeps Game visible;
	/// otherwise it shows Game again. Either way a Pause event is dispatched.
	/// </summary>
	void PauseGameClick()
	{
		if (GameController.Play)
			UIGameControl.ShowMenu(MenuType.PauseGame, MenuType.Game, true);
		else
			UIGameControl.ShowMenu(MenuType.Game, MenuType.None, true);	
		Responder.Dispatch<GameEvent> (this, CEvent.GameEvent_Pause, new GameEvent ());
	}

	/// <summary>
	/// Leaving the app while the HUD is active and the countdown has finished opens the pause menu,
	/// so play is not running on return.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		// Analytics sessions end on every suspension and restart on every resume, whatever menu is
		// showing.
		if (pause) 
		{
			FlurryHelper.EndSession();
		}
		else
		{
			FlurryHelper.StartSession();
		}
		if (pause) 
			if (UIGameControl.MenuIsActive(MenuType.Game) && Ready) 
				PauseGameClick();
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.Save ();
		FlurryHelper.EndSession();
	}

	public void SetPauseEnabled(bool enabled)
	{
		PauseButton.SetEnabled(enabled);
		// A disabled pause button is drawn at 20% opacity.
		PauseButton.Background.alpha = enabled ? 1.0f : 0.2f;
	}

	public void SetPauseZ(float z)
	{
		var pos = PauseButton.transform.localPosition;
		pos.z = z;

		PauseButton.transform.localPosition = pos;
	}

	static public void DrawHit(Vector3 position, HitsType type)
	{
		if (Instance == null)
			return;
		// Random.RandomRange with ints excludes the maximum, so this yields index 0 or 1. Unlisted
		// hit types keep that bloody default.
		GameObject hit = Instance.HitsPrefab[UnityEngine.Random.RandomRange(0,2)];
		switch(type)
		{
			case HitsType.bloody:
				hit = Instance.HitsPrefab[UnityEngine.Random.RandomRange(0,2)];
				break;
			case HitsType.metal:
				// Metal picks 0, 1 or 2 plus 2, so one of indices 2 to 4.
				hit = Instance.HitsPrefab[UnityEngine.Random.RandomRange(0,3) + 2];
				break;
			case HitsType.ground:
				hit = Instance.HitsPrefab[6];
				break;
			case HitsType.wall:
				hit = Instance.HitsPrefab[5];
				break;
		}

		GameObject go = NGUITools.AddChild(Instance.HitsPanel, hit);
		// The position is scaled by CameraResizer.orthographicSize and shifted 20 units down in
		// the panel's local space.
		go.transform.localPosition = position * CameraResizer.orthographicSize - new Vector3(0,20,0); 
		go.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
	}

	static public void ExploseGrenade()
	{
		Debug.Log ("EXPLODE " + Instance);
		if (Instance == null)
			return;

		// The sprite is looked up by name again here instead of using the field cached in Awake.
		UISprite grenade = GameObject.Find("grenadeExplosion").GetComponent<UISprite>();
		// Any sound already attached to the sprite is stopped first, so repeated explosions do not
		// stack.
		SoundManager.Stop (grenade.transform, 0f);


		SoundManager.Play (Sound.SOUND_GRENADE_EXPLOSION, 10f, false, 0f, grenade.transform, 1f);
		Debug.Log ("GRENADE " + grenade);
		grenade.GetComponent<UISpriteAnimation>().Reset();

		grenade.GetComponent<UISprite>().enabled = true;

		// The explosion sprite is hidden 2 s after being shown; the timer runs on the HUD
		// instance.
		Instance.Wait(2.0f, () =>
		{
			grenade.GetComponent<UISprite>().enabled = false;
		});
	}

	static public void AddSplatter(Vector3 pos)
	{
		if (Instance == null)
			return;

		GameObject go = NGUITools.AddChild(Instance.SplatterPanel, Instance.SplatterPrefab);
		// A random offset inside a 50-unit circle spreads repeated splatters at the same point.
		var newPos = UnityEngine.Random.insideUnitCircle * 50;
		go.transform.localPosition = pos + new Vector3(newPos.x, newPos.y, 0); 
	}

	static public void RefreshUI()
	{
		if (Instance == null)
			return;
		Instance.UpdateData();
	}

	public void UpdateData()
	{
		LabelKills.text = string.Format ("{0}/{1}", PlayerGameData.Kills, PlayerGameData.NeedKills);
		LabelGrenade.text = string.Format ("x{0}", PlayerGameData.Grenade); 
		LabelAmmo.text = string.Format ("x{0}", PlayerGameData.Ammo); 
		// Health is shown as a 0..1 fraction, e.g. 30 of 120 gives 0.25.
		HealthBar.sliderValue = PlayerGameData.Health / (float)PlayerGameData.HealthMax;

		// With no grenades the button is dimmed to half opacity and disabled; any other count
		// enables it.
		if (PlayerGameData.Grenade == 0) 
		{
			GrenadeButton.SetAlpha(0.5f);
			GrenadeButton.SetEnabled(false);
		}
		else
		{
			GrenadeButton.SetAlpha(1.0f);
			GrenadeButton.SetEnabled(true);
		}
	}
	
	public void SetLabelGameActive(bool active)
	{
		LabelGame.gameObject.SetActive(active);
	}

	public void SetLabelGameTitle(string title)
	{
		LabelGame.text = title;
	}

	 protected override void OnEscape ()
	{
		 base.OnEscape();
		// Escape is ignored unless the HUD is the active menu and the countdown has finished, then
		// behaves like the pause button.
		if (!UIGameControl.MenuIsActive(MenuType.Game))
				return;
		if (!Ready)
				return;
		if (GameController.Play) 
			UIGameControl.ShowMenu(MenuType.PauseGame, MenuType.Game, true);
		else 
			UIGameControl.ShowMenu(MenuType.Game, MenuType.None, true);
		Responder.Dispatch<GameEvent> (this, CEvent.GameEvent_Pause, new GameEvent ());
	}
}
