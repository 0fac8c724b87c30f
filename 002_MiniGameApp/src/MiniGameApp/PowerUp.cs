/*
 * Base pickup: a trigger from an object on the mouseMask layer becomes owner, runs the subclass's
 * ActivatePowerup, then by default destroys the parent; its Animator freezes during pause.
 */
using UnityEngine;
using JalmeDex;

namespace MiniGameApp {
	public class PowerUp : MonoBehaviour {
		protected GameObject owner;
		public LayerMask mouseMask = 0;
		protected bool destroyOnTrigger=true;

		void OnEnable(){
			MiniGameScene.SetPause += OnPause;
		}
		
		void OnDisable(){
			MiniGameScene.SetPause -= OnPause;
		}

		void OnPause(){
			if(GetComponent<Animator>() != null){
				if(MiniGameScene.instance.IsPause){
					GetComponent<Animator>().speed = 0;
				}else{
					GetComponent<Animator>().speed = 1;
				}
			}
		}
			

		public void OnTriggerEnter2D(Collider2D _collider){
			if(_collider.gameObject.layer == mouseMask.GetLayerMaskIndex()){
				owner = _collider.gameObject;
				ActivatePowerup();
				// The parent, not this object, is destroyed, so the pickup must sit under a
				// container.
				if(destroyOnTrigger)Destroy(transform.parent.gameObject);
			}
		}

		public virtual void ActivatePowerup(){

		}

	}
}
