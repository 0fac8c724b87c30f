using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    /// <summary>
    /// Lists every achievement as a button, earned ones with their own icon and the rest with the
    /// locked icon; a button opens that achievement's details.
    /// </summary>
    public class AchievementsPopup : FloatingPetCarePopup
    {
        #region Data Members
        public Achievement achievementPrefab;
        public Transform achievementContainer;
        public Sprite lockedSprite;

        public GameObject detailWindow;
        public Image detailIcon;
        public Text detailTitle;
        public Text detailDescription;

        /// <summary>
        /// Shown on opening until the achievement tutorial is done, or when help asked for it
        /// again.
        /// </summary>
        public GameObject tutorialObject;

        /// <summary>
        /// One button per AchievementType, in enum order, made on the first opening.
        /// </summary>
        private Achievement[] achievements;
        #endregion

        #region Methods
        /// <summary>
        /// The icons are refreshed on every opening, so achievements earned since show as earned.
        /// </summary>
        public override void OpenPopup()
        {
            base.OpenPopup();

            SetupAchievements();
            detailWindow.SetActive(false);

            ProfileData profile = AppMain.GetAppMainInstance().player.GetProfileData();
            if (tutorialObject != null && (!profile.IsAchievementTutorialDone || AchievementTutorial.forceThisTutorial))
            {
                AchievementTutorial.forceThisTutorial = false;
                tutorialObject.SetActive(true);
            }
        }

        private void SetupAchievements()
        {
            System.Array types = System.Enum.GetValues(typeof(AchievementType));
            if (achievements == null)
            {
                achievements = new Achievement[types.Length];
                for (int i = 0; i < achievements.Length; i++)
                {
                    achievements[i] = Instantiate(achievementPrefab);
                    achievements[i].transform.SetParent(achievementContainer, false);
                }
            }

            for (int i = 0; i < achievements.Length; i++)
            {
                AchievementType type = (AchievementType)types.GetValue(i);
                achievements[i].SetupAchievement(type, GetIcon(type));
            }
        }

        /// <summary>
        /// Shows the details of one achievement; its title and description show whether it is
        /// earned or not, so the player can see how to earn it.
        /// </summary>
        public void OpenAchievement(AchievementType type)
        {
            AchievementTypeHelper data = type.GetData();
            detailIcon.sprite = GetIcon(type);
            detailTitle.text = data.title;
            detailDescription.text = data.description;
            detailWindow.SetActive(true);
        }

        private Sprite GetIcon(AchievementType type)
        {
            return AchievementManager.GetInstance().HasEarnedAchievement(type) ? type.GetData().GetSprite() : lockedSprite;
        }
        #endregion
    }
}
