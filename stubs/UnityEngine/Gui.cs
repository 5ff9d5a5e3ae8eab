// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUIStyle,
// GUIStyleState, GUISkin, GUIContent, Event, Screen): calls draw nothing and return their default,
// so no button is pressed (a named text field with the keyboard focus takes the frame's typed
// text); styles, skins and statics keep what is set. Not Unity; only the
// members the game calls.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// How a style draws in one state: its background image.
	/// </summary>
	public class GUIStyleState
	{
		public Texture2D background;

		internal GUIStyleState Copy()
		{
			return new GUIStyleState { background = background };
		}
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public float fixedWidth;
		public float fixedHeight;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			active = other.active.Copy();
			onNormal = other.onNormal.Copy();
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}

		/// <summary>
		/// A style named by a string is the current skin's style of that name, as Unity reads it.
		/// </summary>
		public static implicit operator GUIStyle(string styleName)
		{
			return GUI.skin.GetStyle(styleName);
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		/// <summary>
		/// The skin's style of that name (its own or a custom one, case aside), or null.
		/// </summary>
		public GUIStyle FindStyle(string styleName)
		{
			return new[] { label, button, horizontalSlider, horizontalSliderThumb }.Concat(customStyles)
				.FirstOrDefault(s => s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The skin's style of that name, or a plain one as Unity falls back to.
		/// </summary>
		public GUIStyle GetStyle(string styleName)
		{
			return FindStyle(styleName) ?? new GUIStyle { name = styleName };
		}
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent(string text) : this(text, null, "")
		{
		}

		public GUIContent(string text, string tooltip) : this(text, null, tooltip)
		{
		}

		public GUIContent(string text, Texture image) : this(text, image, "")
		{
		}

		public GUIContent(Texture image, string tooltip) : this("", image, tooltip)
		{
		}

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}
	}

	/// <summary>
	/// The GUI event being handled; a run sets it to make a mouse event.
	/// </summary>
	public class Event
	{
		public static Event current = new Event();

		public bool isMouse;
		public Vector2 mousePosition;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		private static readonly GUISkin defaultSkin = new GUISkin();
		private static GUISkin currentSkin = defaultSkin;

		public static int depth;
		public static bool enabled = true;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

		/// <summary>
		/// The skin the controls draw with; null brings back the default one.
		/// </summary>
		public static GUISkin skin
		{
			get { return currentSkin; }
			set { currentSkin = value ?? defaultSkin; }
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void Label(Rect position, Texture image)
		{
		}

		public static void Label(Rect position, GUIContent content)
		{
		}

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return false;
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			return value;
		}

		public static string TextField(Rect position, string text)
		{
			return Typed(text, -1);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return Typed(text, maxLength);
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			return Typed(text, maxLength);
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			return value;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
		}

		public static void BeginGroup(Rect position)
		{
		}

		public static void BeginGroup(Rect position, Texture image)
		{
		}

		public static void EndGroup()
		{
		}

		/// <summary>
		/// Runs the window's function, as Unity does while drawing it, and leaves it where it is.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			func(id);
			return clientRect;
		}

		public static void SetNextControlName(string name)
		{
			nextControlName = name;
		}

		/// <summary>
		/// Gives the keyboard to the control of that name from now on.
		/// </summary>
		public static void FocusControl(string name)
		{
			focusedControlName = name;
		}

		private static string nextControlName;
		private static string focusedControlName;

		/// <summary>
		/// A text field named by SetNextControlName that has the keyboard takes this frame's typed
		/// characters (Input.inputString): backspace deletes, a newline isn't kept in a single line.
		/// </summary>
		private static string Typed(string text, int maxLength)
		{
			string name = nextControlName;
			nextControlName = null;
			if (name == null || name != focusedControlName)
			{
				return text;
			}
			foreach (char c in Input.inputString)
			{
				if (c == '\b')
				{
					text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
				}
				else if (c != '\n' && c != '\r' && (maxLength <= 0 || text.Length < maxLength))
				{
					text += c;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// A size hint for a layout control; nothing is laid out.
	/// </summary>
	public class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return false;
		}

		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return false;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return value;
		}

		public static void Space(float pixels)
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption ExpandWidth(bool expand)
		{
			return new GUILayoutOption();
		}
	}
}
