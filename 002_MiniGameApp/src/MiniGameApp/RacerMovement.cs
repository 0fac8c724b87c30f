/*
 * Moves a 2D racer through its Rigidbody2D. Each FixedUpdate sets horizontal velocity from the
 * Animator's current base-layer state, scaled by a curve while running. Update raycasts down to
 * set the grounded flags that drive the Animator. RaceGameController events stop the racer on init
 * and start it on race start, and pause events freeze and later restore the animator and body.
 * setJump, setHit, setSlow and setBoost are called from outside and change _baseMoveSpeed,
 * animator triggers and particles.
 */
using UnityEngine;
using System.Collections;
namespace MiniGameApp
{

    [RequireComponent(typeof(Rigidbody2D))]
    public class RacerMovement : MonoBehaviour
    {
        /// <summary>
        /// Target horizontal speed chosen per animator state. LimitMoveSpeed clamps it to slowSpeed
        /// through moveSpeed + 2, but only after the velocity is set, so states that reassign it
        /// every tick (boost run uses boostSpeed) apply the unclamped value.
        /// </summary>
        float _baseMoveSpeed = 0;
        public float moveSpeed;
        public AnimationCurve moveAnimationCurve = null;
        public float hitSpeed;
        public float slowSpeed;
        public bool isSlow = false;
        public LayerMask platformMask = 0;
        public bool hasIsAlmostGrounded = false;
        public bool hasIsFalling = false;
        Animator _mudOverlay;

        public bool isBoost = false;
        public float jumpInAirSpeed = 7f;
        public AnimationCurve hitAnimationCurve = AnimationCurve.Linear(0, 1f, 1f, 1f);
        public float boostSpeed;
        public float boostTime;

        public bool isAllowMove = false;

        public float jumpHeight = 5f;
        public ParticleSystem onHitParticles;
        public GameObject OnBoostObject;
        public ParticleSystem RunParticles;
        public ParticleSystem DropParticles;

        public float boostAnimationSpeed = 1;

        Coroutine boostRoutine;

        bool isDoubleJump;
        [Header("SFX")]
        public string boostSFXName;


        /// <summary>
        /// True while the base layer is in, or moving into, hit or roll, or is currently in fail;
        /// setJump refuses to jump while it holds.
        /// </summary>
        public bool isHit
        {
            get
            {
                return (_animator.GetCurrentAnimatorStateInfo(0).IsName("hit")
                        || _animator.GetNextAnimatorStateInfo(0).IsName("hit")
                        || _animator.GetCurrentAnimatorStateInfo(0).IsName("roll")
                        || _animator.GetNextAnimatorStateInfo(0).IsName("roll")
                        || _animator.GetCurrentAnimatorStateInfo(0).IsName("fail"));
            }


        }

        /// <summary>
        /// Reports the body's actual x velocity, not _baseMoveSpeed.
        /// </summary>
        public float BaseMovementSpeed
        {
            get
            {
                return _rigidBody2D.velocity.x;
            }
        }

        Animator _animator;
        Rigidbody2D _rigidBody2D;
        float _groundDistance;
        Vector3 _startPosition;
        Vector3 previousVelocity;


        public Animator MudOverlay { get { return _mudOverlay; } }

        bool _isGrounded;
        public bool IsGrounded
        {
            get
            {
                return _isGrounded;
            }
            set
            {
                _isGrounded = value;
                // The isGrounded parameter is always written, so the Animator must define it; the
                // other two flags are written only when hasIsAlmostGrounded or hasIsFalling is
                // set.
                _animator.SetBool("isGrounded", value);
            }
        }
        bool _isAlmostGrounded;
        public bool IsAlmostGrounded
        {
            get
            {
                return _isAlmostGrounded;
            }
            set
            {
                _isAlmostGrounded = value;
                if (hasIsAlmostGrounded)
                    _animator.SetBool("isAlmostGrounded", value);
            }
        }

