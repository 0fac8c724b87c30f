/*
 * Lets the user drag the seek bar handle to scrub the recording. Beginning a drag pauses playback
 * if it is running and remembers that; each drag step moves the handle along the bar's top edge
 * and sets the playback time; ending the drag sets the final time and resumes only if the drag was
 * what paused it. All three handlers return at once when isInteractable is false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlaybackHandle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	PlaybackController playbackController;
	AudioSourceSeekBar seekBar;
	/// <summary>
	/// True only when this drag paused playback, so a clip that was already paused stays paused
	/// after the drag.
	/// </summary>
	bool pausedForDrag = false;

	public bool isInteractable = true;

	void Start(){
		playbackController = PlaybackController.GetInstance();
		seekBar = GetComponentInParent<AudioSourceSeekBar>();
	}

	public void OnBeginDrag(PointerEventData eventData){
		if(!isInteractable)
			return;

		if(playbackController.audioSource.isPlaying){			
			playbackController.PauseActiveClip(false);
			pausedForDrag = true;
		}
	}
	
	public void OnDrag(PointerEventData eventData){
		if(!isInteractable)
			return;

		RectTransform rTransform = seekBar.GetComponent<RectTransform>();
		Rect r = rTransform.rect;
		Vector2 pos = rTransform.parent.InverseTransformPoint(eventData.position).UnclampedPointToNormalized(r);
		
		transform.position = rTransform.TransformPoint(new Vector3(r.x + Mathf.Clamp01(pos.x) * r.width, r.yMax, 0));
		
		// The pointer's x is clamped to 0..1 and scaled by recording length: 0.5 of a 12 s
		// recording seeks to 6 s; points past either end seek to 0 or 12.
		playbackController.SetTime(Mathf.Clamp01(pos.x)*playbackController.clip.recording.length);								
	}
	
	public void OnEndDrag(PointerEventData eventData){
		if(!isInteractable)
			return;

		RectTransform rTransform = seekBar.GetComponent<RectTransform>();
		Rect r = rTransform.rect;
		Vector2 pos = rTransform.parent.InverseTransformPoint(eventData.position).UnclampedPointToNormalized(r);
		
		playbackController.SetTime(Mathf.Clamp01(pos.x)*playbackController.clip.recording.length);
		
		if(pausedForDrag)
			playbackController.PlayActiveClip(false);
		
		// Cleared so the next drag starts without a stale flag.
		pausedForDrag = false;
	}

}
