/*
 * Plays each clip the assigned MicrophoneRecorder finishes through the assigned AudioSource.
 */
using UnityEngine;
using JalmeDex;

public class RecordButton : MonoBehaviour {

	public MicrophoneRecorder recorder;
	public AudioSource source;
	
	void Start () {
		recorder.onFinishRecording += OnFinishRecording;
	}

	private void OnFinishRecording(AudioClip clip) {
		source.clip = clip;
		source.Play();
	}
}
