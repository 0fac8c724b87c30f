/*
 * Switches between named UI panels under this object, showing the one that matches a UIMode and
 * hiding the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARUIControl : MonoBehaviour
{
    public enum UIMode { Game, SimonSays, SimonSaysTutorial };

    private static ARUIControl __instance;

    public List<RectTransform> uIRectTransform = new List<RectTransform>();

    private void Awake()
    {
        // The first instance to wake keeps the slot; later ones do not replace it.
        if (__instance == null) {
            __instance = this;
        }
    }

    void Start()
    {
        // Includes inactive panels, which matters because ChangeUITo leaves all but one of them
        // hidden.
        RectTransform[] getChildUIPanel = gameObject.GetComponentsInChildren<RectTransform>(true);
        foreach (RectTransform childUIPanel in getChildUIPanel) {
            // Only direct children are kept, and the ARFrame panel is left out so mode changes
            // never toggle it.
            if (childUIPanel.gameObject.GetInstanceID() != GetInstanceID() &&
                childUIPanel.transform.parent == transform &&
                childUIPanel.name != "ARFrame") {
                uIRectTransform.Add(childUIPanel);
            }
        }
    }

    public void ChangeUITo(UIMode mode)
    {
        string targetName;
        switch (mode) {
            case UIMode.SimonSays: targetName = "SimonSays"; break;
            case UIMode.SimonSaysTutorial: targetName = "SimonSaysTutorial"; break;

            default: targetName = "Game"; break;
        }

        foreach (RectTransform current in uIRectTransform) {
            // Matching is by exact object name, so a panel must be named Game, SimonSays or
            // SimonSaysTutorial to be shown; Game is the default case.
            if (current.name == targetName) {
                current.gameObject.SetActive(true);
            } else {
                current.gameObject.SetActive(false);
            }
        }
    }

    private void OnDestroy ()
    {
        uIRectTransform = null;
    }

    public static ARUIControl GetInstance ()
    {
        return __instance;
    }
}
