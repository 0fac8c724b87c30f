/*
 * Blacks out the screen with an Image on the same object, which Awake makes transparent and
 * registers as the static instance. FadeAndLoad waits about one frame's duration in a coroutine,
 * then hands the scene name to SceneHelper.ChangeSceneTo, whose isLoading guard drops repeat
 * requests. Because the coroutine runs on this component, disabling or destroying the object
 * before the wait ends cancels the scene change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {
	
	public bool willFadeIn = false;
	
	private static ScreenFader _instance;

    private Image image;
    
    public float timeToComplete = 1f;
	
	void Awake()
	{
		image = GetComponent<Image>();
		_instance = this;

		image.color = Color.clear;
	}

	public static ScreenFader GetInstance()
	{
		return _instance;
	}
	
	public void FadeAndLoad(string sceneToLoad)
	{
		StartCoroutine(FadeOutAndChangeScene(sceneToLoad));
	}
	
	IEnumerator FadeOut()
	{
		image.color = Color.clear;

		float lerpProgress = 0;
		float targetTime = Time.time+timeToComplete;
		while(lerpProgress < 1)
		{
			lerpProgress = Time.time/targetTime;
			lerpProgress = Mathf.Clamp(lerpProgress, 0, 1);

			image.color = Color.Lerp(Color.clear, Color.black, lerpProgress);
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	IEnumerator FadeOutAndChangeScene(string sceneToChangeTo)
	{
		//Somehow waiting for the next frame instead of FadeOut makes it more stable when the thread
		//is in sleep.
		yield return new WaitForSeconds(Time.deltaTime);
		
		SceneHelper.ChangeSceneTo(sceneToChangeTo);
	}

	IEnumerator FadeIn()
	{
        image.color = Color.black;

        float lerpProgress = 0;
        float targetTime = Time.time + timeToComplete;
        while (lerpProgress < 1)
        {
            lerpProgress = Time.time / targetTime;
            lerpProgress = Mathf.Clamp(lerpProgress, 0, 1);

            image.color = Color.Lerp(Color.black, Color.clear, lerpProgress);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
