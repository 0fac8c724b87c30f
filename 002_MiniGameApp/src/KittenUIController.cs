/*
 * Switches the main screen between its saved-clips, pre-recording, recording and post-recording
 * panels, and passes button presses to the PlaybackController, the MicrophoneRecorder and the
 * popups. Start caches the singletons and swaps the play and pause buttons whenever the
 * controller's start and stop events fire. StartRecording subscribes OnFinishRecording before the
 * recorder starts; that handler unsubscribes itself, passes the clip to the controller and shows
 * the post-recording panel. Saving writes directly for files saved before; otherwise it asks for a
 * name until a name not in the profile is given. Opening and closing the soundboard slides the
 * camera and raises InteractableCover to block input during the move.
 */
using UnityEngine;
using UnityEngine.UI;
using JalmeDex;

public class KittenUIController : MonoBehaviour {
	public Animator kittenAnimator;
	public GameObject generalButtonsParent;
	
	[Header("Saved Clips UI")]
	public GameObject loadSavedClipsUI;
	public Button savedClipsButton;
	public SavedClipsPopup savedClipsPopup;
	
	[Header("Pre-Recording UI")]
	public GameObject preRecordingUI;
	public GameObject recordingUI;
	public Text recordingDurationText;
	
	[Header("Post-Recording UI")]
	public GameObject postRecordingUI;
	public GameObject postRecordingButtonsParent;
	public Button playButton;
	public Button pauseButton;
	public Button editButton;
	public Button clearSFXButton;
	public SoundboardPopup soundboardPopup;
	
	/// <summary>
	/// Uses the popup object's active flag; while closing, the object stays active until the camera
	/// tween completes.
	/// </summary>
	private bool isSoundboardPopupOpen { get { return soundboardPopup.gameObject.activeSelf; } }
	
	public AudioSourceSeekBar seekBar;
		
	private PlaybackController playbackController;
	private ClipAnalyser clipAnalyser;
	private MicrophoneRecorder recorder;
	
	/// <summary>
	/// Assigned in Awake, so other objects can call GetInstance from their Start.
	/// </summary>
	private static KittenUIController __instance;

	void Awake(){
		__instance = this;
	}

	// Use this for initialization
	void Start () {
		playbackController = PlaybackController.GetInstance();
		clipAnalyser = ClipAnalyser.GetInstance();		
		recorder = playbackController.recorder;		

		// The buttons follow the controller's events, not only this class's own play and pause
		// calls.
		playbackController.onClipStartPlaying += delegate() {
			playButton.gameObject.SetActive(false);
			pauseButton.gameObject.SetActive(true);
		};

		playbackController.onClipStopPlaying += delegate() {
			playButton.gameObject.SetActive(true);
			pauseButton.gameObject.SetActive(false);
		};
	}

	void Update () {
		RecordingUpdate();
	}

	public void OpenSavedClipsPopup(){
		// Playback is paused before the list opens.
		if(playbackController.audioSource.isPlaying)
			playbackController.PauseActiveClip(true);

		// Load data & Open window
		savedClipsPopup.OpenPopup();
	}

	public void CloseSavedClipsPopup(){
		// Close window
		savedClipsPopup.ClosePopup();
	}

	public void StartRecording(){
		// Subscribed before recording starts; OnFinishRecording removes it, so each recording adds
		// exactly one handler.
		recorder.onFinishRecording += OnFinishRecording;
		recorder.StartRecording();
		
		kittenAnimator.SetTrigger("listen");
		
		// The current clip is paused and a new audio file created before the recording panel is
		// shown.
		playbackController.PauseActiveClip(true);
		playbackController.CreateNewAudioFile();

		preRecordingUI.SetActive(false);        
		postRecordingUI.SetActive(false);
        
		// Does nothing if the soundboard is not open.
		CloseSoundboardPopup();

		recordingUI.SetActive(true);		
		generalButtonsParent.SetActive(false);
	}
	
	public void StopRecording(){
		recorder.StopRecording();		
	}

	private void RecordingUpdate(){
		if(recordingUI.activeSelf){			
			// The duration is truncated to whole seconds and the minutes are fixed text: 7.9 s
			// shows as "00 : 07".
			recordingDurationText.text = "00 : "+((int)(recorder.currentRecordingDuration)).ToString("D2");
		}
	}	
	
