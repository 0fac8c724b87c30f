/*
 * Plays the active PlaybackClip's recording through audioSource and starts each soundboard
 * effect's own source when the playhead enters its window. Play, pause, resume and seek also drive
 * ClipAnalyser and raise onClipStartPlaying and onClipStopPlaying. They keep a LeanTween delayed
 * call timed to the recording's remaining length, which ends playback through OnFinishPlaying. The
 * static instance is set in Awake, so other components can fetch it in their Start methods.
 */
using System;
using UnityEngine;
using JalmeDex;

public class PlaybackController : MonoBehaviour {

	public bool isDebugTestClip;
	public AudioClip testClip;

	public event Action onClipStartPlaying = delegate() {};
	public event Action onClipStopPlaying = delegate() {};

	public event Action onPlaybackUpdate = delegate() {};

	private static PlaybackController __instance;

	public ClipAnalyser clipAnalyser { get; private set; }
	public MicrophoneRecorder recorder { get; protected set; }
	public PlaybackClip clip { get; private set; }
	public AudioFile audioFile { get; private set; }

	public AudioSource audioSource;
	public LTDescr ltClipFinishPlaying;

	private bool isPaused;

	void Awake () {
		__instance = this;
	}

	void Start () {
		clipAnalyser = GetComponent<ClipAnalyser>();
		recorder = GetComponent<MicrophoneRecorder>();

		if (isDebugTestClip && testClip != null) {
			CreateNewAudioFile();
			SetRecordedClip(testClip);
		}
	}

	/// <summary>
	/// Only effects whose window holds the playhead and whose source is idle are started, seeked to
	/// the playhead's distance into them. An effect at 2 seconds lasting 1 second, with the
	/// playhead at 2.3, starts at 0.3. Effects are not stopped here; they end on their own because
	/// loop is off.
	/// </summary>
	void Update () {
		if (audioSource.isPlaying) {
			float t = audioSource.time;
			for (int i = 0; i < clip.soundClips.Count; i++) {
				var s = clip.soundClips[i];

				float start = s.timeOffset;
				float end = start + s.clip.length;

				if (t > start && t < end && !s.source.isPlaying) {
					s.source.time = t - start;
					s.source.Play();
				}
			}
		}
	}

	/// <summary>
	/// Unsubscribes from the old clip and destroys its effect sources before replacing it, so stale
	/// effects neither play nor raise updates.
	/// </summary>
	public void SetRecordedClip (AudioClip recordedClip) {
		if (clip != null) {
			clip.onUpdate -= OnPlaybackClipUpdate;
			clip.CleanUp();
		}

		clip = new PlaybackClip(recordedClip);
		clip.onUpdate += OnPlaybackClipUpdate;

		audioSource.time = 0;

		OnPlaybackClipUpdate();
	
		isPaused = false;
	}

	/// <summary>
	/// file.playbackClip must already be loaded, as LoadPlaybackClip does before it calls its
	/// callback.
	/// </summary>
	public void SetLoadedAudioFile (AudioFile file) {
		if (clip != null) {
			clip.onUpdate -= OnPlaybackClipUpdate;
			clip.CleanUp();
		}

		audioFile = file;

		clip = audioFile.playbackClip;
		clip.onUpdate += OnPlaybackClipUpdate;

		audioSource.time = 0;

		OnPlaybackClipUpdate();

		isPaused = false;
	}

	public void CreateNewAudioFile () {
		var data = AppMain.GetAppMainInstance().player.GetProfileData();
		audioFile = data.GenerateNewAudioFile();
	}

	/// <summary>
	/// Writes the wav, then snapshots effect offsets as fractions, then stores the file in the
	/// profile and persists app data.
	/// </summary>
	public void SaveAudioFile () {
		audioFile.SaveRecordingClip(clip.recording);
		audioFile.SetSaves(clip.GetSoundboardClipSaves());
		
		var data = AppMain.GetAppMainInstance().player.GetProfileData();
		data.SetAudioFile(audioFile);
		AppMain.GetAppMainInstance().SaveData();

		OnPlaybackClipUpdate();
	}

	/// <summary>
	/// Resumes from the pause position when paused. Otherwise it starts the recording from
	/// audioSource.time, which SetTime or OnFinishPlaying may have moved.
	/// </summary>
	public void PlayActiveClip (bool triggerEvent = true) {
		if (clip != null && clip.recording != null) {
			if (isPaused) {
				UnPauseAudioSource(triggerEvent);
			} else {
				audioSource.clip = clip.recording;
				PlayAudioSource(triggerEvent);
			}
		}
	}

	public void PauseActiveClip (bool triggerEvent = true) {
		PauseAudioSource(triggerEvent);
	}

	public void SetTime (float time) {
		if (audioSource.clip != null) {
			time = Mathf.Clamp(time, 0, clip.recording.length);
			audioSource.time = time;
			clipAnalyser.audioSource.time = time;
			// Effects are paused so Update starts them again from the new playhead, and a pending
			// end-of-clip call is timed again from it.
			clip.PauseAllClips();
			if (audioSource.isPlaying) {
				ltClipFinishPlaying.cancel(gameObject);
				ltClipFinishPlaying = LeanTween.delayedCall(gameObject, audioSource.clip.length - time, OnFinishPlaying);
			}
			OnPlaybackClipUpdate();
		}
	}

	/// <summary>
	/// Does nothing unless audioSource is playing, so isPaused stays false when pausing while
	/// stopped.
	/// </summary>
	private void PauseAudioSource (bool triggerEvent) {
		if (audioSource.isPlaying) {
			audioSource.Pause();
			clip.PauseAllClips();
			clipAnalyser.PauseClip();
			if (triggerEvent) onClipStopPlaying();

			ltClipFinishPlaying.cancel(gameObject);
			isPaused = true;
		}
	}

	/// <summary>
	/// The delayed call waits the remaining length, so a 10-second clip started at 3 seconds ends 7
	/// seconds later.
	/// </summary>
	private void PlayAudioSource (bool triggerEvent) {
		Debug.Log("[PlaybackController] PlayAudioSource()");
		audioSource.Play();
		clipAnalyser.PlayClip(audioSource.clip);
		
		if (triggerEvent) onClipStartPlaying();

		// A play over a playing clip restarts it, so the end call of the earlier play is dropped.
		if (ltClipFinishPlaying != null) ltClipFinishPlaying.cancel(gameObject);
		ltClipFinishPlaying = LeanTween.delayedCall(gameObject, audioSource.clip.length - audioSource.time, OnFinishPlaying);
		isPaused = false;
	}

	/// <summary>
	/// The pause cancelled the earlier delayed call, so a new one is scheduled for the remaining
	/// time.
	/// </summary>
	private void UnPauseAudioSource (bool triggerEvent) {
		audioSource.UnPause();
		clipAnalyser.UnPauseClip();
		if (triggerEvent) onClipStartPlaying();
		
		ltClipFinishPlaying = LeanTween.delayedCall(gameObject, audioSource.clip.length - audioSource.time, OnFinishPlaying);
		isPaused = false;
	}

	/// <summary>
	/// Reached only when the delayed call fires, which happens when the rest of the clip has played, not
	/// by polling the source.
	/// </summary>
	private void OnFinishPlaying () {
		// Rewinds to 0 and clears the pause so the next play starts from the beginning. The stop
		// event also ends an active RecordAudioListener recording.
		audioSource.Stop();
		SetTime(0);
		isPaused = false;
		onClipStopPlaying();
	}

	private void OnPlaybackClipUpdate () {
		onPlaybackUpdate();
	}

	public static PlaybackController GetInstance () {
		return __instance;
	}
}
