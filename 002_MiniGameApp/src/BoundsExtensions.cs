using UnityEngine;

public static class BoundsExtensions
{
    /// <summary>
    /// True when the other box lies wholly inside this one, edges included.
    /// </summary>
    public static bool Contains(this Bounds bounds, Bounds other)
    {
        return bounds.Contains(other.min) && bounds.Contains(other.max);
    }
}
