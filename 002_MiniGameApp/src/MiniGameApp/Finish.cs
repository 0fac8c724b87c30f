/*
 * Finish-line trigger. Every collider that enters is appended to the race rankings in arrival
 * order. When the player crosses, the camera-follow components on the main camera are disabled and
 * the race ends. Otherwise the race ends once five entries are recorded. After the race ends, the
 * trigger collider is destroyed.
 */
using UnityEngine;
using MiniGameApp;

namespace MiniGameApp {
    public class Finish : MonoBehaviour
    {
        Collider2D _trigger;

        // Use this for initialization
        void Start()
        {
            _trigger = GetComponent<Collider2D>();
        }

        void OnTriggerEnter2D(Collider2D _collider)
        {
            // Each entrant is added before the checks, including the player, so Rankings.Count
            // includes the racer that just arrived.
            RaceGameController.instance.Rankings.Add(_collider.gameObject);
            if (_collider.tag == "Player")
            {
                SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
                if (follow != null)
                {
                    follow.enabled = false;
                }


                AdvancingSmoothFollow advancingFollow = Camera.main.GetComponent<AdvancingSmoothFollow>();
                if (advancingFollow != null)
                {
                    advancingFollow.enabled = false;
                }

                RaceGameController.instance.endRace();
                Destroy(_trigger);
            }
            else if (RaceGameController.instance.Rankings.Count >= 5)
            {
                // This branch runs when a non-player arrival brings the ranking count to five or
                // more.
                RaceGameController.instance.endRace();
                Destroy(_trigger);
            }

        }
    }
}
