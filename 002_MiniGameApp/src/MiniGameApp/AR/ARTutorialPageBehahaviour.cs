/*
 * When enabled, each tutorial page broadcasts its number on the static onChangePage event, which
 * TutorialHighlightBehaviour uses to show the matching highlights; on disable it broadcasts 0. It
 * also clears all button highlights and lights Green on pages 1 and 3.
 */
using UnityEngine;

namespace MiniGameApp.AR {
	public class ARTutorialPageBehahaviour : MonoBehaviour
	{
		public int pageNumber;
		private SimonSaysColorManager _colorManager;

		public static event System.Action<int> onChangePage = delegate{};

		private void OnEnable()
		{
			onChangePage(pageNumber);
			// Needs the ARSimonSays singleton to exist with a SimonSaysColorManager on the same
			// object.
			_colorManager = ARSimonSays.GetInstance().GetComponent<SimonSaysColorManager>();
			_colorManager.UnHighlightAll();

			if (pageNumber == 1)
			{
				_colorManager.HighlightButton (ARSimonSays.ColorType.Green, false);
			} else if (pageNumber == 3)
			{
				_colorManager.HighlightButton (ARSimonSays.ColorType.Green, false);
			}
		}

		private void OnDisable()
		{
			onChangePage(0);
		}

		private void OnDestroy()
		{
			_colorManager = null;
		}
	}
}
