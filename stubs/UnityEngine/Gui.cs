// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, Screen):
// calls draw nothing and return their default, so no button is pressed. Not Unity; only the
// members the game calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];

		/// <summary>
		/// The custom style of that name, or a plain one as Unity falls back to.
		/// </summary>
		public GUIStyle GetStyle(string styleName)
		{
			return customStyles.FirstOrDefault(s => s != null && s.name == styleName) ?? new GUIStyle { name = styleName };
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		public static void Box(Rect position, string text)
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

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			return value;
		}
	}
}
