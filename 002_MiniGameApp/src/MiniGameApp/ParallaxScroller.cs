/*
 * Wraps a background sprite forward by xOffset once it leaves the main camera's view while
 * scrolling; isRepositioned limits this to one shift per trip off-screen and is cleared when the
 * sprite is visible again.
 */
using UnityEngine;
using JalmeDex;

namespace MiniGameApp {
	public class ParallaxScroller : MonoBehaviour {
		public LayerMask backgroundMask;
		float _scrollSpeed;

		public float ScrollSpeed {
			get {
				return _scrollSpeed;
			}
			set {
				_scrollSpeed = value;
			}
		}
		Vector3 _startPosition;
		public bool isScroll;

		SpriteRenderer _spriteRenderer;
		bool isRepositioned;
		public bool _Debug;

		public float xOffset = 100;
		public bool snapToLeftObject = true;
		public bool useLocalPosition;

		void Start () {
			_spriteRenderer = GetComponent<SpriteRenderer>();

			// A sprite that starts off-screen counts as already moved, so it is not shifted until
			// it has been seen and has left view again.
			if(_spriteRenderer.isVisibleFrom(Camera.main)){
				isRepositioned = false;
			}else{
				isRepositioned = true;
			}
		}
		
		// Update is called once per frame
		void Update () {

			if(isScroll){
				if(!_spriteRenderer.isVisibleFrom(Camera.main)){
					if(!isRepositioned){
						if(!useLocalPosition){
							transform.position = new Vector3(transform.position.x + xOffset, transform.position.y, transform.position.z);
							
						}else{
							
							// With useLocalPosition the shift is applied in the parent's space.
							transform.localPosition = new Vector3(transform.localPosition.x + xOffset, transform.localPosition.y, transform.localPosition.z);
						}
						
						isRepositioned = true;
						if(_Debug)Debug.LogError("new position is " + transform.position);
					}
				}else{
					isRepositioned = false;
				}
			}
		}
	}
}
