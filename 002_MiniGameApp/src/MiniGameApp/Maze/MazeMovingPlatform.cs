/*
 * Ping-pongs this platform to destination and back along local y (up/down) or local x (left/right)
 * over duration with easingCurve, starting in Start. The tween follows the scene's pause event and
 * is paused at game end. The player is parented to the platform while inside its trigger, so it
 * rides along.
 */
using UnityEngine;

namespace MiniGameApp.Maze{
	public class MazeMovingPlatform : MonoBehaviour {

		public AnimationCurve easingCurve;
		public float destination;
		public float duration;
		public DirectionType direction;

		private float InitialPosition;

		private LTDescr _tween;
		
		void MoveTo(){
			switch( direction ){
			// Up and down tween to the same destination; direction picks only the axis, not the
			// sign.
			case DirectionType.up :
			case DirectionType.down:
				_tween =LeanTween.moveLocalY(gameObject, destination, duration).setLoopPingPong().setEase(easingCurve);
				break;
				
			case DirectionType.left:
			case DirectionType.right:
				_tween = LeanTween.moveLocalX(gameObject, destination, duration).setLoopPingPong().setEase(easingCurve);
				break;
			// Any other value leaves _tween null.
			default :
				break;
			}
		}

		void OnPause(){
			if( MiniGameScene.instance.IsPause ){
				_tween.pause();
			}else{
				_tween.resume();
			}
		}

		void OnEnd(){
			if( _tween != null ){
				_tween.pause();
			}
		}
		
		void OnEnable(){
			MiniGameScene.SetPause += OnPause;
			MouseMazeController.SetEnd += OnEnd;
		}
		
		void OnDisable(){
			MiniGameScene.SetPause -= OnPause;
			MouseMazeController.SetEnd -= OnEnd;
		}

		void OnTriggerEnter2D( Collider2D _collider ){
			if( _collider.tag == "Player" ){
				// Parenting moves the player with the platform; MovingPlatformHazard treats a
				// non-null parent as safe.
				_collider.transform.SetParent(transform);
			}
		}

		void OnTriggerExit2D( Collider2D _collider ){
			if( _collider.tag == "Player" ){
				_collider.transform.SetParent(null);
			}
		}

		void Start () {
			MoveTo();
		}
	}
}
