using UnityEngine;

/// <summary>
/// Picks the music of each screen and plays it on SoundManager's music source.
/// </summary>
public static class UFOSound
{
    /// <summary>
    /// One of the two menu themes, at random.
    /// </summary>
    public static void PlayMainTheme()
    {
        SoundManager.PlayMusic(Random.value < 0.5f ? Sound.MENU_THEME1 : Sound.MENU_THEME2, true);
    }

    public static void StopMainTheme()
    {
        SoundManager.StopMusic();
    }

    public static void PlayGameTheme()
    {
        SoundManager.PlayMusic(Sound.MENU_GAME_THEME, true);
    }

    public static void PlayWinLose(bool win)
    {
        SoundManager.PlayMusic(win ? Sound.MUSIC_WIN : Sound.MUSIC_LOSE, false);
    }
}
