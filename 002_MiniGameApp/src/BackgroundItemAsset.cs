/*
 * Item data for a background made for one pet type, with the sprite shown for it in menus.
 */
using UnityEngine;
using JalmeDex;

public class BackgroundItemAsset : EquippableItemAsset {

    public PetType petType;
    public Sprite displaySprite;


    public override Sprite GetDisplaySprite()
    {
        return displaySprite;
    }

    public override PetType GetPetType()
    {
        return petType;
    }

}
