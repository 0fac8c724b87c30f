/*
 * Makes this object a fallback that shows only while no target is tracked and no gyro is
 * available. It registers with the shared ARDetectionHandler in Start and unregisters in
 * OnDestroy.
 */
using UnityEngine;
using Vuforia;

public class TrackerDetectionEnabler : MonoBehaviour, ITrackableDetectionHandler
{
    // Use this for initialization
    void Start()
    {
        ARDetectionHandler.GetInstance().RegisterDetectionHandler(this);
        ARDetectionHandler.GetInstance().onGyroMadeUnavailable += this.OnGyroUnavailable;
    }

    void OnDestroy()
    {
        ARDetectionHandler.GetInstance().UnregisterDetectionHandler(this);
        ARDetectionHandler.GetInstance().onGyroMadeUnavailable -= this.OnGyroUnavailable;

    }

    /// <summary>
    /// When the gyro drops out and nothing is tracked, it behaves as if tracking were lost, so the
    /// object appears.
    /// </summary>
    void OnGyroUnavailable()
    {
        if (!ARDetectionHandler.GetInstance().IsTracking())
        {
            this.OnTrackingLost(null);
        }
    }

    /// <summary>
    /// While the gyro is available, tracking events leave the object as it is.
    /// </summary>
    public void OnTrackingFound(TrackableBehaviour target)
    {
        if (ARDetectionHandler.GetInstance().isGyroAvailable)
        {
            return;
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void OnTrackingLost(TrackableBehaviour target)
    {
        if (ARDetectionHandler.GetInstance().isGyroAvailable)
        {
            return;
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }
}
