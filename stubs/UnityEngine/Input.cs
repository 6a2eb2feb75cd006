// Stand-in for Unity's Input: touches, mouse and keys come from events the host queues; each frame the
// player loop takes the next event of each finger/key. A finger that is down and has no new event is
// reported Stationary; Began/Ended and key presses last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly List<Touch> s_QueuedTouches = new List<Touch>();
        static readonly List<KeyCode> s_QueuedKeys = new List<KeyCode>();
        static readonly List<(int, bool)> s_QueuedButtons = new List<(int, bool)>();

        static readonly Dictionary<int, Touch> s_Fingers = new Dictionary<int, Touch>();
        static Touch[] s_Touches = new Touch[0];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly bool[] s_Buttons = new bool[3];
        static readonly bool[] s_ButtonsDown = new bool[3];
        static readonly bool[] s_ButtonsUp = new bool[3];

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static int touchCount { get { return s_Touches.Length; } }

        /// <summary>(Host-settable) The mouse position in pixels.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>(Host-settable) The device's orientation.</summary>
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

        public static bool GetMouseButton(int button) { return s_Buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_ButtonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_ButtonsUp[button]; }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        //------------------------------------------------------------------------------------------------
        // Host

        /// <summary>(Host) Queues a touch event for the next frame (one event per finger per frame, in order).</summary>
        public static void SimulateTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            s_QueuedTouches.Add(new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1 });
        }

        /// <summary>(Host) Queues a key press: GetKeyDown/GetKey are true during the next frame (Escape is Android's back key).</summary>
        public static void SimulateKeyDown(KeyCode key)
        {
            s_QueuedKeys.Add(key);
        }

        /// <summary>(Host) Queues a mouse button going down or up for the next frame.</summary>
        public static void SimulateMouseButton(int button, bool down)
        {
            s_QueuedButtons.Add((button, down));
        }

        //------------------------------------------------------------------------------------------------
        // Player loop

        /// <summary>Takes this frame's events.</summary>
        internal static void BeginFrame()
        {
            HashSet<int> updated = new HashSet<int>();
            List<Touch> frame = new List<Touch>();
            foreach (Touch queued in s_QueuedTouches.ToArray())
            {
                if (!updated.Add(queued.fingerId))
                {
                    continue;
                }
                s_QueuedTouches.Remove(queued);
                Touch touch = queued;
                Touch previous;
                if (s_Fingers.TryGetValue(touch.fingerId, out previous) && touch.phase != TouchPhase.Began)
                {
                    touch.deltaPosition = touch.position - previous.position;
                }
                s_Fingers[touch.fingerId] = touch;
                frame.Add(touch);
            }
            foreach (KeyValuePair<int, Touch> finger in new List<KeyValuePair<int, Touch>>(s_Fingers))
            {
                if (!updated.Contains(finger.Key))
                {
                    Touch still = finger.Value;
                    still.phase = TouchPhase.Stationary;
                    still.deltaPosition = Vector2.zero;
                    s_Fingers[finger.Key] = still;
                    frame.Add(still);
                }
            }
            frame.Sort((a, b) => a.fingerId.CompareTo(b.fingerId));
            s_Touches = frame.ToArray();

            s_KeysDown.UnionWith(s_QueuedKeys);
            s_QueuedKeys.Clear();

            HashSet<int> buttonsChanged = new HashSet<int>();
            foreach ((int, bool) queued in s_QueuedButtons.ToArray())
            {
                if (!buttonsChanged.Add(queued.Item1))
                {
                    continue;
                }
                s_QueuedButtons.Remove(queued);
                if (s_Buttons[queued.Item1] != queued.Item2)
                {
                    s_Buttons[queued.Item1] = queued.Item2;
                    (queued.Item2 ? s_ButtonsDown : s_ButtonsUp)[queued.Item1] = true;
                }
            }
        }

        /// <summary>Clears the one-frame state: ended fingers leave, key presses and button edges end.</summary>
        internal static void EndFrame()
        {
            foreach (Touch touch in s_Touches)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    s_Fingers.Remove(touch.fingerId);
                }
            }
            s_KeysDown.Clear();
            for (int i = 0; i < s_ButtonsDown.Length; i++)
            {
                s_ButtonsDown[i] = false;
                s_ButtonsUp[i] = false;
            }
        }

        internal static void Reset()
        {
            s_QueuedTouches.Clear();
            s_QueuedKeys.Clear();
            s_QueuedButtons.Clear();
            s_Fingers.Clear();
            s_Touches = new Touch[0];
            s_KeysDown.Clear();
            for (int i = 0; i < s_Buttons.Length; i++)
            {
                s_Buttons[i] = false;
                s_ButtonsDown[i] = false;
                s_ButtonsUp[i] = false;
            }
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.LandscapeLeft;
        }
    }
}
