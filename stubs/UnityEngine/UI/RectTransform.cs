// Stand-in for the Unity engine: RectTransform, a Transform with anchors, pivot and size whose rect comes from the parent's rect.
namespace UnityEngine
{
    /// <summary>
    /// Keeps anchors, pivot, sizeDelta and anchoredPosition; rect is computed from them and the parent RectTransform's rect
    /// (a root takes the screen's size, centred on its origin). The local position's x/y is kept equal to the anchor
    /// reference point plus anchoredPosition, so moving the transform moves anchoredPosition and resizing a parent moves its
    /// children as Unity's layout does.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        Vector2 anchoredValue;

        // What anchoredValue was last reconciled with: the parent and the local position at that time.
        bool synced;
        Transform syncedParent;
        Vector3 syncedLocal;
        bool applying;

        public RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { Sync(); anchorMinValue = value; ApplyAnchored(); ReapplyChildren(); }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { Sync(); anchorMaxValue = value; ApplyAnchored(); ReapplyChildren(); }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { Sync(); pivotValue = value; ApplyAnchored(); ReapplyChildren(); }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { Sync(); sizeDeltaValue = value; ReapplyChildren(); }
        }

        public Vector2 anchoredPosition
        {
            get { Sync(); return anchoredValue; }
            set { Sync(); anchoredValue = value; ApplyAnchored(); }
        }

        public Vector3 anchoredPosition3D
        {
            get { Sync(); return new Vector3(anchoredValue.x, anchoredValue.y, localPosition.z); }
            set
            {
                Sync();
                anchoredValue = new Vector2(value.x, value.y);
                Vector3 lp = localPosition;
                if (lp.z != value.z)
                {
                    applying = true;
                    localPosition = new Vector3(lp.x, lp.y, value.z);
                    applying = false;
                }
                ApplyAnchored();
            }
        }

        /// <summary>The rectangle in local space: its size from the anchors, the parent's size and sizeDelta; placed by the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        protected internal override void EngineTransformChanged()
        {
            Sync();
        }

        // ---- the engine's side ---------------------------------------------------------------------

        Vector2 Size()
        {
            EnsureCanvasLayout();
            Rect parentRect = ParentRect();
            return new Vector2(
                parentRect.width * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x,
                parentRect.height * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y);
        }

        void EnsureCanvasLayout()
        {
            if (parentTransform == null && gameObject != null)
            {
                gameObject.GetComponent<Canvas>()?.EngineLayout();
            }
        }

        Rect ParentRect()
        {
            if (parentTransform is RectTransform parentRect)
            {
                return parentRect.rect;
            }
            float w = Screen.width;
            float h = Screen.height;
            return new Rect(-w / 2f, -h / 2f, w, h);
        }

        /// <summary>Where anchoredPosition (0, 0) puts the pivot, in the parent's local space.</summary>
        Vector2 ReferencePoint()
        {
            Rect parentRect = ParentRect();
            float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
            float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
            return new Vector2(parentRect.x + parentRect.width * ax, parentRect.y + parentRect.height * ay);
        }

        static bool Same(Vector3 a, Vector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        /// <summary>
        /// Reconciles anchoredPosition with the local position. A local position moved by the Transform API moves
        /// anchoredPosition; a new parent with an unchanged local position (SetParent(p, false), Instantiate under a parent)
        /// keeps anchoredPosition and places the object by the new parent's rect, as Unity does.
        /// </summary>
        internal void Sync()
        {
            if (applying)
            {
                return;
            }
            if (!synced)
            {
                synced = true;
                syncedParent = parentTransform;
                syncedLocal = localPosition;
                anchoredValue = (Vector2)syncedLocal - ReferencePoint();
                return;
            }
            if (!ReferenceEquals(parentTransform, syncedParent))
            {
                syncedParent = parentTransform;
                if (Same(localPosition, syncedLocal))
                {
                    ApplyAnchored();
                }
                else
                {
                    syncedLocal = localPosition;
                    anchoredValue = (Vector2)syncedLocal - ReferencePoint();
                }
                ReapplyChildren();
                return;
            }
            if (!Same(localPosition, syncedLocal))
            {
                syncedLocal = localPosition;
                anchoredValue = (Vector2)syncedLocal - ReferencePoint();
            }
        }

        /// <summary>Places the local position at the reference point plus anchoredPosition.</summary>
        void ApplyAnchored()
        {
            Vector2 reference = ReferencePoint();
            Vector3 lp = localPosition;
            var target = new Vector3(reference.x + anchoredValue.x, reference.y + anchoredValue.y, lp.z);
            if (!Same(target, lp))
            {
                applying = true;
                localPosition = target;
                applying = false;
            }
            syncedLocal = localPosition;
            syncedParent = parentTransform;
        }

        /// <summary>After this rect changed: every RectTransform below keeps its anchoredPosition against the new rect.</summary>
        void ReapplyChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                if (child is RectTransform rt)
                {
                    rt.Sync();
                    rt.ApplyAnchored();
                    rt.ReapplyChildren();
                }
            }
        }

        /// <summary>Reconciles this RectTransform and all below it (objects re-parented or cloned without notice).</summary>
        internal void EngineSyncTree()
        {
            Sync();
            foreach (Transform child in children.ToArray())
            {
                if (child is RectTransform rt)
                {
                    rt.EngineSyncTree();
                }
            }
        }

        /// <summary>A root canvas drives its own RectTransform: the screen's size, placed and scaled by the canvas.</summary>
        internal void EngineDrive(Vector2 size, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            bool resized = anchorMinValue != Vector2.zero || anchorMaxValue != Vector2.zero || pivotValue != new Vector2(0.5f, 0.5f)
                || sizeDeltaValue.x != size.x || sizeDeltaValue.y != size.y;
            anchorMinValue = Vector2.zero;
            anchorMaxValue = Vector2.zero;
            pivotValue = new Vector2(0.5f, 0.5f);
            sizeDeltaValue = size;
            applying = true;
            if (!Same(localPosition, position))
            {
                localPosition = position;
            }
            if (localRotation != rotation)
            {
                localRotation = rotation;
            }
            if (!Same(localScale, scale))
            {
                localScale = scale;
            }
            applying = false;
            synced = true;
            syncedParent = parentTransform;
            syncedLocal = localPosition;
            anchoredValue = (Vector2)syncedLocal - ReferencePoint();
            if (resized)
            {
                ReapplyChildren();
            }
        }
    }
}
