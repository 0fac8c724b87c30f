/*
 * On contact with a Player-tagged collider, activates Target when setActive is set and adds one
 * point. It ends the game with isWin when isEnd is set and plays the checkpoint sound. It then
 * destroys only this component, so each checkpoint fires once.
 */
using UnityEngine;

namespace MiniGameApp.Turtle
{
    public class CheckPointTrigger : MonoBehaviour
    {
        public GameObject Target;
        public bool setActive;
        public bool isEnd;
        public bool isWin;

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.tag == "Player")
            {
                if (setActive == true)
                {
                    Target.SetActive(setActive);
                }
                TurtleGameController.instance.AddScore(1);
                if(isEnd == true)
                {
                    TurtleGameController.instance.endGame(isWin);
                }

                AudioManager.PlayOneShot("turtle_checkpoint", 1f);

                Destroy(this);
            }
        }

    }
}
