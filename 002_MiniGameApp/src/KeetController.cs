/*
 * Singleton hub for the bird. It caches the animator and behaviour components, switches the active
 * behaviour, and turns a target point into animation-driven hops. MoveToPosition plans rotation
 * hops and, if the remaining distance is worth a hop, translation hops after them. The hop state's
 * onStartHop callback counts hops, switches from turning to moving and raises
 * onLastHopBeforeTarget. Update moves or turns the transform by the hop curve, reports arrival
 * when the last hop's animation wraps, and freezes motion while tracking loss holds the animator
 * at speed zero.
 */
using UnityEngine;

public class KeetController : MonoBehaviour, ITrackableDetectionHandler {


	/// <summary>
	/// Step for ComputeHopBehaviourMoveDistancePerHop's sum; 100000 steps cover the curve from 0
	/// toward 1.
	/// </summary>
	public const float INTEGRATION_DELTA_X = 0.00001f;

	public Transform mouthTargetTransform;
	
	[Tooltip("Update this manually everytime you change movespeed or animation.")]
	public float rawMoveDistancePerHop;

	public float movespeed = 1.0f;
	
	/// <summary>
	/// Degrees per second at full curve value; a rotation hop's size also multiplies in
	/// rawMoveDistancePerHop.
	/// </summary>
	public float rotateSpeed = 180.0f; 
	
	public Collider headCollider, neckCollider;
	public GameObject[] hats, necklaces;
	
	public GameObject activeHat { get; protected set; }
	public GameObject activeNecklace { get; protected set; }

	public GameObject shadow;

	// Main object and cached components
	private static KeetController __instance;

	private HopStateBehaviour hopStateBehaviour;

	// Physical stuff
	bool isTranslating;
	/// <summary>
	/// True when a translation phase follows the rotation phase.
	/// </summary>
	bool isRotateThenTranslate;
	/// <summary>
	/// Armed on the last hop so Update can catch that hop's animation restarting and report
	/// arrival.
	/// </summary>
	bool isOnLastHopState;
	bool isPreciseMovement;

	// Variables designed to allow designers to control the speed at which the bird "hops"
	// These values are updated after each hop
	private float currentMoveSpeed;
	private float currentRotationSpeed;
	/// <summary>
	/// Incremented by OnHopStart and reset to 0 whenever a phase is planned.
	/// </summary>
	private int currentHopCount;
	private int targetHopCount;

	// temporary variables

	private float lastNormalizedTime;

	/// <summary>
	/// Last seen layer-0 state, compared by short name hash to detect transitions.
	/// </summary>
	private AnimatorStateInfo currentState;

	/// <summary>
	/// When true, distances are measured from mouthTargetTransform, so the beak rather than the
	/// body ends over the target.
	/// </summary>
	private bool isMouthTargetPosition;
	private Vector3 targetPosition;
	private float targetRotation;

	private BaseKeetBehaviour _activeBehaviour;

	
	// ============================================================ //
	//       Event Delegates											//
	// ============================================================ //
	public event System.Action onLastHopBeforeTarget = delegate {  };
	/// <summary>
	/// These events start as empty delegates, so they are raised without null checks until
	/// OnDestroy clears them.
	/// </summary>
	public event System.Action onArriveAtTarget = delegate {   };

	public event System.Action<AnimatorStateInfo, AnimatorStateInfo> onNewAnimatorState = delegate {};

	public event System.Action<BaseKeetBehaviour> onChangeActiveBehaviour = delegate {   };
	public event System.Action onUpdateClothing = delegate {   };


	// ============================================================ //
	//       Use as frequently as Necessary							//
	// ============================================================ //
	public Animator animator { get; private set; }

	public FeedBehaviour feedBehaviour { get; private set; }
	public IdleBehaviour idleBehaviour { get; private set; }
	public SingAndDanceBehaviour danceBehaviour { get; private set; }

	public FlyBehaviour flyBehaviour { get; private set; }

