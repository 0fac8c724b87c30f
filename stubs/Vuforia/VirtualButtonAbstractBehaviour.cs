// Stand-in for the Vuforia SDK: virtual buttons on a marker, pressed and released by the host.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Called by a virtual button when it is pressed or released.
    /// </summary>
    public interface IVirtualButtonEventHandler
    {
        void OnButtonPressed(VirtualButtonAbstractBehaviour vb);
        void OnButtonReleased(VirtualButtonAbstractBehaviour vb);
    }

    /// <summary>
    /// A button area on a marker that is pressed by covering it in front of the camera. Here the
    /// host presses and releases it with <see cref="VuforiaHost.Press"/> and
    /// <see cref="VuforiaHost.Release"/>, and the registered handlers are called.
    /// </summary>
    public abstract class VirtualButtonAbstractBehaviour : MonoBehaviour
    {
        List<IVirtualButtonEventHandler> handlers = new List<IVirtualButtonEventHandler>();
        bool pressed;

        public void RegisterEventHandler(IVirtualButtonEventHandler eventHandler)
        {
            handlers.Add(eventHandler);
        }

        /// <summary>Presses (true) or releases (false) the button; handlers hear only of a change.</summary>
        internal void SetPressed(bool press)
        {
            if (pressed == press)
            {
                return;
            }
            pressed = press;
            IVirtualButtonEventHandler[] toTell = handlers.ToArray();
            for (int i = 0; i < toTell.Length; i++)
            {
                if (press)
                {
                    toTell[i].OnButtonPressed(this);
                }
                else
                {
                    toTell[i].OnButtonReleased(this);
                }
            }
        }

        internal override void EngineCloned()
        {
            handlers = new List<IVirtualButtonEventHandler>();
            pressed = false;
        }
    }
}
