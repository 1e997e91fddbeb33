// Stand-in for Unity's engine (immediate-mode GUI, Gizmos, Font): draws nothing; buttons are never pressed and fields keep their values.
using System;

namespace UnityEngine
{
	public class Font : Object
	{
		public int fontSize;
		public bool dynamic = true;
		public Material material;

		public Font()
		{
			name = "";
		}

		public Font(string name)
		{
			this.name = name;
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
		public string name = "";
		public int fontSize;
		public FontStyle fontStyle;
		public Font font;
		public bool wordWrap;
		public bool richText = true;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			font = other.font;
			wordWrap = other.wordWrap;
			richText = other.richText;
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
		public GUIStyle window = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
		public GUIStyle verticalSlider = new GUIStyle();
		public GUIStyle verticalSliderThumb = new GUIStyle();
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}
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
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		public static bool changed;

		public static GUISkin skin
		{
			get { return currentSkin != null ? currentSkin : (currentSkin = new GUISkin()); }
			set { currentSkin = value; }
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

		public static void Box(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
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

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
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

		public static GUILayoutOption MinWidth(float minWidth)
		{
			return new GUILayoutOption("MinWidth", minWidth);
		}

		public static GUILayoutOption MinHeight(float minHeight)
		{
			return new GUILayoutOption("MinHeight", minHeight);
		}

		public static GUILayoutOption ExpandWidth(bool expand)
		{
			return new GUILayoutOption("ExpandWidth", expand ? 1f : 0f);
		}

		public static GUILayoutOption ExpandHeight(bool expand)
		{
			return new GUILayoutOption("ExpandHeight", expand ? 1f : 0f);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void Space(float pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return false;
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return value;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			return text;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return value;
		}

		public static float VerticalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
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

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}
}
