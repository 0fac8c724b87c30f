/*
 * Moves the object once at start onto the left or right screen edge, a quarter of the screen
 * height up from the bottom.
 */
using UnityEngine;

public class ScreenSpacePositioner : MonoBehaviour
{
	public enum AnchorPoint { BottomLeft, BottomRight };
	public AnchorPoint anchorPoint;

	void Start ()
	{
		if (anchorPoint == AnchorPoint.BottomLeft) {
			transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height / 4, 0));
		} else if (anchorPoint == AnchorPoint.BottomRight) {
			transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height / 4, 0));
		}
	}
}
