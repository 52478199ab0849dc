using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared steps of a round: the briefing, the countdown, waiting on the game, aiming and winning.
/// </summary>
static class Round
{
    /// <summary>
    /// Boots and goes from the main menu through the story and Episode1 to the Game scene's briefing.
    /// </summary>
    public static string ToBriefing()
    {
        Play.Boot();
        return Play.Do("tap PlayButton", "tap CloseButton", "tap Episode1", "wait 1", "screen");
    }

    /// <summary>
    /// Taps the briefing's Play and waits out the countdown and the round's clearing of earlier
    /// enemies (2 s after Play), which would take one made before it.
    /// </summary>
    public static void Start()
    {
        Play.Do("tap PlayButton", "wait 2.1");
    }

    public static bool Until(Func<bool> done, float seconds, float step = 0.1f)
    {
        for (float t = 0; !done(); t += step)
        {
            if (t >= seconds)
                return false;
            Play.Do(Line("wait {0}", step));
        }
        return true;
    }

    public static List<BaseEnemy> Enemies
    {
        get { return EnemyCreator.Instance.AllEnemies; }
    }

    /// <summary>
    /// A gunman that has just stepped out of cover and stopped to aim (he stands for a while).
    /// </summary>
    public static HumanoidEnemy Standing()
    {
        Dictionary<BaseEnemy, Vector3> last = new Dictionary<BaseEnemy, Vector3>();
        HashSet<BaseEnemy> moving = new HashSet<BaseEnemy>();
        HumanoidEnemy found = null;
        Assert.True(Until(() =>
        {
            foreach (HumanoidEnemy e in Enemies.OfType<HumanoidEnemy>().Where(e => !e.InCover))
            {
                Vector3 p = e.transform.position, q;
                bool known = last.TryGetValue(e, out q);
                if (known && moving.Contains(e) && p.Equals(q))
                    found = e;
                if (known && !p.Equals(q))
                    moving.Add(e);
                last[e] = p;
            }
            return found != null;
        }, 20, 0.03f));
        return found;
    }

    /// <summary>
    /// Drags the aim's touch area so that the crosshair lands on target's screen point through the
    /// enemy camera.
    /// </summary>
    public static void AimAt(Transform target)
    {
        WeaponLookController look = WeaponLookController.instance;
        Vector3 d = look.enemyCamera.WorldToScreenPoint(target.position) - look.aim.ScreenPoint;
        float k = ConfigController.FindFloat("Sensitivity*") * UserData.Sensitive;
        Play.Do(Line("drag AimArea {0} {1}", d.x / k, d.y / k));
    }

    /// <summary>
    /// Plays a round that one kill wins up to that kill: a grenade as soon as an enemy is out.
    /// </summary>
    public static void WinningKill()
    {
        ToBriefing();
        // One kill wins, to keep the round short.
        ConfigController.parameters["Kills*"] = "1";
        Start();
        Assert.True(Until(() => Enemies.Count > 0, 10));
        Play.Do("tap GrenadeButton");
        Assert.True(Until(() => GameController.GameComplete, 3));
    }

    /// <summary>
    /// Plays a round up to the no-health popup.
    /// </summary>
    public static void Lose()
    {
        ToBriefing();
        // The first hit is fatal, to keep the round short.
        ConfigController.parameters["Health*"] = "1";
        Start();
        Assert.True(Until(() => UIGameControl.MenuIsActive(MenuType.NoHealGame), 20));
    }

    /// <summary>
    /// Wins a round and returns the end screen.
    /// </summary>
    public static string Win()
    {
        WinningKill();
        Assert.True(Until(() => UIGameControl.MenuIsActive(MenuType.EndGame), 5));
        return Play.Do("screen");
    }

    public static string Line(string format, params object[] args)
    {
        return string.Format(CultureInfo.InvariantCulture, format, args);
    }
}

