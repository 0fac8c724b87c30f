/*
 * Turns the turtle's boost on when a Player-tagged collider enters this trigger and off when it
 * leaves, so the boost lasts only while inside.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class RapidsBehaviour : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.tag == "Player")
            {
                TurtleMovement.instance.setBoost(true);
            }
        }

        void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.tag == "Player")
            {
                TurtleMovement.instance.setBoost(false);
            }
        }
    }
}
