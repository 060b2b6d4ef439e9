// Stand-in for Unity (not the real engine): Event and EventType, the event an OnGUI call handles.

namespace UnityEngine
{
	/// <summary>
	/// Unity defines more event types, such as Layout and KeyDown.
	/// </summary>
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		Repaint = 7,
		Used = 12
	}

	public class Event
	{
		public static Event current { get; internal set; }

		// Mouse position in GUI space (origin top left, y down), before GUI.matrix.
		internal readonly Vector2 mouse;

		internal Event(EventType type, Vector2 mouse)
		{
			this.type = type;
			this.mouse = mouse;
		}

		public EventType type { get; private set; }

		public bool isMouse
		{
			get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; }
		}

		// A used event reaches no other control or script; a Repaint can't be used.
		public void Use()
		{
			if (type != EventType.Repaint)
				type = EventType.Used;
		}
	}
}
