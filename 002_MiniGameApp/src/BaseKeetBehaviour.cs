/*
 * Base for the bird's swappable behaviours. The controller's activeBehaviour setter calls
 * OnUnsetBehaviour on the old behaviour and OnSetBehaviour on the new one, and these toggle
 * isActiveBehaviour.
 */
using UnityEngine;

[RequireComponent(typeof(KeetController))]
public class BaseKeetBehaviour : MonoBehaviour {

	protected KeetController keet;

	protected bool isActiveBehaviour;



	protected virtual void Start() {
		keet = GetComponent<KeetController>();
	}

	public virtual void OnSetBehaviour() {		
		isActiveBehaviour = true;

		Debug.Log("[KeetBehaviour] Set as Active.");
	}

	public virtual void OnUnsetBehaviour() {
		isActiveBehaviour = false;

		Debug.Log("[KeetBehaviour] Set as Inactive.");
	}

	public void SetActiveBehaviour() {
		keet.activeBehaviour = this;
	}
	
}
