/*
 * Shows the soundboard's sounds one page at a time. activeIndex selects the sound whose name, page
 * dot and arrow buttons UpdateUI shows; NextClip and PreviousClip clamp it to the first and last
 * sound. PlayCurrentClip previews the current sound, and AddCurrentClipToPlayback adds it to the
 * current PlaybackClip at a fraction of the recording's length.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SoundboardPopup : MonoBehaviour {
	public Text clipText;
	public GameObject previousButton;
	public GameObject nextButton;
	public PageIndicator pageIndicator;
	
	private SoundboardController.Clip[] clips;
	private SoundboardController controller;
	private AudioPlayer currentClipPlayer;
	
	private int activeIndex;

	// Use this for initialization
	void Start () {
		controller = SoundboardController.GetInstance();
		clips = controller.clips;
		pageIndicator.SetupPageIndicator(clips.Length,140,10,false);

		activeIndex = 0;
		UpdateUI();
	}

	public void OpenPopup(){
		this.gameObject.SetActive(true);
		LeanTween.scale(this.gameObject, Vector3.one, 0.25f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void ClosePopup(){
		LeanTween.scale(this.gameObject, Vector3.zero , 0.25f).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{
			this.gameObject.SetActive(false);
		});
	}
	
	public void NextClip(){
		// Clamping keeps the index in range: at the last sound, NextClip leaves it unchanged.
		activeIndex = Mathf.Clamp(activeIndex+1,0,clips.Length-1);
		UpdateUI();
	}
	
	public void PreviousClip(){
		activeIndex = Mathf.Clamp(activeIndex-1,0,clips.Length-1);
		UpdateUI();
	}

	public void PlayCurrentClip(){
		// A new player is made only while the field is null; presses made while a player is still
		// held are ignored.
		if(currentClipPlayer == null){
			currentClipPlayer = AudioManager.MakePlayer(clips[activeIndex].clip);			
			currentClipPlayer.SetDestroyOnComplete(true).Play();
		}
	}

	public void AddCurrentClipToPlayback(float normalizedOffset){
		PlaybackClip playbackClip = PlaybackController.GetInstance().clip;
		// Example: 0.5 on a 12 s recording adds the sound at 6 s.
		playbackClip.AddSoundClip(clips[activeIndex].clip, playbackClip.recording.length * normalizedOffset);
	}
	
	private void UpdateUI(){
		clipText.text = clips[activeIndex].clipName;
		pageIndicator.SetCurrentPage(activeIndex);
		
		// The previous arrow is hidden on the first page and the next arrow on the last.
		previousButton.SetActive(activeIndex!=0);
		nextButton.SetActive(activeIndex!=clips.Length-1);
	}
	
}
