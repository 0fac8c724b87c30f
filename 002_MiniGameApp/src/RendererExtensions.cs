using UnityEngine;

public static class RendererExtensions
{
    /// <summary>
    /// True when any part of the renderer's world bounds lies in front of the camera and inside its
    /// view (viewport 0..1 on both axes).
    /// </summary>
    public static bool isVisibleFrom(this Renderer renderer, Camera camera)
    {
        Bounds bounds = renderer.bounds;
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;

        float left = float.PositiveInfinity, right = float.NegativeInfinity;
        float bottom = float.PositiveInfinity, top = float.NegativeInfinity;
        bool inFront = false;
        // The eight corners of the box, projected into the viewport.
        for (int i = 0; i < 8; i++)
        {
            Vector3 corner = new Vector3(
                (i & 1) == 0 ? min.x : max.x,
                (i & 2) == 0 ? min.y : max.y,
                (i & 4) == 0 ? min.z : max.z);
            Vector3 viewportPoint = camera.WorldToViewportPoint(corner);
            if (viewportPoint.z > 0f)
            {
                inFront = true;
            }
            left = Mathf.Min(left, viewportPoint.x);
            right = Mathf.Max(right, viewportPoint.x);
            bottom = Mathf.Min(bottom, viewportPoint.y);
            top = Mathf.Max(top, viewportPoint.y);
        }

        return inFront && right >= 0f && left <= 1f && top >= 0f && bottom <= 1f;
    }
}
