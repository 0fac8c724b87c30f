/*
 * Shifts this object toward the pointer while the left button is held, never further than radius
 * from its resting local position, and snaps it back on release; e.g. a pointer 0.2 away with
 * radius 0.05 moves it 0.05.
 */
using UnityEngine;

public class EyeTracker : MonoBehaviour 
{
    Vector3 baseLocalPosition;
    public float radius = 0.05f;

    void Start() 
    {
        baseLocalPosition = transform.localPosition;
    }
    
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            var mp = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            mp.z = baseLocalPosition.z;
            mp -= baseLocalPosition;
            if (mp.magnitude > radius) 
            {
                transform.localPosition = baseLocalPosition + mp.normalized * radius;
            }
            else 
            {
                transform.localPosition = baseLocalPosition + mp;
            }
        }
        else
        {
            transform.localPosition = baseLocalPosition;
        }
    }
}
