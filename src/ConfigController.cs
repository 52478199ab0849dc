/*
 * Holds the game's tuning values as strings in the static parameters dictionary, filled from
 * defaultParameters in Awake and read through FindFloat. While Visible is true, OnGUI draws an
 * editor that lists every key containing "*" with a text field for its value. LOAD replaces the
 * dictionary with a file's contents, SAVE writes the edited values out, and NEW restores the
 * defaults. Files hold a single line of "key:value;" pairs, in the folder chosen by
 * pathForDocumentsFile. Ready turns false in Awake and true in Start.
 */
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

//This script fills the variable Parameters, while the boolean "Ready" set as false. 

public class ConfigController : MonoBehaviour
{
    public string configName;
    bool showConfig;

    string[] keys;
    string[] values;
    /// <summary>
    /// Static count of rows in use in keys and values; 0 makes OnGUI rebuild both arrays on its
    /// next call.
    /// </summary>
    static int rowCount;

    /// <summary>
    /// Each entry is "key:value;", and the string must end with ";" for getConfigFromString to keep
    /// the last pair. Keys without "*", such as "Recoil", are loaded but left out of the editor.
    /// </summary>
    string defaultParameters =
       "config size*:5;" +
       "TarX*:0.5;" +
       "TarY*:0.0;" +
       "TarZ*:27;" +
       "CamX*:0;" +
       "CamY*:1;" +
       "CamZ*:0;" +
       "CamRotX*:0;" +
       "CamRotY*:0;" +
       "CamFOV*:60;" +
       "Effects*:0;" +
       "TarMesh*:1;" +
       "ShowHealth*:0;" +
       "Kills*:10;" +
       "Kills increase*:5;" +
       "Health*:100;" +
       "Humanoid. Aiming time*:2;" +
       "Humanoid. Time before hide*:1;" +
       "Humanoid. Time in cover(default)*:2;" +
       "Humanoid. Time in cover(offset)*:1;" +
       "Humanoid. Health*:16;" +
       "Humanoid. Damage per shot*:2;" +
       "Humanoid. Chance of first*:100;" +
       "Humanoid. Decrease Chance*:25;" +
       "Humanoid. Health to flee*:0;" +
       "Humanoid. Chance of flee*:0;" +
       "Bug. Walking speed*:0.15;" +
       "Bug. diff speed*:0.03;" +
       "Bug. Chance of stop*:8;" +
       "Bug. Aiming time*:2;" +
       "Bug. Time before move*:1.5;" +
       "Bug. Chance of first*:60;" +
       "Bug. Decrease Chance*:30;" +
       "Bug. Health*:20;" +
       "Bug. Shooting damage*:4;" +
       "Bug. Projectile speed*:0.15;" +
       "Bug. Melee damage*:3;" +
       "Bug. Melee damage frequency*:3;" +
       "Mutant. Walking speed*:0.25;" +
       "Mutant. diff speed*:0.04;" +
       "Mutant. Health*:60;" +
       "Mutant. Damage*:5;" +
       "Mutant. Damage frequency*:2;" +
       "AI. Slowing modifier time*:0.3;" +
       "AI. Slowing modifier koff*:0.1;" +
       "AI. Headshot damage multiplier*:3;" +
       "Humanoid. Spawn chance*:5;" +
       "Humanoid. Spawn chance increase*:4;" +
       "Humanoid. Spawn chance cap*:70;" +
       "Humanoid. Spawn latency*:0;" +
       "Bug. Spawn chance*:1;" +
       "Bug. Spawn chance increase*:5;" +
       "Bug. Spawn chance cap*:70;" +
       "Bug. Spawn latency*:30;" +
       "Mutant. Spawn chance*:10;" +
       "Mutant. Spawn chance increase*:10;" +
       "Mutant. Spawn chance cap*:40;" +
       "Mutant. Spawn latency*:60;" +
       "Spawn. Spawn interval*:5;" +
       "Spawn. Level time increase*:10;" +
       "Spawn. Normal monster number*:2;" +
       "Spawn. Monster number spawn modifier:1;" +
       "Spawn. Monster number increase*:0.15;" +
       "Spawn. Kill spawn modifier*:15;" +
       "Accuracy*:1;" +
       "Recoil:1;" +
       "Damage*:3;" +
       "Rate of fire*:0.15;" +
       "Reload speed*:2;" +
       "Ammo*:30;" +
       "Grenade*:1;" +
       "Kill score*:1;" +
       "Headshot score*:3;" +
       "Multikill interval*:1;" +
       "Multikill score multiplier*:0.25;" +
       "Survival time score multiplier*:2;" +
       "Sensitivity*:1;" +
       "Max Recoil*:7;" +
       "Recoil increase speed*:0.8;" +
       "Recoil reduction speed*:0.5;";

