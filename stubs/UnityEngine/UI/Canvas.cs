// Stand-in for the Unity engine: Canvas (a screen overlay: a root canvas lays itself over the screen) and CanvasGroup.
namespace UnityEngine
{
    /// <summary>
    /// Every canvas is a screen overlay, the only mode the game's canvases are set up in here. A root canvas drives its
    /// RectTransform: the size of the screen, centred on the screen with world units equal to pixels.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        bool laying;

        /// <summary>Kept for the scripts that pass it to screen conversions; an overlay canvas is seen by no camera.</summary>
        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        internal override void EngineFrame(float dt)
        {
            if (transform.parent == null && transform is RectTransform rt)
            {
                EngineLayout();
                rt.EngineSyncTree();
            }
        }

        /// <summary>Places a root canvas over the screen (nothing for a nested canvas).</summary>
        internal void EngineLayout()
        {
            if (laying || gameObject == null || !(transform is RectTransform rt) || rt.parent != null)
            {
                return;
            }
            laying = true;
            try
            {
                float w = Screen.width;
                float h = Screen.height;
                rt.EngineDrive(new Vector2(w, h), new Vector3(w / 2f, h / 2f, 0f), Quaternion.identity, Vector3.one);
            }
            finally
            {
                laying = false;
            }
        }
    }

    /// <summary>Fades (alpha) and gates (interactable) everything below it.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        /// <summary>Whether every enabled group on the object and its parents is interactable.</summary>
        internal static bool Interactable(Transform from)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
