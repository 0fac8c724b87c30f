/*
 * Tilt-driven movement for the player ball. Each physics step eases the body's velocity toward the
 * accelerometer reading, or toward a fixed rightward drift while a next-level move is flagged. It
 * also sets the ball and mouse animators' isMove flag and turns the sprite to face the motion. A
 * static instance lets hazards, exits and the controller respawn, stop, idle and pause it, and
 * isControllable gates all motion. Wall hits play a throttled sound.
 */
using UnityEngine;
using System.Collections;
using MiniGameApp.Maze;

namespace MiniGameApp.Maze {

	public class MazeMovement : MonoBehaviour {
		private const float Y_ACCELEROMETER_LOWPASS = 0.03f;
		private const float X_ACCELEROMETER_LOWPASS = 0.03f;
		/// <summary>
		/// Only the first MazeMovement to awake is stored here; later ones don't replace it.
		/// </summary>
		public static MazeMovement instance;

		public float speed = 1.0f;
		public float damping = 5.0f;

		private Rigidbody2D _rigidBody;
		private Vector3 _velocity;
		private CircleCollider2D _circleCollider;
		private Transform _Sprite;

		private Vector3 originalScale;

		private Animator ballAnimator, mouseAnimator;

		private bool isWallHit = false;
		private bool isMoveToNextLevel = false;
		public bool isControllable = false;

		public bool isHit = false;

		void Awake(){
			if( instance == null ){
				instance = this;
			}

			_rigidBody = GetComponent<Rigidbody2D>();
			_circleCollider = GetComponent<CircleCollider2D>();
			
			_Sprite = transform.FindChild("Sprite");

			// The body never spins; facing comes only from rotating the Sprite child.
			_rigidBody.freezeRotation = true;

			originalScale = transform.localScale;   

			ballAnimator = transform.FindChild("Sprite").FindChild("ball").GetComponent<Animator>();
			mouseAnimator = transform.FindChild("Sprite").FindChild("mouse").GetComponent<Animator>();
		}

		void Start () {
			Debug.Log("[MazeMovement] Screen Orientation: " + Screen.orientation.ToString() );
		}
		
		void OnEnable(){
			MiniGameScene.SetPause += OnPause;
		}
		
		void OnDisable(){
			MiniGameScene.SetPause -= OnPause;
		}

		public enum DirectionType{
			Left = -1,
			Right = 1,
			Neutral = 0,
		}

		void OnCollisionEnter2D( Collision2D _col ){
			// WallHitSFX clears isWallHit after 0.3 s, so wall sounds play at most once per 0.3 s
			// and never after the game ends.
			if( MiniGameScene.instance.state != MiniGameScene.MiniGameState.postGame && isWallHit == false){
				StartCoroutine( WallHitSFX() );
			}
		}

		void FixedUpdate () {

			if( isControllable ){

				_velocity = _rigidBody.velocity;

				if( isMoveToNextLevel == false ){
					// The Lerp factor is fixedDeltaTime times damping. At 0.02 s and damping 5
					// that is 0.1, so each step closes 10% of the gap to acceleration times speed.
					_velocity.y = Mathf.Lerp( _velocity.y, Input.acceleration.y * speed, Time.fixedDeltaTime * damping );
					_velocity.x = Mathf.Lerp( _velocity.x, Input.acceleration.x * speed, Time.fixedDeltaTime * damping );	
				}else{

					_velocity.y = Mathf.Lerp( _velocity.y, 0 * speed, Time.fixedDeltaTime * damping );
					// While drifting, the target is x = 0.5 × speed and y = 0.
					_velocity.x = Mathf.Lerp( _velocity.x, 0.5f * speed, Time.fixedDeltaTime * damping );
				}
				
				if( _velocity.x > 0.1f || _velocity.x < -0.1f || _velocity.y >= 0.1f || _velocity.y < -0.1f ){
					ballAnimator.SetBool( "isMove" , true );
					mouseAnimator.SetBool( "isMove" , true );
				}else{
					ballAnimator.SetBool( "isMove" , false );
					mouseAnimator.SetBool( "isMove" , false );
				}
				
				// Skipping zero velocity keeps the last facing instead of snapping to Atan2(0, 0).
				if( _velocity.y != 0 || _velocity.x != 0 ){
					// Atan2 measures from +x, and subtracting 90 points the sprite's up axis along
					// the motion. For example, velocity (1, 0) gives 0 − 90 = −90 degrees.
					_Sprite.localRotation = Quaternion.Euler( new Vector3(0f,0f, Mathf.Atan2( _velocity.y , _velocity.x) * Mathf.Rad2Deg - 90f) );
				}

				// set the velocity to the velocity of the gameobject
				_rigidBody.velocity = _velocity;


			}

		}

		public void Respawn( Transform spawnPoint ){
			// Outside the Game state nothing is restored, so the ball stays shrunk and
			// uncontrollable.
			if( MiniGameScene.instance.state == MiniGameScene.MiniGameState.Game ){
				transform.localScale = originalScale;
				transform.position = spawnPoint.position;
				// This undoes what the hazards turned off: control, the hit flag, the component
				// and the collider.
				instance.isControllable = true;
				instance.isHit = false;
				GetComponent<MazeMovement>().enabled = true;
				_circleCollider.enabled = true;
				// Resets the drag of 10 set by SleepRigidBody.
				_rigidBody.drag = 0f;
			}
		}

		public void ToNextLevel( bool isToNextLevel){
			isMoveToNextLevel = isToNextLevel;
		}

		public void SleepRigidBody(){
			_rigidBody.Sleep();
			_rigidBody.drag = 10f;
			_rigidBody.velocity = Vector3.zero;
		}

		public void IdleMode(){
			ballAnimator.SetBool( "isMove" , false );
			mouseAnimator.SetBool( "isMove" , false );
		}

		public void OnPause(){
			if( MiniGameScene.instance.IsPause ){
				isControllable = false;
				_rigidBody.Sleep();
				_circleCollider.enabled = false;
				ballAnimator.speed = 0.0f;
				mouseAnimator.speed = 0.0f;
			}else{
				// Resuming clears isKinematic as well as restoring control, the collider and
				// animation speed.
				_rigidBody.isKinematic = false;
				isControllable = true;
				_circleCollider.enabled = true;
				ballAnimator.speed = 1.0f;
				mouseAnimator.speed = 1.0f;
			}
		}

		IEnumerator WallHitSFX(){
			isWallHit = true;
			AudioManager.PlayOneShot("wall_hit", 1.0f);
			yield return new WaitForSeconds(0.3f);
			isWallHit = false;
		}
	   
		 
	}
}
