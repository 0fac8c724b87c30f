/*
 * Drives a computer racer: each frame a ray cast to the right finds the nearest obstacle, and a
 * hurdle on its own lane inside minDodgeDistance gets one jump-or-skip roll weighted by
 * intelligenceFactor; isDecided holds that choice until no near obstacle is hit.
 */
using UnityEngine;
using JalmeDex;

namespace MiniGameApp{
	[RequireComponent(typeof(RacerMovement))]
	public class MouseAI : MouseController {
		
		public LayerMask obstacleMask;
		public float minDodgeDistance;
		public float maxDodgeDistance;
		public Vector3 rayCastSourceOffset;
		public bool isDecided;

		public float intelligenceFactor;
		GameObject _lastJumpedObject;

		bool willDoubleJump;

		public float temp;

		void Start () {
			temp = intelligenceFactor;
		}

		public override void Update () {

			if(_mouseMovement.isAllowMove){

				// Off the left screen edge the factor is forced to 1, so every hurdle is jumped;
				// temp restores the tuned value once the racer is back on screen.
				if(Camera.main.WorldToScreenPoint(transform.position).x < 0){
					intelligenceFactor = 1;
				}else{
					intelligenceFactor = temp;
				}


				RaycastHit2D hit = Physics2D.Raycast(transform.position - rayCastSourceOffset, Vector2.right, Mathf.Infinity, (int)obstacleMask);
				if(hit.transform != null && Vector2.Distance(transform.position - rayCastSourceOffset, hit.point) < minDodgeDistance){

					if(hit.collider.GetComponent<Hurdle>() != null && ((LayerMask)hit.collider.GetComponent<Hurdle>().mouseMask.value).GetLayerMaskIndex() == gameObject.layer && !isDecided){
						// Rolls run from 1 to 100, so a factor of 0.7 jumps on rolls 1 to 69.
						if(Random.Range(1,101) < (100 * Mathf.Clamp(intelligenceFactor,0,1))){
							isDecided = true;
							Button_Jump();
							if(hit.collider.GetComponent<Hurdle>().isDoubleJump){
								Invoke("Button_Jump",0.1f);
							}
							_lastJumpedObject = hit.collider.gameObject;

							if(hit.collider.GetComponent<Hurdle>().isDoubleJump){
								Invoke("Button_Jump",0.3f);
							}

						}else{
							isDecided = true;
							_lastJumpedObject = hit.collider.gameObject;
						}
					}
				}else{
					isDecided = false;
				}
			}

		}



	}
}
