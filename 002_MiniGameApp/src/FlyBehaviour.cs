/*
 * Scripted AR flight for the bird. Activation builds a queue: a grounded start, eleven waypoints
 * placed around the game container, then a landing approach and a landed end on the bird's parent.
 * Each waypoint offset becomes a GameObject under one shared container. Update waits for the
 * flapping animation's first flap, then walks the bird along a Bezier segment to the head of the
 * queue, and DoNextState pops it and builds the next segment. Landing awards coins and hands
 * control to idle, whose activation unsets this behaviour and destroys the waypoint container.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlyBehaviour : BaseKeetBehaviour {


	public const float MIN_MOVE_DISTANCE = 1.0f;
	public const float MIN_OFFSET_ANGLE = 90.0f;
	public const int NUM_SPLINE_POINTS = 4;

	public const float TRANSITION_STATE_DISTANCE = 0.5f;
    /// <summary>
    /// Seconds before the end of the landing segment at which the Flying flag drops and the bird
    /// starts turning to its landing facing.
    /// </summary>
    public float landingAnimationDuration;

	/// <summary>
	/// Target speed along a segment in world units per second; ComputeMoveSpline divides it by the
	/// segment's approximate length to get a curve-parameter rate.
	/// </summary>
	public const float MOVESPEED = 0.4f;
	
	/// <summary>
	/// Speed at which the bird rotates from the ground to flying state
	/// </summary>
	public const float ROTATION_TRANSITION_SPEED = 5.0f;


	/// <summary>
	/// Index 0 is the state currently being flown to, so currentState and nextState read the first
	/// two entries and return null when the queue runs short.
	/// </summary>
	private List<FlyControlState> stateQueue;
	private List<GameObject> waypointTargets;

	/// <summary>
	/// Current segment's curve parameter (0 to 1) and how much it grows per second.
	/// </summary>
	private float percentageRate;
	private float currentPercentage;

	private BezierCurve moveSpline;

	private GameObject gameContainerWaypointContainer;
	/// <summary>
	/// Bird-to-camera distance at activation; waypoint offsets are multiplied by it, so the loop
	/// scales with how far away the player stands.
	/// </summary>
	private float distanceFromPlayer;

	private FlyControlState currentState { get { return (stateQueue.Count > 0 ) ? stateQueue[0] : null; } }
	private FlyControlState nextState { get { return (stateQueue.Count > 1 ) ? stateQueue[1] : null; } }
	/// <summary>
	/// The last two popped states; ComputeMoveSpline uses the older one's waypoint as the start of
	/// the previous leg.
	/// </summary>
	private FlyControlState previousState { get; set; }
	private FlyControlState previousPreviousState { get; set; }

	// Takeoff Animation Variables
	private FlyTakeOffStateBehaviour takeOffBehaviour;

	/// <summary>
	/// Goes from 0 to 1 at the start of each segment to blend from startingRotation into the travel
	/// direction.
	/// </summary>
	private float rotationPercentage;
	private Quaternion startingRotation;

	/// <summary>
	/// Set by the first flap callback and cleared on landing; until then Update only runs the
	/// take-off turn.
	/// </summary>
	public bool isFlying { get; protected set; }

	/// <summary>
	/// Finished segments, kept so OnDrawGizmos can draw the whole route.
	/// </summary>
	private List<BezierCurve> paths = new List<BezierCurve>();
	
	protected override void Start () {		
		base.Start();

		stateQueue = new List<FlyControlState>();
		waypointTargets = new List<GameObject>();

		isFlying = false;

		takeOffBehaviour = keet.animator.GetBehaviour<FlyTakeOffStateBehaviour>();
	}

	/// <summary>
	/// Needs the queue created in Start. The camera distance is captured before SetupFlyingStates
	/// uses it to place waypoints.
	/// </summary>
	public void Initialize() {
		stateQueue.Clear();

		distanceFromPlayer = Vector3.Distance(transform.position, ARDetectionHandler.GetInstance().activeCamera.transform.position);

		startingRotation = transform.rotation;

		keet.SetBoolean("Flying", true);
		
		SetupFlyingStates();
	}

	private void SetupFlyingStates() {
		Debug.Log("[BirdController] Starting Movement");

		Transform target = GameContainer.GetInstance().transform;

		// DoNextState pops this placeholder at once, so the first real segment starts from the
		// bird's current position.
		AddState(new FlyControlState(FlyState.Grounded));	// Transition State
		
		// Offsets are multiples of distanceFromPlayer relative to the game container; for example,
		// with the camera 2 units away, (0, 1.2, 0) becomes a waypoint 2.4 units above it.
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.00f,  0.25f, -0.25f)));	// Mid State			
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.25f,   0.5f,  0.00f)));	// Mid State
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.25f, 0.75f, 0.25f)));	// Mid State
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.25f, 0.875f, 0.4f))); // Mid State
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(-0.25f, 1.00f,  0.00f)));	// Mid State
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(-0.125f, 1.1f, -0.10f)));
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.00f,  1.20f,  0.00f)));
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.25f, 1.00f, 0.25f)));	// Mid State
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.00f, 0.75f, 0.4f))); // Mid State
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(-0.25f,   0.5f,  0.25f)));	// Mid State
		AddState(new FlyControlState(FlyState.FlyingToNewLocation, target, new Vector3(0.00f, 0.25f,  0.125f)));	// Mid State
		// Both landing states target the bird's parent transform, so the flight ends on that
		// transform's position.
		AddState(new FlyControlState(FlyState.WantToLand, transform.parent));	// Transition State
		AddState(new FlyControlState(FlyState.Landed, transform.parent));		// Grounded

		DoNextState();		
	}
	
	private void Update() {
		if (!isActiveBehaviour) {
			return;
		}

		if (isFlying) {
			// Only these two states move the bird; Grounded and Landed leave it where it is.
			if (currentState.stateType == FlyState.FlyingToNewLocation || currentState.stateType == FlyState.WantToLand) {

				// Get Current Position
				Vector3 origPos = transform.position;

				// Increase Percentage by Delta Speed
				currentPercentage = Mathf.Clamp01(currentPercentage + Time.deltaTime * percentageRate);

				Vector3 targetPosition;

				// Seconds left at the current rate; for example, a rate of 0.5 with the segment
				// 60% done gives (1 - 0.6) / 0.5 = 0.8 s.
				float timeToFinish = (1.0f - currentPercentage) / percentageRate;
				float distToFinish = moveSpline.approxLength * (1.0f - currentPercentage);
				
				bool isAtNextState = false;
				
				float landingInterpolaton = -1.0f;

				// Calculate Position point of spline
				if (currentState.stateType == FlyState.WantToLand)  {
					// This stays negative until the remaining time falls under
					// landingAnimationDuration, then climbs to 1 at the end; for example, a 1 s
					// duration with 0.25 s left gives 0.75.
					landingInterpolaton = 1.0f - timeToFinish / landingAnimationDuration;
					
					if (landingInterpolaton > 0) {
						keet.SetBoolean("Flying", false);
					}
				}

				if (currentPercentage < 1.0f) {
					targetPosition = moveSpline.GetPoint(currentPercentage);
				} else {	
					// Snap to the waypoint's live position; the curve's end point is a copy taken
					// when the curve was built.
					targetPosition = currentState.targetTransform.position;
					isAtNextState = true;
				}


				// Face forward if at last or first point
				Vector3 rotationForward;
				// Aim at a point 0.05 further along the curve. Near the end, aim at the end point;
				// once finished, keep the current facing.
				if (Math.Abs(currentPercentage - 1.0f)  < float.Epsilon) {
					rotationForward = transform.forward;
				}
				else if (currentPercentage > 0.95f) {
					rotationForward = moveSpline.GetPoint(1.0f) - transform.position;
				}
				else {
					rotationForward = moveSpline.GetPoint(currentPercentage + 0.05f) - transform.position;
				}

				// A zero look vector keeps the current rotation instead of being passed to
				// LookRotation.
				Quaternion targetRotation = (rotationForward == Vector3.zero) ? transform.rotation : Quaternion.LookRotation(rotationForward, Vector3.up);
				
				// Interpolate Rotation from starting rotation
				if (rotationPercentage < 1.0f) {
					 // This blend completes 1 / ROTATION_TRANSITION_SPEED = 0.2 s after each
					 // segment starts.
					 targetRotation = Quaternion.Slerp(startingRotation, targetRotation, rotationPercentage);
					
					rotationPercentage += Time.deltaTime * ROTATION_TRANSITION_SPEED;
				}

				if (landingInterpolaton > 0) {
					// Turns toward facing against the landing target's forward, fully reached as
					// landingInterpolaton reaches 1.
					targetRotation = Quaternion.Slerp(targetRotation, Quaternion.LookRotation(-currentState.targetTransform.forward, currentState.targetTransform.up), landingInterpolaton);
				}

				// Set position
				transform.position = targetPosition;

				// While the take-off animation is still playing, its rotation takes precedence
				// over the flight rotation.
				if (!TakeOffAnimationUpdate()) {
					transform.rotation = targetRotation;
				}
				
				// Set only from this frame's vertical step.
				keet.SetBoolean("FlyingUpward", (targetPosition.y - origPos.y > 0));
				
				if (isAtNextState) {
					// Advancing after the position is written makes the next segment start exactly
					// at this target.
					DoNextState();
				}
			}
		} else {
			// Before the first flap, only the take-off turn runs and the position is untouched.
			TakeOffAnimationUpdate();
		}
	}

	private void OnDrawGizmos() {
		if (moveSpline != null) {
			moveSpline.DrawLine();

			for (int i = 0; i < paths.Count; i++) {
				paths[i].DrawLine();
			}
		}
	}

	/// <summary>
	/// Returns true while animator layer 0 is in FlyTakeOff. Only the last 30% of take-off progress
	/// turns the bird toward its first target; for example, progress 0.85 gives (0.85 - 0.7) / 0.3
	/// = 0.5.
	/// </summary>
	private bool TakeOffAnimationUpdate() {
		if (keet.animator.GetCurrentAnimatorStateInfo(0).IsName("FlyTakeOff")) {
			Debug.DrawLine(currentState.targetTransform.position, transform.position, Color.blue);
			transform.rotation = Quaternion.Slerp(startingRotation, Quaternion.LookRotation(currentState.targetTransform.position - transform.position, Vector3.up), Mathf.Clamp01((takeOffBehaviour.progress - 0.7f) / 0.3f));

			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Flying states get their waypoint as they are queued, so every waypoint exists before the
	/// flight begins.
	/// </summary>
	private void AddState(FlyControlState state) {
		Debug.Log("[BirdController.AddState()] Adding State: " + state.stateType.ToString());

		stateQueue.Add(state);

		switch (state.stateType) {
			case FlyState.WantToLand:
				break;

			case FlyState.FlyingToNewLocation:
				SetupNextFlyState(state);
				break;
			case FlyState.Landed:
				break;
		}
	}

	/// <summary>
	/// Needs at least two queued states, because the log reads nextState; the popped head becomes
	/// previousState.
	/// </summary>
	private void DoNextState() {
		Debug.Log("Doing Next State: " + nextState.stateType);
		
		previousPreviousState = previousState;
		previousState = stateQueue[0];

		stateQueue.RemoveAt(0);
	
		if (currentState != null) {
			switch (currentState.stateType) {
				// Each moving state restarts the rotation blend from the current facing and builds
				// its curve from the bird's current position.
				case FlyState.FlyingToNewLocation:
				case FlyState.WantToLand:
					startingRotation = transform.rotation;
					rotationPercentage = 0.0f;

					ComputeMoveSpline();
					break;

				case FlyState.Grounded:
				case FlyState.Landing:
					break;

				case FlyState.Landed:
					// End flight behaviour
					ARCoinsPanel.GetInstance().AddCoins(10);
					
					// Switching to idle makes the controller call this behaviour's
					// OnUnsetBehaviour, which destroys the waypoint container.
					keet.idleBehaviour.SetActiveBehaviour();

					isFlying = false;
					break;
			}
			// Tracking resumes for the landing approach, undoing DisableTracker from
			// OnStartFlapping.
			if (currentState.stateType == FlyState.WantToLand) {
				ARDetectionHandler.GetInstance().EnableTracker();
			}
		}
	}

	/// <summary>
	/// Cubic Bezier from the bird to the current target. The first handle extends the previous leg
	/// (from the waypoint two states back to here) by 15%. The second handle sits beyond the end,
	/// away from the next target, so the curve leaves its end heading toward that target. Without a
	/// prior flying leg, the first handle equals the start point.
	/// </summary>
	private void ComputeMoveSpline() {
		Vector3 prevPos = (previousPreviousState != null && previousPreviousState.stateType == FlyState.FlyingToNewLocation) ? previousPreviousState.targetTransform.position : transform.position;
		Vector3 startPos = transform.position;
		Vector3 endPos = currentState.targetTransform.position;
		Vector3 nextPos = nextState.targetTransform.position;

		Vector3 toEnd = startPos - prevPos;
		Vector3 fromBeginning = endPos - nextPos;

		if (moveSpline != null) {
			paths.Add(moveSpline);
		}

		moveSpline = new BezierCurve(startPos,
								     startPos + toEnd * 0.15f,
									 endPos + fromBeginning * 0.15f,
									 endPos);

		// For example, a curve of length 0.8 gives a rate of 0.4 / 0.8 = 0.5 per second, so the
		// segment takes about 2 s.
		percentageRate = MOVESPEED / moveSpline.approxLength;
		currentPercentage = 0.0f;
	}

	private FlyControlState SetupNextIdleState(FlyControlState state) {
		// Set Timer
		state.time = UnityEngine.Random.Range(1.0f, 3.0f);

		return state;
	}

	/// <summary>
	/// Turns the state's offset into a world-space waypoint and replaces the state's
	/// targetTransform with it.
	/// </summary>
	private FlyControlState SetupNextFlyState(FlyControlState state) {
		Transform relativeTransform = state.targetTransform;

		Vector3 referencePosition = relativeTransform.position;

		Vector3 target = referencePosition + state.targetPosition * distanceFromPlayer;

		// The container is made once per flight from the first reference transform. After
		// OnUnsetBehaviour destroys it, Unity's null check makes this create it again.
		if (!gameContainerWaypointContainer) {
			gameContainerWaypointContainer = new GameObject("WaypointContainer");

			WaypointParent wpParent = gameContainerWaypointContainer.AddComponent<WaypointParent>();
			wpParent.activeTransform = relativeTransform;

			wpParent.CopyPosition();
		}

		GameObject wp = new GameObject("BirdWaypoint_" + UnityEngine.Random.Range(1000, 9999));
		wp.transform.SetParent(gameContainerWaypointContainer.transform);
		wp.transform.position = target;

		state.targetTransform = wp.transform;

		Debug.Log("[BirdController] NextPosition: " + wp.name + " > " + target);

		return state;
	}	

	/// <summary>
	/// Animator callback; only the first flap of a flight starts movement and records the facing
	/// the rotation blends start from.
	/// </summary>
	private void OnStartFlapping() {
		if (!isFlying) {
			isFlying = true;
			startingRotation = transform.rotation;
			ARDetectionHandler.GetInstance().DisableTracker();
		}
	}

	/// <summary>
	/// Runs once: after the container re-copies its reference position, the current segment is
	/// rebuilt from the bird's present position, and the handler removes itself.
	/// </summary>
	private void OnOrientToGyroSpace() {
		gameContainerWaypointContainer.GetComponent<WaypointParent>().CopyPosition();

		ComputeMoveSpline();

		GameContainer.GetInstance().onOrientToGyroSpace -= OnOrientToGyroSpace;
	}

	/// <summary>
	/// Callbacks are hooked before Initialize starts the flight. Setting the gyro flag also stops
	/// KeetController from pausing the animator when tracking is lost.
	/// </summary>
	public override void OnSetBehaviour() {
		base.OnSetBehaviour();

		keet.animator.GetBehaviour<FlyFlappingStateBehaviour>().onStartFlapping += OnStartFlapping;

		keet.shadow.SetActive(false);

		ARDetectionHandler.GetInstance().isGyroAvailable = true;
		GameContainer.GetInstance().onOrientToGyroSpace += OnOrientToGyroSpace;

		Initialize();
	}

	public override void OnUnsetBehaviour() {
		base.OnUnsetBehaviour();

		keet.animator.GetBehaviour<FlyFlappingStateBehaviour>().onStartFlapping -= OnStartFlapping;

		keet.shadow.SetActive(true);

		ARDetectionHandler.GetInstance().isGyroAvailable = false;
		// A flight that was never reoriented still holds the handler.
		GameContainer.GetInstance().onOrientToGyroSpace -= OnOrientToGyroSpace;

		// This also destroys every waypoint parented to the container.
		Destroy(gameContainerWaypointContainer);
	}
}

// ================================================ //
public class FlyControlState {
	/// <summary>
	/// Update moves the bird only for FlyingToNewLocation and WantToLand.
	/// </summary>
	public FlyState stateType;

	public float time;

	/// <summary>
	/// For flying states, this starts as the reference transform and is replaced by the generated
	/// waypoint in SetupNextFlyState.
	/// </summary>
	public Transform targetTransform;
	/// <summary>
	/// Offset from the reference transform in units of player distance.
	/// </summary>
	public Vector3 targetPosition;

	public FlyControlState(FlyState stateType) {
		this.stateType = stateType;
	}
	public FlyControlState(FlyState stateType, Transform targetTransform) 
		: this(stateType) {
		this.targetTransform = targetTransform;
	}
	public FlyControlState(FlyState stateType, Transform targetTransform, Vector3 targetPosition)
		: this(stateType, targetTransform) {

		this.targetPosition = targetPosition;
	}
}
