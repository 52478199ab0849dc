// Stand-in for the game engine: the immediate-mode GUI; nothing is drawn, what would be drawn is recorded.
namespace UnityEngine
{
    /// <summary>
    /// Buttons, toggles and labels add their text to Engine.GUIShown; a button or toggle whose text
    /// the start tapped (Engine.TapGUI) reports one click.
    /// </summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static bool Button(Rect position, string text)
        {
            Engine.shown.Add(text);
            return Engine.Tapped(text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            Engine.shown.Add(text);
            return Engine.Tapped(text) ? !value : value;
        }

        public static void Label(Rect position, string text) { Engine.shown.Add(text); }

        /// <summary>
        /// No keyboard reaches the field, so the text comes back as it was.
        /// </summary>
        public static string TextField(Rect position, string text) { return text; }

        /// <summary>
        /// Nothing scrolls without a pointer over the view.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
