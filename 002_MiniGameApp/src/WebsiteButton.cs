/*
 * Plays the click sound, then opens the configured url in the system browser.
 */
using UnityEngine;
using JalmeDex;


public class WebsiteButton : BaseButton {
    public string url;

    protected override void OnClick() 
	{
        base.OnClick();
        Application.OpenURL(url);
	}
}
