/*
 * Each frame, makes this object follow another RectTransform. Its position goes to the centre of
 * the target's rect, and its size can also be copied from the target's size.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CopyRectTransform : MonoBehaviour
{
    private RectTransform rectTransform;

    [FormerlySerializedAs("TargetTransform")]
    public RectTransform targetTransform;
    public bool copyPosition = true;
    public bool copySize = false;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

	void Update () 
    {
        if (targetTransform != null) 
        {
            if(copyPosition)
            {
                // rect.center is in the target's local space. TransformPoint turns it into the
                // world position that transform.position expects, so the match holds for any pivot
                // the target has.
                transform.position = targetTransform.TransformPoint(targetTransform.rect.center);
            }

            if(copySize) 
            {
                rectTransform.SetSize(targetTransform.GetSize());
            }
        }
	}
}
