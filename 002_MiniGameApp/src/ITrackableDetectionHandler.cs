/*
 * Callbacks invoked when a Vuforia target gains or loses tracking.
 */
using Vuforia;

public interface ITrackableDetectionHandler
{
    void OnTrackingFound(TrackableBehaviour target);
    void OnTrackingLost(TrackableBehaviour target);
}
