/*
 * Captures the audio passing through this component's filter while the active clip plays. When
 * playback stops, it resamples what it caught into a mono clip with the recording's sample count
 * and frequency and raises onFinishRecording. RecordAudioFile subscribes to PlaybackController's
 * stop event and starts playback. The component is enabled only between that call and the end of
 * recording.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RecordAudioListener : MonoBehaviour {

	public event Action<AudioClip> onFinishRecording = delegate(AudioClip c) {};

	private float[] samples;
	private List<float> filterSamples;
	// OnAudioFilterRead runs on the audio thread, so the list is handed over under this lock.
	private readonly object filterSamplesLock = new object();
	private int lastSampleTime;

	private bool isDoneRecording;
	private bool isRecording;

	private static RecordAudioListener __instance;

	void Awake () {
		__instance = this;
	}

	void Start () {
		this.enabled = false;
	}

	public void RecordAudioFile () {
		if (isRecording) {
			Debug.LogError("[RecordAudioListener] Trying to record, but already recording.");
			return;
		}

		filterSamples = new List<float>();
		lastSampleTime = 0;
		isDoneRecording = false;
		isRecording = true;

		var playerInstance = PlaybackController.GetInstance();
		// Any stop event ends the recording, including a pause with triggerEvent true, not only
		// the end of the clip.
		playerInstance.onClipStopPlaying += OnFinishRecording;
		playerInstance.PlayActiveClip();

		Debug.Log("[RecordAudioListener] Starting Playback and Record.");

		this.enabled = true;
	}

	private void OnFinishRecording () {
		Debug.Log("[RecordAudioListener] OnFinishRecording");
		var playerInstance = PlaybackController.GetInstance();
		// Unsubscribes first, so each recording finishes once.
		playerInstance.onClipStopPlaying -= OnFinishRecording;

		Debug.Log("[RecordAudioListener] On Unlink");
		
		AudioClip playedClip = playerInstance.clip.recording;
		List<float> captured;
		// Takes the list and clears the field under the lock, so the audio thread stops appending
		// before the resampling reads it.
		lock (filterSamplesLock) { captured = filterSamples; filterSamples = null; }

		samples = new float[playedClip.samples];

		// The clip has one channel at the recording's frequency and as many samples as the
		// recording reports.
		AudioClip outputClip = AudioClip.Create("NewClip", samples.Length, 1, playedClip.frequency, false);

		Debug.Log("[RecordAudioListener] On Finish create clip");
		
		float[] outputSamples = new float[samples.Length];
		
		int outputLength = samples.Length;
		int capturedCount = captured.Count;
		float lerpFactor = 0;
		float lerpIndex = 0;

		Debug.Log("[RecordAudioListener] Initialized things");
		
		// Captured samples are resampled to the recording's sample count by linear interpolation.
		// For example, 2000 captured samples mapped onto 1000 output samples reads every second
		// one. The last output sample is left at zero, and all of them when nothing was captured.
		for (int i = 0; capturedCount > 0 && i < outputSamples.Length - 1; i++) {
			lerpFactor = (float)i / outputLength;
			lerpIndex = lerpFactor * capturedCount;
			outputSamples[i] = Mathf.Lerp(captured[(int)lerpIndex], captured[Mathf.Min((int)(lerpIndex + 1), capturedCount - 1)], lerpIndex - (int)lerpIndex);
		}

		Debug.Log("[RecordAudioListener] Before outputclip set data");
		
		outputClip.SetData(outputSamples, 0);

		Debug.Log("[RecordAudioListener] After outputclip set data");
		

		filterSamples = null;
		samples = null;

		Debug.Log("[RecordAudioListener] Finished Recording.");

		onFinishRecording(outputClip);

		isRecording = false;
		isDoneRecording = true;
		this.enabled = false;
		
		Debug.Log("[RecordAudioListener] Done with everything!");
	}
	
	/// <summary>
	/// Keeps only the first channel of the interleaved buffer, so 2048 stereo values give 1024
	/// samples.
	/// </summary>
	private void OnAudioFilterRead (float[] data, int channels) {
		if (isRecording && !isDoneRecording) {
			if (filterSamples != null && data != null && channels > 0) {
				float[] dataToAdd = new float[data.Length / channels];
				for (int i = 0, j = 0; i < dataToAdd.Length; i++, j += channels) {
					if (j < data.Length) dataToAdd[i] = data[j];
				}
				lock (filterSamplesLock) { if (filterSamples != null && dataToAdd != null && dataToAdd.Length > 0) filterSamples.AddRange(dataToAdd); }
			}
		}
	}

	public static RecordAudioListener GetInstance () {
		return __instance;
	}
}
