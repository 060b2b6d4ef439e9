// Stand-in for Unity (not the real engine): GUISkin, GUIStyle (with the stand-in's fixed-width font metrics), RectOffset, GUIContent, TextAnchor, ScaleMode.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's GUI styles and skins with fixed-width font metrics instead of real ones; a
	/// skin finds built-in and custom styles by case-insensitive name.
	/// </summary>
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum ScaleMode { StretchToFill, ScaleToFit }

	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		/// <summary>
		/// top and bottom are internal here; Unity's RectOffset makes them public.
		/// </summary>
		internal int top { get; set; }
		internal int bottom { get; set; }

		public Rect Remove(Rect rect)
		{
			return new Rect(rect.x + left, rect.y + top, rect.width - left - right, rect.height - top - bottom);
		}

		internal RectOffset Copy()
		{
			return new RectOffset { left = left, right = right, top = top, bottom = bottom };
		}
	}

	public class GUIStyle
	{
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public RectOffset border { get; set; } = new RectOffset();
		public RectOffset overflow { get; set; } = new RectOffset();
		// Fixed size of a control in GUILayout (0 = none).
		internal float fixedWidth, fixedHeight;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			alignment = other.alignment;
			border = other.border.Copy();
			overflow = other.overflow.Copy();
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		// Fixed-width font: a character is half the font size wide, a line the font size + 4 high.
		float CharWidth { get { return (fontSize == 0 ? 12 : fontSize) / 2f; } }
		internal float LineHeight { get { return (fontSize == 0 ? 12 : fontSize) + 4; } }

		// Size of the content on one line per text line; an image sits left of the text.
		internal Vector2 CalcSize(GUIContent content)
		{
			string text = content.text ?? "";
			float w = 0, h = 0;
			if (text.Length > 0 || content.image == null) {
				string[] lines = text.Split('\n');
				w = lines.Max(l => l.Length) * CharWidth;
				h = lines.Length * LineHeight;
			}
			if (content.image != null) {
				w += content.image.width;
				h = Math.Max(h, content.image.height);
			}
			return new Vector2(w, h);
		}

		// Height of the content with its text wrapped at width.
		public float CalcHeight(GUIContent content, float width)
		{
			string text = content.text ?? "";
			float h = 0;
			if (text.Length > 0 || content.image == null) {
				// Breaks text every perLine characters, whatever the word breaks, unlike Unity's
				// font layout: width 60 at font size 12 gives 10 per line, so 25 characters take
				// three lines, 48 high.
				int perLine = Math.Max(1, (int)(width / CharWidth));
				foreach (string l in text.Split('\n'))
					h += LineHeight * Math.Max(1, (l.Length + perLine - 1) / perLine);
			}
			if (content.image != null)
				h = Math.Max(h, content.image.height);
			return h;
		}
	}

	public class GUISkin : Object
	{
		static readonly string[] builtInNames = {
			"box", "button", "toggle", "label", "textField", "textArea", "window",
			"horizontalSlider", "horizontalSliderThumb", "verticalSlider", "verticalSliderThumb",
			"horizontalScrollbar", "horizontalScrollbarThumb", "horizontalScrollbarLeftButton", "horizontalScrollbarRightButton",
			"verticalScrollbar", "verticalScrollbarThumb", "verticalScrollbarUpButton", "verticalScrollbarDownButton", "scrollView"
		};
		readonly List<GUIStyle> builtIns = new List<GUIStyle>();

		// The skin's own styles, found by name too (host-set).
		public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

		public GUISkin()
		{
			foreach (string n in builtInNames)
				builtIns.Add(new GUIStyle { name = n });
			FindStyle("box").alignment = TextAnchor.UpperCenter;
			FindStyle("button").alignment = TextAnchor.MiddleCenter;
			FindStyle("window").alignment = TextAnchor.UpperCenter;
		}

		public GUIStyle label { get { return FindStyle("label"); } }
		public GUIStyle box { get { return FindStyle("box"); } }

		public GUIStyle FindStyle(string styleName)
		{
			return builtIns.Concat(customStyles).FirstOrDefault(s => string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
		}
	}
}
