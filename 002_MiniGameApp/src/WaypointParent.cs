/*
 * Moves this object to activeTransform's world position every LateUpdate, after that frame's
 * Update calls have moved the target; activeTransform must be assigned.
 */
using UnityEngine;

public class WaypointParent : MonoBehaviour
{
	public Transform activeTransform;

	private void LateUpdate()
	{
		CopyPosition();
	}

	public void CopyPosition()
	{
		transform.position = activeTransform.position;
	}
}
