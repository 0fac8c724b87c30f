/*
 * Toggling passes the opposite of the new toggle state to the audio manager's background music
 * volume setter.
 */
using UnityEngine;

public class BGMButton : ToggleButton {
    public override void SetActiveToggle(bool setAsActive) {
        base.SetActiveToggle (setAsActive);
        AudioManager.GetInstance().SetBGMVolume(!setAsActive);
        Debug.Log("[BGMButton] I was toggled.");
    }
}
