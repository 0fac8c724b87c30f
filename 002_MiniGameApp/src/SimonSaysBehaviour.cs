/*
 * Bird side of the Simon Says game. Dance turns each color into a directional animator trigger and
 * plays the matching swipe sound. SetCorrect and SetWrong fire feedback triggers, and activation
 * fires the intro trigger. Its Animator is found among the children in Awake, so these calls need
 * Awake to have run.
 */
using UnityEngine;

using ColorType = MiniGameApp.AR.ARSimonSays.ColorType;

public class SimonSaysBehaviour : BaseKeetBehaviour {

	public enum DanceMoves {
		DanceA,
		DanceB,
	}

	private Animator _animator;

	// ============================================================ //
	//       Monobehaviour											//
	// ============================================================ //

	//  Awake is called when the script instance is being loaded.
    void Awake()
    {
		_animator = GetComponentInChildren<Animator>();
		Debug.Log(_animator.name);
	}

	
	// ============================================================ //
	//       Behaviour Public Methods								//
	// ============================================================ //
	public void Dance(ColorType color) {
		// Blue, Green, Red and Yellow map to left, up, right and down. Any other color fires no
		// trigger, and PlayColorSFX ignores it as well.
		switch (color) {
			case ColorType.Blue:
				_animator.SetTrigger("SetDanceLeft");
				break;
			case ColorType.Green:
				_animator.SetTrigger("SetDanceUp");
				break;
			case ColorType.Red:
				_animator.SetTrigger("SetDanceRight");
				break;
			case ColorType.Yellow:
				_animator.SetTrigger("SetDanceDown");
				break;
		}
		PlayColorSFX(color);
	}
	
	public void PlayColorSFX(ColorType color) {
		switch (color) {
			case ColorType.Blue:
				AudioManager.PlayOneShot("bird_swipe_left", 1.0f);
				break;
			case ColorType.Green:
				AudioManager.PlayOneShot("bird_swipe_up", 1.0f);
				break;
			case ColorType.Red:
				AudioManager.PlayOneShot("bird_swipe_right", 1.0f);
				break;
			case ColorType.Yellow:
				AudioManager.PlayOneShot("bird_swipe_down", 1.0f);
				break;
		}
	}

	public void SetCorrect() {
		_animator.SetTrigger("IsCorrect");
	}

	public void SetWrong() {
		_animator.SetTrigger("IsWrong");
	}

	public override void OnSetBehaviour() {
		base.OnSetBehaviour();

		// The base call sets isActiveBehaviour before the intro trigger fires.
		_animator.SetTrigger("LetsPlayIntro");
	}
}
