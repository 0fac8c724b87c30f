/*
 * Empty component: its Start and Update hooks do nothing.
 */
using UnityEngine;

public class CustomScaler : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }
}
