// Stand-in for the Unity engine: Canvas (render mode, camera, sorting, scale; a root canvas lays itself over the screen) and CanvasGroup.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    /// <summary>
    /// A root canvas in a screen-space mode drives its RectTransform as Unity does: the size of the screen divided by
    /// scaleFactor; in overlay mode (or camera mode without a camera) centred on the screen with world units equal to
    /// pixels, in camera mode placed planeDistance in front of worldCamera and scaled to fill its view.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode mode = RenderMode.ScreenSpaceOverlay;
        Camera camera;
        float scale = 1f;
        float distance = 100f;
        int order;
        bool laying;

        public RenderMode renderMode
        {
            get { return mode; }
            set { mode = value; EngineLayout(); }
        }

        public Camera worldCamera
        {
            get { return camera; }
            set { camera = value; EngineLayout(); }
        }

        public float scaleFactor
        {
            get { return scale; }
            set { scale = value > 0f ? value : scale; EngineLayout(); }
        }

        public float planeDistance
        {
            get { return distance; }
            set { distance = value; EngineLayout(); }
        }

        public int sortingOrder
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>The outermost canvas this one is nested in (itself when it is not nested).</summary>
        internal Canvas RootCanvas()
        {
            Canvas root = this;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    root = c;
                }
            }
            return root;
        }

        /// <summary>The camera that sees this canvas for screen/local conversions (null for an overlay).</summary>
        internal Camera EventCamera()
        {
            Canvas root = RootCanvas();
            if (root.mode == RenderMode.ScreenSpaceOverlay || (root.mode == RenderMode.ScreenSpaceCamera && root.camera == null))
            {
                return null;
            }
            return root.camera != null ? root.camera : Camera.main;
        }

        internal override void EngineFrame(float dt)
        {
            if (transform.parent == null && transform is RectTransform rt)
            {
                EngineLayout();
                rt.EngineSyncTree();
            }
        }

        /// <summary>Places a root screen-space canvas over the screen (nothing for a nested or world-space canvas).</summary>
        internal void EngineLayout()
        {
            if (laying || gameObject == null || !(transform is RectTransform rt) || rt.parent != null || mode == RenderMode.WorldSpace)
            {
                return;
            }
            laying = true;
            try
            {
                float w = Screen.width;
                float h = Screen.height;
                var size = new Vector2(w / scale, h / scale);
                Camera cam = mode == RenderMode.ScreenSpaceCamera ? camera : null;
                if (cam == null)
                {
                    rt.EngineDrive(size, new Vector3(w / 2f, h / 2f, 0f), Quaternion.identity, new Vector3(scale, scale, scale));
                }
                else
                {
                    Transform ct = cam.transform;
                    float worldHeight = cam.orthographic
                        ? 2f * cam.orthographicSize
                        : 2f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                    float s = size.y > 0f ? worldHeight / size.y : 1f;
                    rt.EngineDrive(size, ct.position + ct.forward * distance, ct.rotation, new Vector3(s, s, s));
                }
            }
            finally
            {
                laying = false;
            }
        }
    }

    /// <summary>Fades (alpha) and gates (interactable, blocksRaycasts) everything below it.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }

        /// <summary>
        /// Whether the groups on the object and its parents allow a thing: walks up, asking every enabled group, and stops
        /// after a group that ignores its parents.
        /// </summary>
        internal static bool Allows(Transform from, System.Func<CanvasGroup, bool> allows)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!allows(group))
                    {
                        return false;
                    }
                    stop |= group.ignoreParentGroups;
                }
                if (stop)
                {
                    return true;
                }
            }
            return true;
        }
    }
}
