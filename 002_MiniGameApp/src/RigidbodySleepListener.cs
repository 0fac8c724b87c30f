/*
 * Polls the Rigidbody every frame and raises onSleep or onWakeUp only when its sleep state changes
 * from the state stored in isSleeping.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Rigidbody))]
public class RigidbodySleepListener : MonoBehaviour {

	/// <summary>
	/// The empty default handlers let the events be raised without null checks.
	/// </summary>
	public event Action<Rigidbody> onSleep = (r) => {};
	public event Action<Rigidbody> onWakeUp = (r) => {};

	new private Rigidbody rigidbody;
	private bool isSleeping;

	void Start()
	{
		rigidbody = GetComponent<Rigidbody>();
	}

	void Update () 
	{
		if (isSleeping)
		{
			if (rigidbody.IsSleeping() == false)
			{
				isSleeping = false;
				onWakeUp(rigidbody);
			}
		}
		else
		{
			if (rigidbody.IsSleeping())
			{
				isSleeping = true;
				onSleep(rigidbody);
			}
		}
	}
}
