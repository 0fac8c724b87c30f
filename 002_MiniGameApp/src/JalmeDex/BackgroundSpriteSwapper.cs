/*
 * Cycles the object's SpriteRenderer through the sprites array on each interaction, wrapping back
 * to the first sprite. It also plays a one-shot sound when sfxName is set.
 */
using UnityEngine;

namespace JalmeDex
{
	public class BackgroundSpriteSwapper : BackgroundInteractor
	{
        public Sprite[] sprites;
        public string sfxName;
        private int activeSprite = 0;
        private SpriteRenderer spriteRenderer;

		void Start()
		{
            spriteRenderer = this.GetComponent<SpriteRenderer>();
            SetSprite(0);
		}

        void SetSprite(int i) {
            // Wraps the index, so with three sprites a request for index 3 shows sprite 0.
            i %= sprites.Length;
            activeSprite = i;
            spriteRenderer.sprite = sprites[activeSprite];
        }

        public override void OnInteraction(RaycastHit2D hit)
		{
			base.OnInteraction (hit);

            // update index
            SetSprite(activeSprite + 1);

            if(!string.IsNullOrEmpty(sfxName)) {
                AudioManager.PlayOneShot(sfxName);
            }
		}
	}
}
