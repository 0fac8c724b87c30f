/*
 * Holds the chosen rotation axes at their starting Euler angles. It reapplies them in LateUpdate,
 * after other scripts have rotated the object this frame.
 */
using UnityEngine;

public class RotationLock : MonoBehaviour
{
	public bool lockX;
	public bool lockY;
	public bool lockZ;

	private float x;
	private float y;
	private float z;

	private void Start ()
	{
		Vector3 eulerAngles = transform.rotation.eulerAngles;
		x = eulerAngles.x;
		y = eulerAngles.y;
		z = eulerAngles.z;
	}

	private void LateUpdate ()
	{
		Vector3 eulerAngles = transform.rotation.eulerAngles;
		if (lockX)
			eulerAngles.x = x;
		if (lockY)
			eulerAngles.y = y;
		if (lockZ)
			eulerAngles.z = z;

		transform.rotation = Quaternion.Euler(eulerAngles);
	}
}
