/*
 * Clears this object's local rotation once at start; Update does nothing.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class FoliageShadowBehaviour : MonoBehaviour
    {
        void Start()
        {
            this.transform.localEulerAngles = Vector3.zero;
        }

        void Update()
        {

        }
    }
}
