using UnityEngine;

/// <summary>
/// using this class you can copy Vuforia ARCamera's properties to another camera
/// </summary>
[RequireComponent(typeof(Camera))]
public class ARCameraPropertyCopier : MonoBehaviour
{
    // flags indicating which properties to copy
    public bool copyFOV;
    public bool copyPosition;
    public bool copyRotation;

    /// <summary>
    /// call this method to copy properties
    /// </summary>
    public void CopyProperties()
    {
        // get ARCamera
        Camera arCam = ARCameraReference.arCamera;

        // copy FOV?
        if (copyFOV)
        {
            // the vertical FOV of ARCamera is never the same as defined in its property
            // whenever the device are rotated, the FOV changes as well
            // this part of code calculates the vertical FOV of ARCamera

            // cast a ray from the middle of screen's top edge ...
            Ray rayTop = arCam.ScreenPointToRay(new Vector3(Screen.width * .5f, Screen.height, 0));

            // calculate the angle between the ray and ARCamera.transform.forward
            float angle = Vector3.Angle(arCam.transform.forward, rayTop.direction);

            // double the value, this should be ARCamera's FOV
            float fov = angle * 2;

            // copy the property
            GetComponent<Camera>().fieldOfView = fov;
            // The result is half-angle times two: a 30° top-edge ray gives a 60° vertical FOV.
            Debug.Log("[ARCameraPropertyCopier] ARCamera FOV = " + fov);
        }

        // copy position?
        if (copyPosition)
        {
            transform.position = arCam.transform.position;
        }

        // copy rotation?
        if (copyRotation)
        {
            transform.rotation = arCam.transform.rotation;
        }
    }
}
