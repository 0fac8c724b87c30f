/*
 * Plays a looping drip. Every interval seconds Grow resets the object to its start position with
 * zero y scale and tweens it back to full height over 2 seconds. Starting 1.8 seconds in, it drops
 * the object to targetYPosition over 0.75 seconds, with both tweens shaped by the curves.
 */
using UnityEngine;

public class WaterDropAnimator : MonoBehaviour 
{
    public float interval = 4;
    public float targetYPosition = -4;

    public AnimationCurve scaleCurve;
    public AnimationCurve moveCurve;
    private Vector3 startScale;
    private Vector3 startPosition;

	// Use this for initialization
	void Start () 
    {
        startPosition = transform.localPosition;
        startScale = transform.localScale;
        Grow();
	}
	
    private void Grow()
    {
        transform.localPosition = startPosition;
        Vector3 scale = new Vector3(startScale.x, 0f, startScale.z);
        transform.localScale = scale;

        LeanTween.scaleY(gameObject, startScale.y, 2f).setEase(scaleCurve);
        LeanTween.moveLocalY(gameObject, targetYPosition, 0.75f).setEase(moveCurve).setDelay(1.8f);
        // Grow reschedules itself, so an interval shorter than 2.55 seconds resets the drop before
        // its fall finishes.
        LeanTween.delayedCall(gameObject, interval, Grow);
    }
}
