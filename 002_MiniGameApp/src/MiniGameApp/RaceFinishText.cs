/*
 * Freezes the animators on this object and its active children by setting their speed to 0 when
 * the minigame scene pauses, and restores speed 1 on resume. The pause subscription lasts from
 * Start to OnDestroy.
 */
using UnityEngine;
using MiniGameApp;

namespace MiniGameApp {
	public class RaceFinishText : MonoBehaviour {

		// Use this for initialization
		void Start () 
		{
			MiniGameScene.SetPause += OnMinigamePause;

		}

		void OnDestroy()
		{
			MiniGameScene.SetPause -= OnMinigamePause;
		}
			
		void OnMinigamePause()
		{
			if (MiniGameScene.instance.IsPause) {
				Animator[] animators = GetComponentsInChildren<Animator> (false);
				for (int i = 0; i < animators.Length; i++) {
					animators [i].speed = 0f;
				}
			} else {
				Animator[] animators = GetComponentsInChildren<Animator> (false);
				for (int i = 0; i < animators.Length; i++) {
					animators [i].speed = 1f;
				}
			}
		}
	}
}
