// Stand-in for Unity's UI: Graphic, Image, RawImage, Text and Mask (they keep their values; nothing is drawn).
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A drawable UI element: a colour and whether pointer raycasts hit it (inside its RectTransform's rect).</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color tint = Color.white;
        [SerializeField] bool hitByRaycasts = true;

        public virtual Color color
        {
            get { return tint; }
            set { tint = value; }
        }

        public virtual bool raycastTarget
        {
            get { return hitByRaycasts; }
            set { hitByRaycasts = value; }
        }

        public RectTransform rectTransform
        {
            get { return EngineRectTransform(this); }
        }

        /// <summary>The component's RectTransform, swapping one in for a plain Transform as Unity's RequireComponent does.</summary>
        internal static RectTransform EngineRectTransform(Component c)
        {
            return c.transform as RectTransform ?? c.gameObject.AddComponent<RectTransform>();
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite shownSprite;
        [SerializeField] float filled = 1f;

        public Sprite sprite
        {
            get { return shownSprite; }
            set { shownSprite = value; }
        }

        public float fillAmount
        {
            get { return filled; }
            set { filled = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Rect uvArea = new Rect(0f, 0f, 1f, 1f);

        public Rect uvRect
        {
            get { return uvArea; }
            set { uvArea = value; }
        }
    }

    /// <summary>
    /// A text label at Unity's default size of 14. preferredWidth is measured with the font's fixed advance per
    /// character (see Font), over the longest line, rich-text tags (b, i, size, color) left out; a text without a font
    /// measures 0.
    /// </summary>
    public class Text : Graphic
    {
        const int FontSize = 14;

        static readonly Regex RichTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        [SerializeField] string shownText = string.Empty;
        [SerializeField] Font textFont;

        public virtual string text
        {
            get { return shownText; }
            set { shownText = value ?? string.Empty; }
        }

        public Font font
        {
            get { return textFont; }
            set { textFont = value; }
        }

        public virtual float preferredWidth
        {
            get
            {
                if (textFont == null)
                {
                    return 0f;
                }
                string shown = RichTag.Replace(shownText, string.Empty);
                int longest = 0;
                foreach (string line in shown.Split('\n'))
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * FontSize * textFont.characterAdvance;
            }
        }
    }

    /// <summary>Clips its children to its rect: pointer raycasts outside it miss them.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
    }
}
