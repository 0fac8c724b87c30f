/*
 * Turns the object about z in fixed steps, driven by an Animator clip. Each LateUpdate works out
 * the frame within layer 0's current clip. When that frame is listed in frameChanges, a step
 * counter advances by the number of listed entries passed since the last match, and the z angle is
 * set from the counter.
 */
using UnityEngine;

public class SnapAnimationRotator : MonoBehaviour 
{
    public Animator animator;
    public int[] frameChanges;

    public int rotationDivisions = 60;
    public bool isClockwise;

    private float rotationAmount;
    private float rotationInterval;
    private int currentAnimatorFrame;
    private int currentFrameChangeIndex;
    private int currentRotatorFrame;

	private void Start () 
    {
        // With 60 divisions each step is 6 degrees.
        rotationAmount = 360f / rotationDivisions;
	}

    private void LateUpdate()
    {
        //cache animation data
        AnimatorStateInfo animation = animator.GetCurrentAnimatorStateInfo(0);
        float normalizedTime = animation.normalizedTime;
        AnimatorClipInfo[] currentClips = animator.GetCurrentAnimatorClipInfo(0);

        //need to animate
        if (currentClips.Length > 0)
        {
            //find frame ratio
            AnimationClip currentClip = currentClips[0].clip;
            // Only the first clip on layer 0 is used.
            float frameCount = currentClip.frameRate * currentClip.length;
            // Only the fractional part of normalizedTime counts, giving the frame within the
            // current loop. For example, a 30 fps clip of 1 second at normalizedTime 2.5 gives
            // frame 15.
            int currentFrame = (int)(frameCount * (normalizedTime - (int)normalizedTime));

            //begin animating
            if (currentFrame != currentAnimatorFrame)
            {
                //iterate through all rotation animation keys
                for (int i = 0; i < frameChanges.Length; i++)
                {
                    //find next change
                    if (frameChanges[i] == currentFrame)
                    {
                        // The step count wraps over the loop of the clip. With 4 entries, a
                        // previous index of 3 and a current index of 1, the difference is -2 + 4 =
                        // 2 steps.
                        int frameDifference = i - currentFrameChangeIndex;
                        frameDifference = frameDifference < 0 ? 
                        frameDifference + frameChanges.Length : 
                        frameDifference;

                        currentRotatorFrame += frameDifference;
                        currentFrameChangeIndex = i;

                        UpdateToFrame();
                        break;
                    }
                }
                // The frame is recorded even when it matches nothing, so a frame the animator
                // stays on for several LateUpdates is handled only once.
                currentAnimatorFrame = currentFrame;
            }
        }
    }

    private void UpdateToFrame()
    {
        // A value equal to rotationDivisions is kept, giving 360 degrees, which looks the same as
        // 0.
        if(currentRotatorFrame > rotationDivisions)
        {
            currentRotatorFrame -= rotationDivisions;
        }

        // The x and y angles are kept from the current rotation; only z is replaced.
        Vector3 euler = transform.rotation.eulerAngles;
        euler.z = currentRotatorFrame * rotationAmount * (isClockwise ? -1 : 1);
        transform.rotation = Quaternion.Euler(euler);
    }
}
