/*
 * Keeps this object on the floor under toFollow, shrinking it as the followed object rises.
 */
using UnityEngine;

public class FloorProjector : MonoBehaviour {

    public Transform toFollow;

    private Vector3 baseScale;
    private Quaternion baseRotation;
    public float heightToZero = 1f;

    private void Start ()
    {
        baseScale = transform.localScale;
        baseRotation = transform.rotation;
    }

	void LateUpdate ()
    {
        Vector3 position = toFollow.position;
        // Full size at y = 0 and zero at heightToZero or above: with heightToZero 1 and y 0.25 the
        // scale is 0.75 of the base.
        Vector3 scale = baseScale *  Mathf.Clamp01(1f - (position.y / heightToZero));

        position.y = 0.001f;

        transform.position = position;
        transform.localScale = scale;
        transform.rotation = baseRotation;
    }
}
