// Stand-in for Unity's Input: the touches (kept until changed) and the buttons/keys pressed for a frame that the host feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public enum KeyCode
    {
        LeftShift = 304,
        LeftControl = 306
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        static readonly HashSet<string> pressed = new HashSet<string>();

        // A press lasts one frame: it is dropped once the frame's Update and coroutines have run.
        static Input() { Engine.Frame += pressed.Clear; }

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }

        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key.ToString()); }

        // Host side: what the next frame sees; a button by its input name ("Jump"), a key by its KeyCode name.
        public static void SetTouches(params Touch[] touches) { current = touches; }
        public static void Press(string buttonOrKey) { pressed.Add(buttonOrKey); }
    }
}
