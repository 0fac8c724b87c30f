/*
 * When AdaptArea is called, sets this rect's height to fit its children and keeps its width
 * unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ScrollAreaSizeAdapt : MonoBehaviour 
{
	private RectTransform _rectTransform;

	public int childCount;
	public float objectVerticalArea = 80;
	public float objectVerticalSpacing = 10;

	public void AdaptArea()
	{
		_rectTransform = GetComponent<RectTransform>();
		childCount = transform.childCount;
		// Height is the child count times objectVerticalArea; for example, 6 children × 80 = 480.
		_rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, (childCount) * objectVerticalArea);
	}
}
