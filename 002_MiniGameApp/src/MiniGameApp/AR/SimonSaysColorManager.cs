/*
 * Relays Simon Says color highlights and input toggles to every subscribed listener through
 * events. It holds no state of its own. Input is disabled at Start. OnDestroy clears all four
 * events, so any later call from another component would invoke a null delegate.
 */
using System;
using UnityEngine;

namespace MiniGameApp.AR
{
    public class SimonSaysColorManager : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event Action<ARSimonSays.ColorType, bool> OnHighlightColor = (ARSimonSays.ColorType color, bool isPlayer) => { };
        public event Action<ARSimonSays.ColorType> OnUnhighlightColor = (ARSimonSays.ColorType color) => { };
        public event Action OnEnableInput = () => { };
        public event Action OnDisableInput = () => { };


        void Start()
        {
            DisableInput();
        }

        public void DisableInput()
        {
            OnDisableInput();
        }

        public void EnableInput()
        {
            OnEnableInput();
        }

        public void HighlightButton(ARSimonSays.ColorType color, bool isPlayer)
        {
            OnHighlightColor(color, isPlayer);
        }

        public void UnHighlightAll()
        {
            // Each color is broadcast separately, and listeners keep only the one that matches
            // their own.
            OnUnhighlightColor(ARSimonSays.ColorType.Red);
            OnUnhighlightColor(ARSimonSays.ColorType.Yellow);
            OnUnhighlightColor(ARSimonSays.ColorType.Green);
            OnUnhighlightColor(ARSimonSays.ColorType.Blue);
        }

        public void UnHighlightButton(ARSimonSays.ColorType color)
        {
            OnUnhighlightColor(color);
        }
        void OnDestroy()
        {
            OnHighlightColor = null;
            OnUnhighlightColor = null;
            OnEnableInput = null;
            OnDisableInput = null;
        }
    }
}
