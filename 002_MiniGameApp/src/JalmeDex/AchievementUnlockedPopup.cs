using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    /// <summary>
    /// Announces a newly earned achievement with its icon, title and description.
    /// AchievementManager sets type right after spawning it, before Start.
    /// </summary>
    public class AchievementUnlockedPopup : UnlockPopup
    {
        public Image icon;
        public Text titleText;
        public Text descriptionText;

        [HideInInspector] public AchievementType type;

        void Start()
        {
            AchievementTypeHelper data = type.GetData();
            icon.sprite = data.GetSprite();
            titleText.text = data.title;
            descriptionText.text = data.description;
        }
    }
}
