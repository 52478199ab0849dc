/*
 * Shows the end-of-round screen that GameController opens for a win or loss. Show logs an
 * analytics event, toggles the win or lose art, clears leftover bullets and enemies, fills
 * localized titles and stats from PlayerGameData, and after one second attaches the main menu,
 * share and play handlers. Each group of setup steps sits in its own try block, so a missing child
 * or instance logs a message and the rest still runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEndGameMenu : UIBaseMenu
{
    public GameObject win;
    public GameObject lose;

    protected override void Awake()
    {
        base.Awake();
        
        // Registers under EndGame, the type GameController opens this screen as.
        Type = MenuType.EndGame;
    }

    UILabel LabelTitle, LabelKills, LabelTime, LabelBullets, LabelHits, LabelHeadshot;

    public override void Show(params System.Action[] callbacks)
    {
        base.Show();

        FlurryAgent.Instance.logEvent(FlurryEvents.EndGameShow); 

        try
        {
            // Setting both objects from one flag keeps exactly one of them visible.
            win.SetActive(PlayerGameData.Win);
            lose.SetActive(!PlayerGameData.Win);
        }
        catch
        {
            Debug.Log("ERROR WHILE set active win lose");
        }

        try
        {
            // Clears bullets and enemies still in the scene once the round has ended.
            if (GameController.Instance != null)
                GameController.Instance.CompleteGame();
            UIConfigMenu.ShowButtonConfig();
        }
        catch
        {
            Debug.Log("ERROR WHILE Complete game");
        }

        // Задание имен для лейблов
        try
        {
            GetChildObject<UILabel>("LabelTimeTitle").text = LocalizeManager.Get("#end_time");
            GetChildObject<UILabel>("LabelKillsTitle").text = LocalizeManager.Get("#end_kills");
            GetChildObject<UILabel>("LabelBulletsTitle").text = LocalizeManager.Get("#end_bullets_fired");
            GetChildObject<UILabel>("LabelHitsTitle").text = LocalizeManager.Get("#end_hits");
            GetChildObject<UILabel>("LabelHeadshotsTitle").text = LocalizeManager.Get("#end_hit_headshot");

            GetChildObject<UILabel>("LabelTitle").text = PlayerGameData.Win ? LocalizeManager.Get("#end_victory") : LocalizeManager.Get("#end_defeat");
            GetChildObject<UILabel>("LabelTitle").color = PlayerGameData.Win ? Color.green : Color.red;
            GetChildObject<UILabel>("LabelKills").text = PlayerGameData.Kills + "/" + PlayerGameData.NeedKills;
            // Percent values are 0–1 fractions rounded up; e.g. 0.423 shows 43%.
            GetChildObject<UILabel>("LabelHits").text = Mathf.CeilToInt(PlayerGameData.HitsPercent * 100) + "%";
            GetChildObject<UILabel>("LabelHeadshots").text = Mathf.CeilToInt(PlayerGameData.CritPercent * 100) + "%";
            // Shows '-' rather than 0 when no bullets were fired.
            GetChildObject<UILabel>("LabelBullets").text = PlayerGameData.BulletsAll > 0 ? PlayerGameData.BulletsAll.ToString() : "-";
            GetChildObject<UILabel>("LabelTime").text = GetTimeFormat(PlayerGameData.EndPlayTime);
        }
        catch
        {
            Debug.Log("Error while set label name");
        }

        // Окончательное задание параметров текста кнопки
        EventButton playBtn = GetChildObject<EventButton>("PlayButton");
        if (playBtn != null)
        {
            // The label is set at once even though its click handler is attached only after the
            // delay below.
            playBtn.Label.text = PlayerGameData.Win ? LocalizeManager.Get("#next") : LocalizeManager.Get("#retry");
        }

        // Воспроизведение звука
        UFOSound.PlayWinLose(PlayerGameData.Win);

        // The share button appears only after a win.
        GetChildObject("ShareButton").SetActive(PlayerGameData.Win);

        Wait(1, () =>
        {
            // Разрешение нажатий
            OnBtnClick(GetChildObject<EventButton>("MainMenuButton"), (e) =>
            {
                // Both this handler and the play button lower RateLaterCount and advance Stage on
                // a win, whichever is pressed.
                UserData.RateLaterCount--;

                if (PlayerGameData.Win) 
                    PlayerGameData.Stage++;

                FlurryAgent.Instance.logEvent(FlurryEvents.EndGameClickMainMenu);

                Application.LoadLevel("Menu");
            });
            OnBtnClick(GetChildObject<EventButton>("ShareButton"), (e) =>
            {
                FlurryAgent.Instance.logEvent(FlurryEvents.EndGameClickFb);

                UIGameControl.ShowSorryMenu("#no_share_title", "#no_share_desc", MenuType.None, true, new UIGameState
                {
                    TypeOpened = MenuType.EndGame,
                    TypeNoHide = MenuType.None
                });
            });

            OnBtnClick(playBtn, (e) =>
            {
                // Replay count resets and is saved on a win; on a loss it grows and is reported
                // with the stage, so it counts retries of the current stage.
                if (PlayerGameData.Win)
                {
                    PlayerGameData.Stage++;

                    FlurryHelper.FD.StageReplayCount = 0;
                    FlurryHelper.Save();
                }
                else
                {
                    FlurryHelper.FD.StageReplayCount++;
                    FlurryHelper.SetEvents(FlurryEvents.FT_Click_Retry);

                    FlurryAgent.Instance.logEvent(FlurryEvents.FT_Click_Retry_Level_N, new Dictionary<string, string>
                    {
                        {"Level N", PlayerGameData.Stage.ToString()},
                        {"Count", FlurryHelper.FD.StageReplayCount.ToString()}
                    });
                }

                UserData.RateLaterCount--;

                UIGameControl.ShowMenu(MenuType.PrepareGame, MenuType.None, false);
            });

        });

        WeaponLookController.instance.setWeaponState(false);
        UIConfigMenu.Instance.ShowButton();


        // The rate prompt opens one second later only after a win, once RateLaterCount is at or
        // below 0 and the user hasn't rated; the main menu and play buttons each lower the count.
        if (PlayerGameData.Win && UserData.RateLaterCount <= 0 && !UserData.RateClicked)
        {
            Wait(1, () => 
            {
                UIGameControl.ShowMenu(MenuType.Rate, MenuType.EndGame, true);
            });
        }
    }

    protected override void OnEscape()
    {
        base.OnEscape();
        // Escape offers to quit only while EndGame is the active menu.
        if (UIGameControl.MenuIsActive(MenuType.EndGame))
        {
            UIGameControl.ShowMenu(MenuType.QuitGame, MenuType.None, true);
        }
    }

    private string GetTimeFormat(float seconds)
    {
        // Formats as mm:ss with zero padding; e.g. 125.7 s gives 02:05, and 6000 s gives 100:00.
        int minutes = Mathf.FloorToInt(seconds / 60);
        int sec = Mathf.FloorToInt(seconds % 60);

        string mm = minutes > 9 ? minutes.ToString() : "0" + minutes;
        string ss = sec > 9 ? sec.ToString() : "0" + sec;

        return mm + ":" + ss;
    }
}
