// Stand-in for the Unity engine's Input: keys, the "Jump" button (Space), touches and the
// "Mouse X" axis, fed by the host's commands. Down and up flags last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static Vector2 lastTouch;
        static float mouseX;

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        /// <summary>
        /// Only "Jump", bound to Space, is known. Any other button name gives false here, where
        /// Unity throws for a button not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string name) => name == "Jump" && GetKeyDown(KeyCode.Space);
        public static bool GetButtonUp(string name) => name == "Jump" && GetKeyUp(KeyCode.Space);
        public static float GetAxis(string name) => name == "Mouse X" ? mouseX : 0;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int i) => touches[i];

        // What the host's commands feed in.
        public static void PressKey(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void ReleaseKey(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        public static void AddTouch(TouchPhase phase, Vector2 position)
        {
            Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : position - lastTouch;
            mouseX = delta.x / 10f;
            lastTouch = position;
            touches.Add(new Touch { phase = phase, position = position, deltaPosition = delta, tapCount = 1 });
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touches.Clear();
            mouseX = 0;
        }
    }
}
