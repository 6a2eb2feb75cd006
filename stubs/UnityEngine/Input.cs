// Stand-in for Unity's Input: touches and keys come from events the host queues; each frame the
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

        static readonly Dictionary<int, Touch> s_Fingers = new Dictionary<int, Touch>();
        static Touch[] s_Touches = new Touch[0];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static int touchCount { get { return s_Touches.Length; } }

        /// <summary>(Host-settable) The device's orientation.</summary>
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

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
        }

        /// <summary>Clears the one-frame state: ended fingers leave, key presses end.</summary>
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
        }

        internal static void Reset()
        {
            s_QueuedTouches.Clear();
            s_QueuedKeys.Clear();
            s_Fingers.Clear();
            s_Touches = new Touch[0];
            s_KeysDown.Clear();
            deviceOrientation = DeviceOrientation.LandscapeLeft;
        }
    }
}
