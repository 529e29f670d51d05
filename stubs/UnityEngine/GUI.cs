// Stand-in for Unity's engine: immediate-mode GUI that records each control a frame draws and answers the player's clicks.
using System.Collections.Generic;
using static System.FormattableString;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { normal.background = other.normal.background; }
		/// <summary>
		/// A style name gives an empty style here; Unity looks the name up in the current skin.
		/// </summary>
		public static implicit operator GUIStyle(string name) => new GUIStyle();
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
	}

	public class GUILayoutOption { }

	public enum EventType { Repaint }

	public class Event
	{
		public EventType type;
		/// <summary>
		/// Always Repaint here; in Unity the type changes with each event.
		/// </summary>
		public static Event current { get; } = new Event { type = EventType.Repaint };
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static int depth;
		/// <summary>
		/// Always empty here, while Unity gives the tooltip of the hovered control.
		/// </summary>
		public static string tooltip => "";
		static GUISkin chosen, standard = new GUISkin();
		public static GUISkin skin { get => chosen ?? standard; set => chosen = value; }

		public static List<string> controls = new List<string>();
		public static string pending;
		public static int pendingN;
		public static bool pendingSlider, done;
		public static float pendingValue;
		static int seen, sliders, blanks;

		internal static void Reset()
		{
			Begin();
			pending = null;
			chosen = null;
			depth = 0;
		}

		internal static void Begin()
		{
			controls.Clear();
			seen = sliders = blanks = 0;
			done = false;
		}

		internal static bool Hit(string caption, bool slider = false) => caption == pending && slider == pendingSlider && ++seen == pendingN && (done = true);

		internal static void Add(string kind, string text, GUIStyle style = null) =>
			controls.Add(kind + (text == "" ? "" : " " + text) + (style?.normal.background is Texture2D t ? " " + t.GetPixel(0, 0) : ""));

		internal static bool Press(string text, GUIStyle style)
		{
			bool hit = Hit(text);
			Add("button", text == "" ? "#" + ++blanks : text, style);
			return hit;
		}

		internal static float Slide(float value)
		{
			if (Hit("", true))
				value = pendingValue;
			Add("slider", ++sliders + Invariant($" {value}"));
			return value;
		}

		public static bool Button(Rect position, string text) => Press(text, null);
		public static void Label(Rect position, string text) => Add("label", text);
	}

	public static class GUILayout
	{
		/// <summary>
		/// Returns rect unchanged, while Unity's window rect can move and resize to fit its layout.
		/// </summary>
		public static Rect Window(int id, Rect rect, GUI.WindowFunction func, string title, params GUILayoutOption[] options)
		{
			GUI.Add("window", title);
			func(id);
			return rect;
		}

		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Press(text, null);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Press(text, style);
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Add("label", text);
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Add("box", text, style);
		public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] options) => GUI.Slide(value);

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			if (GUI.Hit(text))
				value = !value;
			GUI.Add("toggle", (value ? "on " : "off ") + text);
			return value;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
				if (GUI.Hit(texts[i]))
					selected = i;
			for (int i = 0; i < texts.Length; i++)
				GUI.Add("toggle", (i == selected ? "on " : "off ") + texts[i]);
			return selected;
		}

		/// <summary>
		/// Scroll positions come back unchanged here; Unity returns the position after scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 position, params GUILayoutOption[] options) => position;
		public static Vector2 BeginScrollView(Vector2 position, bool alwaysHorizontal, bool alwaysVertical, params GUILayoutOption[] options) => position;
		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect rect) { }
		public static void EndArea() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
		public static GUILayoutOption MaxWidth(float width) => new GUILayoutOption();
		public static GUILayoutOption MaxHeight(float height) => new GUILayoutOption();
	}
}