	/// <summary>
	/// The value must not be null, because OnSetBehaviour is called on it. Assigning the current
	/// behaviour again unsets and re-sets it, so its setup runs again.
	/// </summary>
	public BaseKeetBehaviour activeBehaviour { 
		get {
			return _activeBehaviour;
		}
		set {	
			
			if (_activeBehaviour != null) {
				_activeBehaviour.OnUnsetBehaviour();
			}

			_activeBehaviour = value;
			_activeBehaviour.OnSetBehaviour();

			onChangeActiveBehaviour(value);
		}
	}

	// ============================================================ //
	//       Monobehaviour											//
	// ============================================================ //

	//  Awake is called when the script instance is being loaded.
    void Awake()
    {
		// The last KeetController to wake becomes the instance.
		__instance = this;

		animator = GetComponentInChildren<Animator>();

		// Init Behaviours
		idleBehaviour = GetComponent<IdleBehaviour>();
		// Behaviours are cached in Awake, so their Start methods can already reach them;
		// IdleBehaviour's Start relies on this to make itself active.
		feedBehaviour = GetComponent<FeedBehaviour>();
		flyBehaviour = GetComponent<FlyBehaviour>();
		danceBehaviour = GetComponent<SingAndDanceBehaviour>();
	}

    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    void Start () {
		hopStateBehaviour = animator.GetBehaviour<HopStateBehaviour>();
		// Hop counting depends on this subscription, and the hop planners read hopStateBehaviour,
		// so MoveToPosition cannot run before Start.
		hopStateBehaviour.onStartHop += OnHopStart;
		
		Debug.Log("[KeetController] AR Detection Setup");
		ARDetectionHandler.GetInstance().RegisterDetectionHandler(this);

		currentState = animator.GetCurrentAnimatorStateInfo(0);
		lastNormalizedTime = 0.0f;
	}

    /// OnDestroy is called when the MonoBehaviour will be destroyed.
    void OnDestroy()
    {
		ARDetectionHandler.GetInstance().UnregisterDetectionHandler(this);

		hats = null;
		necklaces = null;

		onLastHopBeforeTarget = null;
		onArriveAtTarget = null;
		onNewAnimatorState = null;
		onChangeActiveBehaviour = null;
		onUpdateClothing = null;
	}

	// Update is called once per frame
	void Update () {
		
		// === State Check === //
		AnimatorStateInfo newState = animator.GetCurrentAnimatorStateInfo(0);
		// Comparing short name hashes means a looping state does not count as a change.
		if (newState.shortNameHash != currentState.shortNameHash) {
			AnimatorStateInfo prevState = currentState;
			currentState = newState;
			onNewAnimatorState(prevState, newState);
		}

		// A drop in normalizedTime means the last hop's animation has wrapped or a new state has
		// begun, which counts as arrival.
		if (isOnLastHopState && newState.normalizedTime < lastNormalizedTime) {			
			onArriveAtTarget();
			isOnLastHopState = false;
		}

		lastNormalizedTime = newState.normalizedTime;

		// OnTrackingLost sets the animator speed to zero, and motion pauses with it.
		if (animator.speed <= 0.0f) {
			return;
		}
		// === Physical Movement === //
		if (isTranslating) {
			// Motion follows the hop curve; for example, speed 1.2 at curve value 0.5 over 0.02 s
			// moves 0.012 units.
			transform.position += transform.forward * currentMoveSpeed * hopStateBehaviour.curveEval * Time.deltaTime;
		} else {
			Vector3 eulerAngles = transform.eulerAngles;

			eulerAngles.y += currentRotationSpeed * hopStateBehaviour.curveEval * Time.deltaTime;	 

			transform.eulerAngles = eulerAngles;
		}
	}
	
	// ============================================================ //
	//       Public Methods											//
	// ============================================================ //

