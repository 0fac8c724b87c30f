/*
 * Shrinks and fades a shadow as centerOfBody moves away from where it was at Start. It runs in
 * LateUpdate so it sees that frame's movement.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
		
	public float minClamp = -4.0f;
	public float maxClamp = 4.0f;
	public float minClampAlpha = -8.0f;
	public float maxClampAlpha = 8.0f;
	public Transform centerOfBody;
	
	SpriteRenderer renderer;
	float startAlpha;
	Vector3 startCenterOfBodyPosition;
	Vector3 startScale;
	// Use this for initialization
	void Start ()
	{
		startCenterOfBodyPosition = centerOfBody.position;
		startScale = transform.localScale;
		
		renderer = GetComponent<SpriteRenderer>();
		startAlpha = renderer.color.a;
	}
	
	void LateUpdate ()
	{
		float diff = Vector3.Distance(centerOfBody.position, startCenterOfBodyPosition);
		
		// With the default clamps, a body 2 units away gives scale 1 − 2/4 = 0.5 and alpha 1 − 2/8
		// = 0.75 of the start values. At 4 units the scale reaches zero, and at 8 the shadow is
		// fully transparent.
		float scaleRatio = Mathf.Clamp(diff, minClamp,  maxClamp);
		
		if(scaleRatio < 0)
			scaleRatio = scaleRatio / Mathf.Abs(minClamp);
		else
			scaleRatio = scaleRatio / maxClamp;
		
		scaleRatio = 1-scaleRatio;
		
		
		float alphaRatio = Mathf.Clamp(diff, minClampAlpha,  maxClampAlpha);
		
		if(alphaRatio < 0)
			alphaRatio = alphaRatio / Mathf.Abs(minClampAlpha);
		else
			alphaRatio = alphaRatio / maxClampAlpha;
		
		alphaRatio = 1-alphaRatio;
		
		transform.localScale = startScale*scaleRatio;    
		
		//** Fade the shadow out too?
		Color c = renderer.color;
		c.a = Mathf.Clamp01(startAlpha*alphaRatio);
		renderer.color = c;  
	}
}
