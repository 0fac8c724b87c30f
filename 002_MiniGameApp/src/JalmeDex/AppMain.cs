/*
 * Keeps one app root alive across scene loads and exposes the Player found among its children and
 * the ItemLoader on the same object, which the item data classes reach through GetAppMainInstance.
 * A second copy destroys itself at once in Awake. LoadProfileNumber hands a saved profile to the
 * player and then either reapplies its pet data or sends the game to pet selection. SaveData
 * writes the player's current profile back out.
 */
using UnityEngine;
using SOLNONORAnalytics;
using UnityEngine.EventSystems;
namespace JalmeDex
{
    public class AppMain : MonoBehaviour
    {
        public Player player { get; protected set; }
        public ItemLoader itemLoader { get; protected set; }
        public bool isDebugAppMain;
        public PetType debugPetType = PetType.MOUSE;
        public GameObject petObject;
        public GameObject fpsCounterPrefab;

        private static AppMain __instance;
        void Awake()
        {
            if (__instance != null)
            {
                Debug.LogWarning("[AppMain] There is an existing AppMain. Destroying this one.");
                // The duplicate is removed immediately and returns early, so it never replaces
                // __instance or the player and loader references of the surviving root.
                DestroyImmediate(gameObject);
                return;
            }
            __instance = this;
            DontDestroyOnLoad(gameObject);
            player = transform.GetComponentInChildren<Player>();

            itemLoader = GetComponent<ItemLoader>();

            if (isDebugAppMain)
            {
                // Debug mode loads the first entry of the saved profile list, so at least one
                // profile must exist, then forces debugPetType on the player.
                LoadProfileNumber(ProfileSaverLoader.GetProfileList()[0].profileNumber);
                player.SetCurrentPetType(debugPetType);
                Debug.Log("PetType: " + player.currentPetData.petType);
            }

            // With multi-touch off, Unity reports only one touch at a time.
            Input.multiTouchEnabled = false;
        }

        void Start()
        {
            OnLevelWasLoaded();
            SOLNONORAnalytics.SOLNONORAnalyticsClass.CheckIfInstanceExists();
        }

        void OnLevelWasLoaded()
        {
        }

        /// <summary>
        /// Loads the profile number associated.
        /// </summary>
        /// <param name="profileNumber"></param>
        public void LoadProfileNumber(int profileNumber)
        {
            ProfileData loadedProfile = ProfileSaverLoader.LoadProfileData(profileNumber);
            player.SetCurrentProfile(loadedProfile);
            // Pet data left on the player by the loaded profile is passed back through
            // SetCurrentPetData; without it the player must choose a pet first.
            if (player.currentPetData != null)
            {
                player.SetCurrentPetData(player.currentPetData);
            }
            else
            {
                SceneHelper.ChangeSceneTo("PetSelectionScene");
            }
        }

        public void SaveData()
        {
            ProfileSaverLoader.SaveProfileData(player.GetProfileData());
        }

        public static AppMain GetAppMainInstance()
        {
            return __instance;
        }
    }
}
