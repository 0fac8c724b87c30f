/*
 * Base racer control: forwards jump requests to the RacerMovement on the same object and shows the
 * ButtonMash object only while that racer is slowed.
 */
using UnityEngine;

namespace MiniGameApp {
	public class MouseController : MonoBehaviour {
		
		protected RacerMovement _mouseMovement;
		[SerializeField]private GameObject ButtonMash;
		
		public Animator ButtonMashAnim{
			get{ return ButtonMash.GetComponent<Animator>(); }
		}
		
		public void Button_Jump(){
			_mouseMovement.setJump();
		}
		
		public virtual void Update () {
			if(_mouseMovement.isSlow){
				ButtonMash.SetActive(true);
			}else{
				ButtonMash.SetActive(false);
			}
		}
		
		void Awake(){
			_mouseMovement = GetComponent<RacerMovement>();
		}
	}
}
