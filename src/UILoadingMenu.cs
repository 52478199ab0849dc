/*
 * Starts loading the game. Show clears ConfigController.Ready and stops the main theme, then loads
 * the "Game" scene asynchronously and hands the operation to the child LoadingBar to track.
 */
using UnityEngine;
using System;

public class UILoadingMenu : UIBaseMenu
{
    protected override void Awake()
    {
		base.Awake();
		Type = MenuType.Loading;
    }

    public override void Show(params Action[] callbacks)
    {
		base.Show();

        ConfigController.Ready = false;
        UFOSound.StopMainTheme();
        
		LoadingBar bar = GetChildObject<LoadingBar>();
		bar.SetOperation(Application.LoadLevelAsync("Game"));
		}
}
