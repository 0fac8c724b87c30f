/*
 * Keeps the AR content root aligned or hidden as Vuforia tracking comes and goes. When a target is
 * found it snaps to the world origin if a gyroscope is available, and otherwise shows its
 * renderers; when tracking is lost it reorients into gyroscope space or hides them. Objects
 * registered in a list get the same renderer toggling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Vuforia;

public class GameContainer : MonoBehaviour, ITrackableDetectionHandler
{
    public event Action onOrientToGyroSpace = delegate {};
    public event Action onOrientToWorldSpace = delegate {};

    private List<GameObject> unParentedGameObjects;
    private static GameContainer __instance;

    void Awake ()
    {
        __instance = this;
    }

    public static GameContainer GetInstance()
    {
        return __instance;
    }

    void Start ()
    {
        ARDetectionHandler.GetInstance().RegisterDetectionHandler(this);
        ARDetectionHandler.GetInstance().onGyroMadeUnavailable += this.OnGyroUnavailable;

        // Created in Start, so AddTrackableUnparentedObject and SetRenderers need Start to have
        // run first.
        unParentedGameObjects = new List<GameObject>();
    }

    void OnDestroy ()
    {
        ARDetectionHandler.GetInstance().UnregisterDetectionHandler(this);
        ARDetectionHandler.GetInstance().onGyroMadeUnavailable -= this.OnGyroUnavailable;

        unParentedGameObjects = null;
    }

    #region ITrackableDetectionHandler

    public void OnTrackingFound (TrackableBehaviour target)
    {
        if (ARDetectionHandler.GetInstance().isGyroAvailable) {
            OrientToWorldSpace();
        } else {
            SetRenderers(true);
        }
    }

    public void OnTrackingLost (TrackableBehaviour target)
    {
        if (ARDetectionHandler.GetInstance().isGyroAvailable) {
            OrientToGyroSpace();
        } else {
            SetRenderers(false);
        }
    }

    private void SetRenderers (bool setActive)
    {
        // Need to use GetComponentsInChildren due to compatibility with Extended Tracking
        Renderer[] rendererComponents = gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in rendererComponents) {
            r.enabled = setActive;
        }

        for (int i=0; i<unParentedGameObjects.Count; i++) {
            // Without the true argument only renderers on active objects are changed here, unlike
            // the sweep above.
            Renderer[] rs = unParentedGameObjects[i].GetComponentsInChildren<Renderer>();
            for (int j=0; j<rs.Length; j++) {
                rs[j].enabled = setActive;
            }
        }
    }

    #endregion

    public void AddTrackableUnparentedObject (GameObject g)
    {
        unParentedGameObjects.Add(g);
    }

    public void RemoveTrackableUnparentedObject (GameObject g)
    {
        // Removes the first matching entry; an object not in the list is ignored.
        unParentedGameObjects.Remove(g);
    }

    private void OnGyroUnavailable ()
    {
        // OnTrackingLost picks its branch from isGyroAvailable as it stands at this call.
        if (!ARDetectionHandler.GetInstance().IsTracking()) {
            OnTrackingLost(null);
        }

        OrientToWorldSpace();
    }

    private void OrientToWorldSpace ()
    {
        Debug.Log("[GameContainer] OrientToWorldSpace()");

        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        onOrientToWorldSpace();
    }

    private void OrientToGyroSpace ()
    {
        Debug.Log("[GameContainer] OrientToGyroSpace()");

        Transform cam = ARDetectionHandler.GetInstance().arCamera.transform;
        Transform gyroCam = ARDetectionHandler.GetInstance().gyroCamera.transform;

        // Parent to GyroCamera's transform
        Transform holder = new GameObject("ARObjectsHolder").transform;
        // The holder starts at the AR camera's pose and SetParent keeps the container's world
        // pose, so rotating the holder to the gyro camera's rotation swings the container about
        // the camera while keeping its offset.
        holder.position = cam.position;
        holder.rotation = cam.rotation;

        transform.SetParent(holder);
        holder.rotation = gyroCam.rotation;

        // Unparented before the holder is destroyed; otherwise the container would be destroyed
        // with it.
        transform.SetParent(null);
        Destroy(holder.gameObject);

        onOrientToGyroSpace();
    }
}
