/*
 * Switches parallax layers between the base ParentParallaxer behaviour and a mode that moves every
 * layer toward a position set from outside. SetIsArrowMove and UnsetIsArrowMove toggle the mode,
 * and SetTargetPosition supplies the target read every frame.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class BirdGameParallaxer : ParentParallaxer 
    {
        bool isArrowMove;
        Vector2 _targetPos;

        protected override void Update()
        {
            if (isArrowMove == true)
            {
                for (int i = 0; i < parallaxers.Count; i++)
                {
                    if (parallaxers[i] == null)
                    {
                        parallaxers.RemoveAt(i);
                        // Destroyed layers compare equal to null. Removing one shifts the next
                        // layer into index i, so i steps back to avoid skipping it.
                        i--;
                    }
                    else
                    {
                        parallaxers[i].UpdatePosition(_targetPos);
                    }
                }
            }
            else
            {
                base.Update();
            }
        }

        public void SetTargetPosition(Vector2 pos)
        {
            _targetPos = pos;
        }

        public void SetIsArrowMove()
        {
            isArrowMove = true;
        }

        public void UnsetIsArrowMove()
        {
            isArrowMove = false;
        }
    } 
}
