/*
 * Fakes depth for a food object. When its transform has changed, the sorting order comes from |y|,
 * the "dome" cover child draws one step above, and the scale grows as the object moves down. It
 * recomputes only after a change and then clears the flag.
 */
using UnityEngine;
namespace MiniGameApp.Puppy
{
    public class SortingOrderBehaviour : MonoBehaviour
    {
        public const string COVER_NAME = "dome";
        private const float MAX_SCALE_OFFSET = 0.4f;
        SpriteRenderer _spriteRenderer;
        SpriteRenderer _coverSpriteRenderer;
        Vector3 _originalScale;

        // Use this for initialization
        void Start()
        {
            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            _originalScale = transform.localScale;
            // The cover is optional; without it only the food sprite is reordered.
            if (transform.FindChild(COVER_NAME) != null)
            {
                _coverSpriteRenderer = transform.FindChild(COVER_NAME).GetComponent<SpriteRenderer>();
            }
            else
            {
                Debug.LogWarning("Cover object cannot be found");
            }
        }

        // Update is called once per frame
        void Update()
        {

            if (transform.hasChanged)
            {
                // Example: y = -2 gives order 200 and cover 201; y = 0.3 gives 30. Lower rows on
                // the negative side therefore draw over upper ones.
                _spriteRenderer.sortingOrder = (int)(Mathf.Abs(transform.position.y) * 100);
                if (_coverSpriteRenderer != null)
                {
                    _coverSpriteRenderer.sortingOrder = _spriteRenderer.sortingOrder + 1;
                }
                // InverseLerp(1, -3, y) is 0 at y ≥ 1 and 1 at y ≤ -3. Example: y = -2 gives 0.75,
                // so each axis grows by 0.3; y = 0.3 gives 0.175, so each grows by 0.07.
                transform.localScale = new Vector3(_originalScale.x + MAX_SCALE_OFFSET * Mathf.InverseLerp(1f, -3f, transform.position.y),
                                            _originalScale.y + MAX_SCALE_OFFSET * Mathf.InverseLerp(1f, -3f, transform.position.y),
                                            _originalScale.z + MAX_SCALE_OFFSET * Mathf.InverseLerp(1f, -3f, transform.position.y));
                // Cleared last, because setting localScale above also marks the transform as
                // changed.
                transform.hasChanged = false;
            }
        }

    }
}
