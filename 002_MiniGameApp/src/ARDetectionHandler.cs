/*
 * Watches a set of Vuforia trackables, passes each found or lost event to registered listeners
 * and, when the gyro is available, swaps between the AR camera and a gyro-driven camera. Start
 * wraps each trackable in a nested TargetHandler, which registers with Vuforia and calls back into
 * this class on every state change. Losing a target turns on the gyro camera and drops the "Pet"
 * layer from the AR camera's culling mask, and finding one restores it. The ObjectTracker and its
 * two data sets are only looked up 1.5 seconds after Start, so EnableTracker and DisableTracker
 * must not be called before then. Awake stores the instance for the static GetInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class ARDetectionHandler : MonoBehaviour
{
    public const string IMAGE_DATABASE_NAME = "SOLNONOR_DB.xml";
    public const string OBJECT_DATABASE_NAME = "SOLNONOR_DB_OT.xml";

    public TrackableBehaviour[] trackables;
    private ObjectTracker tracker;
    private DataSet imageDataSet;
    private DataSet objectDataSet;

    public Camera arCamera;
    public Camera gyroCamera;

    private bool _isGyroAvailable;
    /// <summary>
    /// Assigning true only raises onGyroMadeAvailable and leaves the cameras as they are. Assigning
    /// false forces the AR view back first, then raises onGyroMadeUnavailable. The setter does this
    /// on every assignment, even when the value does not change.
    /// </summary>
    public bool isGyroAvailable
    {
        get
        {
            return _isGyroAvailable;
        }
        set
        {
            _isGyroAvailable = value;
            if (_isGyroAvailable)
            {
                onGyroMadeAvailable();
            }
            else
            {
                DisableGyroCamera();
                EnableARCamera();
                onGyroMadeUnavailable();
            }
        }
    }

    public bool isARCamera { get; set; }

    /// <summary>
    /// Without the gyro this is always arCamera. With the gyro it follows isARCamera, which
    /// EnableGyroCamera clears and EnableARCamera sets.
    /// </summary>
    public Camera activeCamera { get { return isGyroAvailable ? (isARCamera ? arCamera : gyroCamera) : arCamera; } }

    /// <summary>
    /// Each event starts with an empty delegate, so it can be invoked without a null check.
    /// </summary>
    public event Action onGyroMadeUnavailable = () => { };
    public event Action onGyroMadeAvailable = () => { };
    public event Action onGyroEnable = () => { };
    public event Action onGyroDisable = () => { };

    private TargetHandler[] handlers;

    private void Awake()
    {
        // This is set in Awake so that other components can reach the instance from their own
        // Start.
        __instance = this;
        isARCamera = true;
    }

    private void Start()
    {
        // There is one handler per trackable, created in the same order, so every entry in
        // trackables must be non-null.
        handlers = new TargetHandler[trackables.Length];
        for (int i = 0; i < handlers.Length; i++)
        {
            handlers[i] = new TargetHandler(this, trackables[i]);
        }

        StartCoroutine(DelayedInit());
    }

    IEnumerator DelayedInit()
    {
        yield return new WaitForSeconds(1.5f);
        tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // Data sets are matched by the end of their path. A set matching neither name is ignored,
        // and if several match, the last one wins.
        foreach (var dataSet in tracker.GetDataSets())
        {
            if (dataSet.Path.EndsWith(IMAGE_DATABASE_NAME))
            {
                imageDataSet = dataSet;
            }
            else if (dataSet.Path.EndsWith(OBJECT_DATABASE_NAME))
            {
                objectDataSet = dataSet;
            }
        }
    }

    private class TargetHandler : ITrackableEventHandler
    {
        private readonly ARDetectionHandler handler;

        public TrackableBehaviour target;
        public bool isTracking;
        public bool isImageTrackable;

        public TargetHandler(ARDetectionHandler handler, TrackableBehaviour target)
        {
            this.handler = handler;
            this.target = target;
            // This flag is set once, from the behaviour's runtime type.
            isImageTrackable = target is ImageTargetBehaviour;
            target.RegisterTrackableEventHandler(this);
        }

        public void OnTrackableStateChanged
                                        (
                                            TrackableBehaviour.Status previousStatus,
                                            TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found, and every other status counts
            // as lost.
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

        private void OnTrackingFound()
        {
            isTracking = true;
            handler.OnTrackingFound(this);
        }

        private void OnTrackingLost()
        {
            isTracking = false;
            handler.OnTrackingLost(this);
        }
    }

    private void OnTrackingFound(TargetHandler handler)
    {
        if (isGyroAvailable)
        {
            EnableARCamera();
            DisableGyroCamera();
        }

        for (int i = 0; i < listeners.Count; i++)
        {
            listeners[i].OnTrackingFound(handler.target);
        }
    }

    /// <summary>
    /// The gyro camera is switched on whenever any single target is lost, without checking
    /// IsTracking for other targets that are still tracked.
    /// </summary>
    private void OnTrackingLost(TargetHandler handler)
    {
        if (isGyroAvailable)
        {
            EnableGyroCamera();
            DisableARCamera();
        }

        for (int i = 0; i < listeners.Count; i++)
        {
            listeners[i].OnTrackingLost(handler.target);
        }
    }

    private void EnableGyroCamera()
    {
        // The gyro camera must carry both ARCameraPropertyCopier and GyroController. Properties
        // are copied from the AR camera before the gyro is attached and the camera is enabled.
        gyroCamera.GetComponent<ARCameraPropertyCopier>().CopyProperties();
        gyroCamera.GetComponent<GyroController>().AttachGyro();
        gyroCamera.enabled = true;
        isARCamera = false;
        onGyroEnable();
    }

    private void DisableGyroCamera()
    {
        gyroCamera.GetComponent<GyroController>().DetachGyro();
        gyroCamera.enabled = false;
        onGyroDisable();
    }

    private void EnableARCamera()
    {
        // The mask includes the Default, PetCareInteractables and Pet layers. Each bit is 1
        // shifted by the layer's index.
        ARCameraReference.arCamera.cullingMask = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("PetCareInteractables")) | (1 << LayerMask.NameToLayer("Pet"));
        isARCamera = true;
    }

    private void DisableARCamera()
    {
        // This is the same mask without Pet, so the pet is not drawn by the AR camera while the
        // gyro camera is active. isARCamera is left as it is here; EnableGyroCamera clears it.
        ARCameraReference.arCamera.cullingMask = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("PetCareInteractables"));
    }

    public void EnableTracker()
    {
        tracker.Start();
    }
    public void DisableTracker()
    {
        tracker.Stop();
    }

    public bool IsTracking()
    {
        // Returns true as soon as any handler is tracking. handlers is null before Start and after
        // OnDestroy.
        for (int i = 0; i < handlers.Length; i++)
        {
            if (handlers[i].isTracking)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Duplicates are allowed, and Remove takes out only the first match. Listeners are called in
    /// the order they were registered.
    /// </summary>
    private List<ITrackableDetectionHandler> listeners = new List<ITrackableDetectionHandler>();
    public void RegisterDetectionHandler(ITrackableDetectionHandler handler)
    {
        listeners.Add(handler);
    }

    public void UnregisterDetectionHandler(ITrackableDetectionHandler handler)
    {
        listeners.Remove(handler);
    }
    void OnDestroy()
    {
        handlers = null;

    }

    static ARDetectionHandler __instance;
    public static ARDetectionHandler GetInstance()
    {
        return __instance;
    }
}
