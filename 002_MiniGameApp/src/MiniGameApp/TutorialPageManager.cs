/*
 * Shows one tutorial page at a time with left and right arrows, stepping currentPageIndex through
 * flipPage and keeping an optional page indicator in step.
 */
using UnityEngine;
using MiniGameApp.Bird;

namespace MiniGameApp
{
	public class TutorialPageManager : MonoBehaviour {

		public GameObject[] Pages;

		public int currentPageIndex;

		public GameObject leftArrow;

		public GameObject rightArrow;

        public PageIndicator pageIndicator;

		// Use this for initialization
		void Start ()
		{

			if (leftArrow == null || rightArrow == null) {
				Debug.Log ("Arrow object reference cannot be null");
			}

            if (pageIndicator != null)
            {
                // Tells the indicator how many pages there are before flipPage(0) below shows the
                // first page.
                pageIndicator.SetupPageIndicator(Pages.Length, 200f, 15f, false);
            }

			flipPage (0);

		}

		/// <summary>
		/// Adds direction to the index, usually -1 or +1, while Start passes 0 to show the starting
		/// page. It then sets arrow visibility and wraps the index: below 0 goes to the last page,
		/// and the modulo brings the end back to 0, so with 3 pages index 2 plus 1 gives 3 % 3 = 0.
		/// </summary>
		public void flipPage (int direction)
		{
            
			currentPageIndex += direction;

			if (currentPageIndex == 0) {
				leftArrow.SetActive (false);
				rightArrow.SetActive (true);
			} else if (currentPageIndex == Pages.Length - 1) {
				leftArrow.SetActive (true);
				rightArrow.SetActive (false);
			} else {
				leftArrow.SetActive (true);
				rightArrow.SetActive (true);
			}

			if (currentPageIndex < 0) 
			{
				currentPageIndex = Pages.Length - 1;
			}
			currentPageIndex %= Pages.Length;
				


			OnPageChange ();

		}



		/// <summary>
		/// Hides every page, then activates the current one, so exactly one page is visible.
		/// </summary>
		void OnPageChange()
		{

            foreach(GameObject page in Pages)
            {
                page.SetActive(false);
            }
            Pages[currentPageIndex].SetActive(true);

            if (pageIndicator != null)
            {
                pageIndicator.SetCurrentPage(currentPageIndex);
            }
		}
	}
}
