/*
 * Default resting behaviour. It makes itself active on Start and again whenever Simon Says exits.
 * On activation it eases the bird down to height zero over one second, plays pet-care music and
 * triggers the idle animation.
 */
using UnityEngine;

using MiniGameApp.AR;

public class IdleBehaviour : BaseKeetBehaviour {

	private bool hasInitted;
	
	protected override void Start () {
		base.Start();

		keet.activeBehaviour = this;

		hasInitted = true;

		ARSimonSays.GetInstance().OnExitSimonSays += SetActiveBehaviour;
	}

	private void OnDestroy() {
		ARSimonSays.GetInstance().OnExitSimonSays -= SetActiveBehaviour;
	}

	public void QueueIdleAnimation() {
		keet.SetTrigger("Idle");
	}

	public override void OnSetBehaviour() {
		base.OnSetBehaviour();

		// The activation from Start runs before hasInitted is set, so it skips all three steps.
		if (!hasInitted) {
			return;
		}
		
		LeanTween.move(this.gameObject, new Vector3(transform.position.x, 0.0f, transform.position.z), 1.0f).setEase(LeanTweenType.easeInCirc);

		AudioManager.PlayBGM(BGMType.PetCare, 1.0f);

		QueueIdleAnimation();
	}
}
