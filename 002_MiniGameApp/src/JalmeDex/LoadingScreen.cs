/*
 * Persistent loading overlay that drives scene changes through a dedicated loading scene.
 * OpenLoadingScene loads that scene. Once Update sees the scene is active, it limits rotation to
 * landscape, frees unused assets and starts an async load of SceneHelper.levelToLoad, holding
 * activation back. When loading has finished, it waits one second, activates the scene and fires
 * the Exit triggers on both animators. DestroyLoadingScreen removes the overlay one second later.
 */
using UnityEngine;
using System.Collections;

namespace JalmeDex
{
	public class LoadingScreen : MonoBehaviour {

        bool isLoadingLevel = false;
        Animator _BGAnimator;
        Animator _LogoAnimator;

        void Awake()
        {
            _BGAnimator = GetComponent<Animator>();
            // Requires a child named LoadingLogo that has an Animator.
            _LogoAnimator = transform.FindChild("LoadingLogo").GetComponent<Animator>();
            
            isLoadingLevel = false;

            // The overlay survives the scene loads it drives, so its exit animations can play
            // after the target scene appears.
            DontDestroyOnLoad(gameObject);
        }

		void Update () 
		{
			if (Application.loadedLevelName == "LoadingScene" && isLoadingLevel == false)
            {
                // Only allow rotation between the landscape orientations
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;

                Screen.orientation = ScreenOrientation.AutoRotation;

                Debug.Log("[LoadingScreen] Forcing GC.");
                Resources.UnloadUnusedAssets();
                System.GC.Collect();

                // Set before the coroutine starts, so later frames in the loading scene do not
                // start a second load.
                isLoadingLevel = true;
                StartCoroutine(LoadLevelAsync());
            }
		}

        public void DestroyLoadingScreen()
        {
            Destroy(gameObject, 1f);
        }

        public void OpenLoadingScene()
        {
            // Clears the helper's loading flag before leaving the current scene.
            SceneHelper.isLoading = false;
            Application.LoadLevel("LoadingScene");
        }

        IEnumerator LoadLevelAsync()
        {
            AsyncOperation async = Application.LoadLevelAsync(SceneHelper.levelToLoad);
            async.allowSceneActivation = false;

            // While activation is off, progress stops at 0.9, so this loop waits until the scene
            // data has finished loading.
            while (async.progress < 0.9f)
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            async.allowSceneActivation = true;

            yield return async;

            _LogoAnimator.SetTrigger("Exit");
            _BGAnimator.SetTrigger("Exit");
        }
	}
}
