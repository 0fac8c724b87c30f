using UnityEngine;

/// <summary>
/// Size helpers for RectTransform. Sizes are the rect's own width and height; SetSize grows or
/// shrinks the rect around its pivot.
/// </summary>
public static class RectTransformExtensions
{
    public static Vector2 GetSize(this RectTransform rectTransform)
    {
        return new Vector2(rectTransform.rect.width, rectTransform.rect.height);
    }

    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }

    /// <summary>
    /// Changes sizeDelta by the difference, so the result holds whatever the anchors are: a rect
    /// of 100 x 50 set to 90 x 45 loses 10 x 5.
    /// </summary>
    public static void SetSize(this RectTransform rectTransform, Vector2 size)
    {
        rectTransform.sizeDelta = rectTransform.sizeDelta + (size - rectTransform.GetSize());
    }
}
