/*
 * Turns the object about z in discrete steps, sampleRate times per second. For example,
 * timePerRotation 2 and sampleRate 10 give a step every 0.1 s of 18 degrees times
 * rotationMultiplier.
 */
using UnityEngine;

public class SnapRotator : MonoBehaviour {
	public float timePerRotation;
	public float sampleRate;
    public float rotationMultiplier;

	float rotationAmount;
	float rotationInterval;
	float timeSinceLastMove;

	void Start () {
		rotationInterval = 1 / sampleRate;
		rotationAmount = 360 / (timePerRotation * sampleRate);
		// Starting at one full interval makes the first Update take a step at once.
		timeSinceLastMove = rotationInterval;
	}

	void Update () {

        timeSinceLastMove += Time.deltaTime;
        while (timeSinceLastMove >= rotationInterval) {
            timeSinceLastMove -= rotationInterval;
            Vector3 eulerAngles = transform.rotation.eulerAngles;
            eulerAngles.z += rotationAmount * rotationMultiplier;
            transform.rotation = Quaternion.Euler(eulerAngles);
        }
	}
}
