/*
 * Scene controller for the kitten mini game. It starts the game state and handles retry, help and
 * home navigation, with optional confirmation popups that restore the settings screen on cancel.
 */
using UnityEngine;

namespace MiniGameApp.Kitten {
public class KittenGameController : MonoBehaviour {
    private static KittenGameController __instance;

    void Awake() {
        // The first instance wins; a destroyed instance compares equal to null in Unity, so the
        // controller from a reloaded scene replaces it.
        if (__instance == null) {
            __instance = this;
        }
    }

    void Start() {
        AudioManager.PlayBGM(BGMType.None, 1f);
    }

    private void OnEnable() {
        MiniGameScene.SetPause += OnPause;
    }

    private void OnDisable() {
        MiniGameScene.SetPause -= OnPause;
    }

    public void StartMiniGame() {
        MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.Game);

        Debug.Log("[KittenGameController] Starting Game.");
    }

    /// <summary>
    /// Unlike the dog race retry, this reload does not set MiniGameScene.isRetry.
    /// </summary>
    public void Retry(bool showPopUp) {
        MiniGameScene.instance.settingsScreen.SetActive(false);

        if (showPopUp) {
            JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to retry?", OnRetry, OnCloseConfirmationPopUp, true);
        } else {
            OnRetry();
        }
    }

    private void OnRetry() {
        SceneHelper.ChangeSceneTo(Application.loadedLevelName);
    }

    private void OnCloseConfirmationPopUp() {
        MiniGameScene.instance.settingsScreen.SetActive(true);
    }

    private void OnPause() {
        
    }

    public void Help() {
        // Stops this controller's coroutines before reloading the current scene.
        StopAllCoroutines();
        SceneHelper.ChangeSceneTo(Application.loadedLevelName);
    }

    public void Home(bool showPopUp) {
        MiniGameScene.instance.settingsScreen.SetActive(false);

        if (showPopUp) {
            JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to quit?", OnHome, OnCloseConfirmationPopUp, true);
        } else {
            OnHome();
        }
    }

    private void OnHome() {
        SceneHelper.ChangeSceneTo("PetCareScene");
    }

    public static KittenGameController GetInstance() {
        return __instance;
    }
}
}
