// Stand-in for Unity's engine (immediate-mode GUI, Gizmos, Font): draws nothing; buttons are never pressed and fields keep their values.
using System;

namespace UnityEngine
{
	public class Font : Object
	{
		public Font()
		{
			name = "";
		}

		// Glyphs are not rasterised by the stand-in.
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
		{
		}
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public class GUIStyle
	{
		public int fontSize;

		public GUIStyle()
		{
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly float value;

		internal GUILayoutOption(string kind, float value)
		{
			this.kind = kind;
			this.value = value;
		}
	}

	public static class GUI
	{
		static GUISkin currentSkin;

		public static bool enabled = true;

		public static GUISkin skin
		{
			get { return currentSkin != null ? currentSkin : (currentSkin = new GUISkin()); }
			set { currentSkin = value; }
		}

		public static void Label(Rect position, string text)
		{
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption("Width", width);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption("Height", height);
		}

		/// <summary>
		/// Begin and End calls are not paired or checked here, and no call needs to come from
		/// OnGUI; Unity reports both as errors.
		/// </summary>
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

		public static void Space(float pixels)
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return value;
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
