/*
 * A screen-tap button built on a physics raycast. A left mouse press that hits this object's own
 * collider raises onButtonTriggerEvent and swaps in the pressed sprite. The next left button
 * release, wherever it happens, raises onButtonUpEvent and restores the base sprite. Input is
 * ignored while canReceiveInput is false.
 */
using System;
using UnityEngine;

public class VirtualButton : MonoBehaviour, IVirtualButton
{
    public event Action onButtonTriggerEvent = () => { };
    public event Action onButtonUpEvent = () => { };

    public bool canReceiveInput = true;
    public SpriteRenderer targetRenderer;
    public Sprite baseSprite;
    public Sprite depressedSprite;

    Vector3 baseScale;
    /// <summary>
    /// This flag is true between a press that hit this object and the following release. It keeps
    /// the release event from firing for presses that began elsewhere.
    /// </summary>
    bool isMouseDowned;

    void Start()
    {
        SetBaseSprite();
        baseScale = transform.localScale;
        isMouseDowned = false;
    }

    void Update()
    {
        if (canReceiveInput)
        {

            // A press starts only on the frame the button goes down, and only if the ray hits this
            // object.
            if (Input.GetMouseButtonDown(0))
            {
                if (IsRaycastHitSelf())
                {
                    onButtonTriggerEvent();
                    isMouseDowned = true;
                    SetDepressedSprite();
                }
            }

            // The release is handled only while canReceiveInput is true. If input is turned off
            // mid-press, the up event waits for a later release after input is turned back on.
            if (isMouseDowned && Input.GetMouseButtonUp(0))
            {
                onButtonUpEvent();
                SetBaseSprite();
                isMouseDowned = false;
            }
        }
    }

    void OnEnable()
    {
        // Resets the sprite and the press when re-shown, since hiding mid-press skips the release
        // handling.
        SetBaseSprite();
        isMouseDowned = false;
    }


    bool IsRaycastHitSelf()
    {
        RaycastHit hit;

        // The ray comes from Camera.main and uses the first collider hit, so any collider in front
        // of this object keeps the press from registering.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            if (hit.collider.gameObject == this.gameObject)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowButton()
    {
        gameObject.SetActive(true);
    }

    public void HideButton()
    {
        gameObject.SetActive(false);
    }

    public void SetDepressedSprite()
    {
        if (targetRenderer != null)
        {
            targetRenderer.sprite = depressedSprite;
        }
    }

    public void SetBaseSprite()
    {
        if (targetRenderer != null)
        {
            targetRenderer.sprite = baseSprite;
        }
    }

    void OnDestroy()
    {
        // The sprite is cleared only when a renderer is set, while both stored sprite references
        // are dropped either way.
        if (targetRenderer != null)
        {
            targetRenderer.sprite = null;
        }
        baseSprite = null;
        depressedSprite = null;
    }
}
