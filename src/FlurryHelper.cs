/*
 * Keeps usage counters in a FlurryData object, stored as JSON under the PlayerPrefs key "flurry"
 * and, once Awake has named a file, also written to that file on each Save. Awake starts an
 * analytics session and logs the open count, only once per process because of the static WasAwake
 * flag. SetEvents turns game events into analytics events, and first-time events are sent only
 * while their counter is still zero. Pause ends the session and resume restarts it; quit saves
 * PlayerPrefs. Update logs elapsed time and frame rate about every ten seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class FlurryHelper : MonoBehaviour
{
    public static string APIKEY = "YOUR_FLURRY_API_KEY";
    /// <summary>
    /// Empty until Awake sets it; while it is empty, SaveToFile writes nothing.
    /// </summary>
    private static string filename = string.Empty;
    /// <summary>
    /// Filled lazily by Init; OnStartSession and SetEvents call Init while it is still null.
    /// </summary>
    public static FlurryData FD
    {
        get; private set;
    }


    public static void Init()
    {
        // A missing or empty stored string falls back to the JSON of a new FlurryData, so FD is
        // set after Init.
        string json = PlayerPrefs.HasKey("flurry") ? PlayerPrefs.GetString("flurry") : string.Empty;

        if (json.Equals(string.Empty))
        {
            json = JsonMapper.ToJson(new FlurryData());
        }

        FD = JsonMapper.ToObject<FlurryData>(json);      
    }

    public static void Save()
    {
        // The file copy is written first; PlayerPrefs.SetString keeps the value in memory until
        // PlayerPrefs.Save, which OnApplicationQuit calls.
        SaveToFile();
        PlayerPrefs.SetString("flurry", JsonMapper.ToJson(FD));
    }

    public static void OnStartSession()
    {
        if (FD == null)
        {
            Init();
        }

        // Uses the count before this session: 0 logs the first-open event, 1 the second-open
        // event, and 2 or more logs the count itself, so the third open reports "2".
        switch (FD.SessionCount)
        {
            case 0:
                FlurryAgent.Instance.logEvent(FlurryEvents.Opened_First_Time);
                break;
            case 1:
                FlurryAgent.Instance.logEvent(FlurryEvents.Opened_Second_Time);
                break;
            default:
                FlurryAgent.Instance.logEvent(FlurryEvents.Count_Open_Game_Session, new Dictionary<string, string> { { "Count", FD.SessionCount.ToString() } });
                break;
        }

        // Resuming from pause restarts the session without going through this method, so a resume
        // does not add to SessionCount.
        FD.SessionCount++;
        Save();

    }

    public static void StartSession()
    {
        FlurryAgent.Instance.onStartSession(APIKEY);
    }

    public static void EndSession()
    {
        FlurryAgent.Instance.onEndSession();
    }

    public static void SetEvents(FlurryEvents e)
    {
        if (FD == null)
        {
            Init();
        }

        // Each first-time case logs only when its counter is 0 and then increments it, so later
        // calls only count.
        switch (e)
        {
            case FlurryEvents.FT_Shown_Main_Menu:
                if (FD.MainMenuShown == 0)
                {
                    FlurryAgent.Instance.logEvent(e);
                }
                FD.MainMenuShown++;
                break;
            case FlurryEvents.FT_Click_Play:
                if (FD.MainMenuPlayClicked == 0)
                {
                    FlurryAgent.Instance.logEvent(e);
                }
                FD.MainMenuPlayClicked++;
                break;
            case FlurryEvents.FT_Click_Retry:
                if (FD.RetryClicked == 0)
                {
                    FlurryAgent.Instance.logEvent(e);
                }
                FD.RetryClicked++;
                break;
            case FlurryEvents.FT_Click_Ep_1_1:
                if (FD.ClickEp11 == 0)
                {
                    FlurryAgent.Instance.logEvent(e);
                }
                FD.ClickEp11++;
                break;
            case FlurryEvents.FT_Click_Ep_2_1:
                if (FD.ClickEp21 == 0)
                {
                    FlurryAgent.Instance.logEvent(e);
                }
                FD.ClickEp21++;
                break;
            case FlurryEvents.FT_Click_Ep_3_1:
                if (FD.ClickEp31 == 0)
                {
                    FlurryAgent.Instance.logEvent(e);
                }
                FD.ClickEp31++;
                break;
            case FlurryEvents.FT_Click_Start:
                if (FD.StartClicked == 0)
                {
                    FlurryAgent.Instance.logEvent(e);
                }
                FD.StartClicked++;
                break;
            case FlurryEvents.Fight_Level_N_Start:

                // Keyed on FightStart rather than the stage, so this event goes out once across
                // all stages.
                if (FD.FightStart == 0)
                {
                    FlurryAgent.Instance.logEvent(FlurryEvents.Fight_Level_N_Start);
                }
                FD.FightStart++;

                // The "FT Fight Level N Start" event goes out once per stage; "Fight Level N
                // Start" goes out on every start, and a replay leaves LevelStart as it is.
                int startStage = PlayerGameData.Stage;

                if (FD.LevelStart.Contains(startStage) == false)
                {
                    FD.LevelStart.Add(startStage);
                    FlurryAgent.Instance.logEvent("FT Fight Level " + startStage + " Start");
                    FlurryAgent.Instance.logEvent("Fight Level " + startStage + " Start");
                }
                else
                {
                    FlurryAgent.Instance.logEvent("Fight Level " + startStage + " Start");
                }


                break;
            case FlurryEvents.Fight_Level_N_Finish:
                int stage = PlayerGameData.Stage;
                string FightResult = string.Empty;
                // "Left" means the fight ended without a win while the player still had health;
                // otherwise Win or Lose follows PlayerGameData.Win.
                if (!PlayerGameData.Win && PlayerGameData.Health > 0)
                {
                    FightResult = "Left";
                }
                else
                {
                    FightResult = PlayerGameData.Win ? "Win" : "Lose";
                }

                int timeBeforeEnd = Mathf.RoundToInt(PlayerGameData.EndPlayTime);
                // Rounded, then floored to a multiple of five by integer division: 23.6 seconds
                // becomes 24, then 20.
                timeBeforeEnd = (timeBeforeEnd / 5)*5;

                // Sent once: the first non-"Left" result is stored in FD.FightResult, which blocks
                // later sends.
                if (FD.FightResult.Equals(string.Empty) && !FightResult.Equals("Left"))
                {
                    FlurryAgent.Instance.logEvent(FlurryEvents.Fight_Result_First, new Dictionary<string, string> { { "Result", FightResult } });
                    FD.FightResult = FightResult;
                }

                // Each stage's first win is logged once, with StageReplayCount as the attempt
                // number; this method never changes StageReplayCount.
                if (FightResult.Equals("Win") && FD.LevelWon.Contains(stage) == false)
                {
                    FD.LevelWon.Add(stage);
                    FlurryAgent.Instance.logEvent("FT Fight Level " + stage + " Won", new Dictionary<string, string> { { "Attempt", FD.StageReplayCount.ToString() } });
                }


                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("Result", FightResult);
                // Only one of the two times carries timeBeforeEnd: the win time on a win, the
                // death time on a loss, and both are "0" when the player left.
                if (PlayerGameData.Win)
                {
                    dict.Add("Time before death", "0");
                    dict.Add("Time before win", timeBeforeEnd.ToString());
                }
                else if (FightResult.Equals("Lose"))
                {
                    dict.Add("Time before death", timeBeforeEnd.ToString());
                    dict.Add("Time before win", "0");
                }
                else
                {
                    dict.Add("Time before death", "0");
                    dict.Add("Time before win", "0");
                }
                dict.Add("Killed Mutant", PlayerGameData.KillsM1.ToString());
                dict.Add("Killed Bug", PlayerGameData.KillsM2.ToString());
                dict.Add("Killed Humanoid", PlayerGameData.KillsM3.ToString());
                dict.Add("Kill count", PlayerGameData.KillsAllBySession.ToString());

                FlurryAgent.Instance.logEvent("Fight Level " + stage + " Finished", dict);

                dict = new Dictionary<string, string> { { "Mutant", PlayerGameData.DamageFromMutant.ToString() }, { "Bug Melee", PlayerGameData.DamageFromBug.ToString() }, { "Bug Projectile", PlayerGameData.DamageFromBugProjectile.ToString() }, { "Humanoid", PlayerGameData.DamageFromHumanoid.ToString() } };
                FlurryAgent.Instance.logEvent(FlurryEvents.Lose_Health_Before_Death, dict);

                dict = new Dictionary<string, string> { { "Count of issued", PlayerGameData.CountOfProjectile.ToString() }, { "Count of downed", PlayerGameData.CountOfProjectileDowned.ToString() } };
                FlurryAgent.Instance.logEvent(FlurryEvents.Grenades_Usage, dict);

                // Ratios become whole percentages rounded up, e.g. 0.423 gives 43.
                dict = new Dictionary<string, string> { { "Hit", Mathf.CeilToInt(PlayerGameData.HitsPercent * 100).ToString() }, { "Headshot", Mathf.CeilToInt(PlayerGameData.CritPercent * 100).ToString() } };
                FlurryAgent.Instance.logEvent(FlurryEvents.Shooting_Accuracy, dict);

                break;
            case FlurryEvents.Shooting_Accuracy_All_Time:
                // dict is declared in the Finish section, but the switch block shares one scope,
                // so this section just assigns it anew.
                dict = new Dictionary<string, string> { { "Hit", Mathf.CeilToInt(PlayerGameData.HitsPercentAll * 100).ToString() }, { "Headshot", Mathf.CeilToInt(PlayerGameData.CritPercentAll * 100).ToString() } };
                FlurryAgent.Instance.logEvent(FlurryEvents.Shooting_Accuracy_All_Time, dict);
                break;
        }

        // Every call saves, including events that have no case above.
        Save();
    }

    private static void SaveToFile()
    {
        // Awake names the file only after the session's first save.
        if (filename == string.Empty)
            return;
        File.WriteAllText(GetPath(filename), JsonMapper.ToJson(FD));
    }

    /// <summary>
    /// Uses the same folder rules as ConfigController.pathForDocumentsFile.
    /// </summary>
    private static string GetPath(string filename)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //Gets the path to the Documents folder on the iPhone
            string iPhonePath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            iPhonePath = iPhonePath.Substring(0, iPhonePath.LastIndexOf('/'));
            return Path.Combine(Path.Combine(iPhonePath, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string iPhonePath = Application.persistentDataPath;
            iPhonePath = iPhonePath.Substring(0, iPhonePath.LastIndexOf('/'));
            return Path.Combine(iPhonePath, filename);
        }

        else
        {
            //Gets the path to for Win, Mac etc.
            string iPhonePath = Application.dataPath;
            iPhonePath = iPhonePath.Substring(0, iPhonePath.LastIndexOf('/'));
            return Path.Combine(iPhonePath, filename);
        }
    }

    /// <summary>
    /// Checks if was awake to avoid repeating
    /// </summary>
    private static bool WasAwake = false;

    void Awake()
    {
        //don't destroy flurry helper
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(this);

        //check if was awake or not to prevent execution repeating
        if (!WasAwake)
        {
            //Start session
            StartSession();

            //execute On Start Session
            OnStartSession();

            //set filename to current timestamp
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            double timeFromEpoch = (System.DateTime.UtcNow - epochStart).TotalSeconds;
            // The name is the seconds since epochStart written as a number, so each run writes to
            // a new file.
            filename = timeFromEpoch.ToString();
        }

        //set was awake
        WasAwake = true;
    }

    /// <summary>
    /// Ends session by pausing
    /// </summary>
    /// <param name="pause"></param>
    void OnApplicationPause(bool pause)
    {
        // Pausing ends the session, and resuming starts a new one with the same key.
        if (pause)
        {
            EndSession();
        }
        else
        {
            StartSession();
        }
    }

    /// <summary>
    /// Ends session when quitting.
    /// </summary>
    void OnApplicationQuit()
    {
        //save the data
        PlayerPrefs.Save();

        //end session
        EndSession();
    }

    private float timer;
    void Update()
    {
        timer += Time.deltaTime;

        // The timer restarts at 0 rather than keeping the overshoot, so reports come slightly more
        // than ten seconds apart. Time is whole seconds since start, and FPS is
        // FPSCounter.CurrentFPS rounded.
        if (timer > 10f)
        {
            timer = 0;

            FlurryAgent.Instance.logEvent(FlurryEvents.Boot_Speed,
                    new Dictionary<string, string> { { "Time", Mathf.RoundToInt(Time.time).ToString() },{ "FPS", Mathf.Round(FPSCounter.CurrentFPS).ToString()} });
        }
    }
}

/// <summary>
/// JsonMapper writes and reads these public fields; a fresh object is the starting state when
/// nothing is stored.
/// </summary>
public class FlurryData
{
    public int SessionCount = 0;
    public int MainMenuShown = 0;
    public int MainMenuPlayClicked = 0;
    public int RetryClicked = 0;
    public int StartClicked = 0;
    public int ClickEp11 = 0;
    public int ClickEp21 = 0;
    public int ClickEp31 = 0;
    public string FightResult = string.Empty;

    public int FightStart = 0;
    /// <summary>
    /// Stage numbers whose first start has been logged (LevelWon does the same for first wins); the
    /// Contains checks keep each stage in a list only once.
    /// </summary>
    public List<int> LevelStart = new List<int>();
    public List<int> LevelWon = new List<int>();
    public int StageReplayCount = 0;
}
