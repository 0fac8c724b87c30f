/*
 * Reacts to the player touching an obstacle by putting the turtle into its hit state and shaking
 * the main camera. Contacts are ignored while the turtle is already hit. Solid obstacles respond
 * through collisions. Sinkable ones are switched to triggers in Start and only hit a turtle that
 * isn't sinking, which also takes away its control.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class Obstacle : MonoBehaviour
    {
        public bool isSinkable;
        public bool isFinish;
        private Collider2D _collider;
        void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.tag == "Player")
            {
                // The isHit check stops repeated hits while the turtle stays in its hit state.
                if (!TurtleMovement.instance.isHit)
                    OnHit();
            }
        }

        void OnTriggerEnter2D(Collider2D _collider)
        {
            if (_collider.tag == "Player")
            {
                if (!TurtleMovement.instance.isHit)
                {
                    if (isSinkable)
                    {
                        if (!TurtleMovement.instance.isSink)
                        {
                            OnHit();
                            TurtleMovement.instance.isControllable = false;
                        }
                    }
                    else
                    {
                        OnHit();
                    }
                }
            }
        }

        void Start()
        {
            _collider = GetComponent<Collider2D>();
            // As triggers, sinkable obstacles let the turtle pass into them and are handled by
            // OnTriggerEnter2D instead of OnCollisionEnter2D.
            if (isSinkable)
            {
                _collider.isTrigger = true;
            }
        }


        void OnHit()
        {
            TurtleMovement.instance.setHit();
            // The shake target keeps the camera's current y but fixes x at 0 and z at -10.
            Camera.main.GetComponent<AdvancingSmoothFollow>().ScreenShake(0.1f, new Vector3(0, Camera.main.transform.position.y, -10));

        }
    }
}
