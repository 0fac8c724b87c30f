/*
 * Makes this Vuforia target the game's active target when it is found, and tracks whether it is
 * currently in view. GetSize gives a 3D size for both image and object targets.
 */
using UnityEngine;
using Vuforia;

public class ARTarget : MonoBehaviour, ITrackableEventHandler
{
    public TrackableBehaviour trackableBehaviour { get; protected set; }
    public bool isActiveTarget { get; protected set; }

    public Transform centerTransform;
    public Transform feedSpawnTransform;

    private void Start ()
    {
        // Moves the target by the negative of the center's world position; when centerTransform is
        // a child, this puts the center at the world origin.
        transform.position -= centerTransform.position;

        trackableBehaviour = GetComponent<TrackableBehaviour>();
        if (trackableBehaviour) {
            trackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public bool IsImageTarget ()
    {
        return trackableBehaviour is ImageTargetBehaviour;
    }

    public Vector3 GetSize ()
    {
        if (IsImageTarget()) {
            Vector3 size = (Vector3)((ImageTargetBehaviour)trackableBehaviour).GetSize();
            // An image target is flat, so its depth is taken from its height: a size of (0.2,
            // 0.15) becomes (0.2, 0.15, 0.15).
            size.z = size.y;
            return size;
        } else {
            return ((ObjectTargetBehaviour)trackableBehaviour).GetSize();
        }
    }

    #region ITrackableEventHandler

    public void OnTrackableStateChanged (
        TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
            this.OnTrackingFound();
        } else {
            this.OnTrackingLost();
        }
    }

    private void OnTrackingFound ()
    {
        ARGameController.GetInstance().activeARTarget = this;
        isActiveTarget = true;
    }

    private void OnTrackingLost ()
    {
        // Only the flag is cleared; ARGameController keeps this as its active target until another
        // target is found.
        isActiveTarget = false;
    }

    #endregion
}
