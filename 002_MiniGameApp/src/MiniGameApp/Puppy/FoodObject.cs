/*
 * A covered food item. On enable it snaps its dome open and invisible and gives the food sprite a
 * short scale pop. A tap, when the controller allows input and the scene isn't paused, raises and
 * fades the dome over one second, then passes foodType to AnswerCheck. CloseCover reverses that
 * animation, and Jump bounces both sprite and dome along bounceCurve.
 */
using UnityEngine;

namespace MiniGameApp.Puppy {
	public class FoodObject : MonoBehaviour {
		public JumbleGameController.FoodType foodType;
		public AnimationCurve xMovementCurve;
		public AnimationCurve yMovementCurve;
		public AnimationCurve spawnAnimationEase;
		public AnimationCurve bounceCurve;

		private Transform foodSpriteObject;
		private Transform coverObject;
		
		private float spawnAnimationSpeed = 0.3f;
		private const string FOOD_SPRITE_NAME = "Sprite";
		private const float COVER_TWEEN_TIME = 1f;

		void Awake(){
			// Children are found by name; if one is missing, its field stays null.
			if (transform.FindChild("dome") != null) {
				coverObject = transform.FindChild ("dome");
			}
			if(transform.FindChild(FOOD_SPRITE_NAME) != null){
				foodSpriteObject = transform.FindChild( FOOD_SPRITE_NAME );
			}
		}
		
		void OnMouseDown(){
			if (JumbleGameController.GetInstance ().isEnableInput && !MiniGameScene.instance.IsPause) {
				OpenCover();
				// Input is turned off at once, so a second tap can't start another open before the
				// answer check.
				JumbleGameController.GetInstance ().isEnableInput = false;
			}
		}
		
		void OnPause(){
			
		}
		
		void OnEnable() {
			
			OpenCoverNoAnim();
			
			LeanTween.value (gameObject, 0, 1, spawnAnimationSpeed).setOnUpdate (delegate(float val) {
				// Scale is 1 plus the curve value; a curve value of 0.2 gives 1.2.
				foodSpriteObject.localScale = new Vector3(1 + spawnAnimationEase.Evaluate(val), 1 + spawnAnimationEase.Evaluate(val), 1);
			});
		}
		
		void OpenCoverNoAnim(){
			// This matches the end state of OpenCover: raised 2 units and fully transparent.
			coverObject.localPosition = new Vector3( 0, 2, 0 );
			coverObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0);
		}
		
		
		public void OpenCover(){
			LeanTween.value (gameObject, 0, 1, COVER_TWEEN_TIME).setOnUpdate (delegate(float val) {
				// At val 0.5 the dome is at y 1 with alpha 0.5.
				coverObject.localPosition = new Vector3( 0, 2 * val, 0 );
				coverObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1- val);
			}).setEase(LeanTweenType.easeOutCirc).setOnComplete(delegate() {
				JumbleGameController.GetInstance().AnswerCheck(foodType);
			});
		}
		
		public void CloseCover(){
			LeanTween.value (gameObject, 0, 1, COVER_TWEEN_TIME).setOnUpdate (delegate(float val) {
				// The mirror of OpenCover: y goes from 2 down to 0 and alpha from 0 up to 1.
				coverObject.localPosition = new Vector3( 0, 2 - 2 * val, 0 );
				coverObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, val);
			}).setEase(LeanTweenType.easeOutCirc);
		}
		
		public void Jump(float height, float duration){
			LeanTween.value (gameObject, 0, 1, duration).setOnUpdate (delegate(float val) {
				foodSpriteObject.localPosition = new Vector3( 0, height * bounceCurve.Evaluate(val), 0 );
				// The dome gets the same y as the sprite, so they bounce together.
				coverObject.localPosition = new Vector3( 0, height * bounceCurve.Evaluate(val), 0 );
			});
		}
	}
}
