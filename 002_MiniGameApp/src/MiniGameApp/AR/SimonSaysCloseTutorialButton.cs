/*
 * On click, switches the UI to SimonSays mode, starts a new game through SetupGame and hides the
 * clothing stands if they are open.
 */
using UnityEngine;
using MiniGameApp.AR;

namespace MiniGameApp.AR
{
	public class SimonSaysCloseTutorialButton : MonoBehaviour
	{
		private void Start()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(StartGame);
		}

		void StartGame()
		{
			ARUIControl.GetInstance().ChangeUITo(ARUIControl.UIMode.SimonSays);
			ARSimonSays.GetInstance().SetupGame();
			if(ClothingStandManager.GetInstance().isOpen){
				ClothingStandManager.GetInstance().HideClothingStands();
			}
		}
	}
}
