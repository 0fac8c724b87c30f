/*
 * Obstacle trigger for racers on the layer named by mouseMask. A Hurdle plays its own hit
 * animation, calls setHit on the racer's RacerMovement and plays a sound. Mud calls setSlow(true)
 * on entry and setSlow(false) on exit. An obstacle of type Nothing reacts to no one.
 */
using UnityEngine;
using MiniGameApp;
using JalmeDex;

namespace MiniGameApp {
    public class Hurdle : MonoBehaviour
    {
        public ObstacleType obstacleType;
        public bool isDoubleJump = false;

        public LayerMask mouseMask = 0;

        public enum ObstacleType
        {
            Hurdle,
            Mud,
            Nothing
        };


        void OnTriggerEnter2D(Collider2D _collider)
        {
            // Only objects whose layer index equals the index derived from mouseMask are handled;
            // all others pass through.
            if (_collider.gameObject.layer == LayerMaskExtensions.GetLayerMaskIndex(mouseMask))
            {
                if (obstacleType == ObstacleType.Hurdle)
                {
                    DoHit(_collider.gameObject);
                }
                else if (obstacleType == ObstacleType.Mud)
                {
                    DoSlow(_collider.gameObject, true);
                    AudioManager.PlayOneShot("mud_splatter", 1.0f);
                }
            }
        }

        void OnTriggerExit2D(Collider2D _collider)
        {
            // Only Mud needs an exit handler, because a hurdle hit is a one-time event on entry.
            if (_collider.gameObject.layer == LayerMaskExtensions.GetLayerMaskIndex(mouseMask) && obstacleType == ObstacleType.Mud)
            {
                DoSlow(_collider.gameObject, false);
            }
        }

        void DoHit(GameObject go)
        {
            GetComponent<Animator>().SetTrigger("isHit");
            // The entering object must carry a RacerMovement component.
            go.GetComponent<RacerMovement>().setHit();
            AudioManager.PlayOneShot("hurdle_hit", 1.0f);
        }

        void DoSlow(GameObject go, bool IsSlow)
        {
            go.GetComponent<RacerMovement>().setSlow(IsSlow);
        }
    }
}