        bool _isFalling;
        public bool IsFalling
        {
            get
            {
                return _isFalling;
            }
            set
            {
                _isFalling = value;

                if (hasIsFalling)
                    _animator.SetBool("isFalling", value);
            }
        }

        /// <summary>
        /// Only a Player-tagged racer looks up the MudOverlay animator by object name; for other
        /// racers it stays null and setSlow skips it.
        /// </summary>
        void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
            _rigidBody2D = GetComponent<Rigidbody2D>();

            if (this.gameObject.tag == "Player")
            {
                GameObject go = GameObject.Find("MudOverlay");
                if (go != null)
                    _mudOverlay = go.GetComponent<Animator>();
            }

        }

        /// <summary>
        /// isAllowMove is forced false just before StopMovement, so that call does nothing here:
        /// velocity and the idle trigger are left as they are.
        /// </summary>
        protected virtual void Start()
        {

            if (onHitParticles == null)
                Debug.LogError("onHitParticles reference is missing");

            isAllowMove = false;
            _startPosition = transform.position;

            StopMovement();
        }

        void Update()
        {
            // Casts up to 5 units straight down against platformMask. With no hit, hit.point is
            // the zero vector, so the distance is measured to the world origin.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, -transform.up, 5f, platformMask);
            float distance = Vector2.Distance(transform.position, hit.point);

            // Within 0.02 counts as grounded and re-arms the double jump; within 0.5 counts as
            // almost grounded only. At 0.3 above a platform, IsAlmostGrounded is true and
            // IsGrounded is false.
            if (distance <= (0.02f))
            {
                IsAlmostGrounded = true;
                IsGrounded = true;
                isDoubleJump = false;
            }
            else if (distance <= (0.5f))
            {
                IsAlmostGrounded = true;
                IsGrounded = false;
            }
            else
            {
                IsAlmostGrounded = false;
                IsGrounded = false;
            }

        }

        void FixedUpdate()
        {
            if (isAllowMove)
            {
                Vector2 movement = _rigidBody2D.velocity;

                float speedFactor = 1.0f;
                if (_animator.GetCurrentAnimatorStateInfo(0).IsName("run"))
                {
                    // normalizedTime % 1 gives the position within the current loop of the run
                    // clip, from 0 to 1, where the speed curve is sampled.
                    speedFactor = moveAnimationCurve.Evaluate(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1);

                    if (isBoost == true)
                    {
                        _baseMoveSpeed = boostSpeed;
                        RunParticles.emissionRate = 1;
                    }
                    else if (isSlow == false)
                    {
                        _baseMoveSpeed = moveSpeed;
                        RunParticles.emissionRate = 0.4f;

                    }

                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("land") || _animator.GetCurrentAnimatorStateInfo(0).IsName("doubleland"))
                {
                    DropParticles.Play();
                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("hit"))
                {
                    RunParticles.emissionRate = 0;
                    _baseMoveSpeed = hitSpeed * hitAnimationCurve.Evaluate(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1);

                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("fail"))
                {
                    _baseMoveSpeed = 1;

                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("jump") || _animator.GetCurrentAnimatorStateInfo(0).IsName("jumpup")
                        || _animator.GetCurrentAnimatorStateInfo(0).IsName("fall") || _animator.GetCurrentAnimatorStateInfo(0).IsName("doublejump")
                        || _animator.GetCurrentAnimatorStateInfo(0).IsName("doublefall"))
                {
                    RunParticles.emissionRate = 0;
                    if (isBoost == true)
                    {
                        // A boost in the air runs 3 below boostSpeed; without a boost, the air
                        // speed is the fixed jumpInAirSpeed.
                        _baseMoveSpeed = boostSpeed - 3f;

                    }
                    else
                    {
                        _baseMoveSpeed = jumpInAirSpeed;
                    }
                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
                {

                    _baseMoveSpeed = 0;
                }
                // States matched by none of the branches keep the previous _baseMoveSpeed;
                // speedFactor stays 1 everywhere except run.
                movement = new Vector2((_baseMoveSpeed) * speedFactor, movement.y);

                previousVelocity = movement;
                _rigidBody2D.velocity = movement;
                LimitMoveSpeed();
            }
            // Runs even when movement is off, so the falling flag follows gravity during idle.
            this.IsFalling = _rigidBody2D.velocity.y < -0.001f;
        }

        void OnEnable()
        {
            MiniGameScene.SetPause += OnPause;
            RaceGameController.SetInitRace += OnInit;
            RaceGameController.SetStartRace += OnStart;
        }

        void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;
            RaceGameController.SetInitRace -= OnInit;
            RaceGameController.SetStartRace -= OnStart;

        }

