/*
 * Fills the Slider on this object with the player's position along one axis, read each frame and
 * divided by a constant chosen by the current minigame type. For example, with the Turtle type a y
 * of 50 gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp
{
    public class ProgressBarBehaviour : MonoBehaviour
    {
        public float progression;
        Transform player;
        // Use this for initialization
        void Start()
        {
            // Finds the object tagged Player once; Update relies on this reference.
            player = GameObject.FindWithTag("Player").transform;
        }

        // Update is called once per frame
        void Update()
        {
            // A minigame type not listed here leaves progression at its last value.
            switch (MiniGameScene.instance.Minigame)
            {
                case (MinigameType.Mouse):
                    // With the Mouse type, an x of 132.3 gives 0.5.
                    progression = player.transform.position.x / 264.6f;
                    break;
                case (MinigameType.Turtle):
                    progression = player.transform.position.y / 100f;
                    break;
                case (MinigameType.Frog):
                    progression = player.transform.position.x / 274f;
                    break;
            }

            GetComponent<Slider>().value = progression;
        }
    }
}
