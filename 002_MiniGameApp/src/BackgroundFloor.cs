/*
 * Holds one sorting order value, set in the inspector; no behaviour.
 */
using UnityEngine;

public class BackgroundFloor : MonoBehaviour
{
	public int sortingOrder;
}
