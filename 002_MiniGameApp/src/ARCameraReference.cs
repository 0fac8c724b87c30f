/*
 * Exposes the Camera on this object through a static property; it is set in Awake, and the last
 * instance to wake replaces any earlier one.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ARCameraReference : MonoBehaviour
{
    public static Camera arCamera
    {
        get
        {
            return __arCameraInstance;
        }
    }
    private static Camera __arCameraInstance;

    void Awake()
    { 
        __arCameraInstance = GetComponent<Camera>();
    } 
}
