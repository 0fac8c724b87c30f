using UnityEngine;

/// <summary>
/// Angle helpers, all in degrees. A positive signed angle turns the first vector toward the second
/// the way a positive rotation about the axis turns (Quaternion.Euler(0, 0, 90) turns up to left
/// about forward, so up to left is +90 and up to right is -90).
/// </summary>
public static class MathfExtensions
{
    /// <summary>
    /// The angle from a to b in -180..180, signed by which side of the plane through a and b the
    /// normal n lies on.
    /// </summary>
    public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
    {
        float angle = Vector3.Angle(a, b);
        // n · (a × b): negative means the turn runs against the normal.
        float side = n.x * (a.y * b.z - a.z * b.y)
                   + n.y * (a.z * b.x - a.x * b.z)
                   + n.z * (a.x * b.y - a.y * b.x);
        return side < 0f ? -angle : angle;
    }

    /// <summary>
    /// Like SignedAngleBetween, but both vectors are first flattened onto the plane square to the
    /// axis, so a height or depth difference along the axis does not change the angle.
    /// </summary>
    public static float ClockwiseAngle(Vector3 from, Vector3 to, Vector3 axis)
    {
        float axisLengthSquared = axis.x * axis.x + axis.y * axis.y + axis.z * axis.z;
        float fromAlong = (from.x * axis.x + from.y * axis.y + from.z * axis.z) / axisLengthSquared;
        float toAlong = (to.x * axis.x + to.y * axis.y + to.z * axis.z) / axisLengthSquared;
        Vector3 flatFrom = from - axis * fromAlong;
        Vector3 flatTo = to - axis * toAlong;
        return SignedAngleBetween(flatFrom, flatTo, axis);
    }

    /// <summary>
    /// Wraps the angle by whole turns into the 360 degree window starting at min, then clamps it to
    /// min..max. With -180..180, 345 gives -15 and 190 gives -170.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        while (angle < min)
        {
            angle += 360f;
        }
        while (angle >= min + 360f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// ClampAngle, then expressed in 0..360 as eulerAngles report it: -7 gives 353.
    /// </summary>
    public static float ClampToPositiveAngle(float angle, float min, float max)
    {
        float clamped = ClampAngle(angle, min, max);
        return clamped < 0f ? clamped + 360f : clamped;
    }
}
