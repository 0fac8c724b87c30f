/*
 * Turns off every collider on this object and its children at Start, then turns them back on once
 * enableAfter seconds have passed and removes this component.
 */
using UnityEngine;

public class DelayedColliderEnable : MonoBehaviour {

	Collider[] colliders;
	float startTime;
	public float enableAfter = 1.0f;

	void Start () {
		startTime = Time.time;
		colliders = GetComponentsInChildren<Collider>();

		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
	}
	
	void Update () 
	{
		if (Time.time > startTime + enableAfter)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].enabled = true;
			}
			
			Destroy(this);
		}
	}
}
