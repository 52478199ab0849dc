// The start: builds the scenes in code (Scenes), loads "Menu" and turns typed lines into touches, keys and time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game from lines: `dotnet run --project host [dataFolder]` reads them on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Launcher.Boot(args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "rail-shooter"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            if (!Launcher.Line(line))
                return;
        }
        Launcher.Line("quit");
    }
}

/// <summary>
/// The engine's part: boots the engine stand-in with the scenes and runs one typed line at a time.
/// </summary>
public static class Launcher
{
    /// <summary>
    /// Number of frames run after most actions, so the scripts' responses show before the next line
    /// is read. For example, Boot runs three frames after loading "Menu".
    /// </summary>
    const int After = 3;
    const string Usage = "lines: tap NAME | hold NAME SECONDS | drag NAME DX DY | type NAME TEXT | select NAME ITEM | key KEY | wait SECONDS | pause | resume | screen | quit";
    static readonly string[] Music = { Sound.MENU_THEME1, Sound.MENU_THEME2, Sound.MENU_GAME_THEME, Sound.MUSIC_WIN, Sound.MUSIC_LOSE };

    /// <summary>
    /// Resets the engine to dataFolder, registers the prefabs and scenes, loads "Menu" and runs a
    /// few frames.
    /// </summary>
    public static void Boot(string dataFolder)
    {
        Engine.Reset(dataFolder);
        Scenes.Register();
        Engine.LoadLevel("Menu");
        Frames(After);
    }

