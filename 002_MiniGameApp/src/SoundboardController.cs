/*
 * Stores the most recently awakened instance for GetInstance and holds an Inspector-editable list
 * of named audio clips.
 */
using UnityEngine;

public class SoundboardController : MonoBehaviour {
	private static SoundboardController __instance;
	public Clip[] clips; 

	void Awake(){
		__instance = this;
	}
	public static SoundboardController GetInstance(){
		return __instance;
	}

	[System.Serializable]
	public class Clip{
		public AudioClip clip;
		public string clipName;
	}
}