    //External
    string name = "config.txt";

    /// <summary>
    /// parameters dict
    /// </summary>
    public static Dictionary<string, string> parameters = null;

    /// <summary>
    /// flag if loading was complete
    /// </summary>
    public static bool Ready
    {
        set;
        get;
    }

    public static bool Visible
    {
        get; private set;
    }

    void Awake()
    {
        Ready = false;
        Visible = true;

        configName = "config.txt";

        // Each Awake replaces parameters with a new dictionary, dropping any values loaded or
        // edited before.
        parameters = getConfigFromString(defaultParameters);

        Debug.Log(putConfigToString(parameters));
    }

    // Use this for initialization
    void Start()
    {
        Visible = false;
        showConfig = false;

        Ready = true;
    }

    void Update()
    {
    }

    /// <summary>
    /// Throws until Awake has filled parameters.
    /// </summary>
    public static float FindFloat(string inString)
    {
        // Only "config size*" has a fallback (5); any other missing key makes the indexer throw
        // KeyNotFoundException.
        if ((!parameters.ContainsKey(inString)) && (inString == "config size*"))
        {
            return 5;
        }

        // Invariant culture makes "0.15" parse the same in every locale; a non-numeric value
        // throws FormatException.
        return float.Parse(parameters[inString], CultureInfo.InvariantCulture);
    }

    Dictionary<string, string> getConfigFromString(string config)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();

        string[] lines;
        string[] words;
        lines = config.Split(';');

        // The piece after the final ";" is skipped: "A*:1;B:2;" splits into "A*:1", "B:2" and "",
        // giving two entries. Without a trailing ";" the last pair is lost.
        for (int i = 0; i < lines.Length - 1; i++)
        {
            words = lines[i].Split(':');
            // Only the text between the first and second ":" becomes the value. A repeated key
            // makes Add throw ArgumentException, and a piece with no ":" throws
            // IndexOutOfRangeException.
            result.Add(words[0], words[1]);
        }

