// Stand-in for the Vuforia SDK: trackables (TrackableBehaviour, ITrackableEventHandler) whose status the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Called by a trackable when its tracking status changes.
    /// </summary>
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    /// <summary>
    /// A marker the AR camera can find. There is no camera here: the status changes only when the
    /// host calls <see cref="VuforiaHost.SetStatus"/>, and each change is reported to the handlers
    /// registered at that time (registering does not report anything). A new trackable is
    /// UNKNOWN.
    /// </summary>
    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            NOT_FOUND,
            UNKNOWN,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED
        }

        Status status = Status.UNKNOWN;
        List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        /// <summary>The target's name: here the GameObject's name.</summary>
        public string TrackableName
        {
            get { return name; }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            handlers.Add(trackableEventHandler);
        }

        /// <summary>Sets the status and, if it changed, tells every registered handler.</summary>
        internal void ChangeStatus(Status newStatus)
        {
            Status previous = status;
            if (previous == newStatus)
            {
                return;
            }
            status = newStatus;
            ITrackableEventHandler[] toTell = handlers.ToArray();
            for (int i = 0; i < toTell.Length; i++)
            {
                toTell[i].OnTrackableStateChanged(previous, newStatus);
            }
        }

        internal override void EngineCloned()
        {
            // A copy starts with no handlers: its own scripts register in their Start.
            handlers = new List<ITrackableEventHandler>();
        }
    }

    /// <summary>
    /// A flat image marker. Its size (width, height in scene units) comes from the data set; the
    /// host gives it with <see cref="SetSize"/> (zero until then).
    /// </summary>
    public class ImageTargetBehaviour : TrackableBehaviour
    {
        [SerializeField]
        Vector2 size;

        public Vector2 GetSize()
        {
            return size;
        }

        public void SetSize(Vector2 size)
        {
            this.size = size;
        }
    }

    /// <summary>A 3D object marker. Its bounding size would come from the data set; no host sets it, so it is zero.</summary>
    public class ObjectTargetBehaviour : TrackableBehaviour
    {
        public Vector3 GetSize()
        {
            return Vector3.zero;
        }
    }

    /// <summary>Base of the game's CylinderTargetBehaviour: a trackable like the others.</summary>
    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour
    {
    }

    /// <summary>Base of the game's VuMarkBehaviour: a trackable like the others.</summary>
    public abstract class VuMarkAbstractBehaviour : TrackableBehaviour
    {
    }

    /// <summary>Base of the game's WordBehaviour: a trackable like the others.</summary>
    public abstract class WordAbstractBehaviour : TrackableBehaviour
    {
    }
}
