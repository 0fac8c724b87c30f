/*
 * Wires the UI Button's click to ExitSimonSays, which returns the UI to Game mode and stops the
 * game's coroutines.
 */
using UnityEngine;

namespace MiniGameApp.AR {
	public class SimonSaysBackButton : MonoBehaviour
	{

		// Use this for initialization
		void Start () {
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(BackToDefaultview);
		}

		void BackToDefaultview () {
			ARSimonSays.GetInstance().ExitSimonSays();
		}
	}
}
