/*
 * Holds only an item ID string, set as a public serialized field.
 */
using UnityEngine;

public class ItemCounter : MonoBehaviour {

	public string itemID;
}
