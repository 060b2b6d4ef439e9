// Stand-in for Unity (not the real engine): the host's side of the GUI: what the last Repaint drew, and clicks.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	// One thing the last Repaint drew: kind (Label, Button, RepeatButton, Toggle, Texture, Box, Window),
	// screen rect, text, texture name (null when none), style name, GUI.color.
	public sealed record DrawnItem(string Kind, Rect Rect, string Text, string Texture, string Style, Color Color)
	{
		static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

		// One line: kind, rect (x, y, width x height), text, then texture, style and color when set.
		public override string ToString()
		{
			string s = Kind + " (" + F(Rect.x) + ", " + F(Rect.y) + ", " + F(Rect.width) + "x" + F(Rect.height) + ") \""
				+ Text.Replace("\n", "\\n") + "\"";
			if (Texture != null)
				s += " tex=" + Texture;
			if (Style != "")
				s += " style=" + Style;
			if (Color.r != 1 || Color.g != 1 || Color.b != 1 || Color.a != 1)
				s += " color=(" + F(Color.r) + ", " + F(Color.g) + ", " + F(Color.b) + ", " + F(Color.a) + ")";
			return s;
		}
	}

	public static partial class Player
	{
		// What the last Repaint drew, in order.
		public static List<DrawnItem> Drawn { get; } = new List<DrawnItem>();

		// Clicks the next frame delivers (GUI coordinates).
		internal static readonly List<Vector2> clicks = new List<Vector2>();

		// The next frame delivers a mouse down and up at this point (origin top left, y down).
		public static void Click(Vector2 guiPoint)
		{
			clicks.Add(guiPoint);
		}

		// Clicks the centre of the control drawn with this text in the last frame (a button or toggle first).
		public static void Click(string text)
		{
			DrawnItem item = Drawn.Find(d => d.Text == text && (d.Kind == "Button" || d.Kind == "RepeatButton" || d.Kind == "Toggle"))
				?? Drawn.Find(d => d.Text == text);
			if (item == null)
				throw new InvalidOperationException("Player.Click: nothing was drawn with the text \"" + text + "\"");
			Click(item.Rect.center);
		}

		internal static void ResetGui()
		{
			Drawn.Clear();
			clicks.Clear();
		}
	}
}
