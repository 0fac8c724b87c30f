using UnityEngine;
using System;

namespace JalmeDex{
    /// <summary>
    /// Represents the type of Pet Needs.
    /// </summary>
    [RequireComponent(typeof(Pet))]
    public class Need : MonoBehaviour
    {

        /// <summary>
        /// Public Fields
        /// </summary>
        public static readonly float[] THRESHOLDS = {0.99f, 0.95f, 0.75f, .50f};

        /// <summary>
        /// Private Fields 
        /// </summary>
        private bool isSetup = false;
        private float _currentCount;
        public NeedType needType;
        private float decreaseRatePerSecond;

        public AudioClip needSFX;

        private bool hasReachedZero;

        public event System.Action<NeedType> signalOnCountReachedZero = delegate(NeedType needType) {};

        public event Action<NeedType, int, bool> signalOnCrossThreshold = delegate (NeedType needType, int thresholdIndex, bool isIncreasing) {};
        public event Action<NeedType> signalOnIncreaseNeed = delegate(NeedType needType) { };

        public float currentCount { get { return _currentCount; } }


        void Awake()
        {
            // The rate comes from the need type once at Awake; SetDecreaseRate can replace it
            // later.
            this.decreaseRatePerSecond = needType.GetDecreaseRate();
        }
        // Use this for initialization
        void Start () 
        {
            // A value set through SetPercentage before Start is kept; otherwise the need starts
            // full.
            if (!isSetup)
            {
                _currentCount = 1f;
            }
        }

        public void SetPercentage(float toSet)
        {
            SetTo(toSet);
            isSetup = true;
        }
	
        // Update is called once per frame
        void Update () 
        {
            // Draining in Update goes straight to the field, so it fires no threshold or increase
            // events; only SetTo does.
            _currentCount -= decreaseRatePerSecond * Time.deltaTime;
            // The value is held at zero every frame after that, but OnCountReachedZero only
            // signals once until the count rises again.
            if (_currentCount <= 0f)
            {
                _currentCount = 0f;
                OnCountReachedZero();
            }
        }

        /// <summary>
        /// Clamps to 0..1. Only the first threshold crossed, in THRESHOLDS order, is reported, even
        /// if one change crosses several. For example, going from 1.0 to 0.6 crosses 0.99, 0.95 and
        /// 0.75, but only index 0 is signalled, with isIncreasing false.
        /// </summary>
        private void SetTo(float amount, bool callOnThresholdCross = true)
        {
            float oldCount = _currentCount;

            _currentCount = Mathf.Clamp01(amount);

            // Increased Need if new count greater than current count.
            if (oldCount < currentCount)
            {
                // This fires for any rise, including one caused by SetToAndIgnoreThresholds.
                signalOnIncreaseNeed(needType);
            }

            if (callOnThresholdCross)
            {
                for (int i = 0; i < THRESHOLDS.Length; i++)
                {
                    // if one is greater than threshold and other is not
                    if ( (oldCount < THRESHOLDS[i]) != (_currentCount < THRESHOLDS[i]))
                    {
                        // Crossed Threshold! Dispatch event
                        signalOnCrossThreshold(needType, i, oldCount < _currentCount);
                        break;
                    }
                }
            }

            // Can detect Count Reached Zero again after we've increased it above beyond 0
            if (_currentCount > 0)
            {
                // Rearms the zero signal, so a need that is refilled and then drained again
                // signals once more.
                hasReachedZero = false;
            }

        }

        public void IncreaseBy(float amount)
        {
            SetTo(_currentCount + amount);
        }

        public void DecreaseBy(float amount)
        {
            SetTo(_currentCount - amount);
        }

        /// <summary>
        /// Sets the amount of the need without calling the threshold crossed function.
        /// Useful if we don't want to trip an event manually.
        /// </summary>
        /// <param name="amount">Amount.</param>
        public void SetToAndIgnoreThresholds(float amount)
        {
            SetTo(amount, false);
        }

        /// <summary>
        /// Sets how fast this Need decreases per second.
        /// </summary>
        public void SetDecreaseRate(float amount)
        {
            decreaseRatePerSecond = amount;
        }

        private void OnCountReachedZero()
        {
            if (signalOnCountReachedZero != null && !hasReachedZero)
            {
                hasReachedZero = true;
                signalOnCountReachedZero(needType);
                // Plays the need animation only when a PetObject sits on the same GameObject;
                // activeAvatar must be set there.
                if (GetComponent<PetObject>() != null)
                {
                    Debug.Log("ActiveAvatar: " + GetComponent<PetObject>().activeAvatar.name);
                    GetComponent<PetObject>().activeAvatar.PlayNeedAnimation(needType);
                }
            }
        }

        public bool isSatisfied
        {
            get
            {
                // Satisfied is inclusive: a percentage equal to the threshold counts.
                return this.percentage >= this.needType.GetSatisfactionThreshold();
            }
        }
        public float percentage
        {
            get
            {
                return _currentCount;
            }
        }
    }
}
