/*
 * Smooths device acceleration each frame, clamps it to -1..1 per axis and pushes it to every
 * registered Parallaxer. Awake sets the static instance and the list, so Parallaxers registering
 * in their Start find them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParentParallaxer : MonoBehaviour 
{
	public const float LOW_PASS_FILTER_FACTOR = 0.25f;

	public List<Parallaxer> parallaxers;
	private Vector2 currentParallax;

	/// <summary>
	/// Set in Awake, so the last ParentParallaxer to wake is the one returned.
	/// </summary>
	private static ParentParallaxer __instance;

	private Vector3 lowPassValue = Vector3.zero;

	void Awake()
	{
		__instance = this;
		parallaxers = new List<Parallaxer>();
	}

	// Use this for initialization
	void Start () 
	{
		currentParallax = Vector2.zero;
	}
	
	// Update is called once per frame
	protected virtual void Update () 
	{
	
		Vector2 accelerationInput = LowPass();
		accelerationInput = new Vector2(Mathf.Clamp(accelerationInput.x, -1, 1), Mathf.Clamp(accelerationInput.y, -1, 1));


		if(accelerationInput != currentParallax)
		{

			for(int i = 0; i < parallaxers.Count; i++)
			{
				// Destroyed entries are dropped, and i steps back so the element that shifts into
				// this slot is not skipped.
				if(parallaxers[i] == null)
				{
					parallaxers.RemoveAt(i);
					i--;
				}
				else 
				{
					parallaxers[i].UpdatePosition(accelerationInput);
				}
			}

		}
		currentParallax = accelerationInput;
	}

	Vector3 LowPass()
	{
		// Moves a quarter of the way toward the current reading each frame; with a steady 1 it
		// gives 0.25, then 0.4375.
		lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LOW_PASS_FILTER_FACTOR);
		return lowPassValue;
	}

	public void AddParallaxer(Parallaxer p)
	{
		parallaxers.Add(p);
	}

	public static ParentParallaxer GetInstance()
	{
		return __instance;
	}
}
