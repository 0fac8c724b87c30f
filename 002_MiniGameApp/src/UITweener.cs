/*
 * Moves an object between two reference points with LeanTween, optionally scaling and rotating it
 * on the way. The canTween flag blocks a new transition until the move's completion callback,
 * ToggleLocation, clears it and flips isInReferencePointA. Because of this, the flag still names
 * the starting point while a move runs. The Force methods jump straight to a point and set the
 * flag without tweening.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITweener : MonoBehaviour 
{
	#region Transition Options
	public bool willscaleDuringTransition;
	public bool willRotateDuringAnimation;
	#endregion

	#region Data Members
	public GameObject referencePointA;
	public GameObject referencePointB;
	public float animationTime;
	private bool canTween = true;
	private bool isInReferencePointA;
	#endregion

	#region Mono Methods
	void Update()
	{
		// Escape sends the object from A back to B in every scene except PetCareScene.
		if(Input.GetKeyDown(KeyCode.Escape) && !(Application.loadedLevelName == "PetCareScene")) //target is back button
		{
			BackButton();
		}
	}
	#endregion

	#region Other Methods
	private void BackButton()
	{
		if (isInReferencePointA)
		{
			LerpToReferencePointB();
		}
	}

	public void LerpToReferencePointA ()
	{
		if (canTween) {
			canTween = false;
			if (referencePointA != null) {
				//move to position over time
				LeanTween.move (this.gameObject, referencePointA.transform.position, animationTime).setOnComplete (ToggleLocation);
			}
			// Scales to 1 when heading to A and to 0 when heading to B, so the object appears at A
			// and vanishes at B.
			if (willscaleDuringTransition) {
				//scale to size of 1 in x,y,z over time
				LeanTween.scale (this.gameObject, Vector3.one, animationTime);
			}
			if (willRotateDuringAnimation) {
				//rotate target by 180 degrees over time
				Rotate_Z_Positive180 ();
			}	
		}
	}
	public void LerpToReferencePointB ()
	{
		if (canTween) {
			canTween = false;
			if (referencePointB != null) {
				//move to position over time
				LeanTween.move (this.gameObject, referencePointB.transform.position, animationTime).setOnComplete (ToggleLocation);
			}
			if (willscaleDuringTransition) {
				//scale to size of 0 in x,y,z over time
				LeanTween.scale (this.gameObject, Vector3.zero, animationTime);
			}
			// The two rotations are equal and opposite about the forward axis, so a round trip
			// from A to B and back restores the orientation.
			if (willRotateDuringAnimation) {
				//rotate target by -180 degrees over time
				Rotate_Z_Negative180 ();
			}	
		}
	}

	public void Rotate_Z_Positive180 ()
	{
		LeanTween.rotateAroundLocal (this.gameObject, transform.forward, 180f, animationTime);
	}

	public void Rotate_Z_Negative180 ()
	{
		LeanTween.rotateAroundLocal (this.gameObject, transform.forward, -180f, animationTime);
	}

	public void LerpToCurrentOpposite()
	{
		if (isInReferencePointA) {
			LerpToReferencePointB();
		} else {
			LerpToReferencePointA();
		}
	}

	public void ForceToReferencePointA()
	{
		this.transform.position = referencePointA.transform.position;
		this.isInReferencePointA = true;
	}

	public void ForceToReferencePointB()
	{
		this.transform.position = referencePointB.transform.position;
		this.isInReferencePointA = false;
	}

	//used to complete the transition
	private void ToggleLocation()
	{
		//toggle the bool indicating current location, true = referencePointA, false = referencePointB
		canTween = true;
		// Only a completed move reaches this method, so the flag flips once for each move.
		if (isInReferencePointA) {
			isInReferencePointA = false;
		} else {
			isInReferencePointA = true;
		}
	}

	/// <summary>
	/// Both Wait helpers change the object's active state after animationTime, so the change lands
	/// when a transition of that length ends.
	/// </summary>
	public void WaitAndSetActive(GameObject objectToSet)
	{
		StartCoroutine(WaitAndSetActive_Coroutine(objectToSet));
	}

	private IEnumerator WaitAndSetActive_Coroutine(GameObject objectToSet)
	{
		yield return new WaitForSeconds(animationTime);
		objectToSet.SetActive(true);
	}

	public void WaitAndSetInactive(GameObject objectToSet)
	{
		StartCoroutine(WaitAndSetInactive_Coroutine(objectToSet));
	}

	private IEnumerator WaitAndSetInactive_Coroutine(GameObject objectToSet)
	{
		yield return new WaitForSeconds(animationTime);
		objectToSet.SetActive(false);
	}
	#endregion
}
