/*
 * A store popup that shows one of several page objects at a time. It keeps a page indicator and
 * left and right buttons in step. Start finds the StoreUIController among its ancestors and the
 * PageIndicator among its children, sets the page count and opens page 0.
 */
using UnityEngine;
using JalmeDex;

public class StorePopup : Popup
{
    #region Data Members
    private PageIndicator pageIndicator;
    private StoreUIController storeController;

    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject[] pages;
    private int currentPage;
    #endregion

    #region Methods
    protected override void Start()
    {
        base.Start();

        storeController = this.GetComponentInAncestors<StoreUIController>();
        pageIndicator = this.GetComponentInChildren<PageIndicator>();

        pageIndicator.SetupPageIndicator(pages.Length);

        SetPage(0);
    }

    public void NextPage()
    {
        // The page index wraps. With 3 pages, next from page 2 gives (2+1)%3 = 0.
        SetPage((currentPage + 1) % pages.Length);
    }

    public void PreviousPage()
    {
        // Length is added before the modulo so the index never goes negative. With 3 pages,
        // previous from page 0 gives (0+3-1)%3 = 2.
        SetPage((currentPage + pages.Length - 1) % pages.Length);
    }

    private void SetPage(int newPage)
    {
        currentPage = newPage;

        for(int i=0; i<pages.Length; i++)
        {
            if(i == currentPage)
                pages[i].SetActive(true);
            else
                pages[i].SetActive(false);
        }

        // The left button is hidden on the first page and the right on the last, so with a single
        // page both are hidden.
        leftButton.SetActive(currentPage == 0 ? false : true);
        rightButton.SetActive(currentPage == pages.Length - 1 ? false : true);
        pageIndicator.SetCurrentPage(currentPage);
    }
    #endregion
}
