/*
 * Holds a popup shown once per app version and an achievement button. UpdatesPopup animates in
 * with scale and alpha unless PlayerPrefs already has a key named after the current version. It
 * sets that key when it animates out, so it next appears after a version change. Achievement, when
 * clicked, asks the AchievementsPopup above it to open its achievement type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JalmeDex;

[RequireComponent(typeof(CanvasGroup))]
public class UpdatesPopup : MonoBehaviour {

	public AnimationCurve showPopupScaleAnim;
	public AnimationCurve hidePopupScaleAnim;
	public float animSpeed;

	CanvasGroup canvasGroup;
	
	// Use this for initialization
	void Start ()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		// Places the popup over the scene object named ProfileSelection.
		this.transform.position = GameObject.Find("ProfileSelection").transform.position;
	}

	public void ShowUpdatesPopup()
	{
		if(PlayerPrefs.HasKey(Application.version))
			this.gameObject.SetActive(false);
		else
			StartCoroutine(AnimateShow());
	}
	
	IEnumerator AnimateShow() {
	
		float t = 0;
	
		while(t < 1) {
	
			transform.localScale = Vector3.one * showPopupScaleAnim.Evaluate(t); 
			canvasGroup.alpha = showPopupScaleAnim.Evaluate(t);
	
			// animSpeed is the animation's length in seconds: with 0.5, t reaches 1 after about
			// half a second.
			t += Time.deltaTime / animSpeed;
	
			yield return null;
	
		}
	
		transform.localScale = Vector3.one * showPopupScaleAnim.Evaluate(1);
		canvasGroup.alpha = showPopupScaleAnim.Evaluate(1);
	}

    IEnumerator AnimateHide()
    {

        float t = 0;

        while (t < 1)
        {

            transform.localScale = Vector3.one * hidePopupScaleAnim.Evaluate(t);
            canvasGroup.alpha = hidePopupScaleAnim.Evaluate(t);
            t += Time.deltaTime/animSpeed;
            yield return null;

        }

        transform.localScale = Vector3.one * hidePopupScaleAnim.Evaluate(0);
        this.gameObject.SetActive(false);

        // Because the version is recorded here, the popup counts as seen only once it is closed,
        // not when it opens.
        PlayerPrefs.SetInt(Application.version, 1);

    }

    public void CloseUpdatesPopup()
    {
        StartCoroutine(AnimateHide());
    }
}

namespace JalmeDex
{
	public class Achievement : BaseButton {
		public AchievementType type;
	
		public void SetupAchievement(AchievementType type, Sprite sprite) {
			this.type = type;
			GetComponent<Image>().sprite = sprite;
		}
	
		protected override void OnClick() {
			base.OnClick();
			this.GetComponentInAncestors<AchievementsPopup>().OpenAchievement(type);
		}
	}
}
