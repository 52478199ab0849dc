/*
 * Static store for player settings and progress, held as one UData object serialized to JSON under
 * the PlayerPrefs key "user". Each getter loads it lazily through Init on first use, and each
 * setter writes one field and calls Save, which re-serializes the whole object. Booleans are
 * stored as ints, with 1 meaning true. DeleteAll wipes PlayerPrefs and rebuilds the defaults.
 */
using LitJson;
using UnityEngine;

public class UserData
{
    private static UData data;
    public static string APPURL = "https://play.google.com/store/apps/details?id=com.cyrevex.ufo_resistance";

    public static void Init(bool reset = false)
    {
        // With reset, or with no saved key, the JSON of a fresh UData is parsed instead, so the
        // defaults come from UData's field initializers.
        var json = PlayerPrefs.HasKey("user") && !reset ? PlayerPrefs.GetString("user") : string.Empty;
        if (json.Equals(string.Empty))
            json = JsonMapper.ToJson(new UData { });
        data = JsonMapper.ToObject<UData>(json);
        // Saving right after loading writes back the full object, so fields absent from the stored
        // JSON keep their initializer values and are stored.
        Save();
    }

    public static bool Music
    {
        get
        {
            if (data == null)
                Init();
            // Only exactly 1 reads as true; a stored 0 or 2 both read as false.
            return data.Music == 1;
        }
        set
        {
            data.Music = value ? 1 : 0;
            Save();
        }
    }

    public static bool Sound
    {
        get
        {
            if (data == null)
                Init();
            return data.Sound == 1;
        }
        set
        {
            data.Sound = value ? 1 : 0;
            Save();
        }
    }

    public static bool Effects
    {
        get
        {
            if (data == null)
                Init();
            return data.Effects == 1;
        }
        set
        {
            data.Effects = value ? 1 : 0;
            Save();
        }
    }

    public static int Stage
    {
        get
        {
            if (data == null)
                Init();
            return data.Stage;
        }
        set
        {
            data.Stage = value;
            Save();
        }
    }

    public static float Sensitive
    {
        get
        {
            if (data == null)
                Init();
            return data.Sensitive;
        }
        set
        {
            data.Sensitive = value;
            Save();
        }
    }

    public static int RateLaterCount
    {
        get
        {
            if (data == null)
                Init();
            return data.RateLaterCount;
        }
        set
        {
            data.RateLaterCount = value;
            Save();
        }
    }

    public static bool RateClicked
    {
        get
        {
            if (data == null)
                Init();
            return data.RateClicked == 1;
        }
        set
        {
            data.RateClicked = value ? 1 : 0;
            Save();
        }
    }

    public static void Save()
    {
        if (data == null)
            Init();
        var json = JsonMapper.ToJson(data);
        PlayerPrefs.SetString("user", json);
    }

    public static bool PlayFC
    {
        get
        {
            if (data == null)
                Init();
            return data.PlayFC == 1;
        }
        set
        {
            data.PlayFC = value ? 1 : 0;
            Save();
        }
    }

    /// <summary>
    /// Clears every PlayerPrefs key, not only "user", then Init(true) builds fresh defaults and
    /// saves them.
    /// </summary>
    public static void DeleteAll()
    {
        Debug.Log("DELETE ALL USER");
        PlayerPrefs.DeleteAll();
        Init(true);
    }
}

/// <summary>
/// Defaults for a new player: music, sound and effects on, sensitivity 1.5, stage 1, and the rating
/// counters and PlayFC at 0.
/// </summary>
public class UData
{
    public int RateLaterCount;
    public int RateClicked;
    public int PlayFC;
    public int Music = 1;
    public int Sound = 1;
    public int Effects = 1;
    public float Sensitive = 1.5f;
    public int Stage = 1;
}
