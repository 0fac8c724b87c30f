/*
 * Lets the arrow object destroy its own GameObject on request.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class ArrowBehaviour : MonoBehaviour
    {
        public void Destroy()
        {
            Destroy(this.gameObject);

        }
    }
}
