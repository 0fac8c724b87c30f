/*
 * Rotates this object by −rotation degrees about z each second, forever, because each tween's
 * completion calls Revolve again. A sound plays if the player is within 10 units and the game
 * isn't over. Pause and game end pause the current tween.
 */
using UnityEngine;

namespace MiniGameApp.Maze{
	public class MazeRevolvingDoor : MonoBehaviour {
		public float rotation = -90;
		public AnimationCurve RotationEase;

		private LTDescr _tween;

		// Use this for initialization
		void Start () {
			Revolve();
		}
		void OnEnable(){
			MiniGameScene.SetPause += OnPause;
			MouseMazeController.SetEnd += OnEnd;
		}
		
		void OnDisable(){
			MiniGameScene.SetPause -= OnPause;
			MouseMazeController.SetEnd -= OnEnd;
		}

		void Revolve(){
			if( Vector2.Distance(transform.position, MazeMovement.instance.transform.position) < 10
			  	&& MiniGameScene.instance.state != MiniGameScene.MiniGameState.postGame){
				AudioManager.PlayOneShot("wall_rotate", 1.0f);
			}
			// With the default rotation of −90, each step turns +90 degrees.
			_tween = LeanTween.rotateAround( gameObject, Vector3.forward, -rotation, 1 ).setOnComplete(Revolve).setEase(RotationEase);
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
	}
}
