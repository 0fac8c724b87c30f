/*
 * One page of a NewTutorial. Its first child button advances the owning tutorial, and showing or
 * hiding the page fades a CanvasGroup when one is present. Activating the page also toggles the
 * listed objects and tweens toMove onto a target rect. FixifyBlackness anchors four of nine images
 * to the edges of their parents and stretches them outward, sized from the first image.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewTutorialPage : MonoBehaviour
{
    public RectTransform moveToTarget;
    public RectTransform toMove;

    public GameObject[] objectsToActivateOnActive;
    public GameObject[] objectsToDeactivateOnActive;

    // Use this for initialization
    void Start()
    {
        // Only the first Button among the children is wired, and it calls NextPage on the ancestor
        // NewTutorial.
        var button = GetComponentInChildren<Button>();
        if (button != null)
        {
            var parent = this.GetComponentInAncestors<NewTutorial>();
            button.onClick.AddListener(parent.NextPage);
        }
    }

    public void SetPageActive()
    {
        // The page is activated before the tween so the fade from alpha 0 to 1 over half a second
        // can be seen.
        this.gameObject.SetActive(true);

        // Fade in
        if (GetComponent<CanvasGroup>() != null)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            LeanTween.value(gameObject, 0f, 1.0f, .5f).setOnUpdate((value) =>
            {
                canvasGroup.alpha = value;
            });
        }
            
        for (int i = 0; i < objectsToActivateOnActive.Length; i++)
        {
            objectsToActivateOnActive[i].SetActive(true);
        }
        for (int j = 0; j < objectsToDeactivateOnActive.Length; j++)
        {
            objectsToDeactivateOnActive[j].SetActive(false);
        }

        // Moves toMove so its position ends at the world-space centre of moveToTarget's rect, over
        // 0.4 seconds with ease-out.
        if (moveToTarget != null && toMove != null)
        {
            LeanTween.move(toMove.gameObject, moveToTarget.TransformPoint(moveToTarget.rect.center), 0.4f).setEase(LeanTweenType.easeOutQuad);
        }
    }

    public void SetPageInactive()
    {
        // Fade out
        if (GetComponent<CanvasGroup>() != null)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            LeanTween.value(gameObject, 1f, 0.0f, .5f).setOnUpdate((value) =>
            {
                canvasGroup.alpha = value;
            }).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This is a quick method to fix Blackness (by scaling up images) within its immediate childen.
    /// </summary>
    public void FixifyBlackness()
    {
        // Includes inactive images, in hierarchy order. toMove's own Image, if it has one, comes
        // first, and images[0] supplies the reference size.
        Image[] images = toMove.GetComponentsInChildren<Image>(true);
        // One class that fixes Blackness. If theres more just add it
        if (images.Length == 9)
        {
            var size = images[0].rectTransform.GetSize();


            // Image 1 is anchored at its parent's bottom centre with a top pivot, so it extends
            // 600 units downward at the reference width.
            images[1].rectTransform.anchorMax = images[1].rectTransform.anchorMin = new Vector2(.5f, 0);
            images[1].rectTransform.SetSize(new Vector2(size.x, 600));
            images[1].rectTransform.pivot = new Vector2(.5f, 1f);
            images[1].rectTransform.anchoredPosition = Vector2.zero;   

            // Image 2 mirrors image 1, extending 600 units upward from its parent's top centre.
            images[2].rectTransform.anchorMax = images[2].rectTransform.anchorMin = new Vector2(.5f, 1);
            images[2].rectTransform.SetSize(new Vector2(size.x, 600));
            images[2].rectTransform.pivot = new Vector2(.5f, 0f);
            images[2].rectTransform.anchoredPosition = Vector2.zero;   

            // Images 3 and 4 extend 800 units left from the left middle and right from the right
            // middle, at the reference height.
            images[3].rectTransform.anchorMax = images[3].rectTransform.anchorMin = new Vector2(0, .5f);
            images[3].rectTransform.SetSize(new Vector2(800f, size.y));
            images[3].rectTransform.pivot = new Vector2(1f, .5f);
            images[3].rectTransform.anchoredPosition = Vector2.zero;   

            images[4].rectTransform.anchorMax = images[4].rectTransform.anchorMin = new Vector2(1, .5f);
            images[4].rectTransform.SetSize(new Vector2(800f, size.y));
            images[4].rectTransform.pivot = new Vector2(0f, .5f);
            images[4].rectTransform.anchoredPosition = Vector2.zero;   

        }
        else
        {
            Debug.LogError("Could not Fixify. There must be 9 total Image Components.");
        }
    }

}
