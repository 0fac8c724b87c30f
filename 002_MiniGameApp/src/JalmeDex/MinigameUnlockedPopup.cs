using UnityEngine;
using UnityEngine.UI;
using System;

namespace JalmeDex
{
    /// <summary>
    /// Announces a minigame unlocked by a level up, by its title. Player fills minigameType and
    /// toCallOnComplete right after spawning it.
    /// </summary>
    public class MinigameUnlockedPopup : MonoBehaviour
    {
        public Text minigameNameText;

        [HideInInspector] public MinigameType minigameType;
        [HideInInspector] public Action toCallOnComplete;

        /// <summary>
        /// Start runs after the fields were set, on the popup's first activation.
        /// </summary>
        void Start()
        {
            minigameNameText.text = minigameType.GetName();
        }

        public void Close()
        {
            LeanTween.scale(this.gameObject, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(OnFinishCloseAnimation);
        }

        void OnFinishCloseAnimation()
        {
            if (toCallOnComplete != null)
            {
                // Lets Player show the next queued popup.
                toCallOnComplete();
            }

            Destroy(this.gameObject);
        }
    }
}
