/*
 * Powerup that gives its owner's DogRacer a permanent boost after the base activation runs, and
 * can bob up and down around its starting height.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class BonePowerup : PowerUp
    {
        public bool isBobbing;
        public float bobOffsetY;
        float startY;

        void Start()
        {
            startY = transform.localPosition.y;
        }

        public override void ActivatePowerup()
        {
            base.ActivatePowerup();

            owner.GetComponent<DogRacer>().AddPermanentBoost();
        }

        void Update()
        {
            if (isBobbing)
            {
                Vector3 newPos = transform.localPosition;
                // Height swings between startY - bobOffsetY and startY + bobOffsetY, one cycle
                // about every 6.28 seconds.
                newPos.y = startY + (Mathf.Sin(Time.time) * bobOffsetY);
                transform.localPosition = newPos;
            }
        }
    } 
}
