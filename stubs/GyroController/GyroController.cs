// Stand-in for the GyroController script: turns its camera with the device's gyroscope attitude.
using UnityEngine;

/// <summary>
/// From <see cref="AttachGyro"/> until <see cref="DetachGyro"/>, each frame this object's rotation follows
/// Input.gyro.attitude, measured from the pose it had when attached (so attaching causes no
/// jump). The attitude is the device's right-handed rotation, turned into Unity's left-handed
/// space.
/// </summary>
public class GyroController : MonoBehaviour
{
    bool gyroAttached;
    Quaternion cameraBase = Quaternion.identity;

    /// <summary>Starts (or re-bases) following the gyroscope from the current pose.</summary>
    public void AttachGyro()
    {
        gyroAttached = true;
        cameraBase = transform.rotation * Quaternion.Inverse(DeviceRotation());
    }

    /// <summary>Stops following the gyroscope; the object keeps the pose it has.</summary>
    public void DetachGyro()
    {
        gyroAttached = false;
    }

    void Update()
    {
        if (gyroAttached)
        {
            transform.rotation = cameraBase * DeviceRotation();
        }
    }

    /// <summary>The gyro attitude in Unity's axes: right-handed to left-handed (negate z and w).</summary>
    static Quaternion DeviceRotation()
    {
        Quaternion q = Input.gyro.attitude;
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }
}
