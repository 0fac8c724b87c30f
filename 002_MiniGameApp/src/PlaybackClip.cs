/*
 * Holds a recording plus its soundboard effects, and each effect owns an AudioSource on a new
 * GameObject under the PlaybackController. The list is re-sorted by time offset on add and remove.
 * onUpdate is raised after add, remove, clear and every offset change, and PlaybackController
 * forwards it as its own update event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlaybackClip {
	public List<SoundClip> soundClips;
	
	public event Action onUpdate = delegate() {};
	
	public PlaybackClip(AudioClip clip) {
		recording = clip;
		soundClips = new List<SoundClip>();
	}

	public AudioClip recording { get; private set; }

	public void AddSoundClip (AudioClip clip, float offset) {
		soundClips.Add(new SoundClip(clip, offset, OnSoundClipUpdated));
		// Setting timeOffset later does not re-sort the list; order is restored only on the next
		// add or remove.
		soundClips.Sort();

		onUpdate();
	}

	public void RemoveSoundClip (SoundClip soundClip) {
		soundClips.Remove(soundClip);
		soundClips.Sort();

		GameObject.Destroy(soundClip.source.gameObject);

		onUpdate();
	}

	public void RemoveAllSoundClips () {
		for (int i = 0; i < soundClips.Count; i++) {
			GameObject.Destroy(soundClips[i].source.gameObject);
		}

		soundClips.Clear();

		onUpdate();
	}

	private void OnSoundClipUpdated () {
		onUpdate();
	}

	public void PauseAllClips () {
		for (int i = 0; i < soundClips.Count; i++) {
			if (soundClips[i].source.isPlaying) soundClips[i].source.Pause();
		}
	}

	/// <summary>
	/// Destroys the sources but keeps the list, unlike RemoveAllSoundClips, which also clears the
	/// list and raises onUpdate.
	/// </summary>
	public void CleanUp () {
		for (int i = 0; i < soundClips.Count; i++) {
			GameObject.Destroy(soundClips[i].source.gameObject);
		}
	}

	public AudioFile.SoundboardClipSave[] GetSoundboardClipSaves () {
		AudioFile.SoundboardClipSave[] saves = new AudioFile.SoundboardClipSave[soundClips.Count];

		for (int i = 0; i < soundClips.Count; i++) {
			// Offsets are stored as a fraction of the recording, so 1.5 seconds into a 6-second
			// recording saves 0.25. AudioFile.LoadAudioClip multiplies that fraction back into
			// seconds.
			saves[i] = new AudioFile.SoundboardClipSave(soundClips[i].clip.name, soundClips[i].timeOffset / recording.length, soundClips[i].clip);
		}

		return saves;
	}

	public class SoundClip : IComparable<SoundClip> {
		public AudioClip clip { get; private set; }
		public AudioSource source { get; private set; }

		private Action _onUpdate;

		private float _timeOffset;
		public float timeOffset
		{ 
			get { return _timeOffset; }
			set
			{ 
				_timeOffset = value;
				_onUpdate();
			}
		}

		public SoundClip(AudioClip clip, float timeOffset, Action onUpdate) {
			this.clip = clip;
			_timeOffset = timeOffset;

			_onUpdate = onUpdate;

			var g = new GameObject("SoundClip_" + clip.name);
			// Requires a PlaybackController instance to exist, because the source is parented
			// under it.
			g.transform.SetParent(PlaybackController.GetInstance().transform);
			source = g.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.loop = false;
			source.clip = clip;
		}

		public int CompareTo(SoundClip other) {
			return (timeOffset - other.timeOffset) < 0 ? -1 : 1;
		}
	}
}
