/*
 * Spins the object about its local z axis at rotateSpeed degrees per second while isRotate is set.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public float rotateSpeed;
	public bool isRotate = true;

	private void Update ()
	{
		if (isRotate) {
			transform.Rotate (new Vector3 (0, 0, rotateSpeed * Time.deltaTime));
		}
	}
}