	public void ToggleClothing(GameObject g) {
		// Read before anything is switched off: true means g was off and is being put on.
		bool newState = !g.activeSelf;

		bool isHat = false;
		// The scan stops at the first match.
		for(int i = 0; !isHat && i<hats.Length; i++) {
			isHat |= hats[i] == g;
		}

		if (isHat) {
			for(int i = 0; i<hats.Length; hats[i++].SetActive(false));
			// Removing a hat falls back to hats[0] instead of leaving the bird bareheaded.
			if (!newState) {
				// Default Hat
				activeHat = hats[0];
				hats[0].SetActive(true);
			} else {
				activeHat = g;
				g.SetActive(true);

				AudioManager.PlayOneShot("plop_04", 1.0f);
			}
		} else { // Necklace
			// Anything not found in hats takes this path; switching it off leaves no necklace
			// active.
			for(int i = 0; i<necklaces.Length; necklaces[i++].SetActive(false));
			if (newState) {
				activeNecklace = g;
				AudioManager.PlayOneShot("plop_04", 1.0f);
				g.SetActive(true);
			} else {
				activeNecklace = null;
			}
		} 
		onUpdateClothing();
	}

	public void SetTrigger(string triggerName) {
		animator.SetTrigger(triggerName);
		// Every trigger or flag set through here also clears MovingTarget, the flag the hop
		// planners set.
		animator.SetBool("MovingTarget", false);
	}

	public void SetBoolean(string booleanName, bool value) {
		animator.SetBool(booleanName, value);
		animator.SetBool("MovingTarget", false);
	}

	public void MoveToPosition(Vector3 target, bool useMouthPosition = false, bool requirePrecise = false) {
		// Movement is planar, so the target is dropped to y = 0.
		target.y = 0.0f;

		targetPosition = target;
		isMouthTargetPosition = useMouthPosition;

		// Target yaw is the current yaw plus the clockwise angle to the target about world up; it
		// is not wrapped.
		float diffAngle = MathfExtensions.ClockwiseAngle(transform.forward, (target - transform.position), Vector3.up);

		targetRotation = transform.eulerAngles.y + diffAngle;

		HopRotateTowardsTargetPosition();
	}

	/// <summary>
	/// Decides whether translation will follow. It measures the distance left after the pending
	/// turn, rotating the mouth's offset by that turn when aiming with the mouth. Translation
	/// follows if that distance rounds to at least one hop; for example, 0.04 left at 0.1 per hop
	/// rounds to 0, so the bird only turns.
	/// </summary>
	private void HopRotateTowardsTargetPosition() {
		float rotateAngle = targetRotation - transform.eulerAngles.y;

		float moveDistance = rawMoveDistancePerHop * movespeed * hopStateBehaviour.animationDuration;
		
		float targetDistance;
		if (isMouthTargetPosition) {
			Vector3 projectedMouthPosition = transform.position + Quaternion.AngleAxis(rotateAngle, Vector3.up) * (mouthTargetTransform.position - transform.position);

			targetDistance = Vector3.Distance(projectedMouthPosition, targetPosition);
		} else {
			targetDistance = Vector3.Distance(transform.position, targetPosition);
		}
		
		float numHops = Mathf.RoundToInt(targetDistance / moveDistance);

		isRotateThenTranslate = (numHops > 0);

		HopRotateTowardsTargetRotation();
	}

	private void HopRotateTowardsTargetRotation() {
		float rotateDistance = rawMoveDistancePerHop * rotateSpeed * hopStateBehaviour.animationDuration;
		
		float diffRotation = targetRotation - transform.eulerAngles.y;

		float absDiffRotation = Mathf.Abs(diffRotation);
		
		// At least one hop is always planned, even when no turn is needed.
		targetHopCount = Mathf.Max(1, Mathf.RoundToInt(absDiffRotation / rotateDistance));

		Debug.Log("[KeetController][Rot] Num Rot Hops: " + targetHopCount);

		if (targetHopCount == 0) {
			if (isRotateThenTranslate) {
				HopTranslateTowardsTargetPosition();
			} else {
				onArriveAtTarget();
			}
			return;
		} 

		// === Recalculate Speed === //
		float rotationDistancePerHop = absDiffRotation / targetHopCount;

		// The angle is split evenly over whole hops. For example, 80° at 30° per hop rounds to 3
		// hops of 26.7°, so the speed is scaled by about 0.89 and takes the sign of the turn.
		float rawRotationDistancePerHop = rotationDistancePerHop / rotateDistance;

		// Convert from Pivot Degrees to Animations
		currentRotationSpeed = rotateSpeed * rawRotationDistancePerHop * Mathf.Sign(diffRotation);

		currentHopCount = 0;

		animator.SetBool("MovingTarget", true);
		
		isTranslating = false;
	}

