// Stand-in for the Unity engine: Input (mouse, keys, touches, accelerometer, gyroscope), set by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Canceled; this stub has only Began, Moved, Stationary and Ended,
    /// so no touch here is ever reported as canceled.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        /// <summary>
        /// Unity's Touch also carries tapCount, deltaTime, pressure and more; this stub keeps only
        /// these four properties.
        /// </summary>
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        /// <summary>
        /// Outside this assembly attitude can only be read, as in Unity; the stub has no enabled
        /// flag, so the value is whatever the host last set.
        /// </summary>
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
    }

    public class Input
    {
        /// <summary>A button or key: held, pressed this frame, released this frame, and a release waiting for the next frame.</summary>
        internal sealed class ButtonState
        {
            public bool held;
            public bool down;
            public bool up;
            public bool releasePending;

            public void Press()
            {
                held = true;
                down = true;
                releasePending = false;
            }

            /// <summary>A release of a press no frame has seen yet shows in the frame after it.</summary>
            public void Release()
            {
                if (!held)
                {
                    return;
                }
                if (down)
                {
                    releasePending = true;
                    return;
                }
                held = false;
                up = true;
            }

            public void FrameEnd()
            {
                down = false;
                up = false;
                if (releasePending)
                {
                    releasePending = false;
                    held = false;
                    up = true;
                }
            }
        }

        internal sealed class TouchState
        {
            public Touch touch;
            public bool endPending;
        }

        internal static Vector3 mouse;
        internal static readonly ButtonState[] mouseButtons = NewButtons(3);
        internal static readonly Dictionary<KeyCode, ButtonState> keys = new Dictionary<KeyCode, ButtonState>();
        internal static readonly List<TouchState> touchStates = new List<TouchState>();
        internal static int mouseFinger = -1;
        internal static Vector3 accel;
        static Gyroscope gyroscope = new Gyroscope();

        static ButtonState[] NewButtons(int n)
        {
            var b = new ButtonState[n];
            for (int i = 0; i < n; i++)
            {
                b[i] = new ButtonState();
            }
            return b;
        }

        internal static void ResetState()
        {
            mouse = Vector3.zero;
            for (int i = 0; i < mouseButtons.Length; i++)
            {
                mouseButtons[i] = new ButtonState();
            }
            keys.Clear();
            touchStates.Clear();
            mouseFinger = -1;
            accel = Vector3.zero;
            gyroscope = new Gyroscope();
            compensateSensors = true;
            multiTouchEnabled = true;
        }

        internal static ButtonState Key(KeyCode key)
        {
            ButtonState s;
            if (!keys.TryGetValue(key, out s))
            {
                s = new ButtonState();
                keys[key] = s;
            }
            return s;
        }

        /// <summary>After each frame: presses and releases are no longer new, touches move on a phase.</summary>
        internal static void FrameEnd()
        {
            foreach (ButtonState b in mouseButtons)
            {
                b.FrameEnd();
            }
            foreach (ButtonState b in keys.Values)
            {
                b.FrameEnd();
            }
            touchStates.RemoveAll(t => t.touch.phase == TouchPhase.Ended);
            foreach (TouchState t in touchStates)
            {
                Touch touch = t.touch;
                touch.phase = t.endPending ? TouchPhase.Ended : TouchPhase.Stationary;
                touch.deltaPosition = Vector2.zero;
                t.endPending = false;
                t.touch = touch;
            }
        }

        // ---- mouse ----------------------------------------------------------------------------------

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetMouseButton(int button)
        {
            return mouseButtons[button].held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseButtons[button].down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseButtons[button].up;
        }

        // ---- keys -----------------------------------------------------------------------------------

        public static bool GetKeyDown(KeyCode key)
        {
            return Key(key).down;
        }

        // ---- touches --------------------------------------------------------------------------------

        public static bool multiTouchEnabled { get; set; } = true;

        static IEnumerable<TouchState> Reported()
        {
            return multiTouchEnabled ? touchStates : touchStates.Take(1);
        }

        public static int touchCount
        {
            get { return Reported().Count(); }
        }

        public static Touch GetTouch(int index)
        {
            return Reported().ElementAt(index).touch;
        }

        // ---- sensors --------------------------------------------------------------------------------

        /// <summary>As the host set it (EngineHost.SetAcceleration); compensateSensors is kept but does not rotate it.</summary>
        public static Vector3 acceleration
        {
            get { return accel; }
        }

        public static bool compensateSensors { get; set; } = true;

        public static Gyroscope gyro
        {
            get { return gyroscope; }
        }
    }
}
