/*
 * Plays the click sound, then asks SceneHelper to switch to the scene named by sceneName.
 */
using UnityEngine;
using JalmeDex;


public class SceneChangeButton : BaseButton {
	public string sceneName;

	protected override void OnClick() 
	{
        base.OnClick();
        SceneHelper.ChangeSceneTo(sceneName);
	}
}
