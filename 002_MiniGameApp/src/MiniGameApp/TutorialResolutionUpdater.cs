/*
 * Chooses the tutorial image's sprite each time it is enabled, based on the main camera's aspect
 * ratio.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class TutorialResolutionUpdater : MonoBehaviour
    {
        public Sprite fourByThree;
        public Sprite SixteenByNine;

        void OnEnable()
        {
            // A ratio of at least 1.6 selects the wide sprite: 16:9 (about 1.78) gets
            // SixteenByNine, while 4:3 (about 1.33) gets fourByThree.
            if (Camera.main.aspect >= (16.0f / 10.0f)) {
                GetComponent<UnityEngine.UI.Image>().sprite = SixteenByNine;
            } else {
                GetComponent<UnityEngine.UI.Image>().sprite = fourByThree;
            }
        }

        void OnDestroy()
        {
            fourByThree = null;
            SixteenByNine = null; 
        }
    }
}
