/*
 * Shows an owned or an adopt tag for one pet in the selection scene and replays its animation
 * whenever the viewed page changes. Clicking it passes its pet type and animator to the scene. It
 * subscribes to the scene's change signal in Start and unsubscribes on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex{
	public class TagBehaviour : MonoBehaviour{
		public GameObject AdoptTag;
		public GameObject OwnedTag;
		private Animator _animator;
		public PetType petType;

		void Start(){
			PetSelectionScene.GetInstance().OnSelectionChange += AnimateTag;

			this._animator = GetComponent<Animator>();

			if(AdoptTag == null){
				Debug.LogError("Adopt Tag cannot be null");
			}
			if(OwnedTag == null){
				Debug.LogError("Owned Tag cannot be null");
			}

			if(AppMain.GetAppMainInstance().player.GetProfileData().GetPet(petType) != null){
				OwnedTag.SetActive(true);
				AdoptTag.SetActive(false);
			}else{
				OwnedTag.SetActive(false);
				AdoptTag.SetActive(true);
			}

			GetComponent<Animator>().SetTrigger("Play");
		}

		void OnMouseDown(){
			PetSelectionScene.GetInstance().SelectPet(petType, _animator);
		}

		void OnDestroy(){
			PetSelectionScene.GetInstance().OnSelectionChange -= AnimateTag;
		}

		private void AnimateTag()
		{
			this._animator.SetTrigger("Play");
		}
	}
}
