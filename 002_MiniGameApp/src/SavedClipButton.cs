/*
 * List entry for one saved AudioFile: shows its name, switches to the selected sprite when clicked
 * and reports the click to its parent SavedClipsPopup, which unselects the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class SavedClipButton : BaseButton {
	public AudioFile file;
	public Text soundClipName;
	private SavedClipsPopup popup;
	private Image buttonImage;

	public Sprite selectedSprite;
	private Sprite unselectedSprite;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		popup = GetComponentInParent<SavedClipsPopup>();

		buttonImage = GetComponent<Image>();
		
		soundClipName.text = file.recordingName;

		// The sprite set in the editor is kept so Unselect can restore it.
		unselectedSprite = buttonImage.sprite;
	}

	protected override void OnClick(){
		base.OnClick();
		
		Select();

		popup.OnButtonClick(this);
	}

	public void Unselect(){
		buttonImage.sprite = unselectedSprite;
	}

	public void Select(){
		buttonImage.sprite = selectedSprite;
	}

}
