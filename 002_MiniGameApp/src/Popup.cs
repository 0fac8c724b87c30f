/*
 * Base for panels that can be shown and hidden. Opening and closing toggle the object and isOpen,
 * and each one fires its event once.
 */
using UnityEngine;
using System;

public class Popup : MonoBehaviour 
{
    public bool isOpen { get; protected set; }

    public event Action onClosePopup;
    public event Action onOpenPopup;

    protected virtual void Awake() 
    {
    }
    
    protected virtual void Start()
    {
    }

    public virtual void OpenPopup()
    {
        if(onOpenPopup != null)
        {
            onOpenPopup();
            // Handlers run once: the event is cleared after firing, so they must be added again
            // before the next open.
            onOpenPopup = null;
        }

        gameObject.SetActive(true);
        isOpen = true;
    }

    public virtual void ClosePopup()
    {
        if(onClosePopup != null)
        {
            // Handlers run before the object is deactivated, and are cleared afterwards.
            onClosePopup();
            onClosePopup = null;
        }

        gameObject.SetActive(false);
        isOpen = false;
    }
}
