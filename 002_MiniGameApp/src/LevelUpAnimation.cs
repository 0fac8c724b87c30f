/*
 * Plays a level-up effect: a star and letters grow in, hold, then shrink out before the object is
 * hidden. StartAnimation runs the entrance, and delayed calls on this object chain the sustain and
 * exit phases.
 */
using UnityEngine;

public class LevelUpAnimation : MonoBehaviour {

	public const float SPIN_DURATION = 0.5f;
	public const float SUSTAIN_DURATION = 1.5f;

	public ParticleSystem particles;

	public AnimationCurve entranceScale;
	public Vector3 particlesToStarOffset = new Vector3(0,0.5f,0);
	public RectTransform starTransform;
	public RectTransform[] letters;
	public void StartAnimation()
	{
		// Cancelling this object's tweens also drops its pending delayed calls, so a restart does
		// not let an earlier exit run mid-animation.
		LeanTween.cancel(starTransform.gameObject);
		LeanTween.cancel(gameObject);
		for(int i = 0; i < letters.Length;i++)
		{
            LeanTween.cancel(letters[i].gameObject);
		}
		EntranceAnimation();
	}

	void EntranceAnimation()
	{
		gameObject.SetActive(true);
		starTransform.localScale = Vector3.zero;
		starTransform.rotation = Quaternion.identity;
		for(int i = 0; i < letters.Length;i++)
		{
			letters[i].transform.localScale = Vector3.zero;
			// With 5 letters, each starts 0.1s after the previous one, and the last starts at
			// 0.4s.
			LeanTween.scale(letters[i].GetComponent<RectTransform>(),Vector3.one,SPIN_DURATION).setDelay(SPIN_DURATION/letters.Length * i)
				.setEase(entranceScale);
		}
		LeanTween.scale(starTransform,Vector3.one,SPIN_DURATION).setEase(entranceScale);
		LeanTween.rotateAround(starTransform.gameObject,Vector3.forward,360,SPIN_DURATION-0.05f)
			.setEase(LeanTweenType.easeOutQuad);
		LeanTween.delayedCall(gameObject,SPIN_DURATION,SustainAnimation);
		// The screen position is mapped through the tagged camera and z is set to 0 for the
		// particles.
		Vector3 particlesPosition = GameObject.FindGameObjectWithTag("ParticleCamera").GetComponent<Camera>().ScreenToWorldPoint(transform.position);
		particlesPosition.z = 0;
		particles.transform.position = particlesPosition + particlesToStarOffset;
		particles.Play();
		AudioManager.PlayOneShot("levelup", 1f);
	}

	void SustainAnimation()
	{
		LeanTween.delayedCall(gameObject,SUSTAIN_DURATION,ExitAnimation);
	}

	void ExitAnimation()
	{
		LeanTween.scale(starTransform,Vector3.zero,SPIN_DURATION);
		LeanTween.rotateAround(starTransform.gameObject,Vector3.forward,-360,SPIN_DURATION);
		for(int i = 0; i < letters.Length;i++)
		{
			LeanTween.scale(letters[i].GetComponent<RectTransform>(),Vector3.zero,SPIN_DURATION)
				.setDelay(SPIN_DURATION/letters.Length * i);
		}
		// With 5 letters, the last shrink ends at 0.9s, before this hide at 1s.
		LeanTween.delayedCall(gameObject,1,delegate{gameObject.SetActive(false);});
	}
}
