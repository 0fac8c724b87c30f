/*
 * On Awake, registers the most recently awakened instance as the static one and immediately hides
 * its GameObject.
 */
using UnityEngine;

public class InteractableCover : MonoBehaviour 
{
	private static InteractableCover __instance;
	
	private void Awake()
	{
		__instance = this;
		
		gameObject.SetActive(false);
	}
	
	public static InteractableCover GetInstance()
	{
		return __instance;
	}
}
