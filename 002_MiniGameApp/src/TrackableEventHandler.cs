/*
 * Shows and hides the content under a Vuforia trackable when the target's tracking state changes.
 * Start registers with a TrackableBehaviour on the same object, and after that every state change
 * arrives through OnTrackingStateChanged. Found enables all child renderers, colliders and
 * canvases. Lost disables them, except colliders on objects named "Quad".
 */
using UnityEngine;
using Vuforia;

public class TrackableEventHandler : MonoBehaviour,
ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES
     
    private TrackableBehaviour mTrackableBehaviour;
     
    #endregion // PRIVATE_MEMBER_VARIABLES



    #region UNTIY_MONOBEHAVIOUR_METHODS
     
    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // With no TrackableBehaviour on this object nothing is registered, so the children never
        // toggle.
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }
     
    #endregion // UNTIY_MONOBEHAVIOUR_METHODS



    #region PUBLIC_METHODS
     
    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        // DETECTED, TRACKED and EXTENDED_TRACKED count as found, and every other status counts as
        // lost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }
     
    #endregion // PUBLIC_METHODS



    #region PRIVATE_METHODS

    void OnTrackingFound()
    {
        // Passing true also collects components on inactive children.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        // Enable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = true;
        }

        // Enable canvas':
        foreach (Canvas component in canvasComponents)
        {
            component.enabled = true;
        }
    }


    void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            // Colliders on objects named "Quad" stay enabled while the target is lost.
            if(component.gameObject.name != "Quad")
            {
                component.enabled = false;
            }
        }

        // Disable canvas':
        foreach (Canvas component in canvasComponents)
        {
            component.enabled = false;
        }
    }
     
    #endregion // PRIVATE_METHODS
}
