// Stand-in for the Unity engine: Event (the IMGUI event of the current OnGUI pass) and EventType; not Unity's code.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
        mouseDown = 0, mouseUp = 1, keyDown = 4, keyUp = 5, repaint = 7, layout = 8, ignore = 11, used = 12
    }

    public class Event
    {
        private static Event s_Current = new Event(EventType.Repaint);

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public bool shift { get; set; }
        public bool alt { get; set; }
        public bool control { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public char character { get; set; }

        public Event() { }
        public Event(EventType type) { this.type = type; }
        public Event(Event other)
        {
            type = other.type; mousePosition = other.mousePosition; shift = other.shift; alt = other.alt;
            control = other.control; button = other.button; clickCount = other.clickCount; character = other.character;
        }

        /// <summary>The event being processed; outside OnGUI the last one processed (never null).</summary>
        public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(EventType.Ignore); } }

        public void Use() { type = EventType.Used; }

        public override string ToString() { return "Event:" + type; }
    }
}
