// Stand-in for the game engine: time, input, screen, application, saved preferences, resources, log and random numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Game time: each frame is a fixed step.
    /// </summary>
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.Step;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>
    /// Keys, touches and the pointer as the start sets them through Engine.
    /// </summary>
    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
        public static Vector3 mousePosition => Engine.mouse;
        public static int touchCount => Engine.touches.Length;
        public static Touch[] touches => (Touch[])Engine.touches.Clone();
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 800;
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static bool isPlaying => true;
        public static string persistentDataPath { get; internal set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string dataPath { get; internal set; } = persistentDataPath + "/Data";

        /// <summary>
        /// The level loads at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name) => Engine.QueueLoad(name);

        /// <summary>
        /// Progress rises over four frames, then the level loads at the end of that frame.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name) => Engine.QueueLoadAsync(name);

        public static void Quit() => Engine.QuitRequested = true;
        public static void OpenURL(string url) => Console.Out.WriteLine("Open URL: " + url);
    }

    /// <summary>
    /// Saved strings, kept in PlayerPrefs.json under persistentDataPath and written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs = new Dictionary<string, string>();

        static string PrefsFile => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            prefs = File.Exists(PrefsFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PrefsFile)) : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static string GetString(string key) => prefs.TryGetValue(key, out string v) ? v : string.Empty;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PrefsFile, JsonSerializer.Serialize(prefs));
        }
    }

    /// <summary>
    /// Text read from a file of the resource folder.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
        public override string ToString() => text;
    }

    /// <summary>
    /// Registered prefabs, text files from Engine.ResourcePath and placeholder sound clips; the
    /// same name gives the same object.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o;
            GameObject prefab;
            if (systemTypeInstance == typeof(AudioClip))
            {
                if (!Engine.loaded.TryGetValue("clip:" + path, out o))
                    Engine.loaded["clip:" + path] = o = new AudioClip(Path.GetFileName(path), 1f);
            }
            else if (Engine.prefabs.TryGetValue(path, out prefab)) o = prefab;
            else if (!Engine.loaded.TryGetValue(path, out o))
            {
                string file = new[] { ".txt", ".xml", ".bytes", "" }.Select(e => Path.Combine(Engine.ResourcePath, path + e)).FirstOrDefault(File.Exists);
                if (file != null)
                    Engine.loaded[path] = o = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
    }

    /// <summary>
    /// The log: one line per message on standard output.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));

        /// <summary>
        /// Nothing is drawn here.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    /// <summary>
    /// Random numbers; float ranges include both ends, int ranges exclude the maximum.
    /// </summary>
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int current;

        public static int seed { get => current; set => rng = new System.Random(current = value); }
        public static float value => rng.Next(0x1000001) / (float)0x1000000;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static float RandomRange(float min, float max) => Range(min, max);
        public static int RandomRange(int min, int max) => Range(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = value * 2 * Math.PI, radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
