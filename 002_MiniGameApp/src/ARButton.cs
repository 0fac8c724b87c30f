/*
 * Drives a button from two input paths. A mouse click whose raycast hits this object's own
 * collider fires the trigger event at once. A hold reported through ButtonDown and ButtonUp is
 * turned by Update into a delayed activation and then a timed trigger. The flags isDown,
 * isActivated, isTriggered and isMouseDowned are shared between those callbacks and Update, and
 * activation subscribers swap the sprite and show a fill timer that empties as hold time builds.
 * Start must have run before Update, which reads timerObject and tutorialObject.
 */
using UnityEngine;
using Vuforia;

public class ARButton : VirtualButtonAbstractBehaviour, IVirtualButton
{
	public const float ACTIVATION_DELAY_TIME = 0.35f;
    public const float TRIGGER_DELAY_TIME = 1.0f;

    public SpriteRenderer targetRenderer;
    public Sprite baseSprite;
    public Sprite depressedSprite;

    public GameObject timerPrefab;
    private GameObject tutorialObject; 
    private GameObject timerObject;
    private UnityEngine.UI.Image timerFillImage;
    private Vector3 _originalScale;

    /// <summary>
    /// Each event starts with an empty delegate, so it can be invoked without a null check even
    /// when nothing else has subscribed.
    /// </summary>
    public event System.Action onButtonActivateEvent = delegate () { }; 
    public event System.Action onButtonDeactivateEvent = delegate () { };
    public event System.Action onButtonTriggerEvent = delegate () {  };
    public event System.Action onButtonUpEvent = delegate () {  };

    private bool _canReceiveInput = true;
    public bool canReceiveInput
    {
        get
        {
            return _canReceiveInput;
        }
        set
        {
            _canReceiveInput = value;

            // Turning input off drops every in-progress press, hides the timer and restores the
            // base sprite, so re-enabling starts from a clean state.
            if (!_canReceiveInput)
            {
                isDown = false;
                isActivated = false;
                isTriggered = false;
                isMouseDowned = false;

                HideTimer();
                SetBaseSprite(); 
            }
        }
    }

	private float cumulativeTime;
	private float lastButtonDownTime = -1000.0f;

	private bool isDown;
    private bool isActivated;
    private bool isTriggered;
    private bool isMouseDowned; 

    void Awake()
    {
        _originalScale = transform.localScale;
        SetBaseSprite();

        onButtonActivateEvent += SetDepressedSprite;
        onButtonDeactivateEvent += SetBaseSprite;
        onButtonActivateEvent += ShowTimer;
        onButtonDeactivateEvent += HideTimer;

        onButtonActivateEvent += () => { Debug.Log("Button Activate"); };
        onButtonDeactivateEvent += () => { Debug.Log("Button DEactivate"); };
        
        onButtonTriggerEvent += () =>
        {
            Debug.Log("Triggering Button: " + this.name);
        };

        isDown = false;
        isActivated = false;
        isTriggered = false;
        isMouseDowned = false;

        // Removes this object's MeshRenderer so its mesh is not drawn; the button is shown through
        // targetRenderer instead.
        Destroy(GetComponent<MeshRenderer>());
    }

