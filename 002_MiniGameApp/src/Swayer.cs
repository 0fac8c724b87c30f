/*
 * Sways the object around its starting z angle along a curve sampled over time, and stops while
 * the mini-game is paused.
 */
using UnityEngine;
using MiniGameApp;

public class Swayer : MonoBehaviour {

    public AnimationCurve ac;
    private float randomOffset;
    private float _initialZ;
    public float timeRelativeSpeed = 0.5f;
    public float minZRotation = -6f;
    public float maxZRotation = 6f;


    bool isAnimate = true;

    void OnEnable()
    {
        // Subscribed only while enabled; OnPause rereads IsPause on each event.
        MiniGameScene.SetPause += OnPause;
    }


    void OnDisable()
    {
        MiniGameScene.SetPause -= OnPause;
    }

    void OnPause()
    {
        if (MiniGameScene.instance.IsPause)
        {
            isAnimate = false;
        }
        else
        {
            isAnimate = true;

        }

    }

    // Use this for initialization
    void Start ()
    {
        // A random phase keeps several swayers from moving in step.
        randomOffset = Random.Range(0f, 1f);
        _initialZ = transform.eulerAngles.z;

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isAnimate)
        {
            // The curve value picks a point between minZRotation and maxZRotation, clamped by
            // Lerp. A value of 0.5 with the defaults adds 0 degrees; x and y are reset to 0.
            transform.eulerAngles = new Vector3(0, 0, _initialZ + Mathf.Lerp(minZRotation, maxZRotation, ac.Evaluate(Time.time * timeRelativeSpeed + randomOffset)));
        }
    }


}
