using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    public class NeedTutorialPage : TutorialPage
    {
        public Need needToListen;
        public float delayBeforeNextPage;
        public Button skipButton;
        public int numPagesToNext;

        /// <summary>
        /// If this is set to true it will not move to the next page until the mouse button is released.
        /// </summary>
        public bool requireMouseUp = true;

        float startTimeForNextPage;
        bool queuedClosePage;

        public override void OnOpenPage()
        {
            base.OnOpenPage();
            // This subscribes on each page open; it is removed on the first increase or on skip.
            needToListen.signalOnIncreaseNeed += OnNeedIncrease;
            if(skipButton != null)
            {
                skipButton.onClick.AddListener(OnSkip);
            }

        }

        private void OnNeedIncrease(NeedType type)
        {
            // Unsubscribed on the first increase, so only one feed queues the close.
            needToListen.signalOnIncreaseNeed -= OnNeedIncrease;
            this.startTimeForNextPage = Time.time;
            queuedClosePage = true;
        }

        void Update()
        {
            // When the page is queued to close a certain amount of time after they fed hte pet
            // Close the page
            if (queuedClosePage && Time.time - startTimeForNextPage > delayBeforeNextPage)
            {
                // With requireMouseUp on, the close waits until the button is released, even after
                // the delay has passed.
                if (!requireMouseUp || (requireMouseUp && !Input.GetMouseButton(0)))
                {
                    ClosePage();
                }
            }
        }

        private void ClosePage()
        {
            queuedClosePage = false;
            TutorialController tutorialController = this.GetComponentInAncestors<TutorialController>();
            // Skip listener removed here as well, so a reopened page adds only one.
            tutorialController.NextPage();
            if (skipButton != null)
            {
                skipButton.onClick.RemoveListener(OnSkip);
            }
        }

        private void OnSkip()
        {
            queuedClosePage = false;
            needToListen.signalOnIncreaseNeed -= OnNeedIncrease;
            this.skipButton.onClick.RemoveListener(OnSkip);
            TutorialController tutorialController = this.GetComponentInAncestors<TutorialController>();
            // Skip jumps numPagesToNext pages rather than one.
            tutorialController.NextPage(this.numPagesToNext);
        }
    }
}
