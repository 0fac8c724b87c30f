/*
 * Moves its object once at Start by a random offset within ±maxJiggle on x and y, in local or
 * world space, leaving z unchanged.
 */
using UnityEngine;

public class PositionJiggler : MonoBehaviour {
    public Vector2 maxJiggle;
    public bool useLocalSpace;
    public bool destroyOnJiggle;

	void Start () {
        if (useLocalSpace) {
            Vector3 localPos = transform.localPosition;
            localPos += Vector3.right * Random.Range(-maxJiggle.x, maxJiggle.x) + Vector3.up * Random.Range(-maxJiggle.y, maxJiggle.y);
            transform.localPosition = localPos;
        } else {
            Vector3 worldPos = transform.position;
            worldPos += Vector3.right * Random.Range(-maxJiggle.x, maxJiggle.x) + Vector3.up * Random.Range(-maxJiggle.y, maxJiggle.y);
            transform.position = worldPos;
        }

        if (destroyOnJiggle) {
            // Destroy(this) removes only this component, not the GameObject, so the offset stays.
            Destroy(this);
        }
	}
}
