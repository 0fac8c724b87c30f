// Stand-in for the Unity engine: the host's side of input, sensors and the screen, set between frames.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void ResetInput()
        {
            Input.ResetState();
            Screen.ResetState();
            MouseEvents.Reset();
        }

        /// <summary>After each frame's LateUpdate: presses/releases stop being new, touches move on a phase.</summary>
        static partial void InputFrameEnd()
        {
            Input.FrameEnd();
        }

        /// <summary>Moves the mouse pointer to a screen point (pixels, origin bottom-left): Input.mousePosition.</summary>
        public static void SetMouse(Vector2 position)
        {
            Input.mouse = new Vector3(position.x, position.y, 0f);
        }

        /// <summary>
        /// Presses a mouse button (0 left, 1 right, 2 middle), at the given point if any: GetMouseButtonDown holds for the next
        /// frame, GetMouseButton until MouseUp. Over a collider seen by a camera, button 0 also sends OnMouseDown.
        /// </summary>
        public static void MouseDown(int button = 0, Vector2? position = null)
        {
            if (position.HasValue)
            {
                SetMouse(position.Value);
            }
            Input.mouseButtons[button].Press();
        }

        /// <summary>Releases a mouse button: GetMouseButtonUp holds for one frame (the frame after the press, when no frame saw the press yet).</summary>
        public static void MouseUp(int button = 0, Vector2? position = null)
        {
            if (position.HasValue)
            {
                SetMouse(position.Value);
            }
            Input.mouseButtons[button].Release();
        }

        /// <summary>A click at a point: the press shows in the next frame, the release in the one after.</summary>
        public static void Click(Vector2 position, int button = 0)
        {
            MouseDown(button, position);
            MouseUp(button);
        }

        /// <summary>A key press and release (KeyCode.Escape is Android's back button): GetKeyDown in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Key(key).Press();
            Input.Key(key).Release();
        }

        /// <summary>
        /// A finger touches the screen: a Touch in phase Began for the next frame, then Stationary (or Moved after TouchMove).
        /// The first finger also drives mouse button 0 and mousePosition, as on a phone.
        /// </summary>
        public static void TouchBegin(int fingerId, Vector2 position)
        {
            Input.touchStates.RemoveAll(t => t.touch.fingerId == fingerId);
            Input.touchStates.Add(new Input.TouchState
            {
                touch = new Touch
                {
                    fingerId = fingerId,
                    position = position,
                    phase = TouchPhase.Began
                }
            });
            if (Input.mouseFinger < 0)
            {
                Input.mouseFinger = fingerId;
                MouseDown(0, position);
            }
        }

        /// <summary>A finger moves: phase Moved (still Began if no frame saw it begin), deltaPosition adds up until the frame ends.</summary>
        public static void TouchMove(int fingerId, Vector2 position)
        {
            Input.TouchState s = Input.touchStates.Find(t => t.touch.fingerId == fingerId);
            if (s == null)
            {
                return;
            }
            Touch touch = s.touch;
            if (touch.phase != TouchPhase.Began)
            {
                touch.deltaPosition += position - touch.position;
                touch.phase = TouchPhase.Moved;
            }
            touch.position = position;
            s.touch = touch;
            if (Input.mouseFinger == fingerId)
            {
                SetMouse(position);
            }
        }

        /// <summary>A finger lifts: phase Ended for one frame (the frame after Began, when no frame saw it begin), then it is gone.</summary>
        public static void TouchEnd(int fingerId)
        {
            Input.TouchState s = Input.touchStates.Find(t => t.touch.fingerId == fingerId);
            if (s == null)
            {
                return;
            }
            Touch touch = s.touch;
            if (touch.phase == TouchPhase.Began)
            {
                s.endPending = true;
            }
            else
            {
                touch.phase = TouchPhase.Ended;
                s.touch = touch;
            }
            if (Input.mouseFinger == fingerId)
            {
                Input.mouseFinger = -1;
                MouseUp(0);
            }
        }

        /// <summary>The accelerometer reading (in g): Input.acceleration.</summary>
        public static void SetAcceleration(Vector3 acceleration)
        {
            Input.accel = acceleration;
        }

        /// <summary>The gyroscope's attitude: Input.gyro.attitude.</summary>
        public static void SetGyro(Quaternion attitude)
        {
            Input.gyro.attitude = attitude;
        }
    }
}
