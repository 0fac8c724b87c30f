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
        List<IVirtualButtonEventHandler> mHandlers = new List<IVirtualButtonEventHandler>();
        bool mPressed;

        public void RegisterEventHandler(IVirtualButtonEventHandler eventHandler)
        {
            mHandlers.Add(eventHandler);
        }

        /// <summary>Presses (true) or releases (false) the button; handlers hear only of a change.</summary>
        internal void SetPressed(bool pressed)
        {
            if (mPressed == pressed)
            {
                return;
            }
            mPressed = pressed;
            IVirtualButtonEventHandler[] handlers = mHandlers.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                if (pressed)
                {
                    handlers[i].OnButtonPressed(this);
                }
                else
                {
                    handlers[i].OnButtonReleased(this);
                }
            }
        }

        internal override void EngineCloned()
        {
            mHandlers = new List<IVirtualButtonEventHandler>();
            mPressed = false;
        }
    }
}
