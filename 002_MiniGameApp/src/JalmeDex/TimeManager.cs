using System;
using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// Lowers pet needs by the time since the profile's saved time. This runs on start, on
    /// regaining focus and on profile load. The time is saved on focus loss, quit and logout, and
    /// each time it is applied.
    /// </summary>
    public class TimeManager : MonoBehaviour
    {
        /// <summary>
        /// Fractions of a full need (range 0..1) lost per second away.
        /// </summary>
        private const float HUNGER_DECAY_PER_SECOND = 3.3670036e-05f;
        private const float HYGIENE_DECAY_PER_SECOND = 2.2222222e-05f;
        private const float FUN_DECAY_PER_SECOND = 3.9682538e-05f;

        void Start()
        {
            ApplyTime();
        }

        void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
            {
                ApplyTime();
            }
            else
            {
                SaveTime();
            }
        }

        void OnApplicationQuit()
        {
            SaveTime();
        }

        public void OnProfileLogout()
        {
            SaveTime();
        }

        public void OnProfileLoad()
        {
            ApplyTime();
        }

        private void SaveTime()
        {
            DateTime timeNow = DateTime.Now;
            ProfileData profile = AppMain.GetAppMainInstance().player.GetProfileData();
            // Nothing is saved when no profile is loaded.
            if (profile != null)
            {
                profile.lastLoginTime = timeNow;
                AppMain.GetAppMainInstance().SaveData();
            }
        }

        private void ApplyTime()
        {
            ProfileData profile = AppMain.GetAppMainInstance().player.GetProfileData();
            if (profile != null)
            {
                ApplyTimeToProfile(profile);
            }
        }

        private void ApplyTimeToProfile(ProfileData profile)
        {
            DateTime timeNow = DateTime.Now;
            DateTime lastTimeLoggedIn = profile.lastLoginTime;

            // Uses local clock time. If the clock moved backwards the gap is negative, and needs
            // rise but are capped at 1.
            float secondsSinceLastLogin = (float)(timeNow - lastTimeLoggedIn).TotalSeconds;

            PetType[] petTypes = ((PetType[])Enum.GetValues(typeof(PetType)));

            for (int i = 0; i < petTypes.Length; i++)
            {
                PetData pet = profile.GetPet(petTypes[i]);
                if (pet != null)
                {
                    pet.SetNeeds(
                        Mathf.Clamp01(pet.hungerNeedPercentage - HUNGER_DECAY_PER_SECOND * secondsSinceLastLogin),
                        Mathf.Clamp01(pet.hygieneNeedPercentage - HYGIENE_DECAY_PER_SECOND * secondsSinceLastLogin),
                        Mathf.Clamp01(pet.funNeedPercentage - FUN_DECAY_PER_SECOND * secondsSinceLastLogin));
                }
            }

            // The time is advanced with the decayed values, so the same interval is not charged
            // again; both are persisted before the live pet reads them.
            profile.lastLoginTime = timeNow;
            AppMain.GetAppMainInstance().SaveData();
            
            //Apply changes to the pet object if it exists.
            if (AppMain.GetAppMainInstance().petObject != null)
            {
                // Makes the pet in the scene reload its needs from the updated data.
                AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().SetupNeeds();
            }
        }
    }
}
