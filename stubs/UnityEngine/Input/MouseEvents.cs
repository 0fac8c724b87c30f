// Stand-in for the Unity engine: the OnMouseDown message to the collider under the mouse.
using System.Linq;

namespace UnityEngine
{
    internal static class MouseEvents
    {
        static int lastFrame = -1;

        internal static void Reset()
        {
            lastFrame = -1;
        }

        /// <summary>
        /// Runs once a frame, before Update. The object under the mouse is the nearest collider (3D, or 2D in its
        /// transform's z plane) that a camera's ray through the mouse meets within its clip range and culling mask,
        /// cameras taken from the highest depth down.
        /// </summary>
        internal static void Frame()
        {
            if (Time.frameCount == lastFrame)
            {
                return;
            }
            lastFrame = Time.frameCount;
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }
            GameObject under = ObjectUnderMouse();
            if (under != null && under.activeInHierarchy)
            {
                under.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
        }

        static GameObject ObjectUnderMouse()
        {
            Vector3 mouse = Input.mousePosition;
            foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
            {
                if (!cam.pixelRect.Contains(mouse))
                {
                    continue;
                }
                Ray ray = cam.ScreenPointToRay(mouse);
                float range = cam.farClipPlane - cam.nearClipPlane;
                int mask = cam.cullingMask & Physics.DefaultRaycastLayers;
                RaycastHit hit3;
                bool got3 = Physics.Raycast(ray, out hit3, range, mask);
                RaycastHit2D hit2 = Physics2D.GetRayIntersection(ray, range, mask);
                if (got3 && (!hit2 || hit3.distance <= hit2.distance))
                {
                    return hit3.collider.gameObject;
                }
                if (hit2)
                {
                    return hit2.collider.gameObject;
                }
            }
            return null;
        }
    }
}