/// <summary>
/// The Game scene's jobs, from the briefing to the end of a round.
/// </summary>
public class GameTests
{
    [Fact]
    public void AnEpisodeLoadsTheGameSceneAtItsBriefing()
    {
        string s = Round.ToBriefing();
        Assert.Contains("scene Game", s);
        Assert.Contains("label LabelTitle: Briefing", s);
        Assert.Contains("label LabelStage: 1", s);
    }

    [Fact]
    public void TheBriefingShowsTheKillGoalAndPlayCountsDown()
    {
        Assert.Contains("label LabelGoal: Kill 10 enemies", Round.ToBriefing());
        Assert.Contains("label LabelGame: Get ready!", Play.Do("tap PlayButton", "screen"));
        Assert.Contains("label LabelGame: Fire!", Play.Do("wait 0.5", "screen"));
        Assert.False(GameController.Play);
        Assert.DoesNotContain("LabelGame", Play.Do("wait 0.5", "screen"));
        Assert.True(GameController.Play);
    }

    [Fact]
    public void PauseOpensThePauseMenuAndResumeGoesOnAfterTheDelay()
    {
        Round.ToBriefing();
        Round.Start();
        Assert.Contains("button ResumeButton", Play.Do("tap PauseButton", "screen"));
        Assert.False(GameController.Play);
        Play.Do("tap ResumeButton", "wait 0.5");
        Assert.False(GameController.Play);
        Play.Do("wait 0.6");
        Assert.True(GameController.Play);
        Play.Do("pause");
        Assert.Contains("button ResumeButton", Play.Do("resume", "screen"));
        Assert.False(GameController.Play);
    }

    [Fact]
    public void QuittingARoundReturnsToTheMenu()
    {
        Round.ToBriefing();
        Round.Start();
        string s = Play.Do("tap PauseButton", "tap MainMenuButton", "tap YesButton", "wait 1", "screen");
        Assert.Contains("scene Menu", s);
        Assert.Contains("button SettingsButton", s);
    }

    [Fact]
    public void AWonRoundShowsVictoryAndNextRaisesTheStage()
    {
        string s = Round.Win();
        Assert.Contains("label LabelTitle: Victory", s);
        Assert.Contains("label LabelKills: " + PlayerGameData.Kills + "/1", s);
        Assert.Contains("button PlayButton: Next", s);
        s = Play.Do("wait 1", "tap PlayButton", "screen");
        Assert.Equal(2, UserData.Stage);
        Assert.Contains("label LabelTitle: Briefing", s);
        Assert.Contains("label LabelStage: 2", s);
    }

    [Fact]
    public void ALostRoundGoesThroughTheNoHealPopupToRetry()
    {
        Round.Lose();
        string s = Play.Do("wait 1", "tap CloseButton", "screen");
        Assert.Contains("label LabelTitle: Defeat", s);
        Assert.Contains("button PlayButton: Retry", s);
        s = Play.Do("wait 2", "tap PlayButton", "screen");
        Assert.Contains("FlurryAgent event: FT_Click_Retry_Level_N", s);
        Assert.Contains("label LabelTitle: Briefing", s);
        Assert.Contains("label LabelStage: 1", s);
    }

    [Fact]
    public void AWinBringsTheRatePromptAndRatingIsRemembered()
    {
        Round.Win();
        Assert.Contains("label LabelTitle: Like the game?", Play.Do("wait 1", "screen"));
        string s = Play.Do("tap YesButton", "screen");
        Assert.True(UserData.RateClicked);
        Assert.DoesNotContain("Like the game?", s);
        Assert.Contains("label LabelTitle: Victory", s);
    }
}

/// <summary>
/// Enemy sounds during a round.
/// </summary>
public class EnemySoundTests
{
    [Fact]
    public void AnEnemysLoopStopsWhenTheGamePauses()
    {
        Round.ToBriefing();
        Round.Start();
        BaseEnemy shooter = null;
        Assert.True(Round.Until(() => (shooter = Round.Enemies.FirstOrDefault(e => SoundManager.IsPlaying("humanoidshot", e.transform))) != null, 20));
        Play.Do("tap PauseButton");
        Assert.False(SoundManager.IsPlaying("humanoidshot", shooter.transform));
    }
}
