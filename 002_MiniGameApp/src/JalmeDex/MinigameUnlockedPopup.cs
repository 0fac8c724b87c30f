using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    /// <summary>
    /// Announces a minigame unlocked by a level up, by its title. Player fills minigameType and
    /// toCallOnComplete right after spawning it.
    /// </summary>
    public class MinigameUnlockedPopup : UnlockPopup
    {
        public Text minigameNameText;

        [HideInInspector] public MinigameType minigameType;

        /// <summary>
        /// Start runs after the fields were set, on the popup's first activation.
        /// </summary>
        void Start()
        {
            minigameNameText.text = minigameType.GetName();
        }
    }
}
