using UnityEngine;

public class SFXButton : ToggleButton {
    public override void SetActiveToggle(bool setAsActive) {
        base.SetActiveToggle (setAsActive);
        // Toggling passes the opposite of the new toggle state to the audio manager's
        // sound-effects volume setter.
        AudioManager.GetInstance().SetSFXVolume(!setAsActive);
        Debug.Log("[SFXButton] I was toggled.");
    }
}
