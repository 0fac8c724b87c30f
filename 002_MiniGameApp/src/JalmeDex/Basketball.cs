/*
 * Runs a pet-care basketball mini-game as a phase machine split between Update and
 * OnCollisionEnter2D. In Pregame a paged tutorial creates the hoop, a shoot collider above the
 * pet's head and the tutorial UI, and then demonstrates a throw. StartPlaying switches to OnFloor,
 * where the player drags the ball while dotted points preview a shot aimed at shootDirection,
 * which sweeps along per-pet waypoints. Releasing above or over the pet drops the ball onto the
 * shoot collider (BallSet), and that collision fires an impulse (TowardRing). Landing on the floor
 * then destroys the ball, or returns it to OnFloor after a hoop success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
	public class Basketball : UsablePetCareObject
	{
		/// <summary>
		/// Pregame covers all three tutorial pages; BallSet waits for the dropped ball's first
		/// collision; ShootReady keeps the ball frozen every frame; TowardRing is the flight;
		/// OnFloor is the player's drag-and-release turn.
		/// </summary>
		public enum BallPhase
		{
			Pregame = 0,
			BallSet = 1,
			ShootReady = 2,
			TowardRing = 3,
			OnFloor = 4
		}

		/// <summary>
		/// Start takes the entry whose petType matches the current pet, so the list needs one for
		/// that type. Otherwise Find returns a default struct with null waypoints.
		/// </summary>
		[Serializable]
		public struct PetShootDirWaypoint
		{
			public PetType petType;
			public Vector2[] waypoints;
			public Vector2 successShootPoint;
		}

		public GameObject hoopPrefab;
		public GameObject trajectoryPointPrefab;
		public GameObject pointerPrefab;
		public GameObject shootColliderPrefab;
		/// <summary>
		/// A world point to aim at, not a unit vector; GetForceFrom turns it into a direction from
		/// the launch point.
		/// </summary>
		public Vector2 shootDirection;
		/// <summary>
		/// Holds the same array as the matching list entry, so the scaling in Start and the
		/// reversals in CalculateTrajectoryMovement change that entry's points as well.
		/// </summary>
		private Vector2[] globalWaypoints;
		private Vector2 successShootPoint;
		public List<Basketball.PetShootDirWaypoint> petShootDirWaypoints;
		public GameObject tutorialPrefab;
		private GameObject tutorialInstance;
		public float funIncreaseAmount = 2f;
		/// <summary>
		/// Pages run 1 to 3; StartPlaying sets 0, which matches no case in Update, ChangePage or
		/// the page-guarded methods.
		/// </summary>
		private int tutorialPage = 1;
		public Vector2 hoopSpawnPos = new Vector2(6.5f, 2f);
		/// <summary>
		/// Dots are spaced 0.1 s apart, so 30 dots cover 0.1 to 3.0 s of flight.
		/// SetTrajectoryPoints needs at least 2 for its pointer index.
		/// </summary>
		public int numOfTrajectoryPoints = 30;
		public const float ANGULAR_VELOCITY = 90f;
		public const float GRAVITY = 9.81f;
		public readonly static Vector3 TARGET_VIEWPORT = new Vector3(0.8f, 0.5f, 0f);
		/// <summary>
		/// World units per second along the waypoint path, since CalculateTrajectoryMovement
		/// divides by segment length. waitTime is the pause at each waypoint.
		/// </summary>
		public float speed;
		public float waitTime;
		/// <summary>
		/// Waypoint sweep state for CalculateTrajectoryMovement: current segment start, progress
		/// through it (0 to 1), and the time when a pause ends.
		/// </summary>
		private int fromWaypointIndex;
		private float percentBetweenWaypoints;
		private float nextMoveTime;
		/// <summary>
		/// The floor's sorting order, passed to the background emitter when a missed shot lands.
		/// </summary>
		private int backgroundSortingOrder;
		private int defaultSortingOrder;
		private float animationDuration;
		private Vector3 maxHeadPosition;
		private float startFlightTime;
		/// <summary>
		/// Magnitude of every shot impulse; torque uses four times this.
		/// </summary>
		private float shootForce = 9f;
		private float flightDuration;
		private Vector3 velocity;
		private float angularVelocity;
		/// <summary>
		/// Cleared in Pregame and ShootReady; in TowardRing it decides whether a floor hit ends the
		/// ball or returns it to OnFloor.
		/// </summary>
		public bool shotSuccess;
		private GameObject hoopInstance;
		private List<GameObject> trajectoryPoints;
		private GameObject pointerInstance;
		private GameObject shootColliderInstance;
		public Basketball.BallPhase currentPhase;
		public BallTutorialFollower follower;
		private SpriteRenderer spriteRenderer;
		private Rigidbody2D rigidbody;
		private Collider2D ballCollider;
		private PetAvatar petAvatar;
		private OutsideIndicatorGeneric outsideIndicator;
		protected override void Start()
		{
			base.Start();
			this.currentPhase = Basketball.BallPhase.Pregame;
			this.petAvatar = this.pet.petObject.activeAvatar;
			this.globalWaypoints = this.petShootDirWaypoints.Find((Basketball.PetShootDirWaypoint x) => x.petType == Pet.GetInstance().petData.petType).waypoints;
			this.successShootPoint = this.petShootDirWaypoints.Find((Basketball.PetShootDirWaypoint x) => x.petType == Pet.GetInstance().petData.petType).successShootPoint;
			// With an empty waypoint array the body never runs, and the success point is left
			// unscaled.
			for (int i = 0; i < this.globalWaypoints.Length; i++)
			{
				// Only x is changed; each y stays as authored.
				float orthographicSize = Camera.main.orthographicSize;
				// 16:9 reference aspect. authoredHalfWidth is the authored half-width and
				// screenHalfWidth is the real half-width.
				float referenceAspect = 1.7777778f;
				float authoredHalfWidth = orthographicSize * referenceAspect;
				float screenAspect = (float)Screen.width / Screen.height;
				float screenHalfWidth = orthographicSize * screenAspect;
				// Example with orthographic size 5 on a 4:3 screen: authoredHalfWidth = 8.89 and
				// screenHalfWidth = 6.67. For x = 4, widthFraction = 0.45 and offset = 3 - 4 = -1, so
				// x moves by half of that, to 3.5.
				float widthFraction = this.globalWaypoints[i].x / authoredHalfWidth;
				float offset = widthFraction * screenHalfWidth - this.globalWaypoints[i].x;
				this.globalWaypoints[i].x += offset * 0.5f;
				// The success point is shifted once, by the half-offset of its own x.
				if (i == 0)
				{
					this.successShootPoint.x = this.successShootPoint.x + ((this.successShootPoint.x / authoredHalfWidth * screenHalfWidth - this.successShootPoint.x) * 0.5f);
				}
			}
			this.ballCollider = base.GetComponentInChildren<Collider2D>();
			this.spriteRenderer = base.GetComponentInChildren<SpriteRenderer>();
			this.rigidbody = base.GetComponent<Rigidbody2D>();
			this.ballCollider.enabled = true;
			BackgroundFloor floor = PetCareManager.GetInstance().background.GetComponentInChildren<BackgroundFloor>();
			this.backgroundSortingOrder = floor.sortingOrder;
			// Start caches the renderer here, before SetupOutsideIndicator reads its sprite.
			this.defaultSortingOrder = this.spriteRenderer.sortingOrder;
			this.SetupTransform();
			this.SetupOutsideIndicator();
			// The pointer and dots stay hidden until SetTrajectoryPoints places and shows them.
			// They are pooled here and repositioned each frame, not recreated.
			this.pointerInstance = (UnityEngine.Object.Instantiate(this.pointerPrefab, Vector2.zero, Quaternion.identity) as GameObject);
			this.pointerInstance.GetComponentInChildren<SpriteRenderer>().enabled = false;
			this.trajectoryPoints = new List<GameObject>();
			for (int j = 0; j < this.numOfTrajectoryPoints; j++)
			{
				GameObject trajectoryPoint = UnityEngine.Object.Instantiate<GameObject>(this.trajectoryPointPrefab);
				trajectoryPoint.GetComponent<SpriteRenderer>().enabled = false;
				this.trajectoryPoints.Add(trajectoryPoint);
			}
		}
		private void SetupTransform()
		{
			Vector3 position = base.transform.position;
			position.z = 0f;
			base.transform.position = position;
		}
		/// <summary>
		/// Creates an off-screen indicator from a Resources prefab that tracks this ball through
		/// the main camera, previewing the ball's sprite.
		/// </summary>
		private void SetupOutsideIndicator()
		{
			GameObject outsideIndicatorPrefab = Resources.Load<GameObject>("App/Prefabs/UI/PetCare/OutsideBallIndicator");
			GameObject indicatorObject = UnityEngine.Object.Instantiate(outsideIndicatorPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			this.outsideIndicator = indicatorObject.GetComponent<OutsideIndicatorGeneric>();
			this.outsideIndicator.cameraToUse = Camera.main;
			this.outsideIndicator.objectToFollow = base.gameObject;
			this.outsideIndicator.spriteToPreview = this.spriteRenderer.sprite;
		}
		/// <summary>
		/// An active app tutorial removes the ball at once. Otherwise behaviour is chosen per frame
		/// by currentPhase.
		/// </summary>
		private void Update()
		{
			if (MainUIManager.GetInstance().isTutorialActive)
			{
				this.DestroyMe();
				return;
			}
			switch (this.currentPhase)
			{
			case Basketball.BallPhase.Pregame:
				this.shotSuccess = false;
				// Unity's null test also treats a destroyed object as missing, so each helper
				// object is created once and recreated only if destroyed.
				if (!this.hoopInstance)
				{
					// Scaled like the waypoints in Start, with a further 0.5 to the left on
					// screens narrower than 1.6. Example: x 6.5, size 5, 4:3 gives offset -1.625,
					// then x = 5.6875, then 5.1875.
					Vector3 hoopPosition = new Vector3(this.hoopSpawnPos.x, this.hoopSpawnPos.y, 0f);
					float orthographicSize = Camera.main.orthographicSize;
					float referenceAspect = 1.7777778f;
					float authoredHalfWidth = orthographicSize * referenceAspect;
					float screenAspect = (float)Screen.width / Screen.height;
					float screenHalfWidth = orthographicSize * screenAspect;
					float widthFraction = hoopPosition.x / authoredHalfWidth;
					float offset = widthFraction * screenHalfWidth - hoopPosition.x;
					hoopPosition.x += offset * 0.5f;
					if (Camera.main.aspect < 1.6f)
					{
						hoopPosition.x -= 0.5f;
					}
					this.hoopInstance = (UnityEngine.Object.Instantiate(this.hoopPrefab, hoopPosition, Quaternion.identity) as GameObject);
					// Each hoop success raises fun, plays the bounce sound and the pet's
					// appreciation sound, and hides the preview.
					this.hoopInstance.GetComponent<BasketballHoop>().OnShootSuccess += new Action(this.IncreasePetFun);
					this.hoopInstance.GetComponent<BasketballHoop>().OnShootSuccess += new Action(this.PlayBounceSFX);
					this.hoopInstance.GetComponent<BasketballHoop>().OnShootSuccess += new Action(this.petAvatar.PlayAppreciationSFX);
					this.hoopInstance.GetComponent<BasketballHoop>().OnShootSuccess += new Action(this.HideTrajectory);
				}
				if (!this.shootColliderInstance)
				{
					// Placed half a unit below the pet's highest head point. The name lets
					// OnCollisionEnter2D recognise it.
					this.shootColliderInstance = (UnityEngine.Object.Instantiate(this.shootColliderPrefab, this.petAvatar.maxHeadPosition - new Vector2(0f, 0.5f), Quaternion.identity) as GameObject);
					this.shootColliderInstance.name = "ShootCollider";
				}
				if (!this.tutorialInstance)
				{
					this.tutorialInstance = UnityEngine.Object.Instantiate<GameObject>(this.tutorialPrefab);
					this.tutorialInstance.transform.SetParent(GameObject.Find("Canvas").transform, false);
					this.tutorialInstance.transform.SetAsLastSibling();
					this.tutorialInstance.transform.Find("StartPlaying").GetComponent<Button>().onClick.RemoveAllListeners();
					this.tutorialInstance.transform.Find("StartPlaying").GetComponent<Button>().onClick.AddListener(delegate
					{
						this.StartPlaying();
					});
					this.tutorialInstance.transform.Find("Tutorial/PageLeftButton").GetComponent<Button>().onClick.AddListener(delegate
					{
						this.ChangePage(-1);
					});
					this.tutorialInstance.transform.Find("Tutorial/PageRightButton").GetComponent<Button>().onClick.AddListener(delegate
					{
						this.ChangePage(1);
					});
					// Starts the page 1 demo loop, which moves the ball to the pet's head.
					this.MoveToHeadRepeating();
				}
				// Page 2 previews the sweeping aim; page 3 previews the fixed successShootPoint.
				switch (this.tutorialPage)
				{
				case 1:
					break;
				case 2:
				{
					// The force is taken before shootDirection moves, so the dots follow the
					// previous frame's aim point.
					Vector2 forceFrom = this.GetForceFrom((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), this.shootDirection);
					Vector2 aimOffset = this.CalculateTrajectoryMovement();
					// aimOffset is the waypoint minus shootDirection, so outside a pause
					// shootDirection becomes that waypoint shifted by the collider's x. Example:
					// waypoint (1,4) with collider x 2 gives (3,4).
					this.shootDirection += aimOffset + new Vector2(this.shootColliderInstance.transform.position.x, 0f);
					// Force divided by mass equals the velocity an impulse of that force gives a
					// resting body. The launch point is half the ball collider's y scale above the
					// shoot collider.
					this.SetTrajectoryPoints((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), forceFrom / this.ballCollider.GetComponentInParent<Rigidbody2D>().mass);
					break;
				}
				case 3:
				{
					Vector2 forceFrom = this.GetForceFrom((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), this.shootDirection);
					Vector2 aimOffset = this.successShootPoint - this.shootDirection;
					this.shootDirection += aimOffset + new Vector2(this.shootColliderInstance.transform.position.x, 0f);
					this.SetTrajectoryPoints((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), forceFrom / this.ballCollider.GetComponentInParent<Rigidbody2D>().mass);
					break;
				}
				}
				// Keeps the main UI hidden throughout the tutorial; StartPlaying shows it again.
				MainUIManager.GetInstance().gameObject.SetActive(false);
				break;
			case Basketball.BallPhase.OnFloor:
				// While the button is held, the ball follows the pointer with physics frozen and
				// the preview updates.
				if (Input.GetMouseButton(0))
				{
					Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					position.z = 0f;
					base.transform.position = position;
					this.ResetRigidbody();
					Vector2 forceFrom = this.GetForceFrom((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), this.shootDirection);
					Vector2 aimOffset = this.CalculateTrajectoryMovement();
					this.shootDirection += aimOffset + new Vector2(this.shootColliderInstance.transform.position.x, 0f);
					this.SetTrajectoryPoints((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), forceFrom / this.ballCollider.GetComponentInParent<Rigidbody2D>().mass);
				}
				if (Input.GetMouseButtonUp(0))
				{
					Collider2D mainCollider = this.petAvatar.GetMainCollider(this.petAvatar.RaycastColliders(Camera.main.ScreenPointToRay(Input.mousePosition)));
					// The angle is measured from straight up at the pet's ball hit point: under 20
					// degrees for a kitten avatar, 65 otherwise. Releasing over the pet's main
					// collider also counts.
					if (Vector3.Angle(Vector3.up, base.transform.position - this.petAvatar.ballHitPoint.position) < ((!this.petAvatar.GetComponent<KittenAvatar>()) ? 65 : 20) || mainCollider != null)
					{
						this.petAvatar.PlayJumpAnimation();
						this.DropBall();
					}
					else
					{
						// A release elsewhere lets the ball fall under gravity, and the phase
						// stays OnFloor.
						this.HideTrajectory();
						this.rigidbody.gravityScale = 1f;
					}
				}
				break;
			case Basketball.BallPhase.BallSet:
				break;
			case Basketball.BallPhase.ShootReady:
				this.ResetRigidbody();
				this.shotSuccess = false;
				break;
			case Basketball.BallPhase.TowardRing:
				break;
			default:
				return;
			}
		}
		/// <summary>
		/// Cancelling the ball's tweens and setting page 0 stop the head loop; a pending Invoke of
		/// MoveToHeadRepeating returns at its page check.
		/// </summary>
		public void StartPlaying()
		{
			this.currentPhase = Basketball.BallPhase.OnFloor;
			MainUIManager.GetInstance().gameObject.SetActive(true);
			LeanTween.cancel(base.gameObject);
			this.tutorialPage = 0;
			this.ResetRigidbody();
			base.transform.position = this.petAvatar.transform.position + Vector3.right * 2f;
			UnityEngine.Object.Destroy(this.tutorialInstance);
		}
		/// <summary>
		/// The page is not clamped. Values outside 1 to 3 only reset the rigidbody.
		/// </summary>
		public void ChangePage(int addend)
		{
			this.tutorialPage += addend;
			this.ResetRigidbody();
			switch (this.tutorialPage)
			{
			case 1:
				this.MoveToHeadRepeating();
				this.HideTrajectory();
				break;
			case 2:
				this.HoldToHead();
				break;
			case 3:
				this.TutorialShoot();
				break;
			}
		}
		/// <summary>
		/// Loops with WaitOnHead: a 1.5 s tween to 1.5 units above the head, then 0.75 s later a
		/// restart, which is 2.25 s per cycle. The loop ends when the page leaves 1.
		/// </summary>
		private void MoveToHeadRepeating()
		{
			if (this.tutorialPage != 1)
			{
				return;
			}
			base.transform.position = this.petAvatar.transform.position + Vector3.right * 2f;
			LeanTween.move(base.gameObject, this.petAvatar.headCenterPoint.position + Vector3.up * 1.5f, 1.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(new Action(this.WaitOnHead));
		}
		private void WaitOnHead()
		{
			// Invoke finds the method by its name string, so renaming MoveToHeadRepeating breaks
			// the loop.
			base.Invoke("MoveToHeadRepeating", 0.75f);
		}
		/// <summary>
		/// ChangePage has already set gravity scale to 0, so the ball stays where it is placed.
		/// </summary>
		private void HoldToHead()
		{
			base.transform.position = this.petAvatar.headCenterPoint.position + Vector3.up * 1.5f;
		}
		/// <summary>
		/// Same drop as DropBall, but the phase stays Pregame. The collision handler then fires the
		/// demo shot or repeats the drop.
		/// </summary>
		private void TutorialShoot()
		{
			if (this.tutorialPage != 3)
			{
				return;
			}
			this.petAvatar.PlayJumpAnimation();
			this.rigidbody.gravityScale = 1f;
			base.transform.position = new Vector2(this.shootColliderInstance.transform.position.x, this.petAvatar.maxHeadPosition.y + 1.5f);
			this.ballCollider.enabled = true;
			this.shootColliderInstance.GetComponent<BoxCollider2D>().enabled = true;
		}
		/// <summary>
		/// The ball falls from 1.5 above the head onto the shoot collider, and the BallSet
		/// collision fires the shot.
		/// </summary>
		private void DropBall()
		{
			this.currentPhase = Basketball.BallPhase.BallSet;
			this.petAvatar.PlayJumpAnimation();
			this.rigidbody.gravityScale = 1f;
			base.transform.position = new Vector2(this.shootColliderInstance.transform.position.x, this.petAvatar.maxHeadPosition.y + 1.5f);
			this.ballCollider.enabled = true;
			this.shootColliderInstance.GetComponent<BoxCollider2D>().enabled = true;
		}
		/// <summary>
		/// Plots the projectile path p = start + v t - g t^2 / 2 at t = 0.1, 0.2 and so on.
		/// Example: velocity (3,4) with g 9.81 puts the first dot at offset (0.3, 0.351). Each dot
		/// is turned to face along the path at its time.
		/// </summary>
		private void SetTrajectoryPoints(Vector3 pStartPosition, Vector3 pVelocity)
		{
			float launchSpeed = Mathf.Sqrt(pVelocity.x * pVelocity.x + pVelocity.y * pVelocity.y);
			float launchAngle = Mathf.Rad2Deg * Mathf.Atan2(pVelocity.y, pVelocity.x);
			float time = 0f;
			time += 0.1f;
			for (int i = 0; i < this.numOfTrajectoryPoints; i++)
			{
				float offsetX = launchSpeed * time * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
				float offsetY = launchSpeed * time * Mathf.Sin(launchAngle * Mathf.Deg2Rad) - Physics2D.gravity.magnitude * time * time / 2f;
				Vector3 position = new Vector3(pStartPosition.x + offsetX, pStartPosition.y + offsetY, 2f);
				this.trajectoryPoints[i].transform.position = position;
				this.trajectoryPoints[i].transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(pVelocity.y - Physics.gravity.magnitude * time, pVelocity.x) * Mathf.Rad2Deg);
				this.trajectoryPoints[i].GetComponent<SpriteRenderer>().enabled = true;
				time += 0.1f;
			}
			// With 30 dots the pointer takes the x of index 19 (t = 2.0 s) and the hoop's height;
			// the hoop must already exist.
			this.pointerInstance.transform.position = new Vector2(this.trajectoryPoints[this.trajectoryPoints.Count * 2 / 3 - 1].transform.position.x, this.hoopInstance.GetComponent<BasketballHoop>().hoopObject.position.y);
			this.pointerInstance.GetComponentInChildren<SpriteRenderer>().enabled = true;
		}
		/// <summary>
		/// Gravity scale 0 freezes the ball in place; each release path sets it back to 1.
		/// </summary>
		private void ResetRigidbody()
		{
			this.rigidbody.velocity = Vector2.zero;
			this.rigidbody.rotation = 0f;
			this.rigidbody.angularVelocity = 0f;
			this.rigidbody.gravityScale = 0f;
		}
		/// <summary>
		/// The torque's sign is opposite to x, so a rightward shot gets -36. The shoot collider is
		/// disabled so the flying ball cannot hit it again.
		/// </summary>
		private void ShootBall(Vector2 shootDirection)
		{
			this.currentPhase = Basketball.BallPhase.TowardRing;
			this.ResetRigidbody();
			this.ballCollider.enabled = true;
			this.rigidbody.AddForce(shootDirection, ForceMode2D.Impulse);
			this.rigidbody.AddTorque(-Mathf.Sign(shootDirection.x) * this.shootForce * 4f);
			this.rigidbody.gravityScale = 1f;
			this.shootColliderInstance.GetComponent<BoxCollider2D>().enabled = false;
		}
		private void HoldBallForShooting()
		{
			this.currentPhase = Basketball.BallPhase.ShootReady;
			this.ballCollider.enabled = true;
			this.ballCollider.transform.position = this.petAvatar.ballSpawnPoint.position;
		}
		/// <summary>
		/// Hides the dots and pointer but keeps them for reuse.
		/// </summary>
		private void HideTrajectory()
		{
			this.pointerInstance.GetComponentInChildren<SpriteRenderer>().enabled = false;
			foreach (GameObject trajectoryPoint in this.trajectoryPoints)
			{
				trajectoryPoint.GetComponent<SpriteRenderer>().enabled = false;
			}
		}
		/// <summary>
		/// On page 3 a hit on ShootCollider fires the demo shot and keeps Pregame. Any other hit
		/// re-drops the ball, so the demo repeats.
		/// </summary>
		private void OnCollisionEnter2D(Collision2D collision)
		{
			switch (this.currentPhase)
			{
			case Basketball.BallPhase.Pregame:
				if (collision.gameObject.name == "ShootCollider" && this.tutorialPage == 3)
				{
					Vector2 forceFrom = this.GetForceFrom((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), this.shootDirection);
					this.ballCollider.enabled = true;
					this.rigidbody.AddForce(forceFrom, ForceMode2D.Impulse);
					this.rigidbody.AddTorque(-Mathf.Sign(forceFrom.x) * this.shootForce * 4f);
					this.rigidbody.gravityScale = 1f;
					this.shootColliderInstance.GetComponent<BoxCollider2D>().enabled = false;
				}
				else if (collision.gameObject && this.tutorialPage == 3)
				{
					this.ResetRigidbody();
					this.TutorialShoot();
				}
				break;
			case Basketball.BallPhase.BallSet:
				// Any first collision after the drop fires the shot at the current aim point.
				if (collision.gameObject)
				{
					this.ShootBall(this.GetForceFrom((Vector2)this.shootColliderInstance.transform.position + new Vector2(0f, this.ballCollider.transform.localScale.y / 2f), this.shootDirection));
				}
				break;
			case Basketball.BallPhase.TowardRing:
				// A floor hit without a success plays the background effect and removes the ball.
				// After a success it returns to OnFloor for another throw.
				if (!this.shotSuccess && collision.gameObject.GetComponent<BackgroundFloor>())
				{
					BackgroundEmitter emitter = PetCareManager.GetInstance().background.GetComponent<BackgroundEmitter>();
					if (emitter != null)
					{
						emitter.EmitAtLocation(base.transform.position, this.backgroundSortingOrder);
					}
					this.DestroyMe();
				}
				else if (this.shotSuccess && collision.gameObject.GetComponent<BackgroundFloor>())
				{
					this.HideTrajectory();
					this.shotSuccess = false;
					this.currentPhase = Basketball.BallPhase.OnFloor;
				}
				break;
			}
		}
		private void PlayBounceSFX()
		{
			AudioManager.PlayOneShot("ball_bounce", 1f);
		}
		/// <summary>
		/// Runs on each hoop success: adds funIncreaseAmount, resets the sleep counter and counts
		/// one play in the profile stats.
		/// </summary>
		private void IncreasePetFun()
		{
			this.pet.funNeed.IncreaseBy(this.funIncreaseAmount);
			this.pet.ResetSleepCounter();
			AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add("numberOfTimesPlay", 1);
		}
		/// <summary>
		/// Velocity comes from flightDuration T, not the duration argument: vx = dx/T and vy = (dy
		/// + 4.905 T^2)/T, with 4.905 being half of GRAVITY. Example: dx 2, dy 1, T 1 gives (2,
		/// 5.905).
		/// </summary>
		private void FlingTowardsPoint(Vector3 target, float duration)
		{
			float dY = target.y - base.transform.position.y;
			float dXt = (target.x - base.transform.position.x) / this.flightDuration;
			float dYt = (dY - -4.905f * (this.flightDuration * this.flightDuration)) / this.flightDuration;
			this.startFlightTime = Time.time;
			this.velocity = new Vector3(dXt, dYt, 0f);
			// Spin is opposite in sign to the horizontal velocity, scaled randomly between 0.8 and
			// 1.2.
			this.angularVelocity = ANGULAR_VELOCITY * UnityEngine.Random.Range(0.8f, 1.2f) * ((dXt <= 0f) ? 1f : -1f);
			// Three chained 0.1 s tweens squash, stretch and restore the scale over 0.3 s.
			LeanTween.scale(base.gameObject, new Vector3(1.05f, 0.95f, 1f), 0.1f).setEase(LeanTweenType.easeOutSine);
			LeanTween.scale(base.gameObject, new Vector3(0.975f, 1.025f, 1f), 0.1f).setEase(LeanTweenType.easeInSine).setDelay(0.1f);
			LeanTween.scale(base.gameObject, Vector3.one, 0.1f).setEase(LeanTweenType.easeOutSine).setDelay(0.2f);
		}
		/// <summary>
		/// Ping-pongs along the waypoints, pausing waitTime at each. With A, B, C it goes A to B, B
		/// to C, then reverses to C, B, A and starts again. The return value is the point minus
		/// shootDirection, so the caller's addition lands on the point.
		/// </summary>
		private Vector2 CalculateTrajectoryMovement()
		{
			if (Time.time < this.nextMoveTime)
			{
				// During a pause the caller adds only the collider's x offset.
				return Vector2.zero;
			}
			this.fromWaypointIndex %= this.globalWaypoints.Length;
			int toWaypointIndex = (this.fromWaypointIndex + 1) % this.globalWaypoints.Length;
			float distanceBetweenWaypoints = Vector2.Distance(this.globalWaypoints[this.fromWaypointIndex], this.globalWaypoints[toWaypointIndex]);
			this.percentBetweenWaypoints += Time.deltaTime * this.speed / distanceBetweenWaypoints;
			Vector2 result = Vector2.Lerp(this.globalWaypoints[this.fromWaypointIndex], this.globalWaypoints[toWaypointIndex], this.percentBetweenWaypoints);
			if (this.percentBetweenWaypoints >= 1f)
			{
				this.percentBetweenWaypoints = 0f;
				this.fromWaypointIndex++;
				// On reaching the end of the last segment the array is reversed, so the path is
				// walked back the other way.
				if (this.fromWaypointIndex >= this.globalWaypoints.Length - 1)
				{
					this.fromWaypointIndex = 0;
					Array.Reverse(this.globalWaypoints);
				}
				this.nextMoveTime = Time.time + this.waitTime;
			}
			return result - this.shootDirection;
		}
		/// <summary>
		/// Scales the unit direction, so every shot has magnitude 9 whatever the distance. Example:
		/// (0,0) to (3,4) gives (5.4, 7.2).
		/// </summary>
		private Vector2 GetForceFrom(Vector2 fromPos, Vector2 toPos)
		{
			return (new Vector2(toPos.x, toPos.y) - new Vector2(fromPos.x, fromPos.y)).normalized * this.shootForce;
		}
		public override void DestroyMe()
		{
			base.DestroyMe();
			// Pooled objects exist only after Start, so this guards removal before that.
			if (this.trajectoryPoints != null)
			{
				UnityEngine.Object.Destroy(this.pointerInstance);
				foreach (GameObject trajectoryPoint in this.trajectoryPoints)
				{
					UnityEngine.Object.Destroy(trajectoryPoint.gameObject);
				}
			}
			if (this.tutorialInstance != null)
			{
				UnityEngine.Object.Destroy(this.tutorialInstance.gameObject);
			}
			if (this.shootColliderInstance != null)
			{
				UnityEngine.Object.Destroy(this.shootColliderInstance.gameObject);
			}
			if (this.hoopInstance != null)
			{
				UnityEngine.Object.Destroy(this.hoopInstance.gameObject);
			}
			if (this.outsideIndicator != null)
			{
				UnityEngine.Object.Destroy(this.outsideIndicator.gameObject);
			}
			if (this.follower != null)
			{
				UnityEngine.Object.Destroy(this.follower.gameObject);
			}
		}
		/// <summary>
		/// Draws red crosses of size 0.6 at each scaled waypoint in the editor; before Start
		/// globalWaypoints is null and nothing is drawn.
		/// </summary>
		private void OnDrawGizmos()
		{
			if (this.globalWaypoints != null)
			{
				Gizmos.color = Color.red;
				float markerSize = 0.3f;
				for (int i = 0; i < this.globalWaypoints.Length; i++)
				{
					Vector3 waypoint = this.globalWaypoints[i];
					Gizmos.DrawLine(waypoint - Vector3.up * markerSize, waypoint + Vector3.up * markerSize);
					Gizmos.DrawLine(waypoint - Vector3.left * markerSize, waypoint + Vector3.left * markerSize);
				}
			}
		}
	}
}
