// Stand-in for the Unity engine: Camera, its orthographic/perspective projection and the screen/viewport/world conversions.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn. The camera looks along its transform's forward (+z local), with its up; the viewport spans
    /// the whole screen. Orthographic: the view is 2·orthographicSize high and aspect times that wide. Perspective:
    /// fieldOfView is the vertical angle. A screen or viewport point's z is the distance along forward.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        internal float nearClipPlane { get; } = 0.3f;

        internal float farClipPlane { get; } = 1000f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        /// <summary>The screen in pixels.</summary>
        internal Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        /// <summary>Width over height: the screen's.</summary>
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>The enabled cameras on active objects, by depth.</summary>
        internal static Camera[] allCameras
        {
            get
            {
                return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
                    .Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray();
            }
        }

        /// <summary>Once per frame, before Update, the first enabled camera sends the OnMouse... messages.</summary>
        internal override void EngineFrame(float dt)
        {
            MouseEvents.Frame();
        }

        // ---- projection -----------------------------------------------------------------------------

        /// <summary>Half the view's height at distance z along forward.</summary>
        float HalfHeightAt(float z)
        {
            return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
        }

        Vector3 ToView(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 FromView(Vector3 view)
        {
            return transform.position + transform.rotation * view;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToView(position);
            float z = v.z;
            float half = HalfHeightAt(orthographic ? 1f : (Math.Abs(z) < 1e-7f ? 1e-7f : z));
            return new Vector3(v.x / (2f * half * aspect) + 0.5f, v.y / (2f * half) + 0.5f, z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float half = HalfHeightAt(position.z);
            var v = new Vector3((position.x - 0.5f) * 2f * half * aspect, (position.y - 0.5f) * 2f * half, position.z);
            return FromView(v);
        }

        Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(
                p.width != 0f ? (position.x - p.x) / p.width : 0f,
                p.height != 0f ? (position.y - p.y) / p.height : 0f,
                position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        /// <summary>From the near plane through the point: along forward when orthographic, away from the camera when not.</summary>
        Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic)
            {
                return new Ray(near, transform.rotation * Vector3.forward);
            }
            return new Ray(near, (near - transform.position).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
