/*
 * Shows playback progress as a fill bar that widens with the audio source's time, plus a handle,
 * and puts one marker for each sound clip of the PlaybackController's current PlaybackClip along
 * the bar. Start reads the bar's authored size as the full-length width, collapses the fill to
 * zero, and subscribes UpdateSeekBar to onPlaybackUpdate, so markers are rebuilt whenever the
 * controller reports a change. Update moves fill and handle each frame while playing.
 * UpdateSeekBar destroys and re-instantiates every marker from the soundClipHandle template and
 * shortens the recording name to fit the label. isInteractable reads and writes the PlaybackHandle
 * on the handle transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioSourceSeekBar : MonoBehaviour {
	public AudioSource source;
	public Text underlayClipText;
	public Text overlayClipText;
	
	public RectTransform seekBarTransform;
	/// <summary>
	/// Full-length size of the fill, read in Start before the fill is collapsed; every fill width,
	/// handle x and marker x is a fraction of its x.
	/// </summary>
	private Vector2 initSeekBarSize;
	public RectTransform seekBarHandleTransform;
	/// <summary>
	/// Minimum distance kept between the handle or a marker and either end of the bar.
	/// </summary>
	public float sidePadding;
	
	private Vector2 initHandleAnchor;

	public GameObject soundClipHandle;
	/// <summary>
	/// Marker objects this bar owns; created in Start and emptied and refilled on each
	/// UpdateSeekBar.
	/// </summary>
	private List<GameObject> playbackClips = null;

	public GameObject draggableClipObject;
	
	public bool isInteractable{
		get{ return seekBarHandleTransform.GetComponent<PlaybackHandle>().isInteractable;}
		set{ seekBarHandleTransform.GetComponent<PlaybackHandle>().isInteractable = value;}
	}
	
	// Use this for initialization
	void Start () {						
		// The size must be read before the next line shrinks the fill to zero width, or the full
		// width would be lost.
		initSeekBarSize = seekBarTransform.GetSize();
		seekBarTransform.SetSize(new Vector2(0, initSeekBarSize.y));
		initHandleAnchor = seekBarHandleTransform.anchoredPosition;		

		playbackClips = new List<GameObject>();

		PlaybackController.GetInstance().onPlaybackUpdate += UpdateSeekBar;
		// Called once right away so markers, handle and name appear before the controller raises
		// its first update.
		UpdateSeekBar();
	}

	void Update(){		
		if(source.isPlaying){
			// Example: time 3 s of a 12 s clip gives 0.25; with a 400 wide bar the fill becomes
			// 100 and the handle x 100, clamped to sidePadding..400-sidePadding.
			float normalizedProgress = (source.time / source.clip.length);
			Vector2 currSize = new Vector2(initSeekBarSize.x*normalizedProgress, initSeekBarSize.y);;

			seekBarTransform.SetSize(currSize);
			Vector3 anchor = seekBarHandleTransform.anchoredPosition;
			anchor.x = Mathf.Clamp(initSeekBarSize.x*normalizedProgress, sidePadding, initSeekBarSize.x-sidePadding);
			seekBarHandleTransform.anchoredPosition = anchor;
		}
		else{
			// While the main source is not playing, every marker's sound clip source is paused
			// each frame, so clip sounds stop along with the recording.
			foreach(GameObject clipObj in playbackClips){
				clipObj.GetComponent<SoundClipHandle>().soundClip.source.Pause();
			}
		}
	}

	private void ResetSeekBar(){
		Vector3 anchor = seekBarHandleTransform.anchoredPosition;
		anchor.x = 0f;
		seekBarHandleTransform.anchoredPosition = anchor;
		UpdateSeekBar();
	}
	
	private void UpdateSeekBar(){
		Debug.Log("[AudioSeekBar] Updating.");
		// Hides the drag preview, then throws away all markers and rebuilds them from the current
		// PlaybackClip.
		draggableClipObject.gameObject.SetActive(false);
		
		for(int i = 0; i < playbackClips.Count; i++){
			Destroy(playbackClips[i]);
		}
		playbackClips.Clear();

		PlaybackClip playbackClip = PlaybackController.GetInstance().clip;

		float totalLength = playbackClip.recording.length;
		// Progress here is measured against the PlaybackClip's recording length, while Update
		// divides by the source clip's length.
		float normalizedProgress = source.time / totalLength;

		for(int i = 0; i < playbackClip.soundClips.Count; i++){
			GameObject clipObj = Instantiate(soundClipHandle, Vector3.zero, Quaternion.identity) as GameObject;
			RectTransform clipTransform = clipObj.GetComponent<RectTransform>();
			// Passing false keeps the template's local layout, and the copy becomes a sibling of
			// the template.
			clipTransform.SetParent(soundClipHandle.transform.parent, false);
			clipTransform.SetAsLastSibling();

			// Example: timeOffset 6 s of a 12 s recording on a 400 wide bar places the marker at x
			// 200, kept within the side padding.
			clipTransform.anchoredPosition = new Vector3(Mathf.Clamp(initSeekBarSize.x*(playbackClip.soundClips[i].timeOffset/totalLength),sidePadding,initSeekBarSize.x-sidePadding), 0f, 0f);			
			
			SoundClipHandle handle = clipObj.GetComponent<SoundClipHandle>();
			handle.playbackClip = playbackClip;
			handle.soundClip = playbackClip.soundClips[i];

			// The copy takes the template's active state, so it is switched on here.
			clipObj.SetActive(true);
			playbackClips.Add(clipObj);
		}
		
		// Moving the handle to the end of its siblings draws it above the markers just added.
		seekBarHandleTransform.SetAsLastSibling();
		
		Vector2 currSize = new Vector2(initSeekBarSize.x*normalizedProgress, initSeekBarSize.y);;

		seekBarTransform.SetSize(currSize);
		Vector3 anchor = seekBarHandleTransform.anchoredPosition;
		// NOTE: this is so that handle does not go fully on the edges.
		anchor.x = Mathf.Clamp(normalizedProgress*initSeekBarSize.x, sidePadding, initSeekBarSize.x-sidePadding);
		seekBarHandleTransform.anchoredPosition = anchor;

		string clipNameText = PlaybackController.GetInstance().audioFile.recordingName;
		string displayClipNameText = clipNameText;
		RectTransform recordingNameTransform = underlayClipText.rectTransform;
		float textContainerDisplayWidth = recordingNameTransform.GetWidth();
		underlayClipText.text = displayClipNameText;
		float displayWidth = underlayClipText.preferredWidth;
		// Removes one character at a time and appends "..." until the measured preferred width
		// fits the label's width; a name that already fits is shown unchanged.
		while(displayWidth > textContainerDisplayWidth){
			clipNameText = clipNameText.Substring(0, clipNameText.Length-1);
			displayClipNameText = clipNameText + "...";
			underlayClipText.text = displayClipNameText;
			displayWidth = underlayClipText.preferredWidth;
		}
		underlayClipText.text = displayClipNameText;

		// The overlay label receives the same shortened string and is not measured separately.
		overlayClipText.text = displayClipNameText;

	}
}
