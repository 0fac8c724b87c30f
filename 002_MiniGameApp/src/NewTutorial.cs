/*
 * Steps through its child tutorial pages in hierarchy order, showing one at a time, and each
 * page's button calls NextPage. Moving past the last page ends the tutorial, disables the object,
 * and stops any later StartTutorial from showing pages again.
 */
using UnityEngine;
using SOLNONORAnalytics;

public class NewTutorial : MonoBehaviour
{
    NewTutorialPage[] pages;

    int currentPage;
    bool hasTriggered;

    // Use this for initialization
    void Start()
    {
        // Includes inactive children, since pages start hidden.
        pages = GetComponentsInChildren<NewTutorialPage>(true);
        ResetTutorial();
    }

    public void ResetTutorial(int currentPage = 0)
    {
        this.currentPage = currentPage;
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].gameObject.SetActive(false);
        }
        StartTutorial();
    }

    public void StartTutorial()
    {
        if (hasTriggered)
        {
            return;
        }
        UpdatePage();
    }

    public void EndTutorial()
    {
        hasTriggered = true;
        gameObject.SetActive(false);
    }

    public void NextPage()
    {
        this.currentPage++;
        UpdatePage();
    }


    #region Helpers
    private void UpdatePage()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            if (i == currentPage)
            {
                pages[i].SetPageActive();
            }
            else if (pages[i].gameObject.activeInHierarchy)
            {
                pages[i].SetPageInactive();
            }
        }

        // Runs after the loop, so the last page gets SetPageInactive before the tutorial closes.
        // For example, with 3 pages, currentPage 3 ends it.
        if (this.currentPage >= pages.Length)
        {
            EndTutorial();
        }
    }
    #endregion
}
