/*
 * Moves the object to the pointer's world position while isFollowing is set, and clears the flag
 * when the left button is released.
 */
using UnityEngine;

public class MouseFollower : MonoBehaviour {

    public bool isFollowing = false;
    void Update() {
        if (isFollowing) {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0f;
            transform.position = pos;

            if (Input.GetMouseButtonUp(0)) {
                isFollowing = false;
            }
        }
    }
}