	/// <summary>
	/// Uses the same whole-hop split for distance. For example, 0.34 units at 0.1 per hop gives 3
	/// hops of about 0.113, so currentMoveSpeed is movespeed × 1.13.
	/// </summary>
	private void HopTranslateTowardsTargetPosition() {
		Vector3 target2d = targetPosition;
		target2d.y = 0.0f;
		
		float moveDistance = this.rawMoveDistancePerHop * movespeed * hopStateBehaviour.animationDuration;
		// Get target Distance
		float targetDistance;
		if (isMouthTargetPosition) {
			targetDistance = Vector3.Distance(mouthTargetTransform.position, target2d);
		} else {
			targetDistance = Vector3.Distance(transform.position, target2d);
		}
		
		targetHopCount = Mathf.RoundToInt(targetDistance / moveDistance);

		// A distance that rounds to zero hops counts as arrival straight away.
		if (targetHopCount == 0) {
			onArriveAtTarget();
			return;
		}

		// === Recalculate Speed === //
		float moveDistancePerHop = targetDistance / targetHopCount;

		float rawMoveDistancePerHop = moveDistancePerHop / moveDistance;

		currentMoveSpeed = movespeed * rawMoveDistancePerHop;

		for(int i = 0; i <= targetHopCount; i++) {
			Debug.DrawRay(transform.position + i * transform.forward * moveDistancePerHop, Vector3.up * 0.25f, Color.blue, 20.0f);
		}

		currentHopCount = 0;
		animator.SetBool("MovingTarget", true);

		isTranslating = true;
	}
	

	/// <summary>
	/// Once the count passes the planned rotation hops, the translation phase is planned, which
	/// resets the count to 0. The last-hop event fires on the final hop when only turning. When
	/// translating it fires one hop early; for example, with 3 hops it fires as hop 2 starts.
	/// </summary>
	private void OnHopStart() {		
		currentHopCount++;

		Debug.Log("[KeetController] Hop Count: " + currentHopCount + "/" + targetHopCount);

		if (!isTranslating && isRotateThenTranslate && (currentHopCount - 1) >= targetHopCount) {
			HopTranslateTowardsTargetPosition();
		}

		if ((isTranslating && (currentHopCount + 1) >= targetHopCount) || (!isTranslating && !isRotateThenTranslate && currentHopCount >= targetHopCount)) {
			onLastHopBeforeTarget();

			isOnLastHopState = true;
		}
		// Reset so the new hop's normalizedTime is not mistaken for a wrap.
		lastNormalizedTime = 0.0f;
	}

	// ============================================================ //
	//       ITrackableDetectionHandler Interface					//
	// ============================================================ //
	public void OnTrackingFound(Vuforia.TrackableBehaviour target) {
		// The flight sets the gyro flag, so tracking changes then leave the animator running.
		if (ARDetectionHandler.GetInstance().isGyroAvailable) {
			return;
		}

		animator.speed = 1.0f;
	}

	public void OnTrackingLost(Vuforia.TrackableBehaviour target) {
		if (ARDetectionHandler.GetInstance().isGyroAvailable) {
			return;
		}

		animator.speed = 0.0f;
	}

	public static KeetController GetInstance() {
		return __instance;
	}


	/// <summary>
	/// Left Riemann sum of the hop y-curve over [0, 1) using 100000 steps.
	/// </summary>
	private float ComputeHopBehaviourMoveDistancePerHop() {
		// Determine Integral of the Y Curve
		AnimationCurve yCurve = hopStateBehaviour.yMovementCurve;

		float integral = 0;

		for (int i = 0; i < 100000; i++) {
			integral += yCurve.Evaluate(i * INTEGRATION_DELTA_X) * INTEGRATION_DELTA_X;
		}

		return integral;
	}
}
