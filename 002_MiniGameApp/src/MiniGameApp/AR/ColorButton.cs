/*
 * Connects one Simon Says color to an ARButton, a VirtualButton, or both on the same object. It
 * forwards their presses to the game and mirrors the color manager's broadcasts onto their sprites
 * and input state. A press scores, records and checks the answer, makes the keet dance, plays a
 * rising highlight effect and highlights the color as the player's. The color manager's events
 * reach every ColorButton, and each one acts only when the broadcast color equals its own color.
 * Buttons are shown during the tutorial and setup and hidden on exit and end.
 */
using System;
using UnityEngine;

namespace MiniGameApp.AR
{
    public class ColorButton : MonoBehaviour
    {
        private const float HIGHLIGHTEFFECT_TWEEN_TIME = 0.6f;

        public event Action OnInitialize = () => { };

        public ARSimonSays.ColorType color;
        SimonSaysColorManager _colorManager;
        public Sprite playerHighlight, keetHighlight;
        public Transform highlightEffect;
        public AnimationCurve highlightEffectMovement, highlightEffectAlpha;

        void Awake()
        {
            // ARSimonSays.GetInstance() must already return an instance during this Awake.
            _colorManager = ARSimonSays.GetInstance().GetComponent<SimonSaysColorManager>();
        }

        void Start()
        {
            Debug.Log("Initializing");
            // Both button kinds are checked independently, so an object carrying both receives the
            // same handlers twice.
            if (GetComponent<ARButton>() != null)
            {
                GetComponent<ARButton>().onButtonTriggerEvent += OnButtonPress;
                GetComponent<ARButton>().onButtonUpEvent += OnButtonUp;
                Debug.Log("Adding ARbutton trigger check");
            }
            if (GetComponent<VirtualButton>() != null)
            {
                GetComponent<VirtualButton>().onButtonTriggerEvent += OnButtonPress;
                GetComponent<VirtualButton>().onButtonUpEvent += OnButtonUp;
                Debug.Log("Adding ARbutton trigger check");

            }
            ARSimonSays.GetInstance().OnSimonSaysTutorial += ShowButton;
            ARSimonSays.GetInstance().OnSetupSimonSays += ShowButton;
            ARSimonSays.GetInstance().OnExitSimonSays += HideButton;
            ARSimonSays.GetInstance().OnEndSimonSays += HideButton;
            _colorManager.OnEnableInput += EnableInput;
            _colorManager.OnDisableInput += DisableInput;
            _colorManager.OnHighlightColor += Highlight;
            _colorManager.OnUnhighlightColor += UnHighlight;

            // This goes through the manager, so input is disabled on every subscribed ColorButton,
            // not just this one.
            _colorManager.DisableInput();
            HideButton();
        }

        void OnDestroy()
        {
            if (GetComponent<ARButton>() != null)
            {
                GetComponent<ARButton>().onButtonTriggerEvent -= OnButtonPress;
                GetComponent<ARButton>().onButtonUpEvent -= OnButtonUp;
                Debug.Log("Adding ARbutton trigger check");
            }
            if (GetComponent<VirtualButton>() != null)
            {
                GetComponent<VirtualButton>().onButtonTriggerEvent -= OnButtonPress;
                GetComponent<VirtualButton>().onButtonUpEvent -= OnButtonUp;
                Debug.Log("Adding ARbutton trigger check");

            }
            ARSimonSays.GetInstance().OnSimonSaysTutorial -= ShowButton;
            ARSimonSays.GetInstance().OnSetupSimonSays -= ShowButton;
            ARSimonSays.GetInstance().OnExitSimonSays -= HideButton;
            ARSimonSays.GetInstance().OnEndSimonSays -= HideButton;
            _colorManager.OnEnableInput -= EnableInput;
            _colorManager.OnDisableInput -= DisableInput;
            _colorManager.OnHighlightColor -= Highlight;
            _colorManager.OnUnhighlightColor -= UnHighlight;

            playerHighlight = null;
            keetHighlight = null;
        }