    /// <summary>
    /// Runs one line; false once the program should end (quit, or the game quit).
    /// </summary>
    public static bool Line(string line)
    {
        // Splits the line at most once on whitespace (a null separator array means whitespace)
        // into a command word and the rest. For example, "type EmailInput a b" gives w = ["type",
        // "EmailInput a b"].
        string[] w = (line ?? string.Empty).Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return true;
        string rest = w.Length > 1 ? w[1].Trim() : string.Empty;
        // The rest is also split into words for the commands with fixed arguments. A missing word
        // throws IndexOutOfRangeException, which the catch below turns into the usage message.
        string[] a = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0].ToLowerInvariant())
            {
                // tap takes the whole rest as the name, so a name may contain spaces. An empty
                // name throws FormatException through Need.
                case "tap": Tap(Need(rest)); break;
                case "hold": Hold(a[0], Num(a[1])); break;
                case "drag": Drag(a[0], Num(a[1]), Num(a[2])); break;
                // Because rest is trimmed and starts with a[0], cutting a[0].Length characters
                // leaves the text after the name, spaces included. For example, "select
                // LanguagePopup Russian" gives the name "LanguagePopup" and the item "Russian".
                case "type": Type(a[0], Need(rest.Substring(a[0].Length).Trim())); break;
                case "select": Select(a[0], Need(rest.Substring(a[0].Length).Trim())); break;
                case "key": Key(a[0]); break;
                case "wait": Engine.Run(Num(a[0])); break;
                case "pause": Engine.ApplicationPause(true); break;
                case "resume": Engine.ApplicationPause(false); Frames(After); break;
                case "screen": Report(); break;
                // quit returns at once and skips the QuitRequested check below.
                case "quit": Engine.Quit(); return false;
                default: Console.WriteLine("unknown line: " + line.Trim() + "\n" + Usage); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("incomplete line: " + line.Trim() + "\n" + Usage);
        }
        // After every line, a quit the game itself asked for ends the program the same way a typed
        // quit does.
        if (!Engine.QuitRequested)
            return true;
        Console.WriteLine("the game quit");
        Engine.Quit();
        return false;
    }

    static void Tap(string name)
    {
        // While the config editor is visible, a name on its GUI is tapped there first. One frame
        // is run first when the shown list is empty.
        if (ConfigController.Visible)
        {
            if (Engine.GUIShown.Count == 0)
                Frames(1);
            if (Engine.GUIShown.Contains(name))
            {
                Engine.TapGUI(name);
                Frames(After);
                return;
            }
        }
        // Otherwise the name must match an object with an enabled collider. A tap is a press, one
        // frame, then a release, which runs its own frames.
        GameObject go = Find(name, typeof(Collider));
        if (go == null)
            return;
        Press(go);
        Frames(1);
        Release(go);
    }

    static void Hold(string name, float seconds)
    {
        GameObject go = Find(name, typeof(Collider));
        if (go == null)
            return;
        Press(go);
        Engine.Run(seconds);
        Release(go);
    }

    /// <summary>
    /// Presses, drags in five steps that sum to (dx, dy), one a frame, and releases.
    /// </summary>
    static void Drag(string name, float dx, float dy)
    {
        GameObject go = Find(name, typeof(Collider));
        if (go == null)
            return;
        Press(go);
        // The drag moves in five equal steps, each after one frame. For example, dx = 100 and dy =
        // 0 gives five drags of (20, 0).
        for (int i = 0; i < 5; i++)
        {
            Frames(1);
            UICamera.Drag(go, new Vector2(dx / 5f, dy / 5f));
        }
        Release(go);
    }

    static void Type(string name, string text)
    {
        GameObject go = Find(name, typeof(UIInput));
        if (go == null)
            return;
        UICamera.Type(go, text);
        Frames(After);
    }

    static void Select(string name, string item)
    {
        GameObject go = Find(name, typeof(UIPopupList));
        if (go == null)
            return;
        UIPopupList list = go.GetComponent<UIPopupList>();
        // An unknown item prints the list of valid items and changes nothing.
        if (!list.items.Contains(item))
        {
            Console.WriteLine(name + " has no item " + item + " (" + string.Join(", ", list.items) + ")");
            return;
        }
        list.selection = item;
        Frames(After);
    }

    static void Key(string name)
    {
        KeyCode key;
        // TryParse also accepts numbers, so IsDefined rejects undefined values and the digit test
        // rejects numeric names that happen to match a defined value. name is never empty here,
        // because a[0] comes from a split that removes empty entries.
        if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key) || char.IsDigit(name[0]))
        {
            Console.WriteLine("no key " + name);
            return;
        }
        // Only a key-up is sent for the key.
        Engine.KeyUp(key);
        Frames(After);
    }

    static void Press(GameObject go)
    {
        // The touch is placed at the object's screen point before UICamera gets the press.
        Engine.SetTouch(ScreenPoint(go), true);
        UICamera.Press(go);
    }

    static void Release(GameObject go)
    {
        Engine.SetTouch(ScreenPoint(go), false);
        UICamera.Release(go);
        Frames(After);
    }

    static Vector2 ScreenPoint(GameObject go)
    {
        Camera cam = UICamera.currentCamera;
        // Without a current UI camera, the screen centre is used; width and height are halved with
        // integer division.
        Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2, Screen.height / 2, 0);
        return new Vector2(p.x, p.y);
    }

    /// <summary>
    /// The active object with a component of type (an enabled collider) whose path ends with name
    /// ("Child" or "Parent/Child"); of several, the first path in ordinal order, and it says so.
    /// </summary>
    static GameObject Find(string name, System.Type type)
    {
        List<KeyValuePair<string, GameObject>> found = new List<KeyValuePair<string, GameObject>>();
        // With typeof(Collider), every collider kind is found. Prefixing "/" makes the match cover
        // whole path segments, so "Button" matches "Menu/Button" but not "PlayButton". The Any
        // check counts an object with two colliders once.
        foreach (Component c in Object.FindObjectsOfType(type))
        {
            string path = PathOf(c.transform);
            // Only colliders are tested for being enabled; other component types are taken as they
            // are.
            if ((!(c is Collider) || ((Collider)c).enabled) && ("/" + path).EndsWith("/" + name) && !found.Any(f => f.Value == c.gameObject))
                found.Add(new KeyValuePair<string, GameObject>(path, c.gameObject));
        }
        if (found.Count == 0)
        {
            Console.WriteLine("nothing active named " + name + " (" + (type == typeof(Collider) ? "with a collider" : type.Name) + ")");
            return null;
        }
        // The ordinal sort makes the choice the same on every run, whatever order the objects are
        // returned in.
        found.Sort((x, y) => string.CompareOrdinal(x.Key, y.Key));
        if (found.Count > 1)
            Console.WriteLine(name + ": " + found.Count + " active, took " + found[0].Key);
        return found[0].Value;
    }

    static string PathOf(Transform t)
    {
        // Builds the path from the root down, joined with "/".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// What the screen would show, one thing a line, in hierarchy order; then music and sounds, and
    /// the config editor's GUI while it shows.
    /// </summary>
    static void Report()
    {
        Console.WriteLine("scene " + Scenes.Current);
        Camera cam = MainCamera();
        // Holds the labels already printed on a button line. Walk reaches a button before its
        // Label child, so that label is then skipped.
        HashSet<UILabel> captions = new HashSet<UILabel>();
        // Each root starts a depth-first walk, so children print after their parent.
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
            if (t.parent == null)
                Walk(t, cam, captions);
        List<string> sounds = new List<string>();
        foreach (AudioSource s in Object.FindObjectsOfType(typeof(AudioSource)))
        {
            if (!s.isPlaying)
                continue;
            // A playing source with no clip is reported as "one-shot".
            string clip = s.clip != null ? s.clip.name : "one-shot";
            if (Music.Contains(clip))
                Console.WriteLine("music " + clip + " " + F(s.volume));
            else
                sounds.Add("sound " + clip + " " + F(s.volume));
        }
        // Sound lines are collected so that they print after all music lines.
        sounds.ForEach(Console.WriteLine);
        if (ConfigController.Visible)
            Engine.GUIShown.ForEach(s => Console.WriteLine("gui " + s));
    }

    static void Walk(Transform t, Camera cam, HashSet<UILabel> captions)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeSelf)
            return;
        BaseEnemy enemy = t.GetComponent<BaseEnemy>();
        EnemyBullet shot = t.GetComponent<EnemyBullet>();
        // Enemies and enemy bullets are reported as single things: their children (organs,
        // animations, health bar) are not walked. Disabled or dead enemies and dead bullets print
        // nothing.
        if (enemy != null || shot != null)
        {
            if (enemy != null && enemy.enabled && !enemy.IsDead)
                Console.WriteLine("enemy " + enemy.Type + " " + enemy.Health + (enemy is HumanoidEnemy && ((HumanoidEnemy)enemy).InCover ? " in cover" : string.Empty)
                    + " at " + At(cam, t.FindChild("Body")) + " head " + At(cam, t.FindChild("Head")));
            if (shot != null && !shot.IsDead)
                Console.WriteLine("bullet at " + At(cam, t));
            return;
        }
        EventButton button = t.GetComponent<EventButton>();
        if (button != null)
        {
            UILabel caption = button.Label;
            captions.Add(caption);
            // The button is marked dim when its background's alpha is below 1.
            Console.WriteLine("button " + t.name + (Shown(caption) ? ": " + Text(caption.text) : string.Empty)
                + (button.Background != null && button.Background.alpha < 1f ? " (dim)" : string.Empty));
        }
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && !captions.Contains(label) && Shown(label))
            Console.WriteLine("label " + t.name + ": " + Text(label.text));
        UISlider slider = t.GetComponent<UISlider>();
        if (slider != null)
            Console.WriteLine("slider " + t.name + ": " + F(slider.sliderValue));
        UIScrollBar scroll = t.GetComponent<UIScrollBar>();
        if (scroll != null)
            Console.WriteLine("scroll " + t.name + ": " + F(scroll.scrollValue));
        UIPopupList popup = t.GetComponent<UIPopupList>();
        if (popup != null)
            Console.WriteLine("popup " + t.name + ": " + popup.selection + " (" + string.Join(", ", popup.items) + ")");
        UIInput input = t.GetComponent<UIInput>();
        if (input != null)
            Console.WriteLine("input " + t.name + ": " + input.text + (input.enabled ? string.Empty : " (off)"));
        Aim aim = t.GetComponent<Aim>();
        if (aim != null)
            Console.WriteLine("crosshair at " + Mathf.RoundToInt(aim.ScreenPoint.x) + " " + Mathf.RoundToInt(aim.ScreenPoint.y));
        foreach (Transform child in t)
            Walk(child, cam, captions);
    }

    static Camera MainCamera()
    {
        // Only the Game scene builds "MainCamera"; in Menu this is null and every At gives "?".
        GameObject go = GameObject.Find("MainCamera");
        return go != null ? go.GetComponent<Camera>() : null;
    }

    static string At(Camera cam, Transform t)
    {
        if (cam == null || t == null)
            return "?";
        Vector3 p = cam.WorldToScreenPoint(t.position);
        // A point with z ≤ 0 lies behind the camera, so its screen coordinates mean nothing.
        return p.z <= 0f ? "behind" : Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
    }

    static bool Shown(UILabel l)
    {
        // A label counts as shown only when it is enabled, not fully transparent and has text.
        return l != null && l.enabled && l.alpha > 0f && !string.IsNullOrEmpty(l.text);
    }

    static string Text(string s)
    {
        // Replacing newlines keeps each reported thing on one output line.
        return s.Replace("\n", " | ");
    }

    static string F(float v)
    {
        // Two decimals, invariant culture; for example, 0.5f prints as "0.50".
        return v.ToString("0.00", CultureInfo.InvariantCulture);
    }

    static float Num(string s)
    {
        // The invariant culture makes "0.5" parse the same on every system. Bad input throws
        // FormatException, which Line catches.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static string Need(string s)
    {
        if (s.Length == 0)
            throw new FormatException();
        return s;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            Engine.Frame();
    }
}
