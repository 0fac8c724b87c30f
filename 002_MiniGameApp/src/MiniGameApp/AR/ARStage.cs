/*
 * Shows the stage object only while the Keet's active behaviour is SimonSaysBehaviour or
 * SingAndDanceBehaviour, and hides it for any other behaviour; it starts hidden.
 */
using UnityEngine;
using MiniGameApp.AR;

namespace MiniGameApp.AR
{
	public class ARStage : MonoBehaviour
	{
		private Vector3 originalSize;
		private Transform stageMesh;

		private void Start()
		{
			stageMesh = GetComponentInChildren<MeshFilter>().transform;
			originalSize = transform.localScale;
			// Start still finishes after the object is deactivated, so the subscription below is
			// made and can show the stage again later.
			HideStage();

			KeetController.GetInstance().onChangeActiveBehaviour += ToggleStage;
		}

		private void ToggleStage(BaseKeetBehaviour behaviour)
		{
			if (behaviour is SimonSaysBehaviour || behaviour is SingAndDanceBehaviour)
			{
				ShowStage();
			}
			else
			{
				HideStage();
			}
		}

		private void ShowStage()
		{
			gameObject.SetActive(true);
		}

		private void HideStage()
		{
			gameObject.SetActive(false);
		}
	}
}