        void LimitMoveSpeed()
        {
            _baseMoveSpeed = Mathf.Clamp(_baseMoveSpeed, slowSpeed, moveSpeed + 2);

        }

        Vector2 _prePauseVelocity;
        float _prePauseGravityScale = 0f;
        bool _prePauseIsAllowMove = false;
        /// <summary>
        /// Pausing saves velocity and gravity scale, then zeroes both so the body hangs still.
        /// Resuming restores them and allows movement again only if the race has started.
        /// </summary>
        void OnPause()
        {
            if (MiniGameScene.instance.IsPause)
            {
                _animator.speed = 0;
                if(isAllowMove == true)
                {
                    isAllowMove = false;
                }
                _prePauseVelocity = _rigidBody2D.velocity;
                _rigidBody2D.velocity = Vector2.zero;
                _prePauseGravityScale = _rigidBody2D.gravityScale;
                _rigidBody2D.gravityScale = 0f;

            }
            else
            {
                // Resumes at the boosted animation speed if a boost is still running, so the boost
                // look stays consistent.
                _animator.speed = isBoost ? boostAnimationSpeed : 1;
                if (RaceGameController.instance.hasStarted == true)
                {
                    isAllowMove = true;
                }
                _rigidBody2D.velocity = _prePauseVelocity;
                _rigidBody2D.gravityScale = _prePauseGravityScale;
            }
        }

        void OnInit()
        {
            StopMovement();
        }

        void OnStart()
        {
            Debug.Log("Starting movement");
            StartMovement();
        }

        /// <summary>
        /// Acts only while moving: it zeroes both velocity axes and triggers idle. Repeated calls
        /// do nothing.
        /// </summary>
        public void StopMovement()
        {
            if (isAllowMove)
            {
                isAllowMove = false;
                _rigidBody2D.velocity = Vector2.zero;
                _animator.SetTrigger("isIdle");


            }
        }

        /// <summary>
        /// Acts only when stopped, setting the speed to moveSpeed and triggering the run animation;
        /// repeated calls do nothing.
        /// </summary>
        public void StartMovement()
        {
            if (!isAllowMove)
            {
                _baseMoveSpeed = moveSpeed;
                isAllowMove = true;
                _animator.SetTrigger("isRun");
            }
        }
        /// <summary>
        /// A jump is allowed when grounded, or once in the air while isDoubleJump is false (Update
        /// resets it on landing). It also needs the racer to be moving, not hit and not slow.
        /// Vertical velocity is zeroed before the impulse, so every jump rises the same height
        /// whatever the fall speed. Otherwise, while slow, each press adds 1 to _baseMoveSpeed:
        /// with slowSpeed 2, three presses give 5, then capped at moveSpeed + 2.
        /// </summary>
        public void setJump()
        {
            if (IsGrounded == true || isDoubleJump == false)
            {
                if (isHit == false && isAllowMove && isSlow == false)
                {

                    if (!IsGrounded)
                    {
                        isDoubleJump = true;
                        _animator.SetTrigger("isDoubleJump");
                    }
                    AudioManager.PlayOneShot("mouse_jump", 1);
                    Vector2 tempVel = _rigidBody2D.velocity;
                    tempVel = new Vector2(tempVel.x, 0);
                    _rigidBody2D.velocity = tempVel;
                    _rigidBody2D.AddForce(new Vector3(0, jumpHeight, 0), ForceMode2D.Impulse);
                    return;
                }
            }
            if (isSlow == true && isHit == false && isAllowMove == true)
            {
                _baseMoveSpeed += 1;
            }
        }

