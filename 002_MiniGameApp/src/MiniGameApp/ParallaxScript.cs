/*
 * Moves a background layer each LateUpdate by the camera's offset from the layer's starting
 * position. The offset is scaled per axis and clamped to plus or minus movementLimit, and z is
 * left unchanged.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class ParallaxScript : MonoBehaviour
    {
        Vector3 originalPosition;
#pragma warning disable 108,114
        public float movementLimit = 2;
        public float xParallaxFactor = 1;
        public float yParallaxFactor = 1;
        private void Start()
        {
            originalPosition = this.transform.position;
            this.transform.position = Vector3.zero;
        }

        // Update is called once per frame
        private void LateUpdate()
        {
            // Example: original x of 5, camera x of 2, factor 1 and limit 2 give (5-2)*1 = 3,
            // which is clamped to 2, so the layer sits at x = 7.
            this.transform.position = new Vector3(originalPosition.x + Mathf.Clamp((originalPosition.x - Camera.main.transform.position.x) * xParallaxFactor, -movementLimit, movementLimit),
                                                  originalPosition.y + Mathf.Clamp((originalPosition.y - Camera.main.transform.position.y) * yParallaxFactor, -movementLimit, movementLimit),
                                                  originalPosition.z);
        }
    }
}
