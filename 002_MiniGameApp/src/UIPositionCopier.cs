/*
 * Each frame, lines this object up horizontally with a world-space transform as seen through a
 * given camera, keeping its own y and z.
 */
using UnityEngine;

public class UIPositionCopier : MonoBehaviour {

    public Transform toCopyPosition;
    public Camera copyCamera;

    /// <summary>
    /// LateUpdate runs after every Update call, so it picks up the target's movement from this
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        Vector3 position = copyCamera.WorldToScreenPoint(toCopyPosition.position);
        Vector3 targetPosition = transform.position;
        targetPosition.x = position.x;
        transform.position = targetPosition;
    }
}
