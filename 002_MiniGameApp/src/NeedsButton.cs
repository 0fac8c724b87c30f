/*
 * Empty component whose Update hook does nothing.
 */
using UnityEngine;

public class NeedsButton : MonoBehaviour {
    private void Update() {

    }
}
