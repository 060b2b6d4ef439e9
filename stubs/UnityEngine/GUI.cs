// Stand-in for Unity (not the real engine): GUI (immediate-mode controls, groups, scroll views, the OnGUI pass) and GUIUtility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		// A group, area or scroll view: where local (0,0) is in GUI space, and the clip rect (GUI space).
		struct Frame
		{
			public Vector2 origin;
			public Rect clip;
			public bool clipped;
		}

		static GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin = defaultSkin;
		static readonly List<Frame> frames = new List<Frame> { new Frame() };
		static readonly Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();
		static bool mouseHeld;
		static Vector2 lastMouse;

		public static GUISkin skin
		{
			get { return currentSkin; }
			set { currentSkin = value ?? defaultSkin; }
		}
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		/// <summary>
		/// Always empty in this stub, unlike Unity, where it gives the tooltip of the control under
		/// the mouse.
		/// </summary>
		public static string tooltip { get { return string.Empty; } }

		// ---- Controls ----

		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			Draw("Label", position, content.text, content.image, style);
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			if (image == null)
				return;
			if (scaleMode == ScaleMode.ScaleToFit && image.width > 0 && image.height > 0) {
				float s = Math.Min(position.width / image.width, position.height / image.height);
				position = new Rect(0, 0, image.width * s, image.height * s) { center = position.center };
			}
			Draw("Texture", position, null, image, null);
		}

		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Draw("Button", position, content.text, content.image, style);
			return Clicked(position);
		}

		public static bool RepeatButton(Rect position, GUIContent content) { return RepeatButton(position, content, skin.FindStyle("button")); }

		// True on the Repaint while the mouse is held inside; the mouse events on it are used.
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style)
		{
			Draw("RepeatButton", position, content.text, content.image, style);
			Clicked(position);
			return Event.current.type == EventType.Repaint && enabled && Input.GetMouseButton(0) && Hit(position);
		}

		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			Draw("Toggle", position, content.text, content.image, style);
			return Clicked(position) ? !value : value;
		}

		// ---- Groups and scroll views ----

		public static void BeginGroup(Rect position) { PushFrame(position, true, Vector2.zero); }
		public static void EndGroup() { PopFrame(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// No scrollbars are drawn and no scroll-wheel input moves the view in this stub,
			// unlike Unity, which draws and handles scrollbars when the view rect is larger than
			// the position.
			scrollPosition = ClampScroll(scrollPosition, new Vector2(viewRect.width - position.width, viewRect.height - position.height));
			PushFrame(position, true, scrollPosition + new Vector2(viewRect.x, viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView() { PopFrame(); }

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which raises the window above the other
		/// windows.
		/// </summary>
		public static void BringWindowToFront(int windowID) { }

		// ---- Internals ----

		internal static Vector2 ClampScroll(Vector2 s, Vector2 max)
		{
			return new Vector2(Math.Max(0f, Math.Min(s.x, max.x)), Math.Max(0f, Math.Min(s.y, max.y)));
		}

		static Frame Top { get { return frames[frames.Count - 1]; } }

		// Enters a group at r (local coordinates); its content is shifted by -scroll, clipped when asked.
		internal static void PushFrame(Rect r, bool clip, Vector2 scroll)
		{
			Frame t = Top;
			Vector2 o = t.origin + new Vector2(r.x, r.y);
			Rect abs = new Rect(o.x, o.y, r.width, r.height);
			Frame f = new Frame { origin = o - scroll, clip = t.clip, clipped = t.clipped || clip };
			if (clip)
				f.clip = t.clipped ? Rect.MinMaxRect(Math.Max(abs.xMin, t.clip.xMin), Math.Max(abs.yMin, t.clip.yMin),
					Math.Min(abs.xMax, t.clip.xMax), Math.Min(abs.yMax, t.clip.yMax)) : abs;
			frames.Add(f);
		}

		internal static void PopFrame() { frames.RemoveAt(frames.Count - 1); }

		// A local point in GUI space (before GUI.matrix).
		internal static Vector2 Unclip(Vector2 p) { return p + Top.origin; }

		static Vector2 Map(float x, float y)
		{
			Vector3 p = matrix.MultiplyPoint3x4(new Vector3(x, y, 0));
			return new Vector2(p.x, p.y);
		}

		static Vector2[] Corners(float x0, float y0, float x1, float y1)
		{
			return new[] { Map(x0, y0), Map(x1, y0), Map(x1, y1), Map(x0, y1) };
		}

		// Screen rect of a local rect: through groups, areas, scroll views and GUI.matrix (bounding box).
		internal static Rect ScreenRect(Rect r)
		{
			Vector2 o = Top.origin;
			Vector2[] q = Corners(o.x + r.xMin, o.y + r.yMin, o.x + r.xMax, o.y + r.yMax);
			return Rect.MinMaxRect(q.Min(p => p.x), q.Min(p => p.y), q.Max(p => p.x), q.Max(p => p.y));
		}

		// Is the current event's mouse inside the local rect (clipped, through GUI.matrix)?
		internal static bool Hit(Rect r)
		{
			Frame f = Top;
			float x0 = f.origin.x + r.xMin, y0 = f.origin.y + r.yMin, x1 = f.origin.x + r.xMax, y1 = f.origin.y + r.yMax;
			if (f.clipped) {
				x0 = Math.Max(x0, f.clip.xMin); y0 = Math.Max(y0, f.clip.yMin);
				x1 = Math.Min(x1, f.clip.xMax); y1 = Math.Min(y1, f.clip.yMax);
			}
			if (x1 <= x0 || y1 <= y0)
				return false;
			Vector2[] q = Corners(x0, y0, x1, y1);
			Vector2 m = Event.current.mouse;
			if (Math.Abs(Cross(q[0], q[2], q[1], q[3])) < 1e-6f)
				return false;
			int pos = 0, neg = 0;
			for (int i = 0; i < 4; i++) {
				float c = Cross(q[i], q[(i + 1) % 4], q[i], m);
				if (c > 0) pos++;
				else if (c < 0) neg++;
			}
			return pos == 0 || neg == 0;
		}

		static float Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			return (b.x - a.x) * (d.y - c.y) - (b.y - a.y) * (d.x - c.x);
		}

		// Mouse down/up inside an enabled control: the event is used; true on the mouse-up.
		static bool Clicked(Rect r)
		{
			// A mouse-up inside counts as a click even when the mouse-down happened elsewhere,
			// unlike Unity, which reports a click only on the control that took the press.
			Event e = Event.current;
			if (!enabled || (e.type != EventType.MouseDown && e.type != EventType.MouseUp) || !Hit(r))
				return false;
			bool up = e.type == EventType.MouseUp;
			e.Use();
			return up;
		}

		// Records what a Repaint draws (at: insert position in Player.Drawn, -1 = append).
		internal static void Draw(string kind, Rect r, string text, Texture tex, GUIStyle style, int at = -1)
		{
			if (Event.current.type != EventType.Repaint)
				return;
			// a style's background covers the rect grown by its overflow
			if (style != null)
				r = Rect.MinMaxRect(r.xMin - style.overflow.left, r.yMin - style.overflow.top, r.xMax + style.overflow.right, r.yMax + style.overflow.bottom);
			DrawnItem item = new DrawnItem(kind, ScreenRect(r), text ?? "", tex != null ? tex.name : null, style != null ? style.name : "", color);
			if (at < 0)
				Player.Drawn.Add(item);
			else
				Player.Drawn.Insert(at, item);
		}

		static int Depth(MonoBehaviour mb)
		{
			int d;
			return depths.TryGetValue(mb, out d) ? d : 0;
		}

		// The OnGUI pass of Player.Frame: the frame's mouse events (from Input, then Player.Click) in ascending depth,
		// then one Repaint in descending depth.
		internal static void RunOnGUI(List<MonoBehaviour> behaviours)
		{
			Vector3 mp = Input.mousePosition;
			Vector2 mouse = new Vector2(mp.x, Screen.height - mp.y);
			bool held = Input.GetMouseButton(0);
			List<Event> events = new List<Event>();
			if (held && !mouseHeld)
				events.Add(new Event(EventType.MouseDown, mouse));
			else if (held && mouse != lastMouse)
				events.Add(new Event(EventType.MouseDrag, mouse));
			else if (!held && mouseHeld)
				events.Add(new Event(EventType.MouseUp, mouse));
			mouseHeld = held;
			lastMouse = mouse;
			foreach (Vector2 p in Player.clicks) {
				events.Add(new Event(EventType.MouseDown, p));
				events.Add(new Event(EventType.MouseUp, p));
			}
			Player.clicks.Clear();

			// No Layout event comes before each event here, unlike Unity, which calls OnGUI with a
			// Layout event first.
			List<MonoBehaviour> front = behaviours.OrderBy(Depth).ToList();
			foreach (Event e in events)
				foreach (MonoBehaviour mb in front) {
					if (e.type == EventType.Used)
						break;
					Call(mb, e);
				}
			Player.Drawn.Clear();
			Event repaint = new Event(EventType.Repaint, mouse);
			foreach (MonoBehaviour mb in behaviours.OrderByDescending(Depth).ToList())
				Call(mb, repaint);
		}

		// One OnGUI call, with the GUI state set back to its defaults first, as Unity does.
		static void Call(MonoBehaviour mb, Event e)
		{
			if (mb == null || !mb.enabled || !mb.gameObject.activeInHierarchy)
				return;
			depth = Depth(mb);
			Begin(mb);
			Event.current = e;
			List<Action> windows;
			if (e.type != EventType.Repaint && GUILayout.shownWindows.TryGetValue(mb, out windows)) {
				for (int i = windows.Count - 1; i >= 0; i--)
					windows[i]();
				Begin(mb);
			}
			mb.CallMessage("OnGUI", null, false);
			if (e.type == EventType.Repaint) {
				GUILayout.shownWindows[mb] = new List<Action>(GUILayout.pendingWindows);
				GUILayout.pendingWindows.Clear();
				foreach (Action window in GUILayout.shownWindows[mb])
					window();
			}
			Event.current = null;
			depths[mb] = depth;
		}

		internal static void Begin(MonoBehaviour mb)
		{
			currentSkin = defaultSkin;
			matrix = Matrix4x4.identity;
			color = Color.white;
			enabled = true;
			frames.RemoveRange(1, frames.Count - 1);
			GUILayout.Begin(mb);
		}

		internal static void ResetState()
		{
			defaultSkin = new GUISkin();
			currentSkin = defaultSkin;
			matrix = Matrix4x4.identity;
			color = Color.white;
			enabled = true;
			depth = 0;
			depths.Clear();
			mouseHeld = false;
			lastMouse = Vector2.zero;
			Event.current = null;
			frames.RemoveRange(1, frames.Count - 1);
			GUILayout.ResetState();
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 p = GUI.Unclip(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1))
				* Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = GUI.Unclip(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
