/*
 * A scene background whose direct children are shifted and shrunk at start to fit the screen's
 * aspect ratio, measured against a 16:9 reference. Children tagged BGDontMove are skipped.
 */
using UnityEngine;

namespace JalmeDex
{
public class BackgroundEquip : EquippableItem
{
    public const int NUM_BACKGROUNDEQUIPS_PER_PET = 4;
    public const float OFFSET_MULTIPLIER = 0.5f;
    public const float SCALE_MULTIPLIER = 0.5f;


    public PetType petType;
    public Sprite displaySprite;

    void Start() {
        float height = Camera.main.orthographicSize;
        float referenceAspect = 16f / 9f;
        float referenceWidth = height * referenceAspect;
        float screenAspect = ((float)Screen.width / Screen.height);
        float screenWidth = height * screenAspect;
        
        foreach (Transform child in transform) {

            if (child.tag == "BGDontMove") {
                continue;
            }
            else {
                Vector3 pos = child.position;
                Vector3 scale = child.localScale;

                // Example with orthographicSize 5 on a 4:3 screen: referenceWidth is 8.89 and
                // screenWidth 6.67. A child at x 4 gets percentPos 0.45, expWidth 3 and diff -1.
                // It then moves half of diff to x 3.5 and scales by 1 - 0.15 × 0.5 = 0.925.
                float percentPos = pos.x /referenceWidth;
                float expWidth = percentPos*screenWidth;

                float diff = expWidth - pos.x;
                float scaleComponent = Mathf.Abs(diff/screenWidth);
                

                pos.x += diff*OFFSET_MULTIPLIER;
                child.position = pos;

                scale *= 1 - scaleComponent * SCALE_MULTIPLIER;
                child.localScale = scale;

            }
        }
    }

    public override EquipType equipType
    {
        get {
            return EquipType.Background;
        }
    }

    public override Sprite GetDisplaySprite()
    {
        return displaySprite;
    }

    public override PetType GetPetType()
    {
        return petType;
    }

}
}
