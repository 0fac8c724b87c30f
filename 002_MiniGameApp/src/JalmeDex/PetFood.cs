/*
 * Lets the player drag a food item across the UI canvas to the pet's mouth, then plays a timed
 * eating sequence. While dragging, Update follows the pointer. When the pointer comes within one
 * unit of the mouth and the pet is not full, eating begins: LateUpdate pins the item to the mouth,
 * and EatingAnimation swaps bite sprites, raises hunger, updates stats and the fruit salad
 * achievement, consumes the item and saves. Releasing the mouse before that cancels feeding and
 * destroys the item.
 */
using System.Collections;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;


namespace JalmeDex
{
    public class PetFood : UsablePetCareObject
    {

		/// <summary>
		/// Stat keys are this prefix plus an item name, for example fruitfoodcount_Apple.
		/// </summary>
		public const string STAT_FOOD_PREFIX = "fruitfoodcount_";

        public enum FoodType { Default, Fruit }

        public FoodType foodType;

        public float hungerIncreaseAmount;
        public Sprite[] biteSprites;
        public ParticleSystem foodCrumbs;

        public const float MAXIMUM_DISTANCE = 1f;
        /// <summary>
        /// Total eating time in seconds, split evenly across the bite sprites.
        /// </summary>
        public const float EATING_DURATION = 3f;
        private AudioPlayer chewingSFXPlayer;

        private bool isBeingEaten = false;

		/// <summary>
		/// Fruits counted toward the fruit salad achievement.
		/// </summary>
		public static readonly string[] FRUIT_FOODS = new string[] { "Apple", "Orange", "Banana", "Kiwi", "Lemon", "Melon", "Peach", "Pear", "Raspberry", "Strawberry", "Tomato" };

        protected override void Start()
        {
            base.Start();

            // The cover is hidden again when the drag is released or eating finishes.
            InteractableCover.GetInstance().gameObject.SetActive(true);
        }


        // Update is called once per frame
        void Update()
        {
            // stop updating if it's being eaten by the pet
            if (isBeingEaten) return;

            // update this object's position
            if (Input.GetMouseButton(0)
                && PetCareManager.GetInstance().currentPetCareObject != null)
            {
                Vector2 position;
                // The item sits on a canvas, so the pointer is mapped into canvas-local space and
                // back to a world position.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, Input.mousePosition, canvas.worldCamera, out position);
                transform.position = canvasTransform.TransformPoint(position);


                // is object close to the mouth?
                Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mouseWorldPoint.z = 0f;

                // get mouth transform
                Transform mouthTransform = Pet.GetInstance().petObject.activeMouth;
                float dist = Vector3.Distance(mouthTransform.position, mouseWorldPoint);
                // The distance is measured from the pointer's world point, not from the item's
                // position.
                if (dist < MAXIMUM_DISTANCE && !pet.hungerNeed.isSatisfied)
                {
                    pet.petObject.activeAvatar.PlayEatingAnimation();
                    this.transform.position = Camera.main.WorldToScreenPoint(mouthTransform.position);
                    chewingSFXPlayer = AudioManager.MakePlayer("chew").Loop();
                    StartCoroutine (EatingAnimation());

                    isBeingEaten = true;
                }
            }


            // Once eating starts, Update returns early, so a release no longer cancels feeding.
            if (Input.GetMouseButtonUp(0))
            {
                // reset viewport
                InteractableCover.GetInstance().gameObject.SetActive(false);

                // go back to idle
                Pet.GetInstance().petObject.activeAvatar.PlayIdleForNeed(NeedType.HUNGER, true);
                PetCareManager.GetInstance().currentPetCareObject = null;
                DestroyMe();
            }
        }

        void LateUpdate()
        {
            if (isBeingEaten)
            {
                // Follows the mouth every frame while eating, after other updates have moved the
                // avatar.
                this.transform.position = Camera.main.WorldToScreenPoint(Pet.GetInstance().petObject.activeAvatar.mouthTransform.position);
            }
        }

        IEnumerator EatingAnimation() {
            // With 3 seconds and 4 bite sprites, each sprite shows for 0.75 s.
            float interval = EATING_DURATION / biteSprites.Length;
            for (int i = 0; i < biteSprites.Length; i++) {
                GetComponent<Image>().sprite = biteSprites[i];
                yield return new WaitForSeconds(interval);
            }

			chewingSFXPlayer.Stop();
            AudioManager.MakePlayer("swallow").SetDestroyOnComplete(true).Play();

            // add the increaseFoodProperty to hunger need
            pet.hungerNeed.IncreaseBy(hungerIncreaseAmount);

			AppMain appMain = AppMain.GetAppMainInstance();
			
			// increase the total # of times this happens
			appMain.player.GetProfileData().statTracker.Add("numberOfTimesEat", 1);
			
			// add fruit food properites
			foreach(string fruitname in FRUIT_FOODS) {
				// Every fruit key gets an Add of 0 before CheckFruitSaladAchievement reads all of
				// them with Get.
				appMain.player.GetProfileData().statTracker.Add(STAT_FOOD_PREFIX + fruitname, 0);
			}
			
			// increment this food
			appMain.player.GetProfileData().statTracker.Add(STAT_FOOD_PREFIX + GetComponent<UsableItem>().itemName, 1);

			// check fruit salad achievement
			if(!AchievementManager.GetInstance().HasEarnedAchievement(AchievementType.FruitSalad))
			{
				CheckFruitSaladAchievement();	
			}


			// decrement the amount of items by one
			appMain.player.GetProfileData().ConsumeFoodItem(GetComponent<UsableItem>().itemID);
			
			// save
			appMain.SaveData();


            // increase other values
            Pet currentPet = Pet.GetInstance();
            currentPet.UpdateUIDisplays();
            currentPet.ResetSleepCounter();

            InteractableCover.GetInstance().gameObject.SetActive(false);
            PetCareManager.GetInstance().currentPetCareObject = null;
            DestroyMe();
        }
		
		/// <summary>
		/// Earns the achievement when at least five different fruits have a count above zero.
		/// </summary>
		private void CheckFruitSaladAchievement()
		{
			int count = 0;
			
			for(int i = 0; i < FRUIT_FOODS.Length; i++)
			{
				string fruitFoodToCheck = FRUIT_FOODS[i];
				Stat fruitStat = AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get(STAT_FOOD_PREFIX + fruitFoodToCheck);
				
				if(fruitStat.intValue > 0)
				{
					count++;
				}
			}
			
			if(count >= 5)
			{
				AchievementManager.GetInstance().EarnAchievement(AchievementType.FruitSalad, true);	
			}					
		}

        /// <summary>
        /// Logs one use of the item ID only when the use lasted more than one second since
        /// startTime.
        /// </summary>
        protected override void SendAnalytics()
        {
            float dur = Time.time - startTime;

            if (dur > 1f)
            {
                SOLNONORAnalytics.SOLNONORAnalyticsClass.GetInstance().LogItemUsage(GetComponent<UsableItem>().itemID, 1);
            }
        }

    }
}
