/*
 * Item data for an accessory: a selection icon, the accessory slot type it fills and one sprite
 * per pet kind. The icon also serves as its display sprite.
 */
using UnityEngine;
using JalmeDex;
public class AccessoryItemAsset : EquippableItemAsset {
    public Sprite selectionIcon;
    public AccessoryType accessoryType;
    public Sprite mouseSprite;
    public Sprite birdSprite;
    public Sprite turtleSprite;
    public Sprite kittenSprite;
    public Sprite puppySprite;
    public Sprite duckSprite;
    public Sprite frogSprite;

    public override Sprite GetDisplaySprite()
    {
        return selectionIcon;
    }
}
