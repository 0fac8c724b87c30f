using UnityEngine;
using System;

namespace JalmeDex
{
    /// <summary>
    /// Base of the unlock and achievement popups: Close shrinks the popup away, then calls
    /// toCallOnComplete (when set) and destroys it.
    /// </summary>
    public class UnlockPopup : MonoBehaviour
    {
        [HideInInspector] public Action toCallOnComplete;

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
