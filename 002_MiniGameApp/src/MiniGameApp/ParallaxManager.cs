/*
 * Feeds every child ParallaxScroller each frame: while the main camera's SmoothFollow is enabled,
 * speed is the player's base speed times scrollSpeed and scrolling follows isAllowMove; otherwise
 * all scrollers stop.
 */
using UnityEngine;

namespace MiniGameApp {
	public class ParallaxManager : MonoBehaviour {
		public RacerMovement playerMovement;
		ParallaxScroller[] _scrollers;
		public float scrollSpeed;
		float _targetScrollSpeed;
		
		// Use this for initialization
		void Start () {
			_scrollers = GetComponentsInChildren<ParallaxScroller>();
			_targetScrollSpeed = playerMovement.BaseMovementSpeed;
		}
		
		// Update is called once per frame
		void Update () {

			if(Camera.main.GetComponent<SmoothFollow>().enabled){

				_targetScrollSpeed = playerMovement.BaseMovementSpeed;
				
				foreach(ParallaxScroller s in _scrollers){
					// For example, a base speed of 5 and a scrollSpeed of 0.4 give 2.
					s.ScrollSpeed = _targetScrollSpeed * scrollSpeed;
					s.isScroll = playerMovement.isAllowMove;
				}
			}else{
				foreach(ParallaxScroller s in _scrollers){
					s.ScrollSpeed = 0;
					s.isScroll = false;
				}
			}
		}
	}
}
