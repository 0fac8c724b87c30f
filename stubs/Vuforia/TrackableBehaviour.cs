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
            UNDEFINED,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED,
            LIMITED
        }

        [SerializeField]
        protected string mTrackableName;

        Status mStatus = Status.UNKNOWN;
        List<ITrackableEventHandler> mTrackableEventHandlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus
        {
            get { return mStatus; }
        }

        /// <summary>The target's name in its data set; the GameObject's name until one is set.</summary>
        public string TrackableName
        {
            get { return string.IsNullOrEmpty(mTrackableName) ? name : mTrackableName; }
            set { mTrackableName = value; }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            mTrackableEventHandlers.Add(trackableEventHandler);
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            return mTrackableEventHandlers.Remove(trackableEventHandler);
        }

        /// <summary>Sets the status and, if it changed, tells every registered handler.</summary>
        internal void ChangeStatus(Status newStatus)
        {
            Status previous = mStatus;
            if (previous == newStatus)
            {
                return;
            }
            mStatus = newStatus;
            ITrackableEventHandler[] handlers = mTrackableEventHandlers.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                handlers[i].OnTrackableStateChanged(previous, newStatus);
            }
        }

        internal override void EngineCloned()
        {
            // A copy starts with no handlers: its own scripts register in their Start.
            mTrackableEventHandlers = new List<ITrackableEventHandler>();
        }
    }

    /// <summary>
    /// A flat image marker. Its size (width, height in scene units) comes from the data set; the
    /// host gives it with <see cref="SetSize"/> (zero until then).
    /// </summary>
    public class ImageTargetBehaviour : TrackableBehaviour
    {
        [SerializeField]
        Vector2 mSize;

        public Vector2 GetSize()
        {
            return mSize;
        }

        public void SetSize(Vector2 size)
        {
            mSize = size;
        }
    }

    /// <summary>
    /// A 3D object marker. Its bounding size comes from the data set; the host gives it with
    /// <see cref="SetSize"/> (zero until then).
    /// </summary>
    public class ObjectTargetBehaviour : TrackableBehaviour
    {
        [SerializeField]
        Vector3 mSize;

        public Vector3 GetSize()
        {
            return mSize;
        }

        public void SetSize(Vector3 size)
        {
            mSize = size;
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
