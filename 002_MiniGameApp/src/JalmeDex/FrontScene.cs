/*
 * Start button handler that loads the profile selection scene by name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex{
    public class FrontScene : MonoBehaviour {
        public void OnStartGameButtonClicked() {
            SceneHelper.ChangeSceneTo ("ProfileSelectionScene");
        }
    }
}
