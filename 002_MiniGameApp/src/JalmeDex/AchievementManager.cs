using UnityEngine;
using System.Collections.Generic;

namespace JalmeDex
{
    [RequireComponent(typeof(Player))]
    public class AchievementManager : MonoBehaviour
    {
        /// <summary>
        /// This is the default prefab.
        /// </summary>
        public AchievementUnlockedPopup achievementPrefab;
        /// <summary>
        /// This is the list of achievements you got in this playthrough.
        /// </summary>
        private List<AchievementType> _gainedAchievements;

        /// <summary>
        /// It is expected that this data is the current loaded profile.
        /// </summary>
        private ProfileData _playerProfile;

        /// <summary>
        /// The first manager to wake stays the instance; later ones stay live but GetInstance never
        /// returns them.
        /// </summary>
        private static AchievementManager __instance;

        /// <summary>
        /// Gets the array of achievements the player currently has.
        /// </summary>
        public AchievementType[] gainedAchievements
        {
            get
            {
                // A copy, so callers cannot change the earned list through it.
                return _gainedAchievements.ToArray();
            }
        }

        #region Calls

        void Awake()
        {
            if (__instance != null)
            {
                return;
            }
            __instance = this;
        }

        /// <summary>
        /// Sets the gained achievements based on the profile that is assumed to be loaded.
        /// </summary>
        /// <param name="playerProfile">The player's profile.</param>
        public void SetPlayerProfile(ProfileData playerProfile)
        {
            Debug.Log("[AchievementManager] Loading Achievements of Player: " + playerProfile.profileName);
            _playerProfile = playerProfile;
            if (_playerProfile.gainedAchievements != null)
            {
                // A null stored string starts an empty list; an empty string gives the same result
                // through the parser.
                _gainedAchievements = ConvertStringToAchievements(_playerProfile.gainedAchievements);
                Debug.Log("[AchievementManager] Loaded Achievements. Count = " + _gainedAchievements.Count);
            }
            else
            {
                _gainedAchievements = new List<AchievementType>();
                Debug.Log("[AchievementManager] Initializing Achievements. Count = " + _gainedAchievements.Count);
            }
        }

        /// <summary>
        /// Call this to say you earned an achievement this playthrough.
        /// </summary>
        /// <param name="achievement">The achievement you got this playthrough.</param>
        /// <returns>Returns true if it's the first time earning, otherwise false if already earned.</returns>
        public bool EarnAchievement(AchievementType achievement, bool showAchievementGetPopup = true)
        {
            // A repeat earn returns false with no save and no popup.
            if (HasEarnedAchievement(achievement))
            {
                return false;
            }
            _gainedAchievements.Add(achievement);

            //save to memory
            if (_playerProfile != null)
            {
                string actualAchievementString = ConvertAchievementsToString(_gainedAchievements);
                _playerProfile.SetGainedAchivements(actualAchievementString);
                ProfileSaverLoader.SaveProfileData(_playerProfile);
            }

            if (showAchievementGetPopup)
            {
                SpawnAchievementGetPopup(achievement);
            }
            return true;
        }

        /// <summary>
        /// This instantiates the achievement get popup.
        /// </summary>
        /// <param name="type"></param>
        private void SpawnAchievementGetPopup(AchievementType type)
        {
            AchievementUnlockedPopup newPrefab = Instantiate(achievementPrefab);
            newPrefab.type = type;
            GameObject canvasByTag = GameObject.FindGameObjectWithTag("MainCanvas");
            // Uses the canvas tagged MainCanvas, else any canvas found.
            Canvas canvasToUse = canvasByTag != null ? canvasByTag.GetComponent<Canvas>() : FindObjectOfType<Canvas>();
            newPrefab.transform.SetParent(canvasToUse.transform, false);
        }

        /// <summary>
        /// Checks if you have earned the given achievement.
        /// </summary>
        /// <param name="achievement"></param>
        /// <returns></returns>
        public bool HasEarnedAchievement(AchievementType achievement)
        {
            return _gainedAchievements.Contains(achievement);
        }

        //CONVERTERS
        private string ConvertAchievementsToString(List<AchievementType> achievements)
        {
            // Reordering or inserting enum members changes the stored meaning of saved profiles.
            System.Array types = System.Enum.GetValues(typeof(AchievementType));
            string achievementString = string.Empty;
            int currentIndex = 0;
            foreach (AchievementType type in achievements)
            {
                string index = System.Array.IndexOf(types, type).ToString();
                achievementString += index + ";";
                currentIndex++;
            }
            return achievementString;
        }

        private List<AchievementType> ConvertStringToAchievements(string achievementsString)
        {
            // The trailing semicolon leaves an empty last entry, which the loop skips.
            string[] achievementsArray = achievementsString.Split(new char[] { ';' });
            List<AchievementType> achievements = new List<AchievementType>(achievementsArray.Length);
            System.Array types = System.Enum.GetValues(typeof(AchievementType));
            foreach (string str in achievementsArray)
            {
                if (string.IsNullOrEmpty(str))
                {
                    continue;
                }
                // int.Parse throws on text that is not a number, and GetValue throws on an index
                // past the enum's length.
                int index = int.Parse(str);
                AchievementType type = (AchievementType)types.GetValue(index);
                achievements.Add(type);
            }
            return achievements;
        }

        #endregion Calls

        #region Helpers

        public static AchievementManager GetInstance()
        {
            return __instance;
        }

        #endregion Helpers
    }
}
