/*
 * Stores the sound-effect and music settings in PlayerPrefs and keeps two ToggleButtons in step
 * with them. Each key reads as 1 when it is missing. A toggle is shown active only when its stored
 * value is 0.
 */
using UnityEngine;

public class SettingsSetter : MonoBehaviour
{
    #region Constants
    public const string SFX_ENABLED_KEY = "sfxEnabled";
    public const string BGM_ENABLED_KEY = "bgmEnabled";
    #endregion

    #region Data Members
    public ToggleButton sfxButton;
    public ToggleButton bgmButton;
    #endregion

    #region Methods
    void Start()
    {
        // Listeners are added in code, so this runs once per Start, and the buttons are then
        // synced to the stored values.
        sfxButton.button.onClick.AddListener(ToggleSFX);
        bgmButton.button.onClick.AddListener(ToggleBGM);

        UpdateButtons();
    }

    void ToggleSFX()
    {
        Debug.Log("[SettingsSetter] ToggleSFX()");

        // Writes 0 when the button currently reports active and 1 otherwise. UpdateButtons then
        // re-reads the stored value to set the button.
        PlayerPrefs.SetInt(SFX_ENABLED_KEY, (sfxButton.isActive)? 0: 1);
        UpdateButtons();
    }

    void ToggleBGM()
    {
        Debug.Log("[SettingsSetter] ToggleBGM()");

        PlayerPrefs.SetInt(BGM_ENABLED_KEY, (bgmButton.isActive)? 0: 1);
        UpdateButtons();
    }

    void UpdateButtons()
    {
        Debug.Log("[SettingsSetter] UpdateButtons()");

        {
            var isActive = (PlayerPrefs.GetInt(SFX_ENABLED_KEY, 1) == 0);
            sfxButton.SetActiveToggle(isActive);
        }
        {
            var isActive = (PlayerPrefs.GetInt(BGM_ENABLED_KEY, 1) == 0);
            bgmButton.SetActiveToggle(isActive);
        }
    }
    #endregion
}
