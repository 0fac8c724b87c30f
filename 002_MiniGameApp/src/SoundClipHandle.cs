/*
 * Marker for one sound clip placed on the seek bar. Dragging above the bar (y at or over 0) hides
 * the icon and shows the floating preview, and releasing there removes the clip from the
 * PlaybackClip. Dragging below keeps the icon and slides the marker along the bar's top edge;
 * releasing there sets the clip's time offset from the pointer's clamped x.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundClipHandle : MonoBehaviour, IEventSystemHandler, IDragHandler, IEndDragHandler {
	public PlaybackClip playbackClip;
	public PlaybackClip.SoundClip soundClip;
	
	public GameObject icon;

	private AudioSourceSeekBar seekBar;

	void Start(){
		seekBar = GetComponentInParent<AudioSourceSeekBar>();
	}

	public void OnDrag(PointerEventData eventData){
		RectTransform myRect = seekBar.GetComponent<RectTransform>();
		Rect r = myRect.rect;
		Vector2 pos = myRect.parent.InverseTransformPoint(eventData.position).UnclampedPointToNormalized(r);
		
		// Above seekbar. Remove on Release.
		if(pos.y >= 0f){
			icon.SetActive(false);
			
			seekBar.draggableClipObject.SetActive(true);
			seekBar.draggableClipObject.transform.position = eventData.position;
		}
		// Below seekbar. Keep Indicator
		else{
			icon.SetActive(true);

			seekBar.draggableClipObject.SetActive(false);
			
			transform.position = myRect.TransformPoint(new Vector3(r.x + Mathf.Clamp01(pos.x) * r.width, r.yMax, 0));
		}
	}
	
	public void OnEndDrag(PointerEventData eventData){
		RectTransform myRect = seekBar.GetComponent<RectTransform>();
		Rect r = myRect.rect;
		Vector2 pos = myRect.parent.InverseTransformPoint(eventData.position).UnclampedPointToNormalized(r);
		
		if(pos.y >= 0f){
			playbackClip.RemoveSoundClip(soundClip);
		}else{
			// Example: x 0.25 on a 12 s recording moves the clip to 3 s; x beyond either end is
			// clamped to 0 or 12.
			soundClip.timeOffset = Mathf.Clamp01(pos.x)*playbackClip.recording.length;
		}

		Debug.Log("On End Drag");
		// The preview is hidden after both removal and repositioning.
		seekBar.draggableClipObject.SetActive(false);
	}
}
