/*
 * A pickup that adds to the game score when a collider enters its trigger and then hides itself by
 * turning off its collider and sprite renderer. Start calls Enable, so the collider always ends up
 * as a visible trigger, and Enable stays public so the pickup can be shown again.
 */
using UnityEngine;
namespace MiniGameApp
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Collectable : MonoBehaviour
    {
        private BoxCollider2D _boxCollider;
        private SpriteRenderer _spriteRenderer;
        public enum CollectibleType
        {
            AddPoint,
            AddBigPoint
        }
        public CollectibleType collectibleType;

        private void Awake()
        {
            _boxCollider = GetComponent<BoxCollider2D>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }


        void Start()
        {
            Enable();
        }

        public void Enable()
        {
            // Trigger mode is required, because scoring only runs in OnTriggerEnter2D and not on a
            // physical collision.
            if (!_boxCollider.isTrigger)
            {
                _boxCollider.isTrigger = true;
            }
            _boxCollider.enabled = true;
            _spriteRenderer.enabled = true;
        }

        private void Disable()
        {
            _boxCollider.enabled = false;
            _spriteRenderer.enabled = false;
        }


        void OnTriggerEnter2D(Collider2D collider)
        {
            // While the turtle is sinking, nothing is scored and Disable is skipped, so the pickup
            // stays visible and can still be collected later.
            if (!TurtleMovement.instance.isSink)
            {
                if (collectibleType == CollectibleType.AddBigPoint)
                {
                    TurtleGameController.instance.AddScore(5);
                }
                else
                {
                    TurtleGameController.instance.AddScore(1);
                }
                // Turning the collider off stops further trigger events, so each pickup scores
                // once until Enable runs again.
                Disable();
            }
        }
    }
}
