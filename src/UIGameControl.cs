/*
 * Holds the in-game menus, keyed by MenuType, and switches which one is on screen. The static
 * ShowMenu, ShowSorryMenu and GoBack only dispatch MenuEvents. Init runs once from Update after
 * ConfigController.Ready and registers the listeners that route those events into ChangeState, so
 * events sent before then are not handled by this class. ChangeState keeps a one-level back state,
 * hides every menu except the kept one, shows the requested menu and toggles the fade sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGameControl : BaseMonoBehaviour
{
	/// <summary>
	/// Init replaces this dictionary. ChangeState reads it with the indexer, so a type that Init
	/// did not add throws KeyNotFoundException.
	/// </summary>
	private Dictionary<MenuType, UIBaseMenu> menu = new Dictionary<MenuType, UIBaseMenu>();

	/// <summary>
	/// GoBack returns to this state. It is one level deep and is overwritten by each remembered
	/// change.
	/// </summary>
	private UIGameState prevMenu;

	private UIGameState currentMenu;

	private UISprite fade;

	private bool inited;

	/// <summary>
	/// Set in Awake and read by MenuIsActive, which returns false until both this and currentMenu
	/// exist.
	/// </summary>
	private static UIGameControl instance;

	private float timerPauseDelay;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	/// <summary>
	/// With remember false, prevMenu is left as it was, so a later GoBack skips the menu being
	/// replaced.
	/// </summary>
	public static void ShowMenu(MenuType type, MenuType dontHide = MenuType.None, bool remember = true)
	{
		Responder.Dispatch(null, CEvent.MenuEvent_ChangeState, new MenuEvent
		{
			Type = type,
			TypeNoHide = dontHide,
			Remember = remember
		});
	}

	public static void ShowSorryMenu(string title, string desc, MenuType dontHide = MenuType.None, bool remember = true, UIGameState stateOnClose = null)
	{
		Responder.Dispatch(null, CEvent.MenuEvent_ChangeState, new MenuEvent
		{
			Type = MenuType.SorryGame,
			Title = title,
			Desc = desc,
			TypeNoHide = dontHide,
			Remember = remember,
			StateOnClose = stateOnClose
		});
	}

	public static void GoBack()
	{
		// The back listener ignores Type and reopens the state saved in prevMenu.
		Responder.Dispatch(null, CEvent.MenuEvent_Back, new MenuEvent
		{
			Type = MenuType.None
		});
	}

	private void Init()
	{
		SoundManager.InitInstance();
		SoundManager.StopAll();
		UFOSound.PlayGameTheme();
		LocalizeManager.Instance.enabled = true;
		prevMenu = new UIGameState
		{
			TypeNoHide = MenuType.None,
			TypeOpened = MenuType.None
		};
		menu = new Dictionary<MenuType, UIBaseMenu>();
		menu.Add(MenuType.PauseGame, this.GetChildObject<UIPauseGameMenu>());
		menu.Add(MenuType.Game, this.GetChildObject<UIGameMenu>());
		menu.Add(MenuType.QuitGame, this.GetChildObject<UIQuitGameMenu>());
		menu.Add(MenuType.SorryGame, this.GetChildObject<UISorryGameMenu>());
		menu.Add(MenuType.NoHealGame, this.GetChildObject<UINoHealMenu>());
		menu.Add(MenuType.PrepareGame, this.GetChildObject<UIPrepareMenu>());
		menu.Add(MenuType.EndGame, this.GetChildObject<UIEndGameMenu>());
		menu.Add(MenuType.Rate, this.GetChildObject<UIRateMenu>());
		menu.Add(MenuType.Settings, this.GetChildObject<UISettingsMenu>());
		fade = this.GetChildObject<UISprite>("FadeMain");
		// All menus are activated first so that ChangeState can hide or show them. The PrepareGame
		// change at the end then hides every menu but that one.
		foreach (UIBaseMenu m in menu.Values)
		{
			m.SetActive(true);
		}
		Responder.Listen(CEvent.MenuEvent_ChangeState, delegate(MenuEvent e)
		{
			ChangeState(e);
		});
		Responder.Listen(CEvent.MenuEvent_Back, delegate(MenuEvent e)
		{
			// Remember is left at its default of false, so going back does not overwrite prevMenu.
			// For example, Game then PauseGame sets prev to Game; Back shows Game and prev stays
			// Game.
			ChangeState(new MenuEvent
			{
				Type = prevMenu.TypeOpened,
				TypeNoHide = prevMenu.TypeNoHide
			});
		});
		// Each label's current text is used as its localization key, once, before the first menu
		// is shown.
		ChangeLabelsName(base.transform);
		ChangeState(new MenuEvent
		{
			Type = MenuType.PrepareGame,
			TypeNoHide = MenuType.None,
			Remember = true
		});
	}

	private void ChangeLabelsName(Transform t)
	{
		UILabel label = t.GetComponent<UILabel>();
		if (label != null)
		{
			label.text = LocalizeManager.Get(label.text);
		}
		foreach (Transform child in t)
		{
			ChangeLabelsName(child);
		}
	}

	public void ChangeState(MenuEvent e)
	{
		// On the first call currentMenu is null, so prevMenu keeps the None values set in Init.
		if (e.Remember && currentMenu != null)
		{
			prevMenu.TypeOpened = currentMenu.TypeOpened;
			prevMenu.TypeNoHide = currentMenu.TypeNoHide;
		}
		if (currentMenu == null)
		{
			currentMenu = new UIGameState();
		}
		currentMenu.TypeOpened = e.Type;
		currentMenu.TypeNoHide = e.TypeNoHide;
		foreach (UIBaseMenu m in menu.Values)
		{
			// Only the TypeNoHide menu stays visible, for example as an overlay under a dialog.
			if (m.Type != e.TypeNoHide)
			{
				m.Hide();
			}
		}
		if (e.Type == MenuType.SorryGame)
		{
			((UISorryGameMenu)menu[e.Type]).Show(e.Title, e.Desc, e.StateOnClose);
		}
		else
		{
			menu[e.Type].Show();
		}
		// The fade sprite is hidden only for the Game menu and shown for every other menu.
		if (e.Type == MenuType.Game)
		{
			fade.gameObject.SetActive(false);
		}
		else
		{
			fade.gameObject.SetActive(true);
		}
	}

	public static bool MenuIsActive(MenuType type)
	{
		if (instance == null || instance.currentMenu == null)
		{
			return false;
		}
		return instance.currentMenu.TypeOpened == type;
	}

	private void Update()
	{
		base.Update();
		// Polled every frame until the config is ready. inited is then set so that Init runs only
		// once.
		if (ConfigController.Ready && !inited)
		{
			Init();
			inited = true;
		}
	}
}
