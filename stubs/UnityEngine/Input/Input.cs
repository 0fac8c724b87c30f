// Stand-in for the Unity engine: Input (mouse, keys, virtual buttons, touches, accelerometer, gyroscope), set by the host.
using System;
using System.Collections.Generic;
using System.Linq;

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

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 rawPosition { get; set; }

        public Vector2 deltaPosition { get; set; }

        public float deltaTime { get; set; }

        public int tapCount { get; set; }

        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }

        public Quaternion attitude { get; internal set; } = Quaternion.identity;

        /// <summary>Radians per second around each axis.</summary>
        public Vector3 rotationRate { get; internal set; }

        public Vector3 rotationRateUnbiased { get; internal set; }

        public Vector3 gravity { get; internal set; }

        public Vector3 userAcceleration { get; internal set; }

        public float updateInterval { get; set; } = 1f / 60f;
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
        internal static readonly ButtonState[] mouseButtons = NewButtons(7);
        internal static readonly Dictionary<KeyCode, ButtonState> keys = new Dictionary<KeyCode, ButtonState>();
        internal static readonly List<TouchState> touchStates = new List<TouchState>();
        internal static int mouseFinger = -1;
        internal static Vector3 accel;
        internal static DeviceOrientation orientation;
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
            orientation = DeviceOrientation.Unknown;
            gyroscope = new Gyroscope();
            compensateSensors = true;
            multiTouchEnabled = true;
            simulateMouseWithTouches = true;
        }

        internal static ButtonState Key(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
            {
                return mouseButtons[key - KeyCode.Mouse0];
            }
            ButtonState s;
            if (!keys.TryGetValue(key, out s))
            {
                s = new ButtonState();
                keys[key] = s;
            }
            return s;
        }

        static ButtonState MouseButton(int button)
        {
            if (button < 0 || button >= mouseButtons.Length)
            {
                throw new ArgumentException("Invalid mouse button index " + button + ".");
            }
            return mouseButtons[button];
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
            touchStates.RemoveAll(t => t.touch.phase == TouchPhase.Ended || t.touch.phase == TouchPhase.Canceled);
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
            return MouseButton(button).held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return MouseButton(button).down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return MouseButton(button).up;
        }

        // ---- keys and virtual buttons ---------------------------------------------------------------

        public static bool GetKey(KeyCode key)
        {
            return Key(key).held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Key(key).down;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Key(key).up;
        }

        public static bool anyKey
        {
            get { return mouseButtons.Any(b => b.held) || keys.Values.Any(b => b.held); }
        }

        public static bool anyKeyDown
        {
            get { return mouseButtons.Any(b => b.down) || keys.Values.Any(b => b.down); }
        }

        // The virtual buttons of a new project's input settings.
        static readonly Dictionary<string, KeyCode[]> virtualButtons = new Dictionary<string, KeyCode[]>
        {
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
            { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
            { "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
            { "Jump", new[] { KeyCode.Space } },
            { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 } },
            { "Cancel", new[] { KeyCode.Escape } }
        };

        static KeyCode[] ButtonKeys(string buttonName)
        {
            KeyCode[] k;
            if (buttonName == null || !virtualButtons.TryGetValue(buttonName, out k))
            {
                throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
            return k;
        }

        public static bool GetButton(string buttonName)
        {
            return ButtonKeys(buttonName).Any(k => Key(k).held);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return ButtonKeys(buttonName).Any(k => Key(k).down);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return ButtonKeys(buttonName).Any(k => Key(k).up);
        }

        // ---- touches --------------------------------------------------------------------------------

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool simulateMouseWithTouches { get; set; } = true;

        static IEnumerable<TouchState> Reported()
        {
            return multiTouchEnabled ? touchStates : touchStates.Take(1);
        }

        public static int touchCount
        {
            get { return Reported().Count(); }
        }

        public static Touch[] touches
        {
            get { return Reported().Select(t => t.touch).ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            TouchState[] list = Reported().ToArray();
            if (index < 0 || index >= list.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return list[index].touch;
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

        public static DeviceOrientation deviceOrientation
        {
            get { return orientation; }
        }
    }
}
