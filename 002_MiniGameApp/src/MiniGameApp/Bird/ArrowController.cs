/*
 * Holds the arrow prefabs and spawns one at the origin, rotated to face the requested swipe
 * direction. It plays that direction's sound and increments the bird game's arrow counter.
 */
using UnityEngine;

namespace MiniGameApp.Bird
{
    public class ArrowController : MonoBehaviour
    {
        public static ArrowController instance;

        public GameObject[] arrows;

        void Awake()
        {
            // The first ArrowController to wake stays the instance, and later ones do not replace
            // it.
            if (instance == null)
                instance = this;
        }

        /// <summary>
        /// arrowIndex must be a valid index into arrows. Left keeps the prefab's own rotation, up
        /// turns it -90°, down 90° and right 180° about z.
        /// </summary>
        public void SpawnArrow(DirectionType Direction, int arrowIndex)
        {

            Debug.Log ("[ArrowController] Spawning Arrow");
            if (Direction == DirectionType.up)
            {
                Instantiate(arrows[arrowIndex], Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -90)));
                AudioManager.PlayOneShot ("bird_swipe_up", 1f);
            }

            else if (Direction == DirectionType.down)
            {
                Instantiate(arrows[arrowIndex], Vector3.zero, Quaternion.Euler(new Vector3(0, 0, 90)));
                    AudioManager.PlayOneShot ("bird_swipe_down", 1f);
            }

            else if (Direction == DirectionType.left)
            {
                Instantiate(arrows[arrowIndex], Vector3.zero, Quaternion.identity);
                    AudioManager.PlayOneShot ("bird_swipe_left", 1f);
            }


            else if (Direction == DirectionType.right)
            {
                Instantiate(arrows[arrowIndex], Vector3.zero, Quaternion.Euler(new Vector3(0, 0, 180)));
                    AudioManager.PlayOneShot ("bird_swipe_right", 1f);
            }

            // Increments on every call, even when Direction matches none of the four branches and
            // no arrow is spawned.
            BirdGameController.instance.ArrowCount++;

        }

        void OnDestroy()
        {
            Debug.Log ("[ArrowController] Arrows are now null.");
            arrows = null;
        }

    }

}
