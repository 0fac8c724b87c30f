/*
 * Lets the user drag the current soundboard sound onto the seek bar. While dragging, the hovered
 * objects are checked for the seek bar: over it, the floating preview is hidden and a tracker sits
 * on the bar's bottom edge under the pointer; elsewhere, the preview follows the pointer.
 * Releasing after a drag hides both and, if the last drag step was over the bar, adds the sound at
 * that fraction of the recording. A click without dragging plays the sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundClipEventHandler : MonoBehaviour, IEventSystemHandler, IDragHandler, IPointerClickHandler, IPointerUpHandler {
	public GameObject draggableClipObject;
	public AudioSourceSeekBar seekBar;
	public GameObject seekBarTracker;

	private SoundboardPopup popup;
	/// <summary>
	/// Result of the latest OnDrag, read by OnPointerUp to decide whether to add the clip.
	/// </summary>
	private bool isOnSeekbar;

	void Start(){
		popup = GetComponentInParent<SoundboardPopup>();
	}

	public void OnPointerClick(PointerEventData eventData){
		popup.PlayCurrentClip();
	}
	
	public void OnDrag(PointerEventData eventData){
		bool onSeekbar = false;
		List<GameObject> raycastHits = eventData.hovered;
		for(int i = 0; i < raycastHits.Count; i++){
			if(seekBar.gameObject == raycastHits[i]){
				RectTransform myRect = seekBar.GetComponent<RectTransform>();
				Rect r = myRect.rect;
				Vector2 pos = myRect.parent.InverseTransformPoint(eventData.position).UnclampedPointToNormalized(r);
				
				draggableClipObject.SetActive(false);

				seekBarTracker.SetActive(true);
				// The tracker follows the pointer's x along the bar's bottom edge without
				// clamping.
				seekBarTracker.transform.position = myRect.TransformPoint(new Vector3(r.x + pos.x * r.width, r.yMin, 0));

				onSeekbar = true;
				break;					
			}
		}
		
		if(!onSeekbar){
			seekBarTracker.gameObject.SetActive(false);
			draggableClipObject.gameObject.SetActive(true);
			draggableClipObject.transform.position = eventData.position;
		}

		isOnSeekbar = onSeekbar;
	}
	
	public void OnPointerUp(PointerEventData eventData){
		// Only a release that ends a drag adds a clip; plain clicks are handled by OnPointerClick.
		if(eventData.dragging){
			draggableClipObject.SetActive(false);
			seekBarTracker.SetActive(false);
			if(isOnSeekbar){
				RectTransform myRect = seekBar.GetComponent<RectTransform>();
				Rect r = myRect.rect;
				Vector2 pos = myRect.parent.InverseTransformPoint(eventData.position).UnclampedPointToNormalized(r);
				
				// The fraction is passed without clamping.
				popup.AddCurrentClipToPlayback(pos.x);
			}
		}
	}
}
