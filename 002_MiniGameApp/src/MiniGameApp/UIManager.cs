/*
 * Switches between the pre-game, in-game and post-game UI panels and shows one life indicator per
 * remaining life. The first UIManager to wake becomes the static instance. ChangeUI activates at
 * most one panel and treats postGameUI as optional. UIList is a separate component outside the
 * namespace that holds three panel references.
 */
using UnityEngine;

[System.Serializable]
public class UIList : MonoBehaviour
{
    public GameObject preGameUI, GameUI, postGameUI;
}

namespace MiniGameApp
{
    public class UIManager : MonoBehaviour
    {

        #region Enumerator
        /// <summary>
        /// NoUI hides all three panels.
        /// </summary>
        public enum uiType { preGame, Game, postGame, NoUI}
        #endregion
        #region Variables
        public static UIManager instance;

        public GameObject preGameUI;
        public GameObject GameUI;
        public GameObject postGameUI;
		public Transform[] lifeIndicators;

        #endregion

        #region Unity Callback

        void Awake()
        {
            if (instance == null)
                instance = this;
        }

		public void updateLifeUI(int curLife)
		{
			// An empty indicator array leaves the UI unchanged.
			if (lifeIndicators.Length > 0)
			{
				Debug.Log(curLife);
				// Indicators are switched on in array order: with curLife 2 and three indicators,
				// the first two show and the third hides. A curLife of 0 or less hides them all.
				foreach(Transform indicator in lifeIndicators)
				{
					if(curLife > 0)
					{
						indicator.gameObject.SetActive(true);
						curLife--;
					}
					else{
						indicator.gameObject.SetActive(false);
					}
				}
			}
		}

        #endregion

        #region Public Function
        public void ChangeUI(uiType UIType)
        {
            if(UIType == uiType.preGame)
            {
                preGameUI.SetActive(true);
                GameUI.SetActive(false);
                // postGameUI may be left unset; preGameUI and GameUI are used without a null
                // check.
                if(postGameUI != null)
                    postGameUI.SetActive(false);
            }
            else if(UIType == uiType.Game)
            {
                preGameUI.SetActive(false);
                GameUI.SetActive(true);
                if(postGameUI != null)
                    postGameUI.SetActive(false);
            }
            else if (UIType == uiType.postGame)
            {
                preGameUI.SetActive(false);
                GameUI.SetActive(false);
                if(postGameUI != null)
                    postGameUI.SetActive(true);
            }
			else if (UIType == uiType.NoUI)
			{
				preGameUI.SetActive(false);
				GameUI.SetActive(false);
				if(postGameUI != null)
					postGameUI.SetActive(false);
			}
        }
        #endregion
    }
}
