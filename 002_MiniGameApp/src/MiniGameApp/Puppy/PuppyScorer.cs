/*
 * Shows "Score: N" in this object's Text whenever JumbleGameController raises onScoreChange. It
 * subscribes in Start, so the controller's Awake must already have set the instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp.Puppy
{
    public class PuppyScorer : MonoBehaviour
    {
        Text _text;
        // Use this for initialization
        void Start()
        {
            _text = GetComponent<Text>();
            JumbleGameController.GetInstance().onScoreChange += UpdateText;
        }

        void OnDestroy()
        {
            // Unsubscribing needs the controller instance to still be reachable when this object
            // is destroyed.
            JumbleGameController.GetInstance().onScoreChange -= UpdateText;
        }

        void UpdateText()
        {
            _text.text = "Score: " + JumbleGameController.GetInstance().Score;
        }
    }
}
