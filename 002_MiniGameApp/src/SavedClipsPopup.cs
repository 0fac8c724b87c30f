/*
 * Popup that lists the player's saved audio files as buttons, keeps one selected, and deletes or
 * loads the selection. Each open reloads the profile from storage and rebuilds all buttons from
 * the template. Deleting asks for confirmation, removes the file from the profile, saves and
 * rebuilds the list. Loading the selected file asks KittenUIController to open it once its
 * PlaybackClip has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalmeDex;

public class SavedClipsPopup : MonoBehaviour {
	public GameObject soundClipButtonTemplate;
	public RectTransform soundClipButtonsContainer;
	public UnityEngine.UI.ScrollRect scrollRect;
	
	public event System.Action<SavedClipButton> onButtonSelect = delegate(SavedClipButton btn) { };

	private SavedClipButton[] buttons;
	/// <summary>
	/// Last clicked button; null until a button is clicked, and delete and load do nothing while it
	/// is null.
	/// </summary>
	private SavedClipButton activeButton = null;

	void Start () {
	}

	public void OpenPopup(){
		// The parent is activated on open and deactivated after the shrink on close.
		this.transform.parent.gameObject.SetActive(true);
		this.transform.localScale = Vector3.zero;
		LeanTween.scale(this.gameObject, Vector3.one, 0.25f);

		UpdateListOfButtons();
	}
	
	public void ClosePopup(){
		LeanTween.scale(this.gameObject, Vector3.zero, 0.25f).setOnComplete(()=>{
			this.transform.parent.gameObject.SetActive(false);
		});
	}

	private void UpdateListOfButtons()
	{
		// Old buttons are destroyed before the profile is reloaded; on the first open the array is
		// still null.
		if(buttons != null){
			for(int i = 0; i < buttons.Length; i++){
				Destroy(buttons[i].gameObject);
			}
		}
		
		ProfileSaverLoader.LoadProfileData(AppMain.GetAppMainInstance().player.GetProfileData().profileNumber);
		
		ProfileData profileData = AppMain.GetAppMainInstance().player.GetProfileData();
		AudioFile[] audioFiles = profileData.audioFiles;
		Debug.Log("[SavedClipsPopup] AudioFiles loaded Count: "+audioFiles.Length);
		buttons = new SavedClipButton[audioFiles.Length];
		for(int i = 0; i < audioFiles.Length; i++){
			GameObject buttonObject = Instantiate(soundClipButtonTemplate);
			buttonObject.transform.SetParent(soundClipButtonsContainer);
			buttonObject.SetActive(true);
			buttons[i] = buttonObject.GetComponent<SavedClipButton>();
			buttons[i].file = audioFiles[i];
		}

		// Deferred two frames after the buttons are added, then 1 scrolls the list to its top.
		StartCoroutine(DoLater());
	}

	IEnumerator DoLater(){
		yield return null;
		yield return null;
		scrollRect.verticalNormalizedPosition = 1f;
	}
	
	public void OnButtonClick(SavedClipButton button){		
		// The clicked button has already selected itself; every other button is reset.
		for(int i = 0; i < buttons.Length; i++){	
			if(buttons[i] != button){
				buttons[i].Unselect();
			}
		}

		activeButton = button;
	}

	public void DeleteActiveClip(){
		if(activeButton != null){
			JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to delete this file?", ActuallyDeleteTheClip, null);
		}
	}
	
	private void ActuallyDeleteTheClip(){
		// Reloaded from storage so the deletion and save apply to the stored profile.
		ProfileSaverLoader.LoadProfileData(AppMain.GetAppMainInstance().player.GetProfileData().profileNumber);			

		ProfileData profileData = AppMain.GetAppMainInstance().player.GetProfileData();
		profileData.DeleteAudioFIle(activeButton.file);

		AppMain.GetAppMainInstance().SaveData();
		
		UpdateListOfButtons();
	}

	public void LoadActiveClip(){
		if(activeButton != null){
			activeButton.file.LoadPlaybackClip(OnClipLoad);
		}
	}

	private void OnClipLoad(PlaybackClip playbackClip){
		// Uses the button selected at the time the load finishes.
		KittenUIController.GetInstance().OpenPlaybackClip(activeButton.file);
	}
}
