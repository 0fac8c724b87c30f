/*
 * Runs the pet care scene. On start it shows the care tutorial when needed, puts up the pet's
 * equipped background, and grants achievements for days since adoption and for owning every pet.
 * It also runs the conversion of the saved accessories. It keeps one spawned care object at a
 * time, destroying the previous one before placing a new one on the canvas. It swaps the
 * background object only when the equipped background changes, then frees unused assets a frame
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace JalmeDex{
	[RequireComponent(typeof(PetCareScene))]
	public class PetCareManager : MonoBehaviour
	{
		public float						minXSpawnRange = -8.0f;
		public float						maxXSpawnRange = 8.0f;

		public GameObject currentPetCareObject;
		public GameObject tutorialObject;
		public GameObject background { get; protected set; }

		private Player player;
		
		private static PetCareManager __instance;
		
		void Awake ()
		{
			if (tutorialObject == null)
			{
				Debug.LogError("Tutorial should not be null!");
			}
			
			// Every Awake overwrites the shared instance, so GetInstance returns the manager that
			// woke most recently.
			__instance = this;
		}

		// Use this for initialization
		void Start ()
		{
			// SetupTutorial reads the profile through this player, so the player has to be set
			// before that call.
			player = AppMain.GetAppMainInstance().player;
			if (player == null)
			{
				Debug.LogError("_player should not be null!");
			}


			SetupTutorial();
			UpdateBackground();

			// achievement or days adopted

			PetData petData = Pet.GetInstance().petData;
			// Days counts whole days, so 8 days since adoption grants the day and week
			// achievements but not the month one.
			TimeSpan diff = DateTime.Now - petData.adoptionTime;
			if(diff.Days >= 1){
				AchievementManager.GetInstance().EarnAchievement (AchievementType.PetHappyDay, true);
			}	
			if(diff.Days >= 7){
				AchievementManager.GetInstance().EarnAchievement (AchievementType.PetHappyWeek, true);
			}
			if(diff.Days >= 30){
				AchievementManager.GetInstance().EarnAchievement (AchievementType.PetHappyMonth, true);
			}

			// achievement for having all pets
			if (player.GetProfileData ().petData.Count == Enum.GetValues (typeof(PetType)).Length - 1) {
				AchievementManager.GetInstance ().EarnAchievement(AchievementType.UltimateAnimalLover, true);
			}

			PreLoadEquippableItems ();
		}

		private void SetupTutorial()
		{
			if (tutorialObject != null)
			{
				// The tutorial is shown when the profile has not finished it, or when the one-time
				// force flag is set.
				if (!player.GetProfileData().IsPetCareTutorialDone || PetCareTutorial.forceThisTutorial)
				{
					if (PetCareTutorial.forceThisTutorial)
					{
						// Clearing the flag makes the forced run happen once, and that run is not
						// treated as the first tutorial.
						PetCareTutorial.forceThisTutorial = false;
						tutorialObject.GetComponent<TutorialController>().isFirstTutorial = false;
					}
					
					ItemData [] food = player.GetProfileData ().foodItems;
					int foodCount = 0;
					if(food != null)
					{
						for (int i = 0; i < food.Length; i++) 
						{
							foodCount += food[i]._itemAmount;
						}
					}
					
					// When the food stacks sum to zero or less, or there is no food array, the
					// tutorial is also not treated as the first one.
					if (foodCount <= 0)
					{
						tutorialObject.GetComponent<TutorialController> ().isFirstTutorial = false;
					}

					tutorialObject.SetActive(true);
				}
			}
		}

		private void PreLoadEquippableItems()
		{
						// Runs the conversion for every saved accessory; the results are not
						// stored here.
						EquipData[] equips = AppMain.GetAppMainInstance().player.GetProfileData().accessories;
						for (int i = 0; i < equips.Length; i++)
						{
							EquippableItem e = equips[i].ConvertToEquippableItem();
						}
		}

		public bool UpdateBackground()
		{
			AppMain appMain = AppMain.GetAppMainInstance();
			PetType petType = appMain.petObject.GetComponent<Pet>().petData.petType;

			BackgroundEquip newEquip = appMain.player.GetProfileData().GetEquippedBackground(petType);

			if (background != null)
			{
				BackgroundEquip currentEquip = background.GetComponent<BackgroundEquip>();
				// The same item ID means there is nothing to change, so false is returned and the
				// existing object stays.
				if(currentEquip.itemID == newEquip.itemID)
				{
					return false;
				}
				Destroy(background);
				// Destroy takes effect at the end of the frame, so the unload waits a frame so
				// that the old background's assets count as unused.
				StartCoroutine(ReleaseMemoryLater());
			}
			
			// The new background is created at the origin; returning true tells the caller the
			// background changed.
			background = Instantiate(newEquip.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			return true;
		}
		
		private IEnumerator ReleaseMemoryLater()
		{
			yield return null;
			
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		public UsablePetCareObject SpawnUsablePetCareObject(UsableItem prefabToSpawn, bool spawnToCanvas = true)
		{	
			//create a new PetCareItem
			
			if (currentPetCareObject != null)
			{
				// Only one care object lives at a time, and the previous one is removed through
				// its own DestroyMe.
				currentPetCareObject.GetComponent<UsablePetCareObject>().DestroyMe();
			}

			//inject the new PetCareItem with the data
			GameObject newItem = Instantiate(prefabToSpawn.gameObject, Vector3.one * 100000.0f, Quaternion.identity) as GameObject;


			if (spawnToCanvas)
			{
				// Parents the item to the first Canvas found. SetParent keeps world scale by
				// default, so the prefab's local scale is set again afterward.
				newItem.transform.SetParent(FindObjectOfType<Canvas>().transform);
				newItem.transform.localScale = prefabToSpawn.transform.localScale;
			}

			currentPetCareObject = newItem;
			
			return newItem.GetComponent<UsablePetCareObject>();
		}
		
		public EquippableItem SpawnEquippablePetCareObject(EquippableItem prefabToSpawn, bool spawnToCanvas = true)
		{	
			//create a new PetCareItem
			
			if (currentPetCareObject != null)
			{
				// Here the previous object is torn down through AccessoryEquip, whichever spawn
				// method created it.
				currentPetCareObject.GetComponent<AccessoryEquip>().DestroyMe();
			}
			
			//inject the new PetCareItem with the data
			GameObject newItem = Instantiate(prefabToSpawn.gameObject, Vector3.one * 100000.0f, Quaternion.identity) as GameObject;

			if (spawnToCanvas)
			{
				newItem.transform.SetParent(FindObjectOfType<Canvas>().transform);
				newItem.transform.localScale = prefabToSpawn.transform.localScale;
			}
			
			currentPetCareObject = newItem;

			return newItem.GetComponent<EquippableItem>();
		}
		
		public static PetCareManager GetInstance()
		{
			return __instance;
		}
	}
}
