/*
 * Flips a seesaw between its starting tilt and the mirrored tilt on each background interaction.
 * Interactions that arrive while a bounce tween is still running are ignored.
 */
using UnityEngine;

/// <summary>
/// Seesaw
/// </summary>
public class BackgroundSeesaw : BackgroundInteractor
{
    public GameObject seesaw;
    private bool isAnimating;
    private float startingRotation;

    // Use this for initialization
    private void Start()
    {
        // Keeps only the size of the starting tilt, after clamping the angle to the -180..180
        // range, so that either side can be targeted later.
        startingRotation = Mathf.Abs(MathfExtensions.ClampAngle(seesaw.transform.rotation.eulerAngles.z, -180f, 180f));
    }

	public override void OnInteraction(RaycastHit2D hit)
	{
		base.OnInteraction (hit);
		
        if(isAnimating) {
            return;
        }
        isAnimating = true;

        float z = MathfExtensions.ClampAngle(seesaw.transform.rotation.eulerAngles.z, -180f, 180f);
        // Tweens to the opposite side: a positive current tilt goes to the negative stored size,
        // and any other tilt goes to the positive one.
        float rot = (z > 0f) ? -startingRotation : startingRotation;
        LeanTween.rotateZ(seesaw, rot, 1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(OnFinishAnimation);
	}

    void OnFinishAnimation() {
        isAnimating = false;
    }
}