        return result;
    }

    string putConfigToString(Dictionary<string, string> dict)
    {
        string result = string.Empty;

        foreach (KeyValuePair<string, string> key in dict)
        {
            // Every pair, starred or not, ends with ";", which is the format getConfigFromString
            // expects.
            result += key.Key + ":" + key.Value + ";";
        }

        return result;
    }

    public static void Show(bool state)
    {
        Visible = state;
        // A rowCount of 0 makes the next OnGUI rebuild the editor rows from the current
        // parameters.
        rowCount = 0;
    }

    void OnGUI()
    {
        if (!Visible)
        {
            return;
        }

        // Sizes scale with "config size*": the default 5 gives 200-pixel columns and 25-pixel
        // rows.
        int columnWidth = Mathf.CeilToInt(40 * ConfigController.FindFloat("config size*"));
        int rowHeight = Mathf.CeilToInt(5 * ConfigController.FindFloat("config size*"));
        int x = 0, y = 0, height = Screen.height;

        // The key and value arrays are built when the editor is shown (Show sets rowCount to 0) and
        // then edited in place; rowCount is the number of rows in use.
        if (keys == null || rowCount == 0)
        {
            keys = new string[parameters.Count];
            values = new string[parameters.Count];
            foreach (KeyValuePair<string, string> key in parameters)
            {
                if (key.Key.Contains("*"))
                {
                    keys[rowCount] = key.Key;
                    values[rowCount] = key.Value;
                    rowCount++;
                }
            }
        }

        name = GUI.TextField(new Rect(x, y, columnWidth / 2, rowHeight), name);
        y += rowHeight;
        // Moves to a new column once four more rows would pass the bottom of the screen; each
        // column step is four thirds of columnWidth, 266 pixels by default.
        if (rowHeight * 4 + y > height)
        {
            y = 0;
            x += columnWidth * 4 / 3;
        }

        if (GUI.Button(new Rect(x, y, columnWidth / 3, rowHeight * 2), "LOAD"))
        {
            this.configName = name;
            // Only the file's first line is read; with no file the defaults come back, and
            // rowCount 0 rebuilds the rows on the next frame.
            string configFile = readStringFromFile(configName);
            if (configFile == null)
            {
                ConfigController.parameters = getConfigFromString(defaultParameters);
                rowCount = 0;
            }
            else
            {
                ConfigController.parameters = getConfigFromString(configFile);
                keys = null;
                values = null;
                keys = new string[parameters.Count];
                values = new string[parameters.Count];
                rowCount = 0;
                foreach (KeyValuePair<string, string> key in parameters)
                {
                    if (key.Key.Contains("*"))
                    {
                        keys[rowCount] = key.Key;
                        values[rowCount] = key.Value;
                        rowCount++;
                    }
                }
            }
        }

        if (GUI.Button(new Rect(x + columnWidth * 1 / 3, y, columnWidth / 3, rowHeight * 2), "SAVE"))
        {
            this.configName = name;
            // Edited text goes back into parameters as typed; a value containing ";" or ":" will
            // not read back as the same pair.
            for (int i = 0; i < rowCount; i++)
            {
                ConfigController.parameters[keys[i]] = values[i];
            }
            writeStringToFile(putConfigToString(ConfigController.parameters), configName);
            keys = null;
            values = null;
            keys = new string[parameters.Count];
            values = new string[parameters.Count];
            rowCount = 0;
            foreach (KeyValuePair<string, string> key in parameters)
            {
                if (key.Key.Contains("*"))
                {
                    keys[rowCount] = key.Key;
                    values[rowCount] = key.Value;
                    rowCount++;
                }
            }
        }
        if (GUI.Button(new Rect(x + columnWidth * 2 / 3, y, columnWidth / 3, rowHeight * 2), "NEW"))
        {
            // Drops edits and loaded values; the rows are rebuilt at once from the defaults.
            ConfigController.parameters = getConfigFromString(defaultParameters);
            keys = null;
            values = null;
            keys = new string[parameters.Count];
            values = new string[parameters.Count];
            rowCount = 0;
            foreach (KeyValuePair<string, string> key in parameters)
            {
                if (key.Key.Contains("*"))
                {
                    keys[rowCount] = key.Key;
                    values[rowCount] = key.Value;
                    rowCount++;
                }
            }
        }
        y += rowHeight * 2;

        for (int i = 0; i < rowCount; i++)
        {
            if (rowHeight * 2 + y > height)
            {
                y = 0;
                x += columnWidth * 4 / 3;
            }
            GUI.Label(new Rect(x, y, columnWidth, rowHeight), keys[i]);
            // TextField returns the edited text, so values holds the editor's state between
            // frames; parameters only change on SAVE.
            values[i] = GUI.TextField(new Rect(x + columnWidth, y, columnWidth / 4, rowHeight), values[i]);
            y += rowHeight;
        }
        if (rowHeight * 2 + y > height)
        {
            y = 0;
            x += columnWidth * 2;
        }
    }

    public void writeStringToFile(string str, string filename)
    {
        string path = pathForDocumentsFile(filename);
        // FileMode.Create replaces any existing file; WriteLine adds a line break, which ReadLine
        // in readStringFromFile drops.
        FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
        StreamWriter sw = new StreamWriter(file);
        sw.WriteLine(str);

        sw.Close();
        file.Close();
    }

    public string readStringFromFile(string filename)
    {
        string path = pathForDocumentsFile(filename);
        if (File.Exists(path))
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(file);

            // An empty file makes ReadLine return null, which LOAD treats like a missing file.
            string str = sr.ReadLine();
            sr.Close();
            file.Close();

            return str;
        }
        else
        {
            return null;
        }
    }

    public string pathForDocumentsFile(string filename)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //Gets the path to the Documents folder on the iPhone
            string iPhonePath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            // After trimming the last five characters of dataPath, drops the last folder and uses
            // that folder's Documents directory.
            iPhonePath = iPhonePath.Substring(0, iPhonePath.LastIndexOf('/'));
            return Path.Combine(Path.Combine(iPhonePath, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string iPhonePath = Application.persistentDataPath;
            iPhonePath = iPhonePath.Substring(0, iPhonePath.LastIndexOf('/'));
            // On Android the file goes in the parent folder of persistentDataPath.
            return Path.Combine(iPhonePath, filename);
        }

        else
        {
            //Gets the path to for Win, Mac etc.
            string iPhonePath = Application.dataPath;
            // Elsewhere it goes in the parent of dataPath, e.g. "/Games/App/App_Data" gives
            // "/Games/App/config.txt".
            iPhonePath = iPhonePath.Substring(0, iPhonePath.LastIndexOf('/'));
            return Path.Combine(iPhonePath, filename);
        }
    }
}
