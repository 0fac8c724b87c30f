/*
 * Steers the turtle from the device accelerometer and runs its dive and hit states. The first
 * Awake sets the static instance. Start caches components, turns off landscape autorotation and
 * picks an orientation; OnDestroy restores the orientation found at start. Update switches
 * orientation with sideways tilt and starts a dive on a touch. FixedUpdate eases the
 * CharacterController2D velocity toward a sideways target and the current swim speed. _swimSpeed
 * is overwritten by collisions, boost, dive and hit in turn, and the Sink and Hit coroutines count
 * 0.1-second ticks that do not advance while MiniGameScene is paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGameApp
{
    [RequireComponent(typeof(CharacterController2D))]
    public class TurtleMovement : MonoBehaviour
    {
        #region Constants Fields
        /// <summary>
        /// Tilt on acceleration.x beyond ±0.2 picks a landscape side; within that band, Start
        /// forces LandscapeLeft.
        /// </summary>
        const float SCREEN_ORIENTATION_SWITCH_THRESHOLD = 0.2f;
        #endregion

        #region Enums
        public enum DirectionType
        {
            Left = -1,
            Right = 1,
            Neutral = 0
        }
        #endregion
        #region Fields
        public static TurtleMovement instance;
		
        private Rigidbody2D _rigidBody;
        
        private DirectionType _direction;
        private CharacterController2D _controller;
        private Vector3 _velocity;

		/// <summary>
		/// Sideways input derived from tilt in FixedUpdate, also sent to the animator's
		/// SwimDirection parameter.
		/// </summary>
		private float normalizedHorizontalSpeed;
        /// <summary>
        /// Stays 0 until StartMove, a collision, dive, hit or boost sets it, so the turtle does not
        /// advance before then.
        /// </summary>
        private float _swimSpeed;
		private Animator _AnimController;
        /// <summary>
        /// Static, so it holds the orientation seen by the most recent Start.
        /// </summary>
        private static ScreenOrientation oldOrientation;
        private int orientationMultiplier;
        /// <summary>
        /// Rigidbody velocity saved on pause; it is put back on resume only during a hit.
        /// </summary>
        Vector3 OnPauseVelocity = Vector3.zero;
        #endregion

        #region Properties
        public Vector3 Velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }
        #endregion

        #region Utility Properties
        public bool isMoving;
        public bool isSink;
        public bool isHit;
		public float hitSpeed;
		public bool isBoost;
        public int hitCount;
        #endregion

        #region Variables
        public float defaultSpeed = 5;
        public float bankSpeed = 5;
		public float Damping = 5;
		public float slowSpeed = 3;
        public bool isControllable = true;
		public float xLimit = 5;
		public float sinkTime = 3;
		public float sinkSpeed = 10;
		public float hitTime = 0.3f;
		public float BoostSpeed = 10;
        #endregion
        #region Unity Callback

        void OnEnable()
        {
           MiniGameScene.SetPause += OnPause;   
        }

        void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;   
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        void Start()
        {
            _rigidBody = GetComponent<Rigidbody2D>();
            _rigidBody.freezeRotation = true;
            _controller = this.GetComponent<CharacterController2D>();
            _direction = DirectionType.Neutral;

            _AnimController = GetComponentInChildren<Animator>();

            
            //compensateSensors = false so use custom acceleration management
            Input.compensateSensors = false;


            // With landscape autorotation off, the orientation changes only through the code
            // below.
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;

            oldOrientation = Screen.orientation;
            if (Input.acceleration.x <= SCREEN_ORIENTATION_SWITCH_THRESHOLD && Input.acceleration.x >= -SCREEN_ORIENTATION_SWITCH_THRESHOLD)
            {
                Debug.Log("[TurtleMovement] IN> Pre Screen Orientation: " + Screen.orientation.ToString());
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                Debug.Log("[TurtleMovement] IN> Post Screen Orientation: " + Screen.orientation.ToString());
            }
            else
            {
                Debug.Log("[TurtleMovement] OUT> Screen Orientation: " + Screen.orientation.ToString());
            }
            // Update pairs LandscapeLeft with -1, so the forced side steers the same way.
            orientationMultiplier = Screen.orientation == ScreenOrientation.LandscapeLeft ? -1 : 1;

            hitCount = 0;
        }

        void OnDestroy()
        {
            Screen.orientation = oldOrientation;
            Debug.Log("[TurtleMovement] Returning Screen Orientation: " + Screen.orientation.ToString());
        }

        void Update()
        {
            // Tilt beyond the threshold picks the side and keeps the multiplier matched to it;
            // between −0.2 and 0.2 both stay as they were.
            if (Input.acceleration.x < -SCREEN_ORIENTATION_SWITCH_THRESHOLD)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                orientationMultiplier = -1;
            }
            else if (Input.acceleration.x > SCREEN_ORIENTATION_SWITCH_THRESHOLD)
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
                orientationMultiplier = 1;
            }

            // Space and mouse clicks pass this test, but the nested checks start a dive only for a
            // touch that is not over a UI element.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                if (isControllable && MiniGameScene.instance.state == MiniGameScene.MiniGameState.Game && !isHit && !isSink)
                {
                    // A dive already playing in either animator state blocks a new one.
                    if (!_AnimController.GetCurrentAnimatorStateInfo(0).IsName("diveout") && !_AnimController.GetCurrentAnimatorStateInfo(0).IsName("diveloop"))
                    {
                        if (Input.touchCount > 0)
                        {
                            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                            {
                                setSink();
                            }
                        }
                    }
                }
            }
        }

        void FixedUpdate()
        {
            if (isControllable)
            {
                // Starts from the controller's actual velocity, so a slowdown from a collision
                // carries into the easing.
                _velocity = _controller.velocity;

                // A deadzone of ±0.05 gives zero input. Beyond it the input is 3 × acceleration.y
                // × orientationMultiplier: acceleration.y 0.2 with multiplier −1 gives −0.6, a
                // target of −3 with bankSpeed 5.
                if (Input.acceleration.y > 0.05f)
                {
                    normalizedHorizontalSpeed = 3f * Input.acceleration.y * orientationMultiplier;
                }
                else if (Input.acceleration.y < -0.05f)
                {
                    normalizedHorizontalSpeed = 3f * Input.acceleration.y * orientationMultiplier;
                }
                else
                {
                    normalizedHorizontalSpeed = 0;
                }
                _AnimController.SetFloat("SwimDirection", normalizedHorizontalSpeed);

                // Each step closes fixedDeltaTime × Damping of the gap to the target; with a 0.02
                // s step and Damping 5, that is 10 percent.
                _velocity.y = Mathf.Lerp(_velocity.y, 1 * _swimSpeed, Time.fixedDeltaTime * Damping);
                _velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * bankSpeed, Time.fixedDeltaTime * Damping);

                // Inside FixedUpdate, Time.deltaTime returns the fixed step.
                _controller.move(_velocity * Time.deltaTime);


                if (_controller.velocity.y > 0)
                {
                    isMoving = true;
                }
                else
                {
                    isMoving = false;
                }
				
				// Boost is applied after this step's move, so it takes effect from the next step,
				// and it is reapplied every step until setBoost(false).
				if(isBoost)
				{
					_swimSpeed = BoostSpeed;
				}
            }
        }
        void OnCollisionStay2D(Collision2D collision)
        {
			// Any ongoing contact slows the turtle unless it is diving, so the dive keeps its own
			// speed.
			if (!isSink)
			{
				instance.setSlow(true);
			}
        }

        void OnCollisionExit2D(Collision2D collision)
        {
            // A dive or hit keeps its own speed until its coroutine ends.
            if (!isSink && !isHit)
                setSlow(false);
        }

        void OnPause()
        {
            if(MiniGameScene.instance.IsPause)
            {
                // Control is removed and the rigidbody put to sleep; zeroing the animator speed
                // freezes the animation.
                isControllable = false;

                OnPauseVelocity = _rigidBody.velocity;

                _rigidBody.Sleep();
                _controller.move(Vector3.zero * Time.deltaTime);

                _rigidBody.angularVelocity = 0;

                _AnimController.speed = 0;

            }
            else
            {
                // Outside a hit, resuming returns control. During a hit the saved velocity is
                // restored and control is left to the Hit coroutine.
                if(!isHit)
                    isControllable = true;
                else
                    _rigidBody.velocity = OnPauseVelocity;

                _AnimController.speed = 1;
            }
        }

        #endregion

        #region Private Function

        void setSink()
        {
            StartCoroutine(Sink());
        }

        #endregion

        #region Public Function
        public void StartMove()
        {
            Debug.Log("Starting Movement");
            _swimSpeed = defaultSpeed;
        }

        public void setHit()
        {
            // Counts hits; the overload below starts the same reaction but leaves hitCount
            // unchanged.
            hitCount++;

            isHit = true;
			GetComponentInChildren<ParticleSystem>().Play();
            StartCoroutine(Hit());
        }

        public void setHit(DirectionType SpinDirection, DirectionType PushDirection)
        {
            isHit = true;
			GetComponentInChildren<ParticleSystem>().Play();

            StartCoroutine(Hit());
        }

		public void setSlow(bool isSlow)
		{
			if (isSlow)
			{
				_swimSpeed = slowSpeed;
			}
			else
			{
				_swimSpeed = defaultSpeed;
			}
		}

		public void setBoost(bool boost)
		{
			if (boost)
			{
				isBoost = true;
			}
			else
			{
				// Turning boost off drops straight to defaultSpeed, even during contact or a dive.
				isBoost = false;
				_swimSpeed = defaultSpeed;
			}
		}

        #endregion

        #region Couroutine Function
        IEnumerator Sink()
        {
            isSink = true;

            _AnimController.SetBool("IsDive", isSink);

            _swimSpeed = sinkSpeed;

            float time = sinkTime;
			AudioManager.PlayOneShot("dive_sfx", 1f);

            // With sinkTime 3, this runs about 30 ticks of 0.1 s, plus any paused time.
            while (time > 0)
            {
                time -= 0.1f;

                while (MiniGameScene.instance.IsPause)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(0.1f);
            }

            _swimSpeed = defaultSpeed;

            isSink = false;

			// Also sets defaultSpeed; contact that is still going on slows the turtle again
			// through OnCollisionStay2D.
			setSlow(false);

			_AnimController.SetBool("IsDive", isSink);

			AudioManager.PlayOneShot("swim_sfx", 1f);
		}

        IEnumerator Hit()
        {
            isHit = true;

            _AnimController.SetTrigger("IsHitEnter");
            _swimSpeed = hitSpeed;

            isControllable = false;

            // The character controller is switched off so the rigidbody's impulse and torque move
            // and spin the turtle freely.
            this.GetComponent<CharacterController2D>().enabled = false;
            _rigidBody.freezeRotation = false;

            // The push is downward, at half the current upward speed; the torque is random between
            // −5 and 5.
            _rigidBody.AddForce(new Vector3(0, -_velocity.y * 0.5f, 0), ForceMode2D.Impulse);
            _rigidBody.AddTorque(UnityEngine.Random.Range(-5f, 5f));

            AudioManager.PlayOneShot("obstacle_hit", 1f);
            float time = hitTime;

            // With camera follow off, as endGame leaves it, the turtle gets drag and loses its
            // collider. The restore step at the end is then skipped, so it stays in its hit state.
            if (!Camera.main.GetComponent<SmoothFollow>().enabled)
            {
                _rigidBody.drag = 1;

                GetComponent<Collider2D>().enabled = false;
            }

            while (MiniGameScene.instance.IsPause)
            {
                yield return null;
            }

            while (time > 0)
            {
                time -= 0.1f;

                while (MiniGameScene.instance.IsPause)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(0.1f);
            }

            while (MiniGameScene.instance.IsPause)
            {
                yield return null;
            }

            // Once hitTime and any pause have passed, this stops the spin, eases the turtle
            // upright over 0.7 s and hands movement back to the controller.
            if (Camera.main.GetComponent<SmoothFollow>().enabled)
            {
                _rigidBody.angularVelocity = 0;
                _rigidBody.velocity = Vector3.zero;
                _rigidBody.freezeRotation = true;

                LeanTween.rotate(this.gameObject, Vector3.zero, .7f);

                this.GetComponent<CharacterController2D>().enabled = true;
                isHit = false;
                _AnimController.SetTrigger("IsHitExit");
                _swimSpeed = defaultSpeed;

                isControllable = true;

                isHit = false;
            }
        }

        #endregion
    }
}