	private void OnFinishRecording(AudioClip clip){
		kittenAnimator.SetTrigger("idle");
		
		recorder.onFinishRecording -= OnFinishRecording;
		
		playbackController.SetRecordedClip(clip);
		recordingUI.SetActive(false);
		postRecordingUI.SetActive(true);
		generalButtonsParent.SetActive(true);

		// The seek handle starts responding to drags once a recorded clip has been handed to the
		// controller.
		seekBar.isInteractable = true;
	}
	
	// The actual logic of controlling the application
	public void PlayAudio(){
		playbackController.PlayActiveClip(true);
	}
	
	public void PauseAudio(){
		playbackController.PauseActiveClip(true);
	}

	public void SaveAudioFile(){

		// Files saved before keep their name; new files go through the name prompt first.
		if(playbackController.audioFile.hasBeenSavedBefore){			
			playbackController.SaveAudioFile();
			InformationPopup.ShowPopup(playbackController.audioFile.recordingName+" has been saved!", null, true);
		}else{
			PromptForAudioName();
		}

	}
	
	private void PromptForAudioName(){		
		// CheckIfAudioNameExists is passed as the callback that receives the entered name.
		RenamePopup.ShowPopup("Save file as", playbackController.audioFile.recordingName, null, CheckIfAudioNameExists, true);		
	}

	private void CheckIfAudioNameExists(string recordingName){
		if(AppMain.GetAppMainInstance().player.GetProfileData().ContainsAudioFileWithName(recordingName)){
			// A taken name shows a notice whose callback reopens the prompt, so the user is asked
			// again until a free name is entered.
			InformationPopup.ShowPopup("A file with that name already exists!",PromptForAudioName, true);
		}else{
			SetAndSaveFile(recordingName);
		}
	}
	
	private void SetAndSaveFile(string newRecordingName){
		playbackController.audioFile.SetRecordingName(newRecordingName);
		playbackController.SaveAudioFile();

		InformationPopup.ShowPopup(playbackController.audioFile.recordingName+" has been saved!", null, true);
	}

	public void OpenPlaybackClip(AudioFile file){
		playbackController.SetLoadedAudioFile(file);

		preRecordingUI.SetActive(false);
		loadSavedClipsUI.SetActive(false);
		postRecordingUI.SetActive(true);

		// A soundboard left open from the last clip is closed.
		if(isSoundboardPopupOpen)
			CloseSoundboardPopup();
	}

	public void OpenSoundboardPopup(){
		soundboardPopup.gameObject.SetActive(true);
		// The popup is enabled at zero scale so it is invisible during the camera slide.
		soundboardPopup.transform.localScale = Vector3.zero;

		InteractableCover.GetInstance().gameObject.SetActive(true);
		// The camera slides to x 1.4 over 0.5 s; halfway, at 0.25 s, the popup scales in and the
		// input cover is removed.
		LeanTween.move(Camera.main.gameObject, new Vector3(1.4f, 0f, -10f), 0.5f).setEase(LeanTweenType.linear);
		LeanTween.delayedCall(0.25f, ()=>{ 
			soundboardPopup.OpenPopup(); 
			InteractableCover.GetInstance().gameObject.SetActive(false);
		});

		editButton.gameObject.SetActive(false);
		clearSFXButton.gameObject.SetActive(true);
	}
	
	public void CloseSoundboardPopup(){
		// Does nothing if the popup is already inactive.
		if(soundboardPopup.gameObject.activeSelf){
			InteractableCover.GetInstance().gameObject.SetActive(true);
			// The input cover stays up until the camera is back at x 0, and only then is the popup
			// deactivated.
			LeanTween.move(Camera.main.gameObject, new Vector3(0f, 0f, -10f), 0.5f).setEase(LeanTweenType.linear).setOnComplete(()=>{ InteractableCover.GetInstance().gameObject.SetActive(false); soundboardPopup.gameObject.SetActive(false); });	

			// Scale is set to one so ClosePopup's shrink to zero runs from full size.
			soundboardPopup.transform.localScale = Vector3.one;
			soundboardPopup.ClosePopup();
			editButton.gameObject.SetActive(true);
			clearSFXButton.gameObject.SetActive(false);
		}
	}

	public void ClearAllSFX(){
		// Empties the current PlaybackClip of every sound effect.
		playbackController.clip.RemoveAllSoundClips();		
	}
		
	public static KittenUIController GetInstance(){
		return __instance;
	}
}
