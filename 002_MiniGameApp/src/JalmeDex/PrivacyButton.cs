/*
 * Plays the click sound, then opens the privacy policy page in the system browser.
 */
using UnityEngine;
using JalmeDex;


namespace JalmeDex
{
    public class PrivacyButton : BaseButton {
        protected override void OnClick() 
    	{
            base.OnClick();
            Application.OpenURL("http://www.toymaker.example/privacy-policy");
    	}
    }
}
