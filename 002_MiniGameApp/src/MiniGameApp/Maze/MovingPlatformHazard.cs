/*
 * Knocks the player off when they stay inside it without being parented to a moving platform. It
 * cuts control, sets the hit flag and clears the no-fall achievement. The player then shrinks to
 * zero over 0.2 s and respawns at the root's Hazard_Spawn. The shrink tween follows pause and
 * resume and is paused at game end.
 */
using UnityEngine;

namespace MiniGameApp.Maze{
	public class MovingPlatformHazard : MonoBehaviour {

		private PointEffector2D[] _effectors;
		private Collider2D[] _colliders;
		private GameObject Player;
		private Transform spawnPoint;

		private LTDescr _tween;

		void Start () {
			spawnPoint = transform.root.FindChild("Hazard_Spawn");
			Player = GameObject.FindWithTag("Player");
		}

		void OnEnable(){
			MiniGameScene.SetPause += OnPause;
			MouseMazeController.SetEnd += OnEnd;
		}
		
		void OnDisable(){
			MiniGameScene.SetPause -= OnPause;
			MouseMazeController.SetEnd -= OnEnd;
		}

		void OnTriggerStay2D( Collider2D _collider ){
			// A null parent means the player is not riding a MazeMovingPlatform. isHit stops this
			// firing on every stay frame until Respawn clears it.
			if( _collider.tag == "Player" && _collider.transform.parent == null && MazeMovement.instance.isHit == false){
				MazeMovement.instance.isControllable = false;
				MazeMovement.instance.isHit = true;
				AudioManager.PlayOneShot("fall_off_bridge",1.0f);
				MouseMazeController.instance.isGetNoFallAchievement = false;
				// Respawn only restores the player in the Game state.
				_tween = LeanTween.scale(_collider.gameObject, Vector3.zero, 0.2f).setEase( LeanTweenType.easeInQuad).setOnComplete( Respawn );
			}
		}

		void OnPause(){
			if( MiniGameScene.instance.IsPause ){
				if( _tween != null ){
					_tween.pause();
				}
			}else{
				if( _tween != null ){
					_tween.resume();
				}
			}
		}

		void OnEnd(){
			if( _tween != null ){
				_tween.pause();
			}
		}

		void Respawn(){
			MazeMovement.instance.Respawn( spawnPoint );
		}
	}
}
