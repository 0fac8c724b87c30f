/// <summary>
/// Stores an anchor position with two control positions and references to two curves.
/// </summary>
public class BezierPoint
{
    public UnityEngine.Vector2 main;
    public UnityEngine.Vector2 control1;
    public UnityEngine.Vector2 control2;
    public BezierCurve curve1;
    public BezierCurve curve2;
    /// <summary>
    /// Overwrites the three positions on this same object and returns it, so calls can be chained;
    /// curve1 and curve2 stay unchanged.
    /// </summary>
    public BezierPoint Constract(UnityEngine.Vector2 m,UnityEngine.Vector2 l,UnityEngine.Vector2 r)
    {
        this.main = m;
        this.control1 = l;
        this.control2 = r;
        return this;
    }
}
