/*
 * Drives the Menu scene through typed lines and checks the printed screen and events. It covers
 * menu switching, click handlers, Escape and held or disabled buttons, and sound and music muting.
 * It also covers the settings, login, info, quit and language paths. Tests that use Play.Run start
 * separate processes on one folder, so a later run sees what an earlier one stored. One test
 * exercises the Responder bus directly: replacing versus stacking listeners, listeners with no
 * sender, and removal during a dispatch.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Menu switches, button events and back steps as the scenes run them, and the event bus under them.
/// </summary>
public class MenuSwitchTests
{
    /// <summary>
    /// Empty payload type; every Responder call in the bus test uses it as the type argument.
    /// </summary>
    class Ping { }

    [Fact]
    public void TapOnAMenuButtonSwitchesMenus()
    {
        Play.Boot();
        string s = Play.Do("tap SettingsButton", "screen");
        Assert.Contains("label LabelTitle: Settings", s);
        Assert.DoesNotContain("button PlayButton", s);
    }

    [Fact]
    public void MenuShownASecondTimeRunsOneClickHandlerOnce()
    {
        Play.Boot();
        Play.Do("tap SettingsButton", "tap CloseButton");
        string s = Play.Do("tap SettingsButton");
        // The Settings menu is shown twice here; a second copy of its handler would print
        // FT_Click_Settings twice.
        Assert.Single(Regex.Matches(s, "FT_Click_Settings"));
        Assert.Contains("label LabelTitle: Settings", Play.Do("screen"));
    }

    [Fact]
    public void EscapeGoesBack()
    {
        Play.Boot();
        string s = Play.Do("tap SettingsButton", "key Escape", "screen");
        Assert.Contains("button PlayButton", s);
        Assert.DoesNotContain("button SoundButton", s);
    }

    [Fact]
    public void HeldButtonRepeatsWithoutAClickAndADisabledOneSendsNothing()
    {
        Play.Boot();
        string s = Play.Do("tap PlayButton", "hold ScrollDownBtn 1", "screen");
        // Parsed with the invariant culture to match the dot-decimal output. A 1 s hold is
        // expected to scroll by 0.01 to 0.03.
        float scroll = float.Parse(Regex.Match(s, @"scroll ScrollBar: (\S+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(scroll, 0.01f, 0.03f);
        // Right after the briefing's Play, the pause button is dim and a tap sends no
        // FT_Click_Pause; once 1 s has passed, the same tap pauses.
        s = Play.Do("tap CloseButton", "tap Episode1", "wait 1", "tap PlayButton", "tap PauseButton", "screen");
        Assert.DoesNotContain("FT_Click_Pause", s);
        Assert.Contains("button PauseButton: Pause (dim)", s);
        s = Play.Do("wait 1", "tap PauseButton", "screen");
        Assert.Contains("FT_Click_Pause", s);
        Assert.Contains("label LabelTitle: Paused", s);
    }

    [Fact]
    public void ResponderReplacesStacksReachesSenderlessListenersAndRemoves()
    {
        object a = new object(), b = new object();
        List<string> got = new List<string>();
        CEvent fire = CEvent.GameEvent_Fire;
        // With the default arguments, a2 replaces a1 for sender a, so only a2 runs. With false,
        // false, b1 and b2 stack. "any" has no sender and runs on every dispatch. Listeners run in
        // the order they were first registered: a dispatch from a gives "a2 any", and one from b
        // gives "b1 b2 any".
        Responder.Listen<Ping>(a, fire, p => got.Add("a1"));
        Responder.Listen<Ping>(a, fire, p => got.Add("a2"));
        Responder.Listen<Ping>(b, fire, p => got.Add("b1"), false, false);
        Responder.Listen<Ping>(b, fire, p => got.Add("b2"), false, false);
        Responder.Listen<Ping>(fire, p => got.Add("any"), false, false);
        Responder.Dispatch(a, fire, new Ping());
        Responder.Dispatch(b, fire, new Ping());
        Assert.Equal("a2 any b1 b2 any", string.Join(" ", got));

        got.Clear();
        Responder.Remove<Ping>(b);
        // "self" replaces a2 and then removes a's listeners during the dispatch, so a3, registered
        // after it, never runs: the dispatch from a gives "any self". b was removed, so b gives
        // only "any".
        Responder.Listen<Ping>(a, fire, p => { got.Add("self"); Responder.Remove<Ping>(a); });
        Responder.Listen<Ping>(a, fire, p => got.Add("a3"), false, false);
        Responder.Dispatch(a, fire, new Ping());
        Responder.Dispatch(b, fire, new Ping());
        Action<Ping> again = null;
        // Each run registers another copy, but the expected single "again" shows that a listener
        // added during a dispatch does not run in that same dispatch.
        again = p => { got.Add("again"); if (got.Count < 9) Responder.Listen(a, fire, again, false, false); };
        Responder.Listen(a, fire, again);
        Responder.Dispatch(a, fire, new Ping());
        Assert.Equal("any self any any again", string.Join(" ", got));

        got.Clear();
        // Without a sender, Remove clears every Ping listener, including the senderless one.
        Responder.Remove<Ping>();
        Responder.Dispatch(a, fire, new Ping());
        Assert.Empty(got);
    }
}

/// <summary>
/// Muting sound and music in settings: at once and across a restart.
/// </summary>
public class SoundSettingTests
{
    [Fact]
    public void MutingMusicLastsAcrossARestart()
    {
        // Two processes on one folder: the first mutes music and quits, and the second must start
        // muted.
        string folder = Play.NewFolder();
        Play.Run(folder, "tap SettingsButton", "tap MusicButton", "tap CloseButton", "quit");
        string s = Play.Run(folder, "screen", "tap SettingsButton", "screen", "quit");
        // Each music line ends in its volume; 0.00 must appear and 1.00 never.
        Assert.Matches(@"music \S+ 0\.00", s);
        Assert.DoesNotMatch(@"music \S+ 1\.00", s);
        Assert.Contains("button MusicButton: MUSIC [OFF]", s);
    }

    [Fact]
    public void MutingStopsTheSoundsAtOnceAndUnmutingBringsTheMusicBack()
    {
        Play.Boot();
        // Button sounds play at full volume before muting, so the later empty result is a real
        // change.
        Assert.Contains("sound menu_button_hit 1.00", Play.Do("tap SettingsButton", "screen"));
        string s = Play.Do("tap SoundButton", "tap MusicButton", "screen");
        Assert.DoesNotContain("sound ", s);
        Assert.Matches(@"music \S+ 0\.00", s);
        Assert.Matches(@"music \S+ 1\.00", Play.Do("tap MusicButton", "screen"));
    }
}

/// <summary>
/// The Menu scene's jobs as typed: story, episodes, buying, settings, login, info, quit, language.
/// </summary>
public class MenuSceneTests
{
    [Fact]
    public void FirstPlayOpensTheStoryAndLaterOnesTheEpisodes()
    {
        Play.Boot();
        Assert.Contains("label LabelTitle: Story", Play.Do("tap PlayButton", "screen"));
        // Once the story has been closed, a later Play goes straight to the episode list.
        string s = Play.Do("tap CloseButton", "tap BackButton", "tap PlayButton", "screen");
        Assert.Contains("button Episode1", s);
        Assert.DoesNotContain("label LabelTitle: Story", s);
    }

    [Fact]
    public void LockedEpisodeLeadsToTheBuyPromptAndTheEmailBox()
    {
        Play.Boot();
        Assert.Contains("button BuyInappButton", Play.Do("tap PlayButton", "tap CloseButton", "tap Episode2", "screen"));
        string s = Play.Do("tap BuyInappButton", "type EmailInput me@example.com", "screen");
        Assert.Contains("FlurryAgent event: Email_Entered Place=Buy", s);
        Assert.Contains("input EmailInput: me@example.com (off)", s);
    }

    [Fact]
    public void SettingsTogglesAndTheSliderLastAcrossARestart()
    {
        string folder = Play.NewFolder();
        string s = Play.Run(folder, "tap SettingsButton", "tap SoundButton", "tap EffectsButton", "drag SensitivitySlider 100 0",
            "tap CloseButton", "quit");
        // Dragging right by 100 is expected to report Sensitivity as ">".
        Assert.Contains("Settings_Change Sound=OFF Effects=LOW Sensitivity=> Place=Main", s);
        s = Play.Run(folder, "tap SettingsButton", "screen", "quit");
        Assert.Contains("button SoundButton: SOUND [OFF]", s);
        Assert.Contains("button EffectsButton: EFFECTS [LOW]", s);
        Assert.Contains("button MusicButton: MUSIC [ON]", s);
        // After the restart the slider reads 0.75 and music is still on, since only sound and
        // effects were toggled.
        Assert.Contains("slider SensitivitySlider: 0.75", s);
    }

    [Fact]
    public void SettingsSliderKeepsItsEndOnScreenAndAStoredMinimumReopensAtTheDefault()
    {
        Play.Boot();
        // A drag far to the left stops at 0.03, not 0, and leaves Sensitive at 0.5. Reopening
        // shows 0.50 and sets Sensitive to 1.5.
        string s = Play.Do("tap SettingsButton", "drag SensitivitySlider -400 0", "screen", "tap CloseButton");
        Assert.Contains("slider SensitivitySlider: 0.03", s);
        Assert.Contains("Settings_Change Sensitivity=< Place=Main", s);
        Assert.Equal(0.5f, UserData.Sensitive);
        Assert.Contains("slider SensitivitySlider: 0.50", Play.Do("tap SettingsButton", "screen"));
        Assert.Equal(1.5f, UserData.Sensitive);
    }

    [Fact]
    public void LoginShowsTheNoticeInfoOpensTheCommentPageAndQuitEnds()
    {
        Play.Boot();
        Assert.Contains("label LabelDesc: Logging in is not available yet.", Play.Do("tap LoginButton", "screen"));
        string s = Play.Do("tap CloseButton", "tap InfoButton", "tap CommentButton");
        Assert.Contains("FT_Game_Info_Feedback", s);
        // The comment button prints UserData.APPURL.
        Assert.Contains(UserData.APPURL, s);
        Assert.Contains("the game quit", Play.Do("tap CloseButton", "tap QuitButton", "tap YesButton"));
    }

    [Fact]
    public void LanguagePopupTurnsLaterTextRussian()
    {
        Play.Boot();
        // The login notice is opened after the language change, so the expected text must come out
        // in Russian.
        string s = Play.Do("tap SettingsButton", "select LanguagePopup Russian", "tap CloseButton", "tap LoginButton", "screen");
        Assert.Contains("label LabelDesc: Вход пока недоступен.", s);
    }
}
