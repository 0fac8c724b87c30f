/*
 * Draws a vertical LineRenderer as a swaying strand. Setup stacks numPoints vertices evenly
 * upward, then each Update shifts every vertex except the bottom one sideways by a sine wave. The
 * sway grows linearly toward the top. A random time offset per instance keeps copies from moving
 * in step.
 */
using UnityEngine;

[RequireComponent (typeof (LineRenderer))]
public class LineWiggler : MonoBehaviour 
{
	public float height = 1f;
	public float width = 0.5f;
	public int numPoints = 10;

    public string sortingLayerName = "Default";
    public int sortingLayer = 0;
	public float horizontalMultiplier = 0.5f;
    public float timeMultiplier = 2f;
    public float randomTimeOffset = 4;

	private Vector3[] points;
	private LineRenderer line;
    private float timeOffset = 0;

	// Use this for initialization
	void Start () 
	{
        timeOffset = UnityEngine.Random.Range(0f, randomTimeOffset);
        SetupWigglerRenderer();
    }

	void Update()
	{
        UpdateWiggle(Time.time);
	}

    void UpdateWiggle(float time)
    {
        // For numPoints 10, vertices 1 to 9 get scale 0.1 to 0.9, so the amplitude is
        // horizontalMultiplier times that. The 5*(1-scale) phase term delays lower vertices, which
        // makes the wave travel along the line. Vertex 0 never moves.
        float heightStep = 1f / numPoints;
        float scale = heightStep;

        for (int i = 1; i < numPoints; i++)
        {
            points[i].x = Mathf.Sin((time + timeOffset + (5 * (1f - scale))) * timeMultiplier);
            points[i].x *= horizontalMultiplier * scale;
            line.SetPosition(i, points[i]);

            //interval data
            scale += heightStep;
        }
    }

    public void SetupWigglerRenderer()
    {
        //renderer data
        line = GetComponent<LineRenderer>();
        line.sortingLayerName = sortingLayerName;
        line.sortingOrder = sortingLayer;

        //position data
        points = new Vector3[numPoints];
        // points must be filled before UpdateWiggle runs, since it indexes points and the line's
        // positions up to numPoints - 1.
        line.SetVertexCount(numPoints);
        // The spacing is height / numPoints, so the top vertex sits at (numPoints-1)/numPoints of
        // height, which is 0.9 for the defaults.
        float height = this.height / numPoints;
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < numPoints; i++)
        {
            //position
            line.SetPosition(i, pos);

            //caching
            points[i] = pos;

            //interval data
            pos += Vector3.up * height;
        }

        line.SetWidth(width, width);

        // Applying the wave at time 0 gives the line its curved shape before the first Update.
        UpdateWiggle(0f);
    }
}
