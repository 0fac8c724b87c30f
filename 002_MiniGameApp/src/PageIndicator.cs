/*
 * Builds a row of page dots from a prefab, spread over at most maxWidth and either centred or
 * right-aligned. It marks the current page by enabling that dot's ActiveIndicator child. Calling
 * setup again destroys the previous dots first. Subclasses can override the setup and the creation
 * of each dot.
 */
using UnityEngine;

public class PageIndicator : MonoBehaviour
{
    public GameObject activePagePrefab;
    protected GameObject[] pageIndicators;

    public virtual void SetupPageIndicator(int numPages, float maxWidth = 200, float preferredPadding = 50, bool rightAlign = false)
    {
        if(pageIndicators != null)
        {
            for(int i = 0 ; i < pageIndicators.Length ; i++)
                Destroy(pageIndicators[i]);
        }

        pageIndicators = new GameObject[numPages];

        float individualWidth = activePagePrefab.GetComponent<RectTransform>().GetWidth();
        // The natural width is the dot widths plus the preferred gaps, capped at maxWidth.
        // Example: 5 dots 20 wide with padding 50 give 4×50 + 100 = 300, capped to 200.
        float totalWidth = Mathf.Min(((numPages - 1) * preferredPadding + individualWidth * numPages), maxWidth);

        float startX;
        if(rightAlign == true)
        {
            // Right-aligned: the last dot's right edge meets this object's right edge, measured
            // from a centred pivot.
            startX = GetComponent<RectTransform>().GetWidth() / 2 - totalWidth + individualWidth / 2;
        }
        else
        {
            startX = -totalWidth / 2 + individualWidth / 2;
        }

        // Gap between dot centres, chosen so the row spans totalWidth. Continuing the example:
        // (200 − 20) / 4 = 45, and startX is −90, so the centres sit at −90, −45, 0, 45 and 90. A
        // single dot gets no gap.
        float padding = numPages > 1 ? (totalWidth - individualWidth) /(numPages - 1) : 0;

        for(int i = 0; i < numPages ; i++)
        {
            SetupOneIndicator(i, new Vector3(startX + padding * i, 0, 0));
        }

        // Page 0 is highlighted after each setup.
        SetCurrentPage(0);
    }

    protected virtual GameObject SetupOneIndicator(int index, Vector3 position)
    {
        GameObject indicator = Instantiate(activePagePrefab, position, Quaternion.identity) as GameObject;
        // Passing false keeps the given position as a local position under this object, which the
        // start-x calculation relies on.
        indicator.transform.SetParent(transform, false);

        pageIndicators[index] = indicator;

        return indicator;        
    }

    public void SetCurrentPage(int index)
    {
        for(int i = 0; i < pageIndicators.Length ; i++)
        {
            // Each dot must have a child named ActiveIndicator.
            if(index == i)
            {
                pageIndicators[i].transform.FindChild("ActiveIndicator").gameObject.SetActive(true);
            }
            else
            {
                pageIndicators[i].transform.FindChild("ActiveIndicator").gameObject.SetActive(false);
            }
        }
    }
}
