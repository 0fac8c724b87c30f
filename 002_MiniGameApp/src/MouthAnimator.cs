/*
 * Drives a talking mouth from PlaybackController's start and stop events and ClipAnalyser's
 * per-frame talking and vowel readings. Each LateUpdate ramps an openness value and picks a vowel
 * animation named mouthtalkback_ plus the upper-case vowel, or legacy. It switches to that
 * animation only after it has been wanted long enough, then cross-fades the animation weights. It
 * finally samples the Animation component with openness as normalized time. Sprite objects get a
 * parallel, faster weight fade keyed to the chosen animation's index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouthAnimator : MonoBehaviour {

	private const float OPEN_MOUTH_DURATION = 0.1F;
	private const float CLOSE_MOUTH_DURATION = 0.1F;
	private const float MAX_OPEN_MOUTH_DURATION = 0.25F;
	private const float OPEN_MOUTH_RECOVERY_DURATION = 0.1F;
	private const float TRANSITION_DURATION = 0.2F;
	private const float MIN_DURATION_FOR_TRANSITION = 0.08F;
	private const float TRANSITION_DECAY_MULTIPLIER = 0.5f;

	private const float SPRITE_TRANSITION_DURATION = 0.05F;

	private PlaybackController playbackController;
	private ClipAnalyser clipAnalyser;
	private Animator animator;
	private Animation animComponent;

	private bool isListening;
	private bool isForceClosingMouth;

	private float mouthValue;
	private float mouthMaxOpenTime;
	private string currentAnimationString;

	private MouthAnimation[] mouthAnimations;

	public GameObject[] mouthGameObjects;
	private GameObject currentMouthSpriteObject;

	private MouthObject[] mouthObjects;

	void Start () {
		playbackController = PlaybackController.GetInstance();
		playbackController.onClipStartPlaying += OnAudioStartPlaying;
		playbackController.onClipStopPlaying += OnAudioStopPlaying;

		clipAnalyser = ClipAnalyser.GetInstance();

		animator = GetComponent<Animator>();
		animComponent = GetComponent<Animation>();

		SetupMouthAnimations();
		SetupMouthObjects();
	}

	/// <summary>
	/// Wraps every state on the Animation component in enumeration order. That order is the index
	/// LateUpdate uses to pick from mouthGameObjects.
	/// </summary>
	private void SetupMouthAnimations () {
		mouthAnimations = new MouthAnimation[animComponent.GetClipCount()];

		int index = 0;
		foreach (AnimationState state in animComponent) {
			mouthAnimations[index] = new MouthAnimation(state);
			index++;
		}
	}

	/// <summary>
	/// Duplicate entries in mouthGameObjects are collapsed so each object gets a single weight.
	/// </summary>
	private void SetupMouthObjects () {
		List<GameObject> gameObjects = new List<GameObject>();
		for (int i = 0; i < mouthGameObjects.Length; i++) {
			if (!gameObjects.Contains(mouthGameObjects[i])) {
				gameObjects.Add(mouthGameObjects[i]);
			}
		}

		mouthObjects = new MouthObject[gameObjects.Count];
		for (int i = 0; i < mouthObjects.Length; i++) {
			mouthObjects[i] = new MouthObject(gameObjects[i]);
		}
	}

	void LateUpdate () {
		bool isOpeningMouth = false;
		int vowelIndex = -1;

		// get mouth value
		if (isListening && clipAnalyser.IsHumanTalking()) {
			vowelIndex = clipAnalyser.GetVowel();
		}

		// While force-closing, talking is ignored until the open-time budget has drained.
		if (isForceClosingMouth) {
		} else if (isListening && clipAnalyser.IsHumanTalking()) {
			isOpeningMouth = true;
		}

		// process mouth value
		if (isOpeningMouth) {
			// Openness climbs from 0 to 1 in 0.1 seconds of talking. Once the mouth is fully open,
			// the budget fills over 0.25 seconds, and going past 1 forces it shut. Closing drains
			// the budget at the closing rate, so a forced close lasts about 0.1 seconds before
			// talking can reopen the mouth.
			mouthValue = Mathf.Clamp01(mouthValue + Time.deltaTime / OPEN_MOUTH_DURATION);
			if (mouthValue > 0.99F) {
				mouthMaxOpenTime += Time.deltaTime / MAX_OPEN_MOUTH_DURATION;
				isForceClosingMouth = mouthMaxOpenTime > 1;
			}
		} else {
			mouthValue = Mathf.Clamp01(mouthValue - Time.deltaTime / CLOSE_MOUTH_DURATION);
			if (mouthMaxOpenTime > 0) {
				mouthMaxOpenTime -= Time.deltaTime / CLOSE_MOUTH_DURATION;
				if (mouthMaxOpenTime <= 0) {
					mouthMaxOpenTime = 0;
					isForceClosingMouth = false;
				}
			}
		}

		// get vowel animation
		string animationString = "mouthtalkback_" + (vowelIndex != -1 ? VowelConstants.VOWEL_NAMES[vowelIndex].ToUpper() : "legacy");

		// Starting at -1 leaves the count one below the number of animations with weight. It is
		// only used to divide fade-out steps and is clamped to at least 1 below.
		int numberOfNonZeroAnimations = -1;
		for (int i = 0; i < mouthAnimations.Length; i++) {
			if (mouthAnimations[i].isNonZero) numberOfNonZeroAnimations++;
		}

		// persistence
		if (currentAnimationString != animationString) GetAnimation(animationString).persistenceDuration += Time.deltaTime;

		bool isSettingMouthAnimation = false;

		// A new vowel must be wanted for more than 0.08 seconds of accumulated frame time before a
		// switch, which at 60 fps is five frames in a row. The switch plays the wanted clip, takes
		// the sprite at the index of the animation that crossed the limit, and resets that
		// animation's persistence. animationString must name a state on the component, because the
		// lookups above use their results unchecked.
		for (int i = 0; i < mouthAnimations.Length; i++) {
			if (mouthAnimations[i].persistenceDuration > MIN_DURATION_FOR_TRANSITION) {
				animComponent.clip = animComponent[animationString].clip;
				animComponent.Play();

				currentAnimationString = animationString;
				currentMouthSpriteObject = mouthGameObjects[i];

				if (mouthAnimations[i].isZero) {
					numberOfNonZeroAnimations++;
				}

				mouthAnimations[i].persistenceDuration = 0;
				isSettingMouthAnimation = true;
				Debug.LogWarning("[MouthAnimator] Transitioning animation!");
				break;
			}
		}

		// decrease persistence
		for (int i = 0; i < mouthAnimations.Length; i++) {
			// Animations no longer wanted lose persistence at half the frame time, so 0.06 seconds
			// of built-up persistence takes 0.12 seconds to clear.
			if (mouthAnimations[i].persistenceDuration > 0 && mouthAnimations[i].name != animationString) mouthAnimations[i].persistenceDuration = Mathf.Max(0, mouthAnimations[i].persistenceDuration - Time.deltaTime * TRANSITION_DECAY_MULTIPLIER);
		}

		numberOfNonZeroAnimations = Mathf.Max(1, numberOfNonZeroAnimations);
		// The current animation reaches full weight in 0.2 seconds. The others lose weight by the
		// same step divided by the count above.
		float delta = Time.deltaTime / TRANSITION_DURATION;

		for (int i = 0; i < mouthAnimations.Length; i++) {
			if (mouthAnimations[i].name == currentAnimationString) {
				if (mouthAnimations[i].valueWeight < 1.0F) {
					mouthAnimations[i].valueWeight = Mathf.Min(mouthAnimations[i].valueWeight + delta, 1.0F);
				}
			} else {
				if (mouthAnimations[i].valueWeight > 0) {
					animComponent.Blend(mouthAnimations[i].name);

					mouthAnimations[i].valueWeight = Mathf.Max(mouthAnimations[i].valueWeight - delta / numberOfNonZeroAnimations, 0.0F);
				}
			}

			// Openness sets each clip's normalized time, so clips are posed by how far the mouth
			// is open rather than played over time.
			mouthAnimations[i].UpdateState(mouthValue);
		}

		// process sprites
		int numberOfNonZeroMouthSprites = -1;
		for (int i = 0; i < mouthObjects.Length; i++) {
			if (mouthObjects[i].isNonZero) numberOfNonZeroMouthSprites++;
		}
		numberOfNonZeroMouthSprites = Mathf.Max(1, numberOfNonZeroMouthSprites);

		// Sprite weights follow the same scheme with a 0.05-second fade, keyed to the chosen
		// sprite object.
		delta = Time.deltaTime / SPRITE_TRANSITION_DURATION;

		for (int i = 0; i < mouthObjects.Length; i++) {
			if (mouthObjects[i].gameObject == currentMouthSpriteObject) {
				if (mouthObjects[i].valueWeight < 1.0F) {
					mouthObjects[i].valueWeight = Mathf.Min(mouthObjects[i].valueWeight + delta, 1.0F);
				}
			} else {
				if (mouthObjects[i].valueWeight > 0) {
					mouthObjects[i].valueWeight = Mathf.Max(mouthObjects[i].valueWeight - delta / numberOfNonZeroMouthSprites, 0.0F);
				}
			}
		}

		// Sample applies the states' times and weights in this frame.
		animComponent.Sample();
	}


	/// <summary>
	/// Puts all weight on the component's default clip, so it shows until the first vowel switch.
	/// </summary>
	private void OnAudioStartPlaying () {
		isListening = true;

		animComponent.enabled = true;

		foreach (AnimationState state in animComponent) {
			state.weight = 0F;
		}

		string firstClipName = animComponent.clip.name;
		animComponent[firstClipName].weight = 1.0F;
		// LateUpdate writes the tracked weights onto the states, so they are reset the same way.
		foreach (MouthAnimation mouthAnimation in mouthAnimations) {
			mouthAnimation.valueWeight = mouthAnimation.name == firstClipName ? 1.0F : 0F;
		}

		animComponent.Play();
	}

	/// <summary>
	/// With isListening false, LateUpdate treats the mouth as silent.
	/// </summary>
	private void OnAudioStopPlaying () {
		isListening = false;

		animComponent.enabled = false;
	}

	/// <summary>
	/// Returns null when no state has that name.
	/// </summary>
	private MouthAnimation GetAnimation (string name) {
		for (int i = 0; i < mouthAnimations.Length; i++) {
			if (mouthAnimations[i].name == name) return mouthAnimations[i];
		}
		return null;
	}

	private class MouthAnimation {
		public AnimationState state;

		public float valueWeight;
		public float persistenceDuration;

		public MouthAnimation(AnimationState state) {
			this.state = state;
		}

		public string name {
			get { return state.name; }
		}

		public bool isNonZero {
			get { return valueWeight > 0; }
		}

		public bool isZero {
			get { return valueWeight == 0; }
		}

		public void UpdateState (float normalizedTime) {
			state.normalizedTime = normalizedTime;
			state.weight = valueWeight;
		}
	}

	private class MouthObject {
		public GameObject gameObject;
		public float valueWeight;

		public MouthObject (GameObject g) {
			gameObject = g;
			valueWeight = 0;
		}

		public bool isNonZero {
			get { return valueWeight > 0; }
		}

		public bool isZero {
			get { return valueWeight == 0; }
		}
	}
}
