/*
 * Pauses every child particle system when the minigame scene's pause event reports a pause and
 * replays them on resume. It subscribes in Start and unsubscribes in OnDestroy, so the static
 * event keeps no handler on a destroyed object.
 */
using UnityEngine;
using MiniGameApp;

namespace MiniGameApp {
	public class RaceCamera : MonoBehaviour {
		// Use this for initialization
		void Start () 
		{
			MiniGameScene.SetPause += OnMinigamePause;
		}

		void OnDestroy () 
		{
			MiniGameScene.SetPause -= OnMinigamePause;
		}

		private bool wasPlaying;
		private void OnMinigamePause()
		{
			if(MiniGameScene.instance.IsPause)
			{
				ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> ();
				// Resume replays all the particles only if the first child system was playing when
				// the pause began.
				wasPlaying = particles [0].isPlaying;

				for (int i = 0; i < particles.Length; i++) {
					particles [i].Pause ();
				}
			}
			else if (wasPlaying)
			{
				ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> ();
				for (int i = 0; i < particles.Length; i++) {
					particles [i].Play ();
				}
			}

		}
	}
}
