/*
 * Cheese pickup that boosts the racer touching it; with isBobbing it moves by bobOffsetY around
 * its start height, one cycle roughly every 6.28 seconds.
 */
using UnityEngine;

namespace MiniGameApp {
	public class Powerup_Cheese : PowerUp {

		public bool isBobbing;
		public float bobOffsetY;
		float startY;

		void Start(){
			startY = transform.localPosition.y;

		}

		public override void ActivatePowerup(){
			owner.GetComponent<RacerMovement>().setBoost();
		}

		void Update() {
			if(isBobbing){
				Vector3 pos = transform.localPosition;
				pos.y = startY + Mathf.Sin(Time.time)*bobOffsetY;
				transform.localPosition = pos;
			}
		}
			

			
			
		
	}
}
