/*
 * Entry point for the pet care scene. Start hooks up the persistent pet's need listeners, and both
 * exit paths remove them before the scene changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex{
    public class PetCareScene : MonoBehaviour {
        public GameObject petObject;
        
        void Awake() {
            if (petObject == null) {
                Debug.LogError("petObject should not be null!");
            }
        }
        
        // Use this for initialization
        void Start () {
            AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().SetupNeedListeners();
            
        }
        
        public void OnGoToMiniGameButtonClicked() {
            AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().RemoveNeedListeners();
            SceneHelper.ChangeSceneTo ("MiniGameScene");
        }
        
        public void ExitToFrontScene(){
            AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().RemoveNeedListeners();
            // Going back to the front scene also logs the profile out and clears the current pet
            // type, so the next visit starts from selection.
            AppMain.GetAppMainInstance().GetComponent<TimeManager>().OnProfileLogout();
            AppMain.GetAppMainInstance().player.SetCurrentPetType(PetType.NONE);
            SceneHelper.ChangeSceneTo ("FrontScene");
        }
    }
}
