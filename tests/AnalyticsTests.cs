/*
 * Checks what the game reports to FlurryAgent. A launch counter is tracked across separate
 * processes that share one data folder. A won fight's finish event must carry the parameters read
 * from PlayerGameData. A stage's start event is counted again on a retry, with its counter stored
 * both in PlayerPrefs and in a file in the data folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Analytics reports: the launch counter, a fight's result and a stage's repeated start.
/// </summary>
public class AnalyticsTests
{
    static int Count(string name)
    {
        // Play.Boot clears this event list, so the count covers only the current test.
        return FlurryAgent.Instance.Events.Count(e => e.Key == name);
    }

    [Fact]
    public void LaunchCounterOverThreeStarts()
    {
        // Each Play.Run is its own process over this one folder, so each launch sees what the
        // earlier ones stored.
        string folder = Play.NewFolder();
        Assert.Contains("FlurryAgent event: Opened_First_Time", Play.Run(folder, "quit"));
        Assert.Contains("FlurryAgent event: Opened_Second_Time", Play.Run(folder, "quit"));
        Assert.Contains("FlurryAgent event: Count_Open_Game_Session Count=2", Play.Run(folder, "quit"));
    }

    [Fact]
    public void WonFightReportsItsFinishedParameters()
    {
        Play.Boot();
        PlayerGameData.Win = true;
        PlayerGameData.EndPlayTime = 37.6f;
        PlayerGameData.KillsM1 = 6;
        PlayerGameData.KillsM2 = 3;
        PlayerGameData.KillsM3 = 1;
        PlayerGameData.KillsAllBySession = 10;
        // SetEvents builds the finish event from the PlayerGameData fields set above. The expected
        // text has 35 for the time where 37.6 was set, so that value is not passed through as set.
        FlurryHelper.SetEvents(FlurryEvents.Fight_Level_N_Finish);
        var finished = FlurryAgent.Instance.Events.Single(e => e.Key == "Fight Level 1 Finished").Value;
        Assert.Equal("Result=Win Time before death=0 Time before win=35 Killed Mutant=6 Killed Bug=3 Killed Humanoid=1 Kill count=10",
            string.Join(" ", finished.Select(p => p.Key + "=" + p.Value)));
    }

    [Fact]
    public void RetryOfTheSameStageReportsItsStartAgain()
    {
        Play.Boot();
        string s = Play.Do("tap PlayButton", "tap CloseButton", "tap Episode1", "wait 1", "tap PlayButton", "wait 1", "tap PauseButton",
            "tap MainMenuButton", "tap YesButton", "wait 1", "tap PlayButton", "tap Episode1", "wait 1", "tap PlayButton");
        Assert.DoesNotContain("Exception", s);
        Assert.Equal(2, Count("Fight Level 1 Start"));
        // Stage 1 starts twice, but its first-time event is expected only once.
        Assert.Equal(1, Count("FT Fight Level 1 Start"));
        Assert.Equal(2, FlurryHelper.FD.FightStart);
        Assert.Contains("\"FightStart\":2", PlayerPrefs.GetString("flurry"));
        // FightStart=2 must reach both the "flurry" PlayerPrefs key and some file in the data
        // folder.
        Assert.Contains(Directory.GetFiles(Play.Folder), f => File.ReadAllText(f).Contains("\"FightStart\":2"));
    }
}
