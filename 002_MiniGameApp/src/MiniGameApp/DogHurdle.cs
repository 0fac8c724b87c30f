/*
 * Hurdle that reacts when a collider on the layer given by mouseMask enters its trigger. The racer
 * is marked hit through RacerMovement, a sound plays, and both bars slide off at slightly
 * different offsets while fading out over one second.
 */
using UnityEngine;
using JalmeDex;

namespace MiniGameApp
{
    public class DogHurdle : MonoBehaviour
    {
        public GameObject topBar;
        public GameObject bottomBar;
        public LayerMask mouseMask = 0;

        void OnTriggerEnter2D(Collider2D _collider)
        {
            if (_collider.gameObject.layer == mouseMask.GetLayerMaskIndex())
            {
                DoHit(_collider.gameObject);
            }
        }

        void DoHit(GameObject go)
        {
            go.GetComponent<RacerMovement>().setHit();
            AudioManager.PlayOneShot("hurdle_hit", 1);

            LeanTween.move(topBar, topBar.transform.position + new Vector3(1,.5f,0), 1f);
            LeanTween.value(topBar, 1f, 0f, 1f).setOnUpdate(SetSpriteAlpha, topBar.GetComponent<SpriteRenderer>());
            LeanTween.move(bottomBar, bottomBar.transform.position + new Vector3(1.09f, .25f, 0), 1f);
            LeanTween.value(bottomBar, 1f, 0f, 1f).setOnUpdate(SetSpriteAlpha, bottomBar.GetComponent<SpriteRenderer>());
        }

        /// <summary>
        /// Receives the renderer through LeanTween's extra onUpdate argument and changes only
        /// alpha, keeping the sprite's tint.
        /// </summary>
        void SetSpriteAlpha(float f, object o)
        {
            SpriteRenderer rend = (SpriteRenderer)o;
            Color c = rend.color;
            c.a = f;
            rend.color = c;
        }
    } 
}
