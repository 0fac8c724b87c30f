/*
 * Holds one pet's persistent state: name, type, experience and level, three need levels in 0–1,
 * equipped accessories and timestamps. Experience added through AddPetEXP goes to CheckIfLevelUp,
 * which compares the running total with the threshold from ExpRequirementAtLevel. On a level-up it
 * stores the next threshold and logs the minutes since the previous level-up. GetNextNeedToExpire
 * asks GetNeedDurationPairExpiry about each need and keeps the one that reaches a target level
 * soonest, using NeedDurationPair's duration-only operators.
 */
namespace JalmeDex
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Pairs a need with a time until it reaches a target level. The &lt; and &gt; operators
    /// compare only duration, so pairs with equal durations are neither less nor greater, whatever
    /// their types.
    /// </summary>
    public struct NeedDurationPair
    {
        public NeedType type;
        public float duration;

        public NeedDurationPair(NeedType type, float duration)
        {
            this.type = type;
            this.duration = duration;
        }

        public static bool operator <(NeedDurationPair a, NeedDurationPair b)
        {
            return a.duration < b.duration;
        }

        public static bool operator >(NeedDurationPair a, NeedDurationPair b)
        {
            return a.duration > b.duration;
        }
    }

    [Serializable]
    public class PetData
    {
        public const int PLACEHOLDER_EXP_MODIFIER = 1000;
        private const int EXP_BASE = 100;
        private const int EXP_START_LEVELS = 5;
        private const int EXP_INCREMENT_START = 50;
        private const int EXP_INCREMENT_REGULAR = 300;

        private string _petName;
        private PetType _petType;
        private int _petEXP;
        private int _petLVL;
        /// <summary>
        /// Total experience needed for the next level. It is compared against the cumulative
        /// _petEXP, which is never reduced on level-up.
        /// </summary>
        private int _petEXP_nextLVL;

        private float _hungerNeedPercentage = 0.75f;
        private float _hygieneNeedPercentage = 0.75f;
        private float _funNeedPercentage = 0.75f;
        private EquipData[] _equippedAccessories;
        private DateTime _adoptionTime = DateTime.MinValue;
        private DateTime _lastPettingTime = DateTime.MinValue;
        private DateTime _lastLevelUp = DateTime.MinValue;


        public PetData(string newPetName, PetType newPetType)
        {
            _petName = newPetName;
            _petType = newPetType;
            _petLVL = 1;
            _petEXP = 0;
            _petEXP_nextLVL = ExpRequirementAtLevel(_petLVL);
            _adoptionTime = DateTime.Now;
            _lastLevelUp = DateTime.Now;
        }

        public int petEXP
        {
            get
            {
                return _petEXP;
            }
        }

        public int petLVL
        {
            get
            {
                return _petLVL;
            }
        }

        public int petEXP_nextLVL
        {
            get
            {
                return _petEXP_nextLVL;
            }
        }

        public PetType petType
        {
            get
            {
                return _petType;
            }
        }

        /// <summary>
        /// The setters clamp to 0–1; for example, assigning 1.2 stores 1.0 and -0.1 stores 0.
        /// </summary>
        public float hungerNeedPercentage { get { return _hungerNeedPercentage; } set { _hungerNeedPercentage = Mathf.Clamp01(value); } }
        public float hygieneNeedPercentage { get { return _hygieneNeedPercentage; } set { _hygieneNeedPercentage = Mathf.Clamp01(value); } }
        public float funNeedPercentage { get { return _funNeedPercentage; } set { _funNeedPercentage = Mathf.Clamp01(value); } }
        /// <summary>
        /// Plain mean of the three needs; for example, 0.9, 0.6 and 0.3 give 0.6, and the starting
        /// values give 0.75.
        /// </summary>
        public float happiness { get { return (hungerNeedPercentage + hygieneNeedPercentage + funNeedPercentage) / 3.0f; } }

        public string petName { get { return _petName; } }
        public DateTime adoptionTime { get { return _adoptionTime; } }
        public DateTime lastPettingTime { get { return _lastPettingTime; } set { _lastPettingTime = value; } }
        public DateTime lastLevelUp { get { return _lastLevelUp; } set { _lastLevelUp = value; } }
        public EquipData[] equippedAccessories
        {
            get
            {
                // Never returns null. With nothing set it returns a fresh empty array, so changes
                // to that array are not kept.
                return this._equippedAccessories ?? new EquipData[0];
            }
            set
            {
                this._equippedAccessories = value;
            }
        }

        public void SetPetName(string newName)
        {
            _petName = newName;
        }
        public void SetPetType(PetType currentPetType)
        {
            _petType = currentPetType;
        }
        /// <summary>
        /// Sets the total without a level check, and the stored threshold is left as it was.
        /// </summary>
        public void SetPetEXP(int newEXPVal)
        {
            _petEXP = newEXPVal;
        }

        /// <summary>
        /// Returns true if this gain caused a level-up. At most one level is gained per call, even
        /// if the new total passes several thresholds.
        /// </summary>
        public bool AddPetEXP(int val)
        {
            _petEXP += val;
            return CheckIfLevelUp();
        }

        public void SetPetLvl(int newLvl)
        {
            _petLVL = newLvl;
        }

        /// <summary>
        /// Writes the fields directly, so unlike the property setters these values are not clamped
        /// to 0–1.
        /// </summary>
        public void SetNeeds(float hunger, float hygiene, float fun)
        {
            _hungerNeedPercentage = hunger;
            _hygieneNeedPercentage = hygiene;
            _funNeedPercentage = fun;
        }

        public bool CheckIfLevelUp()
        {
            if (_petEXP >= _petEXP_nextLVL)
            {
                SetPetLvl(_petLVL + 1);
                _petEXP_nextLVL = ExpRequirementAtLevel(_petLVL);

                // While lastLevelUp is still MinValue only the time is recorded. Analytics are
                // logged only when there is an earlier timestamp to measure from.
                if (this.lastLevelUp == DateTime.MinValue)
                {
                    _lastLevelUp = DateTime.Now;
                }
                else
                {
                    // Whole minutes since the previous level-up, truncated by the cast. It is read
                    // before the timestamp is overwritten.
                    int diff = (int)(DateTime.Now - this.lastLevelUp).TotalMinutes;
                    _lastLevelUp = DateTime.Now;

                    SOLNONORAnalytics.SOLNONORAnalyticsClass.GetInstance().LogPetLevelUp(this.petLVL, diff);
                }

                return true;
            }
            return false;
        }

        public NeedDurationPair GetNextNeedToExpire(float targetPercentage)
        {
            // Starts as NONE with infinite duration, so any finite result replaces it.
            NeedDurationPair next = new NeedDurationPair(NeedType.NONE, float.PositiveInfinity);

            // Hunger
            NeedDurationPair hunger = GetNeedDurationPairExpiry(NeedType.HUNGER, targetPercentage);
            // The strict comparison keeps the earlier need on a tie, so ties go to hunger, then
            // hygiene, then fun. A need already below the target has duration 0 and wins.
            if (hunger < next)
            {
                next = hunger;
            }

            // Hygiene
            NeedDurationPair hygiene = GetNeedDurationPairExpiry(NeedType.HYGIENE, targetPercentage);
            if (hygiene < next)
            {
                next = hygiene;
            }

            // Fun
            NeedDurationPair fun = GetNeedDurationPairExpiry(NeedType.FUN, targetPercentage);
            if (fun < next)
            {
                next = fun;
            }

            return next;
        }

        /// <summary>
        /// The duration is the margin above the target divided by a fixed per-need rate; for
        /// example, fun at 0.75 with target 0.5 gives 0.25 / 3.9682538e-05. Hygiene has the
        /// smallest divisor, so an equal margin lasts longest for hygiene. A need below the target
        /// gives 0, and an unrecognised type gives NONE with infinite duration.
        /// </summary>
        public NeedDurationPair GetNeedDurationPairExpiry(NeedType type, float targetPercentage)
        {
            switch (type)
            {
                case NeedType.FUN:
                    if (funNeedPercentage < targetPercentage)
                    {
                        return new NeedDurationPair(NeedType.FUN, 0.0f);
                    }
                    else
                    {
                        return new NeedDurationPair(NeedType.FUN, (funNeedPercentage - targetPercentage) / 3.9682538e-05f);
                    }

                case NeedType.HUNGER:
                    if (hungerNeedPercentage < targetPercentage)
                    {
                        return new NeedDurationPair(NeedType.HUNGER, 0.0f);
                    }
                    else
                    {
                        return new NeedDurationPair(NeedType.HUNGER, (hungerNeedPercentage - targetPercentage) / 3.3670036e-05f);
                    }

                case NeedType.HYGIENE:
                    if (hygieneNeedPercentage < targetPercentage)
                    {
                        return new NeedDurationPair(NeedType.HYGIENE, 0.0f);
                    }
                    else
                    {
                        return new NeedDurationPair(NeedType.HYGIENE, (hygieneNeedPercentage - targetPercentage) / 2.2222222e-05f);
                    }
            }

            return new NeedDurationPair(NeedType.NONE, float.PositiveInfinity);
        }

        /// <summary>
        /// Total experience needed to leave the given level. Up to level 5 it sums an arithmetic
        /// series starting at 100 and growing by 50, giving 100, 250, 450, 700 and 1000. After that
        /// it adds 300 per level on top of 1000, so level 6 needs 1300 and level 7 needs 1600, with
        /// no jump at the boundary.
        /// </summary>
        public static int ExpRequirementAtLevel(int level)
        {
            if (level <= EXP_START_LEVELS)
            {
                return (level * (EXP_BASE + (EXP_BASE + (level - 1) * EXP_INCREMENT_START))) / 2;
            }
            else
            {
                return PLACEHOLDER_EXP_MODIFIER + EXP_INCREMENT_REGULAR * (level - EXP_START_LEVELS);
            }
        }
    }
}
