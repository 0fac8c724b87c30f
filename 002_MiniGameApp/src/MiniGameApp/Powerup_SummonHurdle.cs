/*
 * Pickup that drops a hurdle ahead of the racer after the owner in SortedMouseList, or boosts the
 * owner when no racer follows.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiniGameApp {
	public class Powerup_SummonHurdle : PowerUp {
		public GameObject[] hurdlePrefab;

		GameObject target;

		public override void ActivatePowerup(){

			List<GameObject> mouses = FindObjectOfType<RaceGameController>().SortedMouseList;
			// If the owner is not in the list, this stays 0 and the racer at index 1 is targeted.
			int _myCurrentPos = 0;
			for(int a = 0 ; a < mouses.Count ; a++){
				if(owner == mouses[a]){
					_myCurrentPos = a;
					break;
				}
			}

			if(_myCurrentPos+1 < mouses.Count){
				target = mouses[_myCurrentPos+1];
			}else{
				target = null;
			}

			if(target){
				int index = 0;
				// A layer name not listed here keeps index 0.
				switch(LayerMask.LayerToName(target.layer)){
				case "Minigame.M1":
					index = 0;
					break;
				case "Minigame.M2":
					index =1;
					break;
				case "Minigame.M3":
					index =2;
					break;
				case "Minigame.M4":
					index =3;
					break;
				case "Minigame.M5":
					index =4;
					break;
				}
				// The hurdle goes 10 units ahead of the target, and is skipped if that point is
				// 235 or more.
				if(target.transform.position.x + 10 < 235){
					GameObject go = Instantiate(hurdlePrefab[index],new Vector2(target.transform.position.x + 10,0),Quaternion.identity) as GameObject;
				}

			}else{
				owner.GetComponent<RacerMovement>().setBoost();

			}
		}


	}
}
