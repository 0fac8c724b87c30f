/*
 * Shows one of a pet's needs as a fill image and an optional coloured percentage, refreshed each
 * frame. Start caches the rect size and, unless SetPet has already supplied data, takes the
 * current Pet singleton's data. MainUIManager.SetActiveNeed calls SetActive to dim or restore the
 * indicator. The text colour blends from red through orange to green as the value rises.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
	public class NeedIndicatorUI : MonoBehaviour 
	{
        public NeedType needType;
        public Image fillImage;
        public Text text;

        /// <summary>
        /// Colour stops for need values 1, 0.5 and 0.
        /// </summary>
        public static readonly Color GREEN = new Color(0.353f, 0.58f, 0.09f);
        public static readonly Color ORANGE = new Color(0.784f, 0.553f, 0.039f);
        public static readonly Color RED = new Color(0.91f, 0.04f, 0f);

        private RectTransform rectTransform;
        private Vector2 defaultSize;

        private PetData petData;

        private void Start()
        {
            SetupTransform();
            SetupNeedToTrack();
        }

        private void SetupTransform()
        {
            rectTransform = transform as RectTransform;
            // The undimmed size. SetActive always scales from it, never from the current size, so
            // dimming repeatedly does not shrink the indicator further.
            defaultSize = rectTransform.GetSize();
        }

        private void SetupNeedToTrack() 
        {
            if (petData == null)
            {
                SetPet(Pet.GetInstance().petData);
            }
        }

        public void SetPet(PetData data)
        {
            petData = data;
        }

        public void SetActive(bool isActive)
        {
            // Requires a CanvasGroup on this object. Inactive means half alpha and 90% size; for
            // example, 200×80 becomes 180×72.
            GetComponent<CanvasGroup>().alpha = isActive ? 1 : 0.5f;
            rectTransform.SetSize(isActive ? defaultSize : defaultSize * 0.9f);
        }

        private void Update()
        {
            float percentage = GetNeed();
            // -1 marks a need type with no matching field, such as ALL, so nothing is updated that
            // frame.
            if (percentage == -1)
            {
                Debug.LogError("[NeedIndicatorUI] Something wrong happened for Need." + needType.ToString());
                return;
            }

            UpdateIndicatorText(percentage);
        }

        private float GetNeed()
        {
            switch (needType)
            {
                case NeedType.FUN: return petData.funNeedPercentage;
                case NeedType.HUNGER: return petData.hungerNeedPercentage;
                case NeedType.HYGIENE: return petData.hygieneNeedPercentage;
                default: return -1;
            }
        }

        private void UpdateIndicatorText(float percentage)
        {
            fillImage.fillAmount = percentage;
            // Example: 0.734 is shown as 73.
            int percentInt = Mathf.RoundToInt(percentage * 100);

            if (text != null)
            {
                Color textColor;

                // Each half is lerped over its own 0.5 range. Example: 0.75 gives t = 0.5, halfway
                // from orange to green, and 0.25 gives t = 0.5 from red to orange. Exactly 0.5
                // falls in the lower half with t = 1, which is pure orange.
                if(percentage > 0.5f)
                {
                    textColor = Color.Lerp(ORANGE, GREEN, (percentage - 0.5f) / 0.5f);
                }
                else
                {
                    textColor = Color.Lerp(RED, ORANGE, (percentage) / 0.5f);
                }
                // The percent sign is wrapped in bold rich-text tags, so rich text must be enabled
                // on the Text.
                text.text = percentInt.ToString() + "<b>%</b>";
                text.color = textColor;
            }
        }
	}   
}
