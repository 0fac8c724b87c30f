/*
 * On Awake, including in edit mode, picks a random sprite from spriteList. If RandomizeScale is
 * set, it also applies a uniform scale read from scaleCurve at a random point between 0 and 1.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpriteRandomizer : MonoBehaviour {
    public List<Sprite> spriteList = new List<Sprite>();
    public bool RandomizeScale;
    public AnimationCurve  scaleCurve;

    SpriteRenderer _spriteRenderer;
    // Use this for initialization
    void Awake () {
        setRandomSprite();
        if (RandomizeScale)
        {
            transform.localScale = Vector3.one * scaleCurve.Evaluate(Random.Range(0f,1f));
        }
    }
	
    void setRandomSprite()
    {
        // Integer Random.Range excludes the upper bound, so the index stays within 0 to Count-1.
        GetComponent<SpriteRenderer>().sprite = spriteList[Random.Range(0, spriteList.Count)];
        // Any PolygonCollider2D on the object is made a trigger.
        if (GetComponent<PolygonCollider2D>() != null)
        {
            GetComponent<PolygonCollider2D>().isTrigger = true;
        }
    }
}
