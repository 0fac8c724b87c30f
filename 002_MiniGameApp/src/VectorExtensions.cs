using UnityEngine;

public static class VectorExtensions
{
    /// <summary>
    /// The point's x and y as fractions of the rect, without clamping: 0 and 1 are the rect's
    /// edges, below 0 is left of or under it, above 1 is right of or over it.
    /// </summary>
    public static Vector2 UnclampedPointToNormalized(this Vector3 point, Rect rect)
    {
        return new Vector2((point.x - rect.x) / rect.width, (point.y - rect.y) / rect.height);
    }
}
