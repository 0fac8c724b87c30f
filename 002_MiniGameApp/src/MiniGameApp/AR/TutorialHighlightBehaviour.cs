/*
 * A pulsing highlight tied to one tutorial page. It becomes active only when onChangePage reports
 * its pageNumber, and while active it ping-pongs its scale every 0.5 s; disabling it cancels the
 * tween and restores the recorded scale.
 */
using UnityEngine;

namespace MiniGameApp.AR
{
	public class TutorialHighlightBehaviour : MonoBehaviour
	{
		private Vector3 originalScale;
		private const float tweenTime = 0.5f;
		public int pageNumber;
		/// <summary>
		/// Added to each axis; for example, a scale of 1 with 0.2 pulses between 1 and 1.2.
		/// </summary>
		public float addScale = 0.2f;

		private LTDescr tweenAnim;

		private void Start()
		{
			originalScale = transform.localScale;
			ARTutorialPageBehahaviour.onChangePage += EnablePage;
			// OnEnable has already run before Start, so this deactivation cancels that first tween
			// and restores the scale just recorded.
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			ARTutorialPageBehahaviour.onChangePage -= EnablePage;
			tweenAnim = null;
		}

		private void EnablePage(int page)
		{
			if (pageNumber == page)
			{
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		private void OnEnable()
		{
			tweenAnim = LeanTween.scale(gameObject, new Vector3(originalScale.x + addScale, originalScale.y + addScale, originalScale.z + addScale), tweenTime).setLoopPingPong();
		}

		private void OnDisable()
		{
			// Relies on OnEnable having created tweenAnim.
			tweenAnim.cancel();
			transform.localScale = originalScale;
		}
	}
}