    void Start()
    {
        timerObject = Instantiate(timerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        // Parents the timer instance to the prefab's parent so it sits in the same hierarchy as
        // the prefab.
        timerObject.transform.SetParent(timerPrefab.transform.parent); 
        
        // Requires the timer prefab to have a child named "Fill" carrying a UI Image.
        timerFillImage = timerObject.transform.FindChild("Fill").GetComponent<UnityEngine.UI.Image>();
        tutorialObject = GameObject.FindGameObjectWithTag("Tutorial"); 
    }

    private bool IsRaycastHitSelf()
    {
        RaycastHit hit; 

        // Only the first collider under the cursor counts, so another collider in front of this
        // one blocks the click.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) == true)
        {   
            if (hit.collider.gameObject == this.gameObject)
            {
                return true; 
            }
        }

        return false;
    }

    void OnEnable()
    {
        SetBaseSprite(); 
    }
	
	void Update ()
	{
        // While the tutorial is showing, nothing is processed and all flags and timers stay
        // frozen.
        if (tutorialObject.activeSelf)
        {
            return; 
        }
 
        // A click fires the trigger immediately, with no activation delay or hold time.
        if (canReceiveInput == true && Input.GetMouseButtonDown(0) == true && IsRaycastHitSelf() == true)
        {         
            onButtonTriggerEvent();
            isMouseDowned = true; 
            SetDepressedSprite();
        }

        // The up event fires only for a press that began on this button, not for any mouse
        // release.
        if (isMouseDowned == true && Input.GetMouseButtonUp(0) == true)
        { 
            onButtonUpEvent(); 
            SetBaseSprite();
            isMouseDowned = false; 
        }

        // Activation waits 0.35 s after ButtonDown; for example, a press at Time.time 2.0
        // activates on the first frame after 2.35.
        if (isDown == true && isActivated == false && isTriggered == false && lastButtonDownTime + ACTIVATION_DELAY_TIME < Time.time)
        {
            isActivated = true;
            onButtonActivateEvent();
        }        

        if (isDown == true && isActivated == true && isTriggered == false)
        {
            cumulativeTime += Time.deltaTime;

            // With TRIGGER_DELAY_TIME 1.0, the trigger fires about 1.35 s after ButtonDown, then
            // fires no more until ButtonUp clears isTriggered.
            if (cumulativeTime >= TRIGGER_DELAY_TIME)
            {
                cumulativeTime = 0.0f;
                isTriggered = true;
                onButtonTriggerEvent();
            }
        }

        if (isDown == false && isActivated == true && isTriggered == false)
        {
            //Well, we need to wait for the button's timer to go back down to 0. 
            cumulativeTime -= (Time.deltaTime * 1.0f);
            // Drains at the same rate it charges, so releasing after 0.6 s of charge takes 0.6 s
            // to clear isActivated.
            if (cumulativeTime <= 0.0f)
            {
                cumulativeTime = 0.0f;
                isActivated = false;
            }
        } 

        if (timerObject.activeSelf == true)
        {
            // Converts the button's world position to screen coordinates every frame so the timer
            // follows the button.
            timerObject.transform.position = Camera.main.WorldToScreenPoint(transform.position); 
            if (isTriggered)
            {
                Debug.Log("Hiding"); 
                HideTimer(); 
            }
            else
            {
                // The fill counts down: 0.5 s of charge gives 1 − 0.5/1.0 = 0.5.
                timerFillImage.fillAmount = 1.0f - Mathf.Clamp01(cumulativeTime / TRIGGER_DELAY_TIME);
            }
        }
	}

    public void ShowButton()
    {
        this.gameObject.SetActive(true);
    }

    public void HideButton()
    {
        this.gameObject.SetActive(false);
    }

    public void ButtonDown()
    {
		if (canReceiveInput == false) { return; }

        // Pressing again while a released charge is still draining re-raises activation at once,
        // so the sprite and timer come back without the 0.35 s wait.
        if (isActivated == true)
        {
            onButtonActivateEvent();
        }

		lastButtonDownTime = Time.time;
        isDown = true;
    }

    public void ButtonUp()
    {
		if (canReceiveInput == false) { return; }

        if (isActivated == true)
        {
            onButtonDeactivateEvent();
        }

        // isActivated is left set here; Update clears it only after cumulativeTime has drained to
        // zero.
        isTriggered = false;
        isDown = false;
    }

    private void ShowTimer()
    {
        timerObject.SetActive(true);
    }

    private void HideTimer()
    {
        timerObject.SetActive(false);
    }

    public void SetDepressedSprite()
    {
        if (targetRenderer != null)
        {
            targetRenderer.sprite = depressedSprite;
        }
    }

    public void SetBaseSprite()
    {
        if (targetRenderer != null)
        { 
            targetRenderer.sprite = baseSprite;
        }
    }

    /// <summary>
    /// Clears the renderer's sprite and drops every held reference when this component is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (targetRenderer != null)
        {
            targetRenderer.sprite = null;
        }
        baseSprite = null;
        depressedSprite = null;
        timerPrefab = null;
        tutorialObject = null;
        timerObject = null;
        timerFillImage = null;
    }
}
