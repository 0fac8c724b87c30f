/*
 * Runs a tutorial built from TutorialPage children, showing one page at a time. Start keeps only
 * the pages that fit isFirstTutorial, wires each page's first button to advance and shows page 0.
 * NextPage moves forward, and the controller hides itself after the last page. A page that is
 * shown fades in its overlay while its next button stays disabled, and a page that is left fades
 * out. TutorialPage notifies its PageTrigger children and sets MainUIManager's tutorial flag when
 * it opens or closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JalmeDex
{
    public class TutorialController : MonoBehaviour {

        public Button skipButton;

        private TutorialPage[] pages;
        private int currentPage;

        /// <summary>
        /// Must be set before Start, because pages are filtered only once, there.
        /// </summary>
        public bool isFirstTutorial = true;

        private void Start()
        {
            currentPage = 0;

            if(skipButton != null)
            {
                // Skip ends the tutorial directly, without passing through the remaining pages.
                skipButton.onClick.AddListener(FinishTutorial);
            }

            List<TutorialPage> pagesList = new List<TutorialPage>();
            // Includes inactive pages. The order they are found in becomes the page order.
            TutorialPage[] childPages = GetComponentsInChildren<TutorialPage>(true);
            for (int i = 0 ; i < childPages.Length ; i++)
            {
                // A page is kept if it is meant for all tutorials or for the variant that
                // isFirstTutorial selects. Example: with isFirstTutorial false, pages of type All,
                // FirstOnly and SecondOnly keep the first and the third.
                if (childPages[i].pageType == TutorialPage.PageType.AllTutorials
                    || (childPages[i].pageType == TutorialPage.PageType.FirstTutorialOnly && isFirstTutorial)
                    || (childPages[i].pageType == TutorialPage.PageType.SecondTutorialOnly && !isFirstTutorial))
                {
                    pagesList.Add(childPages[i]);
                    if (childPages[i].setButtonToNext)
                    {
                        // The page must contain at least one Button. The first one found, inactive
                        // ones included, becomes its next button.
                        Button button = childPages[i].GetComponentsInChildren<Button>(true)[0];
                        button.onClick.AddListener(NextPage);
                        // Runs after NextPage and disables the button so it cannot advance twice.
                        // It becomes interactable again only when its page is shown again with an
                        // overlay fade.
                        button.onClick.AddListener(() => { button.interactable = false; });
                        childPages[i].nextButton = button;

                        // Buttons that carry a ButtonCopier get no extra click sound.
                        if (button.GetComponent<ButtonCopier>() == null)
                        {
                            button.onClick.AddListener(PlayButtonSFX);
                        }
                    }
                }
            }

            pages = pagesList.ToArray();
            UpdatePages();
        }
                
        public void NextPage()
        {
            currentPage++;
            ToPage();
        }

        public void NextPage(int pageCount)
        {
            // ToPage ends the tutorial when the index equals pages.Length; any other index is
            // shown through UpdatePages.
            currentPage += pageCount;
            ToPage();
        }

        private void ToPage()
        {
            // Example: with 4 pages, the click on index 3 makes currentPage 4, which finishes the
            // tutorial and hides the controller.
            if(currentPage == pages.Length)
            {
                FinishTutorial();
                this.gameObject.SetActive(false);
            }
            else
            {
                UpdatePages();
            }
        }

        /// <summary>
        /// Hides the current page without changing the index.
        /// </summary>
        public void HidePage()
        {
            HidePage(currentPage);
        }

        private void HidePage(int pageIndex)
        {
            TutorialPage page = pages[pageIndex];
            if (page.popupWindow != null)
            {
                page.popupWindow.gameObject.SetActive(false);
            }
            GameObject pageObject = page.gameObject;
            CanvasGroup group = page.overlay;
            if (group != null)
            {
                // This tween is keyed to the page object, and the page is deactivated only after
                // its 0.5 s fade completes.
                LeanTween.value(pageObject, 1f, 0f, 0.5f).setOnUpdate(delegate(float f)
                {
                    group.alpha = f;
                }).setOnComplete(delegate()
                {
                    pageObject.SetActive(false);
                });
            }
            else
            {
                pageObject.SetActive(false);
            }
        }

        public void UpdatePages()
        {
            // Shows the page at currentPage and closes every other page still active in the
            // hierarchy. Pages that are already hidden get no close callbacks.
            for (int i = 0 ; i < pages.Length ; i++)
            {
                TutorialPage page = pages[i];
                if (i == currentPage)
                {
                    page.gameObject.SetActive(true);
                    if (page.popupWindow != null)
                    {
                        page.popupWindow.gameObject.SetActive(true);
                    }
                    CanvasGroup overlay = page.overlay;
                    if (overlay != null)
                    {
                        if (page.nextButton != null)
                        {
                            // Kept disabled until the fade-in ends, so the page cannot be skipped
                            // while it is still appearing.
                            page.nextButton.interactable = false;
                        }
                        overlay.alpha = 0f;
                        LeanTween.value(gameObject, 0f, 1f, 0.5f).setOnUpdate(delegate(float f)
                        {
                            overlay.alpha = f;
                        }).setOnComplete(delegate()
                        {
                            if (page.nextButton != null)
                            {
                                page.nextButton.interactable = true;
                            }
                        });
                    }
                    // Runs on every UpdatePages call for the current page, even if that page was
                    // already open.
                    page.OnOpenPage();
                }
                else if (page.gameObject.activeInHierarchy)
                {
                    page.OnClosePage();
                    HidePage(i);
                }
            }
        }

        public virtual void FinishTutorial()
        {
            // Clears the tutorial flag directly, without calling the current page's OnClosePage,
            // then hides the controller.
            MainUIManager.GetInstance().CloseTutorialUI();
            gameObject.SetActive(false);
        }

        private void PlayButtonSFX()
        {
            AudioManager.PlayOneShot("buttonsfx");
        }
    }
}

/// <summary>
/// One page of a TutorialController. The controller fills in nextButton when setButtonToNext is
/// set. setUIActive makes opening and closing the page set MainUIManager's tutorial flag.
/// </summary>
public class TutorialPage : MonoBehaviour
{
    public Button nextButton { get; set; }

    public CanvasGroup overlay;
    public RectTransform popupWindow;

    public PageType pageType = PageType.AllTutorials;

    public bool setButtonToNext = true;
    public bool setUIActive = true;

    public virtual void OnOpenPage()
    {
        // Without a true argument, only active children are searched, so PageTriggers under
        // inactive objects are skipped.
        PageTrigger[] triggers = GetComponentsInChildren<PageTrigger>();
        for (int i = 0; i < triggers.Length; i++)
        {
            triggers[i].OnPageOpen();
        }

        if (setUIActive)
        {
            JalmeDex.MainUIManager.GetInstance().OpenTutorialUI();
        }
    }

    public virtual void OnClosePage()
    {
        PageTrigger[] triggers = GetComponentsInChildren<PageTrigger>();
        for (int i = 0; i < triggers.Length; i++)
        {
            triggers[i].OnPageClose();
        }

        if (setUIActive)
        {
            JalmeDex.MainUIManager.GetInstance().CloseTutorialUI();
        }
    }

    /// <summary>
    /// Decides whether a page appears in the first tutorial, the second or both, as filtered in
    /// TutorialController.Start.
    /// </summary>
    public enum PageType
    {
        AllTutorials,
        FirstTutorialOnly,
        SecondTutorialOnly
    }
}
