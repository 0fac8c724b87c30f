/*
 * Samples a cubic Bezier curve into a polyline and maps a 0 to 1 parameter onto it by distance
 * travelled rather than by the raw Bezier parameter. The constructor builds the points and a
 * normalised cumulative length table; GetPoint searches that table, and GetForward differences two
 * GetPoint calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class BezierCurve
{
    public Vector3[] points;
    public float[] cumulative;
    public float approxLength { get; protected set; }
    public float interval { get; protected set; }

    public BezierCurve (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        List<Vector3> points = new List<Vector3>();

        float _interval = 0.033333335f;
        points.Add(p0);

        // Samples at steps of about 1/30 strictly inside (0, 1); p0 and p3 are added separately,
        // so the polyline always starts and ends on the endpoints.
        for (float t = _interval; t < 1; t += _interval) {
            points.Add(CubicBezier(t, p0, p1, p2, p3));
        }

        points.Add(p3);

        this.points = points.ToArray();
        cumulative = new float[this.points.Length];

        // Cumulative distance
        cumulative[0] = 0f;
        for (int i = 1; i < cumulative.Length; i++) {
            cumulative[i] = Vector3.Distance(this.points[i-1], this.points[i]) + cumulative[i-1];
        }

        // Normalize
        approxLength = cumulative[cumulative.Length - 1];
        for (int i = 0; i < cumulative.Length; i++) {
            // If all four control points coincide, approxLength is 0; the entries are then spread
            // by index, so GetPoint still finds a segment (every point is the same).
            cumulative[i] = approxLength > 0f ? cumulative[i] / approxLength : (float)i / (cumulative.Length - 1);
        }

        // Spacing of the points by index, not by distance.
        this.interval = 1f / (this.points.Length - 1);
    }

    public Vector3 GetPoint (float t)
    {
        t = Mathf.Clamp01(t);

        int p;
        // Starts at the index that evenly spaced points would give, then walks up or down until
        // cumulative[p] <= t <= cumulative[p+1]. With cumulative {0, 0.5, 0.8, 1} and t = 0.6, p
        // starts at floor(1.8) = 1 and stops there, giving localT (0.6 - 0.5) / 0.3 = 1/3; t = 1
        // lands on the last index.
        for (p = Mathf.FloorToInt(t * (points.Length - 1));;) {
            if (p == points.Length - 1 || (t >= cumulative[p] && t <= cumulative[p + 1])) {
                break;
            }

            if (t > cumulative[p] && t > cumulative[p + 1]) {
                p++;
            } else if (t < cumulative[p]) {
                p--;
            }
        }

        Vector3 point;
        if (p == points.Length - 1) {
            point = points[p];
        } else {
            // The fraction of this segment's own normalised length that t has covered.
            float localT = (t - cumulative[p]) / (cumulative[p + 1] - cumulative[p]);
            point = Vector3.Lerp(points[p], points[p + 1], localT);
        }

        return point;
    }

    public Vector3 GetForward (float t)
    {
        t = Mathf.Clamp01(t);

        Vector3 forward;
        // Near the end the difference looks backwards, so the second sample stays inside the
        // curve; the result is not normalised.
        if (t > 0.9f) {
            forward = GetPoint(t) - GetPoint(t - 0.1f);
        } else {
            forward = GetPoint(t + 0.1f) - GetPoint(t);
        }

        return forward;
    }

    public void DrawLine ()
    {
        for (int i=0; i < points.Length - 1; i++) {
            Debug.DrawLine(points[i], points[i + 1], Color.red);
        }
    }

    public Vector3 CubicBezier(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        t = Mathf.Clamp01(t);
        float _t = 1f - t;

        // Bernstein form of the cubic: at t = 0.5 the weights are 1/8, 3/8, 3/8 and 1/8.
        return Mathf.Pow(_t, 3) * p0
            + 3f * Mathf.Pow(_t, 2) * t * p1
            + 3f * _t * Mathf.Pow(t, 2) * p2
            + Mathf.Pow(t, 3) * p3;
    }
}
