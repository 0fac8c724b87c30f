namespace JalmeDex
{
    using UnityEngine;
    using System.Collections;
    using System;
    using UnityEngine.UI;

    using SOLNONORAnalytics;
    using System.Linq;

    public class Pet : MonoBehaviour
    {
        public LevelUpAnimation levelUpAnimation;

        public GameObject starUI;

        public PetData petData;

        public Need hungerNeed;
        public Need hygieneNeed;
        public Need funNeed;

        public Text nameDisplay;
        public Text expDisplay;
        public Text coinDisplay;

        Vector3 startingPosition;
        static Pet _instance;

        #region Properties
        public float happiness { get; protected set; }
        public float lastInteractionTime { get; protected set; }

        float nextRandomAnimationTime = -1f;

        public PetObject petObject { get; protected set; }

        #endregion

        #region Constants
        public const float DIRTINESS_THRESHOLD = 0.5f;
        public const float HAPPINESS_THRESHOLD = 0.6f;
        public const float SLEEP_INTERVAL_NIGHT = 30f;
        public const float SLEEP_INTERVAL_DAY = 60f;
        public const float RANDOM_ANIMATION_MIN = 4f;
        public const float RANDOM_ANIMATION_MAX = 8f;
        #endregion

        public readonly string[] specialUnlocks = new string[] {
            "Golden Basketball"
        };

        #region Unity Methods
        void Awake()
        {
            // Singleton is set in Awake so that other objects' Start methods can already call
            // GetInstance.
            _instance = this;

            var appMain = AppMain.GetAppMainInstance();
            petData = appMain.player.currentPetData;

            appMain.petObject = this.gameObject;
            startingPosition = transform.position;
            SetupNeeds();
            SetupStatTrackerListener();

            // adoption will naturally be the first achievement;
            // check it here (rather than via StatTracker) just in case the tracker
            // dies off on us, somehow :)
            AchievementManager.GetInstance().EarnAchievement(AchievementType.FirstTimeAdopter, true);
        }

        void Start()
        {
            // petObject is only assigned in Start, so code that runs earlier must not rely on it;
            // UpdateNeeds checks for null.
            petObject = GetComponent<PetObject>();         
            AddPendingRewards();
            ResetSleepCounter();
        }

        void AddPendingRewards()
        {
            var player = JalmeDex.AppMain.GetAppMainInstance().player; 
            if (player.pendingExpToAdd > 0 || player.pendingCoinsToAdd > 0)
            {
                StartCoroutine(AddRewards());
            } 
        }

        IEnumerator AddRewards()
        {
            // The cover blocks interaction until the pending rewards have finished counting up.
            InteractableCover.GetInstance().gameObject.SetActive(true);

            yield return new WaitForSeconds(0.15f);

            LeanTween.scale(starUI, Vector3.one * 1.35f, 0.5f).setEase(LeanTweenType.easeInQuart);
            yield return new WaitForSeconds(0.6f);
            LeanTween.scale(starUI, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutQuart);
            yield return new WaitForSeconds(0.35f);
            starUI.transform.rotation = Quaternion.identity;
            starUI.transform.localScale = Vector3.one;
            var player = JalmeDex.AppMain.GetAppMainInstance().player; 
            var expToAdd = player.pendingExpToAdd;
            var coinsToAdd = player.pendingCoinsToAdd;

            while (expToAdd > 0 || coinsToAdd > 0)
            {
                // About 50 units per second, rounded up, so at least one per frame; e.g. at 60 fps
                // ceil(0.83) = 1 per frame, and at 10 fps 5 per frame.
                var transfer = Mathf.CeilToInt(Time.deltaTime * 50.0f);
                var expToAddFrame = Mathf.Min(expToAdd, transfer);
                var coinsToAddFrame = Mathf.Min(coinsToAdd, transfer);

                expToAdd -= expToAddFrame;
                coinsToAdd -= coinsToAddFrame;

                AddExp(expToAddFrame);
                AddCoins(coinsToAddFrame);

                yield return null;
            }

            InteractableCover.GetInstance().gameObject.SetActive(false);

            // clear the pending data on the player, so that it won't show up next time
            player.ClearPendingData();
        }

        void SetupStatTrackerListener()
        {
            var appMain = AppMain.GetAppMainInstance();
            var statTracker = appMain.player.GetProfileData().statTracker;
            // Plain assignment replaces any earlier listener, so only this pet receives stat
            // updates.
            statTracker.onStatUpdate = OnStatsUpdate;
        }

        #endregion

        #region Needs Methods
        public void SetupNeeds()
        {
            hungerNeed.SetPercentage(petData.hungerNeedPercentage);
            hygieneNeed.SetPercentage(petData.hygieneNeedPercentage);
            funNeed.SetPercentage(petData.funNeedPercentage);
        }

        public void SetupNeedListeners()
        {
            funNeed.signalOnCountReachedZero += OnNeedReachedZero;
            hygieneNeed.signalOnCountReachedZero += OnNeedReachedZero;
            hungerNeed.signalOnCountReachedZero += OnNeedReachedZero;

            funNeed.signalOnCrossThreshold += OnCrossedNeedThreshold;
            hygieneNeed.signalOnCrossThreshold += OnCrossedNeedThreshold;
            hungerNeed.signalOnCrossThreshold += OnCrossedNeedThreshold;
        }

        public void RemoveNeedListeners()
        {
            funNeed.signalOnCountReachedZero -= OnNeedReachedZero;
            hygieneNeed.signalOnCountReachedZero -= OnNeedReachedZero;
            hungerNeed.signalOnCountReachedZero -= OnNeedReachedZero;

            funNeed.signalOnCrossThreshold -= OnCrossedNeedThreshold;
            hygieneNeed.signalOnCrossThreshold -= OnCrossedNeedThreshold;
            hungerNeed.signalOnCrossThreshold -= OnCrossedNeedThreshold;
        }

        void SaveNeeds()
        {
            AppMain.GetAppMainInstance().SaveData();
        }

        public void ResetTransform()
        {
            transform.parent = null;
            transform.position = startingPosition;
            transform.rotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
        #endregion

        #region Update Methods
        void Update()
        {
            // Debug keys: L levels up once, Semicolon levels up up to 100 times with one OnLevelUp
            // call, the brackets shift all needs by 20%, and S forces sleep. They work in the editor
            // only.
#if UNITY_EDITOR
            if (Input.GetKeyDown(KeyCode.L)) {
                // pet level up shortcut
                bool leveledUp = petData.AddPetEXP(petData.petEXP_nextLVL - petData.petEXP);
                if (leveledUp) {
                    OnLevelUp();
                }
            }

            if (Input.GetKeyDown(KeyCode.Semicolon)) {
                // pet multiple level up shortcut
                for (int i = 0; i < 100; i ++) {
                    petData.AddPetEXP(petData.petEXP_nextLVL - petData.petEXP);
                }

                OnLevelUp();
            }

            if(Input.GetKeyDown(KeyCode.LeftBracket)) {
                funNeed.SetPercentage(funNeed.percentage - .2f);
                hungerNeed.SetPercentage(hungerNeed.percentage - .2f);
                hygieneNeed.SetPercentage(hygieneNeed.percentage - .2f);
            }
            else if(Input.GetKeyDown(KeyCode.RightBracket)) {
                funNeed.SetPercentage(funNeed.percentage + .2f);
                hungerNeed.SetPercentage(hungerNeed.percentage + .2f);
                hygieneNeed.SetPercentage(hygieneNeed.percentage + .2f);
            }

            if (Input.GetKeyDown(KeyCode.S)) {
                lastInteractionTime = -1000;
            }
#endif
            
            UpdateUIDisplays();
            UpdateNeeds();
        }

        void UpdateNeeds()
        {
            var hunger = hungerNeed.currentCount;
            var fun = funNeed.currentCount;
            var hygiene = hygieneNeed.currentCount;

            petData.SetNeeds(hunger, hygiene, fun);

            // calculate happiness
            happiness = (hunger + fun + hygiene) / 3;

            // update animator expressions
            if (petObject != null && petObject.activeAvatar != null)
            {
                // Dirtiness rises linearly from 0 at the threshold to 1 at zero hygiene; e.g.
                // hygiene 0.25 gives 1 - 0.25/0.5 = 0.5.
                petObject.activeAvatar.UpdateCleanliness(hygiene > DIRTINESS_THRESHOLD ? 0f : 1 - (hygiene / DIRTINESS_THRESHOLD));

                if (funNeed.percentage * hygieneNeed.percentage * hungerNeed.percentage <= 0f)
                {
                    petObject.activeAvatar.animator.SetInteger("happiness", -1);
                    petObject.activeAvatar.animator.SetFloat("happiness_float", 0f);
                }
                else if (happiness < HAPPINESS_THRESHOLD)
                {
                    petObject.activeAvatar.animator.SetInteger("happiness", 0);
                    petObject.activeAvatar.animator.SetFloat("happiness_float", .5f);
                }
                else
                {
                    petObject.activeAvatar.animator.SetInteger("happiness", 1);
                    petObject.activeAvatar.animator.SetFloat("happiness_float", 1f);
                }

                // pet sleep check
                DateTime now = DateTime.Now;
                // Daytime is 9:00 to 19:59 on the local clock, with a 60 second idle limit; at
                // other hours it is 30 seconds.
                float sleepInterval = (now.Hour > 8 && now.Hour < 20) ? SLEEP_INTERVAL_DAY : SLEEP_INTERVAL_NIGHT;
                var inventoryPopup = InventoryPopup.GetInstance();
                // The pet never falls asleep while the inventory popup is open.
                if (Time.time - lastInteractionTime > sleepInterval && (inventoryPopup == null || (inventoryPopup != null && !inventoryPopup.isOpen)))
                {
                    petObject.activeAvatar.animator.SetBool("sleeping", true);
                }
                else
                {
                    petObject.activeAvatar.animator.SetBool("sleeping", false);

                    // perform random animation
                    if (Time.time > nextRandomAnimationTime)
                    {
                        petObject.activeAvatar.PlayRandomAnimation();
                        nextRandomAnimationTime = Time.time + UnityEngine.Random.Range(RANDOM_ANIMATION_MIN, RANDOM_ANIMATION_MAX);
                    }
                }
            }
        }

        public void UpdateUIDisplays()
        {
            // there is currently only one pet at a time
            if (petData != null)
            {
                if (expDisplay != null)
                {
                    expDisplay.text = petData.petEXP + " / " + petData.petEXP_nextLVL;
                }

                if (nameDisplay != null)
                {
                    nameDisplay.text = petData.petName;
                }

                if (coinDisplay != null)
                {
                    coinDisplay.text = AppMain.GetAppMainInstance().player.GetProfileData().coins.ToString();
                }
            }
        }

        public void AddExp(int amount)
        {
            if (petData.AddPetEXP(amount))
            {
                OnLevelUp();
            }
        }

        public void AddCoins(int amount)
        {
            AppMain.GetAppMainInstance().player.AddCoins(amount);
        }

        public void ResetSleepCounter()
        {
            lastInteractionTime = Time.time;
        }
        #endregion

        #region Interface Implementations
        public void ForceLevelUpPet()
        {
            var leveledUp = petData.AddPetEXP(petData.petEXP_nextLVL - petData.petEXP);
            if (leveledUp)
            {
                OnLevelUp();
            }
        }

        void OnDisable()
        {
            // Needs are saved on both disable and destroy, so a scene unload that triggers both
            // saves twice.
            SaveNeeds();
        }

        void OnDestroy()
        {
            SaveNeeds();
        }
        #endregion

        #region Analytics
        void OnStatsUpdate(string key, int oldValue, int newValue)
        {
            if (key == "numberOfTimesCleaned")
            {
                // Each achievement fires only on the exact step across its count, so a stat that
                // jumps past it (for example 28 to 31) never earns it.
                if (oldValue == 0 && newValue == 1)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetFirstClean, true);
                }
                else if (oldValue == 29 && newValue == 30)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetClean30Times, true);
                }
                else if (oldValue == 49 && newValue == 50)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetClean50Times, true);
                }
            }
            else if (key == "numberOfTimesEat")
            {
                if (oldValue == 0 && newValue == 1)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetFirstFeed, true);
                }
                else if (oldValue == 29 && newValue == 30)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetFeed30Times, true);
                }
                else if (oldValue == 49 && newValue == 50)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetFeed50Times, true);
                }
            }
            else if (key == "numberOfTimesPlay")
            {
                if (oldValue == 0 && newValue == 1)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetFirstPlay, true);
                }
                else if (oldValue == 29 && newValue == 30)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetPlay30Times, true);
                }
                else if (oldValue == 49 && newValue == 50)
                {
                    AchievementManager.GetInstance().EarnAchievement(AchievementType.PetPlay50Times, true);
                }
            }
        }
        #endregion

        #region Callbacks
        void OnNeedReachedZero(NeedType needType)
        {
        }

        void OnCrossedNeedThreshold(NeedType needType, int thresholdIndex, bool isIncreasing)
        {
            // Only rising crossings pay out coins and experience; falling through a threshold
            // gives nothing.
            if (!isIncreasing) {
                return;
            }

            // reward coins
            var coinReward = needType.GetCoinGainForThreshold(thresholdIndex);
            AppMain.GetAppMainInstance().player.GetProfileData().AddCoins(coinReward);
            
            // reward experience
            var expCount = needType.GetExpGainForThreshold(thresholdIndex);
            // Experience is added through AddExp, so a threshold reward can itself trigger
            // OnLevelUp.
            AddExp(expCount);
        }
        #endregion
        /// <summary>
        /// Raises the pet level up event.
        /// </summary>
        public void OnLevelUp()
        {
            // show unlocked items if there are any
            int newLevel = petData.petLVL;
            IItem unlockedItem = AppMain.GetAppMainInstance().itemLoader.GetItemUnlocked(newLevel, petData.petType);
            if (unlockedItem != null) {
                if(specialUnlocks.Contains(unlockedItem.GetName())) {
                    AppMain.GetAppMainInstance().player.SpawnItemUnlockPopup(unlockedItem, true);
                }
                else {
                    AppMain.GetAppMainInstance().player.SpawnItemUnlockPopup(unlockedItem);
                }
            }

            Player player = AppMain.GetAppMainInstance().player;
            
            // show unlocked minigames if there are any
            if (player.petMaxLevelOnLoad < newLevel) {
                player.petMaxLevelOnLoad = newLevel;
                
                var minigame = MinigameTypeExtensions.GetUnlockedMinigame(newLevel);
                if(minigame.HasValue) {
                    player.SpawnMinigameUnlockPopup(minigame.Value);
                }
            }

            // give some money
            if (newLevel % 5 != 0) {
                int coinRewarded = 40 * (newLevel / 5) + 10 * (newLevel % 5);
                AddCoins(coinRewarded);
            }

            // set the needs to at least 75% for good measure
            funNeed.SetToAndIgnoreThresholds(Mathf.Max(funNeed.percentage, .75f));
            hungerNeed.SetToAndIgnoreThresholds(Mathf.Max(hungerNeed.percentage, .75f));
            hygieneNeed.SetToAndIgnoreThresholds(Mathf.Max(hygieneNeed.percentage, .75f));

            // trigger level up animation
            levelUpAnimation.StartAnimation();

            // The appreciation animation plays only if the avatar is currently idle, so other
            // animations are not interrupted.
            if(petObject.activeAvatar.animator.GetCurrentAnimatorStateInfo(0).IsName("new idle")) {
                petObject.activeAvatar.PlayAppreciation();
                petObject.activeAvatar.PlayIdle(false);
            }
        }

        #region Singleton
        public static Pet GetInstance() 
        {
            return _instance;
        }
        #endregion
    }
}
