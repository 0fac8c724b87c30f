// Stand-in for the Unity engine: RectTransformUtility (screen points against RectTransforms; a null camera means a screen-space overlay).
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        RectTransformUtility()
        {
        }

        /// <summary>
        /// The screen point on the rect's plane, in the rect's local space: seen through cam, or for a null camera (an
        /// overlay canvas, where world units are pixels) straight along the z axis. False when the plane is not hit.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }

        internal static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 world)
        {
            world = Vector3.zero;
            if (rect.root is RectTransform root)
            {
                root.GetComponent<Canvas>()?.EngineLayout();
            }
            rect.Sync();
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = Vector3.forward;
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }
            Vector3 normal = rect.rotation * Vector3.back;
            float facing = Vector3.Dot(normal, direction);
            if (Mathf.Abs(facing) < 1e-6f)
            {
                return false;
            }
            float distance = Vector3.Dot(normal, rect.position - origin) / facing;
            if (cam != null && distance < 0f)
            {
                return false;
            }
            world = origin + direction * distance;
            return true;
        }
    }
}
