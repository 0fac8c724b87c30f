/*
 * Base component that links a button to game behaviour. On Start it finds the IVirtualButton on
 * its own object, plays a sound on each trigger, and subscribes to KeetController so the button is
 * enabled only while the active behaviour is an IdleBehaviour. Enabling or disabling tints the
 * target renderer and sets canReceiveInput on whichever of ARButton or VirtualButton is present.
 * OnDestroy removes both subscriptions, so subclasses that override Start or OnDestroy should call
 * the base version.
 */
using UnityEngine;

public class ARButtonFunction : MonoBehaviour
{
    public bool isEnabled { get; protected set; }

    public TextMesh timeLeftMesh;
    protected IVirtualButton button;

    protected virtual void Start()
    {
        button = ComponentExtensions.GetInterface<IVirtualButton>(this);
        button.onButtonTriggerEvent += OnButtonPressed;
        KeetController.GetInstance().onChangeActiveBehaviour += SetButtonActive;
    }

    protected virtual void OnButtonPressed()
    {
        AudioManager.PlayOneShot("buttonsfx", 1f);
    }

    public void ShowButton()
    {
        button.ShowButton();
    }

    public void HideButton()
    {
        button.HideButton();
    }

    protected virtual void SetButtonActive(BaseKeetBehaviour behaviour)
    {
        // Any other behaviour, such as a subclass of BaseKeetBehaviour other than IdleBehaviour,
        // greys the button out.
        if (behaviour is IdleBehaviour)
        {
            EnableButton();
        }
        else 
        {
            DisableButton(); 
        }
    }

    public void EnableButton()
    {
        isEnabled = true;

        // The two checks are independent, so an object carrying both components has both updated.
        if (GetComponent<ARButton>() != null)
        {
            GetComponent<ARButton>().targetRenderer.color = Color.white;
            GetComponent<ARButton>().canReceiveInput = true;
        }

        if (GetComponent<VirtualButton>() != null)
        {
            GetComponent<VirtualButton>().targetRenderer.color = Color.white;
            GetComponent<VirtualButton>().canReceiveInput = true;
        }
    }

    public void DisableButton()
    {
        isEnabled = false;

        if (GetComponent<ARButton>() != null)
        {
            GetComponent<ARButton>().targetRenderer.color = Color.gray;
            // On an ARButton, setting this to false also resets its press state and hides its
            // timer.
            GetComponent<ARButton>().canReceiveInput = false;
        }

        if (GetComponent<VirtualButton>() != null)
        {
            GetComponent<VirtualButton>().targetRenderer.color = Color.gray;
            GetComponent<VirtualButton>().canReceiveInput = false;
        }
    }

    protected virtual void OnDestroy()
    {
        button.onButtonTriggerEvent -= OnButtonPressed;
        KeetController.GetInstance().onChangeActiveBehaviour -= SetButtonActive;
    }
}
