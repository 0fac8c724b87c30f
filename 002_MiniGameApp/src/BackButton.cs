/*
 * Turns an Escape key press, which Unity also reports for the Android back key, into a click on
 * this object's Button. In the pet care scene, while any of three tutorial objects exists, the
 * press only plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using JalmeDex;

public class BackButton : MonoBehaviour {
    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(Application.loadedLevelName == "PetCareScene") {
                // GameObject.Find returns only active objects, so a deactivated tutorial does not
                // block the press.
                if (GameObject.Find("PetCareTutorial") || GameObject.Find("InventoryTutorial") || GameObject.Find("AchievementTutorial"))
                {
                    Debug.Log("back button is disabled");
                    AudioManager.PlayOneShot("buttonsfx");
                }
                else
                {
                    GetComponent<Button>().onClick.Invoke();
                }
            } else {
                GetComponent<Button>().onClick.Invoke();
            }
        }
    }
}
