/*
 * Shared item data for equippable assets. Subclasses supply the display sprite and may narrow the
 * pet type, which is NONE unless overridden.
 */
using UnityEngine;
using JalmeDex;

public abstract class EquippableItemAsset : ScriptableObject
{
    public string itemID;
    public string itemName;
    public int itemPrice;
    public string assetPathName;
    public EquipType equipType;
    public int unlockLevel = 1;

    public virtual PetType GetPetType()
    {
        return PetType.NONE;
    }
    public abstract Sprite GetDisplaySprite();

    /// <summary>
    /// Wraps this asset in an EquipData, the form in which profile data holds owned items.
    /// </summary>
    public EquipData ConvertToEquipData()
    {
        return new EquipData(this);
    }
}