        public void OnButtonPress()
        {
            Debug.Log("OnButtonPress");
            // The score goes up before the answer is checked, on every press.
            ARSimonSays.GetInstance().Score++;
            ARSimonSays.GetInstance().answerList.Add(color);
            ARSimonSays.GetInstance().AnswerCheck(color);
            KeetController.GetInstance().GetComponent<SimonSaysBehaviour>().Dance(color);
            // Over 0.6 seconds, t runs from 0 to 1. The effect's height is 0.1 times
            // highlightEffectMovement(t), and its alpha is highlightEffectAlpha(t).
            LeanTween.value(gameObject, 0f, 1f, HIGHLIGHTEFFECT_TWEEN_TIME).setOnUpdate((float val) =>
            {
                highlightEffect.localPosition = Vector3.up * 0.1f * highlightEffectMovement.Evaluate(val);
                highlightEffect.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, highlightEffectAlpha.Evaluate(val));

            });


            // The highlight is broadcast to all buttons, but only the one whose color matches
            // changes its sprite.
            _colorManager.HighlightButton(color, true);

        }



        public void OnButtonUp()
        {
            _colorManager.UnHighlightButton(color);
        }

        /// <summary>
        /// When isPlayer is true the player's sprite is used. Otherwise the keet's sprite is used
        /// and the color's sound is played.
        /// </summary>
        public void Highlight(ARSimonSays.ColorType _color, bool isPlayer)
        {
            if (_color == color)
            {
                if (GetComponent<ARButton>() != null)
                {
                    if (isPlayer)
                    {
                        GetComponent<ARButton>().depressedSprite = playerHighlight;
                    }
                    else
                    {
                        KeetController.GetInstance().GetComponent<SimonSaysBehaviour>().PlayColorSFX(color);
                        GetComponent<ARButton>().depressedSprite = keetHighlight;
                    }
                    GetComponent<ARButton>().SetDepressedSprite();
                }
                if (GetComponent<VirtualButton>() != null)
                {
                    if (isPlayer)
                    {
                        GetComponent<VirtualButton>().depressedSprite = playerHighlight;
                    }
                    else
                    {
                        // With an ARButton as well, its branch above has played the sound already.
                        if (GetComponent<ARButton>() == null)
                        {
                            KeetController.GetInstance().GetComponent<SimonSaysBehaviour>().PlayColorSFX(color);
                        }
                        GetComponent<VirtualButton>().depressedSprite = keetHighlight;
                    }
                    GetComponent<VirtualButton>().SetDepressedSprite();
                }
            }

        }

        /// <summary>
        /// Only the matching color goes back to its base sprite. UnHighlightAll relies on this by
        /// broadcasting each of the four colors in turn.
        /// </summary>
        public void UnHighlight(ARSimonSays.ColorType _color)
        {
            if (_color == color)
            {
                if (GetComponent<ARButton>() != null)
                {
                    GetComponent<ARButton>().SetBaseSprite();
                }
                if (GetComponent<VirtualButton>() != null)
                {
                    GetComponent<VirtualButton>().SetBaseSprite();
                }
            }
        }


        void ShowButton()
        {
            if (GetComponent<ARButton>() != null)
            {
                GetComponent<ARButton>().ShowButton();
            }
            if (GetComponent<VirtualButton>() != null)
            {
                GetComponent<VirtualButton>().ShowButton();
            }
        }

        void HideButton()
        {
            if (GetComponent<ARButton>() != null)
            {
                GetComponent<ARButton>().HideButton();
            }
            if (GetComponent<VirtualButton>() != null)
            {
                GetComponent<VirtualButton>().HideButton();
            }
        }

        void DisableInput()
        {
            if (GetComponent<ARButton>() != null)
            {
                GetComponent<ARButton>().canReceiveInput = false;
            }
            if (GetComponent<VirtualButton>() != null)
            {
                GetComponent<VirtualButton>().canReceiveInput = false;
            }

            // Disabling input also clears any highlight left on this color.
            UnHighlight(color);

        }

        void EnableInput()
        {
            if (GetComponent<ARButton>() != null)
            {
                GetComponent<ARButton>().canReceiveInput = true;
            }
            if (GetComponent<VirtualButton>() != null)
            {
                GetComponent<VirtualButton>().canReceiveInput = true;
            }
        }
    }
}
