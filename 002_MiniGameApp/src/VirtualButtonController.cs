using UnityEngine;
using Vuforia;

public class VirtualButtonController : MonoBehaviour, IVirtualButtonEventHandler
{
    //collection of all virtual buttons
    private ARButton[] buttons;

    /// <summary>
    /// Every virtual button reporting here must be an ARButton, or this cast throws.
    /// </summary>
    void IVirtualButtonEventHandler.OnButtonPressed(VirtualButtonAbstractBehaviour vb)
    {
        ((ARButton)vb).ButtonDown();
    }

    void IVirtualButtonEventHandler.OnButtonReleased(VirtualButtonAbstractBehaviour vb)
    {
        ((ARButton)vb).ButtonUp();
    }

    void Start()
    {
        //get a collection of all the virtual buttons
        buttons = GetComponentsInChildren<ARButton>();

        //register with them all
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].RegisterEventHandler(this);
        }
    }

    void OnDestroy()
    {
        buttons = null;
    }
}
