using UnityEngine;

namespace JalmeDex
{
	// This class enables a game object to be dragged on the X axis, and is clamped by X values
	public class BackgroundSlider : BackgroundInteractor
	{
		// clamp to these positions on the x componenet
		public float clampMinX = 0f;
		public float clampMaxX = 100f;

		// predicate that declares if the object is being dragged
		private bool isDragging = false;
		/// <summary>
		/// World-space X distance from the grab point to the object's pivot, kept so the object
		/// does not jump to center on the cursor.
		/// </summary>
		private float offsetX;

		void Start()
		{
		}

        public override void OnInteraction(RaycastHit2D hit)
		{
			base.OnInteraction (hit);
			
			this.isDragging = true;
			
			// record the offset between the mouse position and the game object
			offsetX = ((Vector2)transform.position - hit.point).x;
		}
		
		protected override void Update()
		{
			base.Update ();
			
			if(isDragging)
			{
				if(Input.GetMouseButton(0))
				{
					float mouseX       = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
	
					Vector3 newSliderPosition = transform.position;
					// Offset is added before clamping, so the pivot, not the cursor, stays within
					// clampMinX..clampMaxX.
					newSliderPosition.x = Mathf.Clamp(mouseX + offsetX, clampMinX, clampMaxX);
					
					transform.position = newSliderPosition;
				}
				
				// Checked after the move so the release frame still applies the last position.
				if(Input.GetMouseButtonUp(0))
				{
					this.isDragging = false;
				}
			}
		}
	}
}
