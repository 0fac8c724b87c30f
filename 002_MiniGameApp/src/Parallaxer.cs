/*
 * Shifts an object away from its starting position by a 2D input scaled per axis and by its layer.
 * In Start it registers with the ParentParallaxer instance, which then calls UpdatePosition. Only
 * the outermost Parallaxer in a hierarchy is kept.
 */
using UnityEngine;

public class Parallaxer : MonoBehaviour 
{

	public const float PARALLAX_MULTIPLIER_Y = 0.05f;
	public const float PARALLAX_MULTIPLIER_X = 0.1f;
	public const float MAX_LAYER = 10;

	public float parallaxLayer;
	private Vector3 startingPosition;

	// Use this for initialization
	void Start () 
	{
		// A Parallaxer found from the parent upward means an outer one already moves this object,
		// so this one removes itself.
		if((transform.parent != null) && (transform.parent.GetComponentInAncestors<Parallaxer>() != null))
		{
			Destroy(this);
			return;
		}

		// The results include this component, hence the check below.
		Parallaxer[] parallaxers = GetComponentsInChildren<Parallaxer>();
		for(int i = 0; i < parallaxers.Length; i++)
		{
			if(parallaxers[i] != this)
			{
				Destroy(parallaxers[i]);
			}
		}

		if(ParentParallaxer.GetInstance() != null)
		{
			ParentParallaxer.GetInstance().AddParallaxer(this);
		}

		startingPosition = transform.position;
	}

	public void UpdatePosition(Vector2 v)
	{
		// Negative layers count as 0. Example: v (1, -0.5) at layer 4 gives offset (0.4, -0.1, 0).
		float layer = Mathf.Clamp(parallaxLayer, 0, Mathf.Infinity);
		transform.position = startingPosition + (new Vector3(v.x * PARALLAX_MULTIPLIER_X, v.y * PARALLAX_MULTIPLIER_Y, 0))*layer;
	}

	public void UpdatePosition(Vector2 v, float plusOffset)
	{
		float layer = Mathf.Clamp(parallaxLayer, 0, Mathf.Infinity);
		// plusOffset is added after clamping, so the factor can still go below zero.
		transform.position = startingPosition + (new Vector3(v.x * PARALLAX_MULTIPLIER_X, v.y * PARALLAX_MULTIPLIER_Y, 0))*(layer+plusOffset);
	}
}
