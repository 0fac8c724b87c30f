/*
 * Moves the pet selection camera in two modes. While unfocused, FixedUpdate places it on the line
 * between two boundary points according to the scrollbar value and eases the orthographic size
 * from 6 to 8. After FocusAt, it eases from its position at that moment toward the pet's x, one
 * unit higher, while zooming from 8 to 6. Both eases sample movementCurve over zoomTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetSelectionCameraControl : MonoBehaviour
{
    public float leftScrollBoundary;
    public float rightScrollBoundary = 10;

    public float yPosition = 5;
    public float zOffset = -10;

    public AnimationCurve movementCurve;
    public float zoomTime = .3f;

    public bool isPetSelected;
    private float timeSinceStart;

    private Vector3 _preFocusPosition = Vector3.zero;
    private float _focusTargetXAxis;

    private Vector3 _leftBoundary = Vector3.zero;
    private Vector3 _rightBoundary = Vector3.zero;

    public Scrollbar scrollBar;

    // Use this for initialization
    void Start ()
    {
        // The boundaries are built once in Start, so later edits to the scroll fields do not move
        // them.
        _leftBoundary = new Vector3(leftScrollBoundary, yPosition, zOffset);
        _rightBoundary = new Vector3(rightScrollBoundary, yPosition, zOffset);
    }

    public void FocusAt(float xPosition)
    {
        _focusTargetXAxis = xPosition;
        // Captures the start point, so each new focus eases from wherever the camera is, even in
        // the middle of a tween.
        _preFocusPosition = this.transform.position;
        timeSinceStart = Time.time;
        isPetSelected = true;
    }

    public void Unfocus()
    {
        isPetSelected = false;
        timeSinceStart = Time.time;
        _preFocusPosition = Vector3.zero;
    }

    // Helper function to return a 0-1 ratio of the time that has passed
    private float DeltaTime(float startTime)
    {
        // Example: with zoomTime 0.3 and 0.15 seconds elapsed this returns 0.5. From 0.3 seconds
        // on it returns 1, so the curve is always sampled within 0..1.
        float delta = Time.time - startTime;
        if (delta < zoomTime)
        {
            return delta / zoomTime;
        }
        return 1;
    }

    void Update()
    {

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Debug.Log(Input.GetTouch(0).deltaPosition);
            }
        }
    }
	
	// Update is called once per frame
	void FixedUpdate ()
	{
        if (isPetSelected == false)
        {
            this.transform.position = Vector3.Lerp(_leftBoundary, _rightBoundary, scrollBar.value);
            Camera.main.orthographicSize = Mathf.Lerp(6, 8, movementCurve.Evaluate(DeltaTime(timeSinceStart)));
        }
        // Tween into a position that is focused on the selected pet
        else
        {
            this.transform.position = Vector3.Lerp(_preFocusPosition, new Vector3(_focusTargetXAxis, yPosition + 1, zOffset), movementCurve.Evaluate(DeltaTime(timeSinceStart)));
            Camera.main.orthographicSize = Mathf.Lerp(8, 6, movementCurve.Evaluate(DeltaTime(timeSinceStart)));
        }
    }
}
