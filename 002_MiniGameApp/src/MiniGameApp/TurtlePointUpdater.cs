/*
 * Each frame, turns the turtle's height into a distance stored on the controller and shows it in
 * metres. For example, y 250 gives 230.5, shown as "230m".
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp
{
    public class TurtlePointUpdater : MonoBehaviour
    {
        private Text _text;

        void Start()
        {
            _text = GetComponent<Text>();
        }

        void Update()
        {
            TurtleGameController.instance.distance = TurtleMovement.instance.transform.position.y / 500 * 461;
            // Only the shown text is clamped to 0–500; the stored distance is not.
            _text.text = ((int) Mathf.Clamp(TurtleGameController.instance.distance, 0, 500)).ToString() + "m";
        }
    }
}
