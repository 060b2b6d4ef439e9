// Stand-in for Unity (not the real engine): GUILayout (a plain one-pass flow layout), GUILayoutOption, GUILayoutUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal enum Kind { Width, Height, ExpandWidth, ExpandHeight }
		internal readonly Kind kind;
		internal readonly float value;

		internal GUILayoutOption(Kind kind, float value)
		{
			this.kind = kind;
			this.value = value;
		}
	}

	// A vertical or horizontal run of controls; origin is in the local coordinates of its frame.
	internal sealed class LayoutGroup
	{
		public bool horizontal;
		public Vector2 origin, avail;
		public float along, across;
		public GUIStyle box;
		public int drawAt;
		public GUILayoutOption[] options = new GUILayoutOption[0];
		public int scrollKey = -1;

		public Vector2 Cursor { get { return horizontal ? new Vector2(origin.x + along, origin.y) : new Vector2(origin.x, origin.y + along); } }
		public Vector2 Left { get { return horizontal ? new Vector2(avail.x - along, avail.y) : new Vector2(avail.x, avail.y - along); } }
		public Vector2 Size { get { return horizontal ? new Vector2(along, across) : new Vector2(across, along); } }

		public Rect Next(float w, float h)
		{
			Rect r = new Rect(Cursor.x, Cursor.y, w, h);
			along += horizontal ? w : h;
			across = Math.Max(across, horizontal ? h : w);
			return r;
		}
	}

	public static class GUILayout
	{
		static readonly List<LayoutGroup> groups = new List<LayoutGroup>();
		static readonly Dictionary<(MonoBehaviour, int), Vector2> scrollMax = new Dictionary<(MonoBehaviour, int), Vector2>();
		static MonoBehaviour owner;
		static int scrollCount;

		static LayoutGroup Top { get { return groups[groups.Count - 1]; } }

		// Before each OnGUI call: one root group over the screen.
		internal static void Begin(MonoBehaviour mb)
		{
			groups.Clear();
			groups.Add(new LayoutGroup { avail = new Vector2(Screen.width, Screen.height) });
			owner = mb;
			scrollCount = 0;
		}

		internal static void ResetState()
		{
			scrollMax.Clear();
			shownWindows.Clear();
			pendingWindows.Clear();
			Begin(null);
		}

		static LayoutGroup Pop()
		{
			LayoutGroup g = Top;
			groups.RemoveAt(groups.Count - 1);
			return g;
		}

		static float Opt(GUILayoutOption[] options, GUILayoutOption.Kind kind, float otherwise)
		{
			foreach (GUILayoutOption o in options)
				if (o.kind == kind)
					return o.value;
			return otherwise;
		}

		// The next control's rect: Width/Height option, else the style's fixed size, else the content's
		// size (text wrapped when wider than the space left).
		internal static Rect ControlRect(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			style = style ?? GUIStyle.none;
			Vector2 size = style.CalcSize(content);
			float left = Top.Left.x;
			float w = Opt(options, GUILayoutOption.Kind.Width, style.fixedWidth > 0 ? style.fixedWidth : -1);
			float h = Opt(options, GUILayoutOption.Kind.Height, style.fixedHeight > 0 ? style.fixedHeight : -1);
			// Without a Width, a control takes its content's width, capped by the width left when
			// that is positive; Unity instead stretches labels and buttons over the width of a
			// vertical group.
			if (w < 0)
				w = size.x > left && left > 0 ? left : size.x;
			if (h < 0)
				h = w < size.x ? style.CalcHeight(content, w) : size.y;
			return Top.Next(w, h);
		}

		public static void Label(string text, params GUILayoutOption[] options) { Label(text, GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(image), style, options); }

		static void Label(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			GUI.Label(ControlRect(content, style, options), content, style);
		}

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.FindStyle("button"), options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }

		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Button(ControlRect(content, style, options), content, style);
		}

		public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.RepeatButton(ControlRect(content, style, options), content, style);
		}

		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Toggle(ControlRect(content, style, options), value, content, style);
		}

		public static void Space(float pixels) { Top.along += pixels; }
		/// <summary>
		/// Takes no space here; in Unity a flexible space absorbs the free space of its group.
		/// </summary>
		public static void FlexibleSpace() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginGroup(true, null, options); }
		public static void EndHorizontal() { EndGroup(); }
		public static void BeginVertical(params GUILayoutOption[] options) { BeginGroup(false, null, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { BeginGroup(false, style, options); }
		public static void EndVertical() { EndGroup(); }

		static void BeginGroup(bool horizontal, GUIStyle box, GUILayoutOption[] options)
		{
			LayoutGroup p = Top;
			Vector2 left = p.Left;
			groups.Add(new LayoutGroup {
				horizontal = horizontal, origin = p.Cursor, box = box, drawAt = Player.Drawn.Count, options = options,
				avail = new Vector2(Opt(options, GUILayoutOption.Kind.Width, left.x), Opt(options, GUILayoutOption.Kind.Height, left.y))
			});
		}

		// The group takes its size in its parent; a styled vertical group draws a Box behind its controls.
		static void EndGroup()
		{
			LayoutGroup g = Pop();
			Rect r = Top.Next(Opt(g.options, GUILayoutOption.Kind.Width, g.Size.x), Opt(g.options, GUILayoutOption.Kind.Height, g.Size.y));
			if (g.box != null && g.box.name != "")
				GUI.Draw("Box", r, null, null, g.box, g.drawAt);
		}

		public static void BeginArea(Rect screenRect)
		{
			GUI.PushFrame(screenRect, false, Vector2.zero);
			groups.Add(new LayoutGroup { avail = new Vector2(screenRect.width, screenRect.height) });
		}

		public static void EndArea()
		{
			Pop();
			GUI.PopFrame();
		}

		// The view fills the width left and takes its content's height, at most the height left
		// (or its Width/Height options); the position is clamped by the content size of the last call.
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			LayoutGroup p = Top;
			Vector2 left = p.Left, at = p.Cursor, max;
			int key = scrollCount++;
			scrollPosition = GUI.ClampScroll(scrollPosition, scrollMax.TryGetValue((owner, key), out max) ? max : new Vector2(float.MaxValue, float.MaxValue));
			Rect view = new Rect(at.x, at.y, Opt(options, GUILayoutOption.Kind.Width, left.x), Opt(options, GUILayoutOption.Kind.Height, left.y));
			GUI.PushFrame(view, true, scrollPosition);
			groups.Add(new LayoutGroup { avail = new Vector2(view.width, float.PositiveInfinity), options = options, scrollKey = key });
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			LayoutGroup g = Pop();
			GUI.PopFrame();
			Vector2 content = g.Size, left = Top.Left;
			Vector2 size = new Vector2(Opt(g.options, GUILayoutOption.Kind.Width, left.x), Opt(g.options, GUILayoutOption.Kind.Height, Math.Min(content.y, left.y)));
			scrollMax[(owner, g.scrollKey)] = new Vector2(content.x - size.x, content.y - size.y);
			Top.Next(size.x, size.y);
		}

		// Windows drawn by the last Repaint of each script: on an input event they get it first, as in Unity.
		internal static readonly Dictionary<MonoBehaviour, List<Action>> shownWindows = new Dictionary<MonoBehaviour, List<Action>>();
		internal static readonly List<Action> pendingWindows = new List<Action>();

		// On Repaint the window is drawn after the script's OnGUI: its frame, then func inside an area below
		// its title bar; mouse events on it are used.
		public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			// On any other event the window function is not called here, while Unity also calls it
			// for layout and input events.
			if (Event.current.type != EventType.Repaint)
				return clientRect;
			Matrix4x4 matrix = GUI.matrix;
			GUISkin skin = GUI.skin;
			Color color = GUI.color;
			MonoBehaviour mb = owner;
			pendingWindows.Add(() => {
				GUI.Begin(mb);
				GUI.matrix = matrix;
				GUI.skin = skin;
				GUI.color = color;
				GUI.Draw("Window", clientRect, text, null, style);
				float title = (style ?? GUIStyle.none).LineHeight + 4;
				BeginArea(new Rect(clientRect.x, clientRect.y + title, clientRect.width, clientRect.height - title));
				func(id);
				EndArea();
				Event e = Event.current;
				if (e.isMouse && GUI.Hit(clientRect))
					e.Use();
			});
			// The rect is returned unchanged, whereas Unity's GUILayout.Window fits the returned
			// rect to its content.
			return clientRect;
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
		/// <summary>
		/// ExpandWidth and ExpandHeight options are made, but the layout never reads them, unlike
		/// Unity, where they let a control stretch or keep its size.
		/// </summary>
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1 : 0); }
	}

	public static class GUILayoutUtility
	{
		public static Rect GetRect(GUIContent content, GUIStyle style)
		{
			return GUILayout.ControlRect(content, style, new GUILayoutOption[0]);
		}
	}
}
