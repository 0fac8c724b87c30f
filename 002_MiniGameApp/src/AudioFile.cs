/*
 * Describes one saved recording: its identifier names a hidden .wav under the app's persistent
 * data folder, and its soundboard saves place effects as fractions of the recording's length.
 * LoadPlaybackClip reads that file back on the SoundboardController's coroutine runner. It
 * rebuilds a PlaybackClip by matching each save to a soundboard clip by name. OutputClip mixes the
 * effects into the samples and writes a .wav named after the recording to the folder GetOutputPath
 * returns. SavWav does the writing in both save paths.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using JalmeDex;

[Serializable]
public class AudioFile {

	public const string MODULATED_FILENAME_POSTFIX = "_modulated.wav";
	public const string UNMODULATED_FILENAME_POSTFIX = ".wav";
	public const string FILENAME_PREFIX = ".";

	private string _identifier;
	private string _recordingName;
	private SoundboardClipSave[] _saves;

	[NonSerialized]
	public PlaybackClip playbackClip;

	public AudioFile(string identifier, string recordingName) {
		Debug.Log("[AudioFile] New AudioFile: " + identifier + " > " + recordingName);
		_identifier = identifier;
		_recordingName = recordingName;
		_saves = null;
	}

	public string identifier {
		get { return _identifier; }
	}

	public string recordingName {
		get { return _recordingName; }
		set { _recordingName = value; }
	}

	public SoundboardClipSave[] clips {
		get { return _saves; }
		set { _saves = value; }
	}

	/// <summary>
	/// The identifier sits between the "." prefix and ".wav", so identifier abc gives .abc.wav.
	/// SaveRecordingClip, LoadAudioClip and DeleteAudioClip all use this same name.
	/// </summary>
	public string unmodulatedFilename {
		get { return FILENAME_PREFIX + identifier + UNMODULATED_FILENAME_POSTFIX; }
	}

	public string unmodulatedPath {
		get { return Application.persistentDataPath + Path.DirectorySeparatorChar + unmodulatedFilename; }
	}

	public bool hasBeenSavedBefore {
		get { return File.Exists(unmodulatedPath); }
	}

	public void SaveRecordingClip(AudioClip clip) {
		SavWav.Save(Application.persistentDataPath, unmodulatedFilename, clip);
	}

	/// <summary>
	/// Changes clip's sample data in place before saving, so the caller's clip keeps the mix
	/// afterwards.
	/// </summary>
	public void OutputClip (AudioClip clip) {
		if (clips.Length > 0) {
			float[] clipData = new float[clip.samples];
			clip.GetData(clipData, 0);

			for (int i = 0; i < clips.Length; i++) {
				AudioClip soundboardClip = clips[i].clip;

				float[] sbClipData = new float[soundboardClip.samples];
				soundboardClip.GetData(sbClipData, 0);
				// Percentage is a fraction of the recording, so 0.25 on a 1000-sample recording
				// starts the effect at sample 250.
				int offsetStart = (int)(clipData.Length * clips[i].percentage);

				int offset;
				float totalMix = 0;
				float totalSamples = 0;

				for (int j = 0; j < sbClipData.Length; j++) {
					offset = offsetStart + j;
					// Overlapping samples become the average of both, and effect samples past the
					// recording's end are dropped. A 1000-sample effect starting at sample 250 of
					// a 1000-sample recording loses its samples from 750 onward.
					if (offset < clipData.Length) {
						clipData[offset] = clipData[offset] * 0.5f + sbClipData[j] * 0.5f;
					}
				}
			}
			
			clip.SetData(clipData, 0);
		}

		// Saved under the recording name rather than the identifier, and written even when there
		// are no effects.
		SavWav.Save(GetOutputPath() + Path.DirectorySeparatorChar, _recordingName + UNMODULATED_FILENAME_POSTFIX, clip);
	}

	public void SetSaves (SoundboardClipSave[] saves) {
		_saves = saves;
	}

	public void SetRecordingName (string s) {
		recordingName = s;
	}

	public void LoadPlaybackClip (Action<PlaybackClip> callOnComplete) {
		SoundboardController.GetInstance().StartCoroutine(LoadAudioClip(callOnComplete));
	}

	public void DeleteAudioClip () {
		if (File.Exists(unmodulatedPath)) {

			File.Delete(unmodulatedPath);
			Debug.Log("[AudioFile] File Deleted: " + identifier);

		} else {

			Debug.Log("[AudioFile] File not found: " + identifier);

		}
	}

	/// <summary>
	/// On a load error it logs and stops without calling callOnComplete.
	/// </summary>
	private IEnumerator LoadAudioClip (Action<PlaybackClip> callOnComplete) {

		string loadPath = "file://" + unmodulatedPath;
		Debug.Log("[AudioFile] Loading UnModulated: " + loadPath);

		var w = new WWW(loadPath);
		yield return w;

		if (w.error != null) {
			Debug.LogError("[AudioFile] Unmodulated audioFile could not be found.");
			yield break;
		}

		var loadedClip = w.audioClip;
		var playbackClip = new PlaybackClip(loadedClip);

		SoundboardController.Clip[] allSoundboardClips = SoundboardController.GetInstance().clips;

		// Each save takes the first soundboard clip with the same name, and saves with no match
		// add nothing. The fraction turns back into seconds, so 0.5 of a 4-second recording gives
		// an offset of 2 seconds.
		for (int i = 0; i < _saves.Length; i++) {
			for (int j = 0; j < allSoundboardClips.Length; j++) {
				if (_saves[i].name == allSoundboardClips[j].clip.name) {
					playbackClip.AddSoundClip(allSoundboardClips[j].clip, _saves[i].percentage * (loadedClip.length));
					break;
				}
			}
		}

		// Stored on this object before the callback so PlaybackController.SetLoadedAudioFile can
		// read it from here.
		this.playbackClip = playbackClip;
		callOnComplete(playbackClip);
	}

	public static string GetOutputPath () {
		string path = string.Empty;

		if (path == string.Empty) {
			AndroidJNI.AttachCurrentThread();
			// Asks Android's Environment class, through JNI, for the public downloads directory
			// after attaching the current thread to the Java VM.
			AndroidJavaClass jc = new AndroidJavaClass("android.os.Environment");
			string downloadsType = jc.GetStatic<string>("DIRECTORY_DOWNLOADS");
			AndroidJavaObject directory = jc.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", downloadsType);

			path = directory.Call<string> ("getAbsolutePath");
		}

		Debug.Log("OutputPath: " + path);

		return path;
	}

	[Serializable]
	public class SoundboardClipSave {

		public string name;
		public float percentage;
		[NonSerialized]
		public AudioClip clip;

		public SoundboardClipSave (string name, float percentage, AudioClip clip) {
			this.name = name;
			this.percentage = percentage;
			this.clip = clip;
		}
	}
}
