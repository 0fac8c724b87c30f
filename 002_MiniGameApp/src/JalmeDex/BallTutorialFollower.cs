/*
 * Shows a screen-space hint over the ball while Ball.IsClickable is true, moving it to the ball's
 * screen position each frame. Once the hint has been shown, it destroys itself the first time the
 * ball stops being clickable.
 */
using UnityEngine;

namespace JalmeDex
{
	public class BallTutorialFollower : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			container = transform.FindChild("Container").gameObject;
		}
		
		public Ball ballToFollow;
		public Camera camera;
	
		private bool wasShown;
		private GameObject container;
		// Update is called once per frame
		void Update ()
		{
			if(ballToFollow.IsClickable())
			{
				// Show
				container.SetActive(true);
				
				Vector3 screenPosition = camera.WorldToScreenPoint(ballToFollow.transform.position);
				this.transform.position = screenPosition;
				
				wasShown = true;
			}
			else
			{
				container.SetActive(false);

				if(wasShown)
				{
					DestroyObject(this.gameObject);	
				}
			}
		}
	}
}
