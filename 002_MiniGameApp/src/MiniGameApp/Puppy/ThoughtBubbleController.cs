/*
 * Shows the target food in the puppy's thought bubble for a set time. ShowBubble swaps in the
 * sprite for the given FoodType and activates the object. After a LeanTween of duration seconds it
 * runs the callback and hides itself again. Start hides the bubble, so it appears only when asked.
 * Each food's sprite is assigned in the inspector.
 */
using UnityEngine;
using System;

namespace MiniGameApp.Puppy
{
    public class ThoughtBubbleController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; JumbleGameController reaches the bubble through GetInstance.
        /// </summary>
        private static ThoughtBubbleController _instance;

        /// <summary>
        /// Renderer inside the bubble whose sprite SwitchSprite replaces.
        /// </summary>
        [SerializeField]
        private SpriteRenderer foodSprite;
        [SerializeField]
        [Header("Food Sprites")]
        private Sprite appleSprite;
        [SerializeField]
        private Sprite babyCarrotSprite;
        [SerializeField]
        private Sprite biscuitSprite;
        [SerializeField]
        private Sprite boneSprite;
        [SerializeField]
        private Sprite dogfoodSprite;
        [SerializeField]
        private Sprite greenBeansSprite;
        [SerializeField]
        private Sprite mangoSprite;
        [SerializeField]
        private Sprite onigiriSprite;
        [SerializeField]
        private Sprite orangeSprite;
        [SerializeField]
        private Sprite salmonSprite;
        [SerializeField]
        private Sprite watermelonSprite;
        [SerializeField]
        private Sprite yogurtSprite;

        public static ThoughtBubbleController GetInstance()
        {
            return _instance;
        }

        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        void Start()
        {
            HideBubble();
        }

        public void ShowBubble(JumbleGameController.FoodType foodType, float duration, Action callback = null)
        {
            SwitchSprite(foodType);
            // Activated after the sprite swap, so the bubble never shows the previous food.
            gameObject.SetActive(true);
            // The timer is a tween, so LeanTween.pauseAll during a game pause also stretches the
            // bubble's display time.
            LeanTween.value(this.gameObject, 0f, 1f, duration).setOnComplete(() =>
                {
                    // The callback runs before hiding; in the jumble game it is HideFood, which
                    // covers the foods and starts the shuffle.
                    if (callback != null)
                    {
                        callback();
                    }
                    HideBubble();
                });
        }

        public void HideBubble()
        {
            gameObject.SetActive(false);
        }

        private void SwitchSprite(JumbleGameController.FoodType foodType)
        {
            // One case per FoodType, each mapped to its own serialized sprite; a sprite left
            // unassigned in the inspector leaves the bubble showing no food.
            switch (foodType)
            {
                case JumbleGameController.FoodType.Apple:
                    foodSprite.sprite = appleSprite;
                    break;
                case JumbleGameController.FoodType.BabyCarrots:
                    foodSprite.sprite = babyCarrotSprite;
                    break;
                case JumbleGameController.FoodType.Biscuit:
                    foodSprite.sprite = biscuitSprite;
                    break;
                case JumbleGameController.FoodType.Bone:
                    foodSprite.sprite = boneSprite;
                    break;
                case JumbleGameController.FoodType.Dogfood:
                    foodSprite.sprite = dogfoodSprite;
                    break;
                case JumbleGameController.FoodType.GreenBeans:
                    foodSprite.sprite = greenBeansSprite;
                    break;
                case JumbleGameController.FoodType.Mango:
                    foodSprite.sprite = mangoSprite;
                    break;
                case JumbleGameController.FoodType.Onigiri:
                    foodSprite.sprite = onigiriSprite;
                    break;
                case JumbleGameController.FoodType.Orange:
                    foodSprite.sprite = orangeSprite;
                    break;
                case JumbleGameController.FoodType.Salmon:
                    foodSprite.sprite = salmonSprite;
                    break;
                case JumbleGameController.FoodType.Watermelon:
                    foodSprite.sprite = watermelonSprite;
                    break;
                case JumbleGameController.FoodType.Yogurt:
                    foodSprite.sprite = yogurtSprite;
                    break;
            }
        }
    }
}
