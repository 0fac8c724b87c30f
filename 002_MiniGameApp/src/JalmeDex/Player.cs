using UnityEngine;
using System.Collections.Generic;

namespace JalmeDex{
	public class Player: MonoBehaviour
	{
		public int petMaxLevelOnLoad{ get; set; }

		public UnlockedItemPopup unlockedItemPopupPrefab;
		public UnlockedItemPopup unlockedSpecialItemPopupPrefab;

		public MinigameUnlockedPopup unlockedMinigamePopupPrefab;

		public ProfileData 			currentProfile { get; private set;}
		public int pendingCoinsToAdd{ get; private set;}
		public int pendingExpToAdd{ get; private set;}


		private GameObject activePopup;
		private Queue<GameObject> queuedPopups = new Queue<GameObject>();

		private PetType _currentPetType;
		
		void Update()
		{
			// The E key is a test aid of the editor only; it gives no free rewards on a device.
#if UNITY_EDITOR
			if (Input.GetKeyDown(KeyCode.E))
			{
				pendingCoinsToAdd += 20;
				pendingExpToAdd += 30;
				Debug.Log("Adding Pending EXP:" + pendingExpToAdd + " > COINS:" + pendingCoinsToAdd);
			}
#endif
		}
		
		public void ClearPendingData()
		{
			pendingCoinsToAdd = 0;
			pendingExpToAdd = 0;
		}

		public void AddCoins(int val, bool delayed=false)
		{
			if(delayed)
			{
				pendingCoinsToAdd += val;
			}
			else
			{
				GetProfileData().AddCoins(val);
				AppMain.GetAppMainInstance().SaveData();
			}
		}

		public void AddPetEXP(int val, bool delayed=false)
		{	
			if(delayed)
			{
				Debug.Log ("Add Delayed: " + val);
				pendingExpToAdd += val;
				Debug.Log ("New Total To add: " + pendingExpToAdd);
			}
			else
			{
				currentPetData.AddPetEXP(val);
				AppMain.GetAppMainInstance().SaveData();
			}
		}


		public void SpawnItemUnlockPopup(IItem item, bool specialUnlock = false)
		{
			UnlockedItemPopup popup = GameObject.Instantiate(specialUnlock?(unlockedSpecialItemPopupPrefab):(unlockedItemPopupPrefab));
			
			//	if it exists, use the Canvas with the tag "MainCanvas"
			Canvas canvas;
			GameObject canvasGO = GameObject.FindGameObjectWithTag("MainCanvas");
			if (canvasGO != null)
				canvas = canvasGO.GetComponent<Canvas>();
			else
				canvas = GameObject.FindObjectOfType<Canvas>();
			
			popup.transform.SetParent(canvas.transform, false);
			
			popup.item = item;
			popup.toCallOnComplete = this.OnFinishPopup;

			if (activePopup == null)
			{
				activePopup = popup.gameObject;
			}
			else
			{
				popup.gameObject.SetActive(false);
				queuedPopups.Enqueue(popup.gameObject);
			}

			if(specialUnlock)
			{
				activePopup = popup.gameObject;
			}
		}

		public void SpawnMinigameUnlockPopup(MinigameType type)
		{
			MinigameUnlockedPopup popup = GameObject.Instantiate(unlockedMinigamePopupPrefab);
			
			//	if it exists, use the Canvas with the tag "MainCanvas"
			Canvas canvas;
			GameObject canvasGO = GameObject.FindGameObjectWithTag("MainCanvas");
			if (canvasGO != null)
				canvas = canvasGO.GetComponent<Canvas>();
			else
				canvas = GameObject.FindObjectOfType<Canvas>();
			
			popup.transform.SetParent(canvas.transform, false);
			
			popup.minigameType = type;
			popup.toCallOnComplete = this.OnFinishPopup;

			if (activePopup == null)
			{
				activePopup = popup.gameObject;
			}
			else
			{
				popup.gameObject.SetActive(false);
				queuedPopups.Enqueue(popup.gameObject);
			}
		}

		private void OnFinishPopup()
		{
			activePopup = null;
			// Popups wait in the order they came; those gone with a scene left are passed over.
			while (activePopup == null && queuedPopups.Count > 0)
			{
				activePopup = queuedPopups.Dequeue();
			}
			if (activePopup != null)
			{
				activePopup.SetActive(true);
			}
		}
		
		//just sets the current pet type. Gets the data internally.
		public void SetCurrentPetType(PetType petType)
		{
			_currentPetType = petType;
		}
		
		public void SetCurrentPetData(PetData newPetData)
		{
			_currentPetType = newPetData.petType;
		}
		
		public PetData currentPetData
		{
			get
			{
				PetData[] petDataList = currentProfile.petData.ToArray();
				
				if (_currentPetType == PetType.NONE)
				{
					if (petDataList.Length > 0)
					{
						_currentPetType = petDataList[0].petType;
					}
				}
				
				for (int i = 0; i < petDataList.Length; i++)
				{
					if (petDataList[i].petType == _currentPetType)
					{
						return petDataList[i];
					}
				}
				
				return null;
			}
		}

		public ProfileData GetProfileData()
		{
			return currentProfile;
		}

		public void SetCurrentProfile(ProfileData profile)
		{
			currentProfile = profile;
			
			AchievementManager manager = gameObject.GetComponent<AchievementManager>();
			manager.SetPlayerProfile(currentProfile);

			petMaxLevelOnLoad = currentProfile.GetMaxPetLevel();

			AppMain.GetAppMainInstance().GetComponent<TimeManager>().OnProfileLoad();

			Debug.Log("[Player] Setting current profile. Max level = " + petMaxLevelOnLoad);
		}
	}
}
