/*
 * Hole hazard. When something enters, the no-fall achievement flag is cleared, the entrant's
 * MazeMovement is disabled and the mover's body is stopped. The entrant shrinks to 0.7 scale over
 * 0.2 s, then MazeMovement respawns it at the root's Hazard_Spawn. Pausing disables the effectors
 * and colliders gathered from the parent's children and pauses the shrink tween; unpausing
 * restores both.
 */
using UnityEngine;

namespace MiniGameApp.Maze{
	public class MazeHazard : MonoBehaviour {

		private PointEffector2D[] _effectors;
		private Collider2D[] _colliders;
		private GameObject Player;
		private Transform spawnPoint;

		private LTDescr _tween;

		void Start () {

			// Gathered from the parent, so these include this object's own components and its
			// siblings'.
			_effectors = transform.parent.GetComponentsInChildren<PointEffector2D>();
			_colliders = transform.parent.GetComponentsInChildren<Collider2D>();
			Player = GameObject.FindWithTag("Player");
			spawnPoint = transform.root.FindChild("Hazard_Spawn");
			if( spawnPoint == null ){
				Debug.LogError("Cannot find spawn point");
			}

		}

		void OnEnable(){
			MiniGameScene.SetPause += OnPause;
		}
		
		void OnDisable(){
			MiniGameScene.SetPause -= OnPause;
		}

		void OnTriggerEnter2D( Collider2D _collider ){
			MouseMazeController.instance.isGetNoFallAchievement = false;
			_collider.GetComponent<MazeMovement>().enabled = false;
			AudioManager.PlayOneShot( "fall_hole",1.0f );
			// Stored so that OnPause can pause and resume the shrink midway.
			_tween = LeanTween.scale(_collider.gameObject, new Vector3(0.7f, 0.7f, 0.7f), 0.2f).setEase( LeanTweenType.easeInQuad).setOnComplete( Respawn );
			// SleepRigidBody sets drag to 10; Respawn puts it back to 0.
			MazeMovement.instance.SleepRigidBody();
		}

		void Respawn(){
			MazeMovement.instance.Respawn( spawnPoint );
		}

		void OnPause(){
			foreach ( PointEffector2D _effector in _effectors ){
				_effector.enabled = !MiniGameScene.instance.IsPause;
			}

			foreach ( Collider2D _col in _colliders ){
				_col.enabled = !MiniGameScene.instance.IsPause;
			}

			if( MiniGameScene.instance.IsPause ){
				if( _tween != null ){
					_tween.pause();
				}
				MazeMovement.instance.OnPause();
			}else{
				if( _tween != null ){
					_tween.resume();
				}
			}
		}
	}
}
