/*
 * Defines the string identifiers for music tracks and sound effects as compile-time constants,
 * grouped by the game feature they belong to, so callers name a clip by field instead of by
 * literal. The class holds no state and no methods, and each value is copied into reading code
 * when it compiles.
 */
using UnityEngine;

public class Sound
{

    //*****************MUSIC*****************
    public const string TEST = "";
    public const string MENU_THEME1 = "maintheme_short";
    public const string MENU_THEME2 = "maintheme2";
    public const string MENU_GAME_THEME = "menuloop";

    public const string MUSIC_WIN = "win";
    public const string MUSIC_LOSE = "lose";


    //*****************SOUNDS******************

    //Bug
    public const string SOUND_BUG_RUN = "bug_movement";
    /// <summary>
    /// Bug and mutant each get death, in-range, melee-attack and movement identifiers; only the bug
    /// group also has projectile explosion, hit and shot entries.
    /// </summary>
    public const string SOUND_BUG_DEATH = "bug_death";
    public const string SOUND_BUG_IN_RANGE = "bug_in_range";
    public const string SOUND_BUG_MELEE_ATTACK = "bug_melee_attack";
    public const string SOUND_BUG_PLASMABALL_EXPLOSION = "bug_projectile_explosion";
    public const string SOUND_BUG_PLASMABALL_HIT = "bug_projectile_hit";
    public const string SOUND_BUG_PLASMABALL_SHOT = "bug_shot";

    //Grenades
    public const string SOUND_GRENADE_THROW = "grenade_throw";
    public const string SOUND_GRENADE_EXPLOSION = "grenadeexplosion";

    //Humanoid
    public const string SOUND_HUMANIOD_DEATH = "humanoiddeath";
    public const string SOUND_HUMANIOD_SHOT = "humanoidshot";

    //Menu
    public const string SOUND_BUTTON = "menu_button_hit";

    //Mutant
    public const string SOUND_MUTANT_DEATH = "mutant_death";
    public const string SOUND_MUTANT_IN_RANGE = "mutant_in_range";
    public const string SOUND_MUTANT_MELEE_ATTACK = "mutant_melee_attack";
    public const string SOUND_MUTANT_RUN = "mutant_movement";

    //Player
    public const string SOUND_PLAYER_DEATH = "player_death";

    //Shots
    public const string SOUND_SHOT_TAR_FIRE = "player_fireloop";
    /// <summary>
    /// Field names and values differ here: SOUND_SHOT_TAR_FIRE holds a fire-loop identifier, paired
    /// with this fire-end one.
    /// </summary>
    public const string SOUND_SHOT_TAR_FIRE_END = "player_fireend";
    public const string SOUND_SHOT_TAR_SINGLE = "player_shot_tar21_singleshot";

    //Other sounds
    public const string SOUND_RELOAD = "reload";
    /// <summary>
    /// Because these are const, code in another assembly keeps the old value until it is recompiled
    /// after a change.
    /// </summary>
    public const string SOUND_SCORE = "scroring";
}
