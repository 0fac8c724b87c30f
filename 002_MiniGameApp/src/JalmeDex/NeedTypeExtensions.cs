using UnityEngine;

namespace JalmeDex
{
    public static class NeedTypeExtensions
    {
        /// <summary>
        /// Fractions of a full need lost per second, the same rates TimeManager applies while the
        /// app is closed and PetData uses to predict expiry: a full need empties in about 8.25
        /// hours for hunger, 12.5 hours for hygiene and 7 hours for fun.
        /// </summary>
        private const float HUNGER_DECREASE_RATE = 3.3670036e-05f;
        private const float HYGIENE_DECREASE_RATE = 2.2222222e-05f;
        private const float FUN_DECREASE_RATE = 3.9682538e-05f;

        /// <summary>
        /// Rewards for rising through Need.THRESHOLDS, by threshold index: crossing 0.99 pays the
        /// most and crossing 0.50 the least.
        /// </summary>
        private static readonly int[] COIN_GAIN_FOR_THRESHOLD = { 5, 3, 2, 1 };
        private static readonly int[] EXP_GAIN_FOR_THRESHOLD = { 10, 6, 4, 2 };

        /// <summary>
        /// NONE and ALL do not drain.
        /// </summary>
        public static float GetDecreaseRate(this NeedType type)
        {
            switch (type)
            {
                case NeedType.HUNGER:
                    return HUNGER_DECREASE_RATE;
                case NeedType.HYGIENE:
                    return HYGIENE_DECREASE_RATE;
                case NeedType.FUN:
                    return FUN_DECREASE_RATE;
            }

            return 0f;
        }

        /// <summary>
        /// A need at or above Need.THRESHOLDS[1] (0.95) counts as satisfied, so a pet at 0.75
        /// still eats while one at 0.95 refuses food.
        /// </summary>
        public static float GetSatisfactionThreshold(this NeedType type)
        {
            return Need.THRESHOLDS[1];
        }

        public static int GetCoinGainForThreshold(this NeedType type, int thresholdIndex)
        {
            return COIN_GAIN_FOR_THRESHOLD[thresholdIndex];
        }

        public static int GetExpGainForThreshold(this NeedType type, int thresholdIndex)
        {
            return EXP_GAIN_FOR_THRESHOLD[thresholdIndex];
        }

        /// <summary>
        /// The need's icon, as shown in the pet's thought bubble, from App/Textures/Needs.
        /// </summary>
        public static Sprite GetSprite(this NeedType type)
        {
            return ItemLoader.GetInstance().GetSprite("Needs/" + type.ToString().ToLower());
        }
    }
}