        /// <summary>
        /// Clones the template particle system under this racer at the template's position and
        /// destroys the clone after 2 s through LeanTween.
        /// </summary>
        protected void PlayHitParticles()
        {
            GameObject go = Instantiate(onHitParticles.gameObject);
            go.transform.SetParent(transform);
            go.transform.position = onHitParticles.transform.position;
            go.GetComponent<ParticleSystem>().Play();
            LeanTween.delayedCall(2.0f, () =>
            {
                Destroy(go);
            });
        }
        /// <summary>
        /// Only the Player-tagged racer shakes the camera. Every racer gets a downward impulse of
        /// half jumpHeight, pulling it toward the ground.
        /// </summary>
        public virtual void setHit()
        {
            _animator.SetTrigger("isHit");
            PlayHitParticles();
            if (this.gameObject.tag == "Player")
            {
                SmoothFollow follow;
                follow = Camera.main.GetComponent<SmoothFollow>();
                if (follow != null)
                    follow.screenShake(0.1f, new Vector3(Camera.main.transform.position.x, 5, -10f));

                AdvancingSmoothFollow advancingFollow;
                advancingFollow = Camera.main.GetComponent<AdvancingSmoothFollow>();
                if (advancingFollow != null)
                    advancingFollow.ScreenShake(0.1f, new Vector3(Camera.main.transform.position.x, 5, -10f));
            }
            _rigidBody2D.AddForce(new Vector3(0, -jumpHeight / 2, 0), ForceMode2D.Impulse);
        }

        /// <summary>
        /// Turning slow off leaves _baseMoveSpeed unchanged; the run branch of FixedUpdate sets it
        /// back to moveSpeed on the next tick.
        /// </summary>
        public void setSlow(bool IsSlow)
        {
            isSlow = IsSlow;
            if (isSlow == true)
            {
                _baseMoveSpeed = slowSpeed;
            }
            if (_mudOverlay != null)
            {
                _mudOverlay.SetBool("isSlow", isSlow);
            }
        }
        /// <summary>
        /// A second boost stops the running routine and starts a fresh one, so the full boostTime
        /// starts again rather than adding to the time left.
        /// </summary>
        public virtual void setBoost()
        {
            if (isBoost == true)
            {
                StopCoroutine(boostRoutine);

            }
            boostRoutine = StartCoroutine(Boost());
        }

        /// <summary>
        /// Clears slow, then counts boostTime down in 0.1 s ticks and holds while paused; a
        /// boostTime of 1.5 gives about 15 ticks. Afterwards it restores animator speed, turns off
        /// the trail and particles, and clears isBoost.
        /// </summary>
        IEnumerator Boost()
        {
            setSlow(false);
            isBoost = true;
            float time = boostTime;

           if (!string.IsNullOrEmpty(boostSFXName))
           {
                AudioManager.PlayOneShot(boostSFXName, 1f);
           }

            _animator.speed = boostAnimationSpeed;

            // OnBoostObject must carry both a TrailRenderer and a ParticleSystem, because both are
            // used without null checks.
            TrailRenderer tr = OnBoostObject.GetComponent<TrailRenderer>();

            tr.time = 0.5f;
            tr.sortingLayerName = "Player";
            tr.sortingOrder = -1;


            ParticleSystem ps = OnBoostObject.GetComponent<ParticleSystem>();
            ps.emissionRate = 2;

            while (time > 0)
            {
                time -= 0.1f;
                while (MiniGameScene.instance.IsPause)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(0.1f);
            }
            _animator.speed = 1f;

            tr.time = 0f;
            ps.emissionRate = 0;

            isBoost = false;

            boostRoutine = null;

        }

    }
}
