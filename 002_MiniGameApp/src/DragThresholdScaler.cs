/*
 * Sets the EventSystem's drag threshold from a physical length in millimetres, converted to pixels
 * with the screen DPI. A drag then starts after the same finger distance on any screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventSystem))]
public class DragThresholdScaler : MonoBehaviour {

    public float millimeterDragThreshold = 1;

    void Start() {
        EventSystem eventSystem = GetComponent<EventSystem>();
        float currentDPI = Screen.dpi;
        // Screen.dpi reports 0 when the DPI is unknown, so 96 is used instead.
        if (currentDPI == 0) {
            currentDPI = 96;
        }
        // for each 1mm, you have ([# of dots per inch] / 25.4) dots
        float dotsInOneMillimeter = currentDPI / 25.4f;
        float optimalSizeInDots = dotsInOneMillimeter * millimeterDragThreshold;
        // Example: at 326 dpi there are about 12.83 dots per mm, so a 1 mm threshold rounds up to
        // 13 pixels.
        eventSystem.pixelDragThreshold = Mathf.CeilToInt(optimalSizeInDots);
    }
}
