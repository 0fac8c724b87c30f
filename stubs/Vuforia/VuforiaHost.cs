// Stand-in for the Vuforia SDK: the host's side of the AR camera (tracking changes and virtual button presses).
namespace Vuforia
{
    /// <summary>
    /// What the AR camera would report, driven by the host (a program, an example or a test).
    /// </summary>
    public static class VuforiaHost
    {
        /// <summary>
        /// Sets <paramref name="trackable"/>'s status; when it changes, each registered
        /// ITrackableEventHandler gets OnTrackableStateChanged(previous, status).
        /// </summary>
        public static void SetStatus(TrackableBehaviour trackable, TrackableBehaviour.Status status)
        {
            trackable.ChangeStatus(status);
        }

        /// <summary>Presses a virtual button: each registered handler gets OnButtonPressed(button).</summary>
        public static void Press(VirtualButtonAbstractBehaviour button)
        {
            button.SetPressed(true);
        }

        /// <summary>Releases a virtual button: each registered handler gets OnButtonReleased(button).</summary>
        public static void Release(VirtualButtonAbstractBehaviour button)
        {
            button.SetPressed(false);
        }
    }
}
