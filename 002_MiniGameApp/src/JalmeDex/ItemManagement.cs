/*
 * Declares IItem, which exposes an item's sprite, price, unlock level, pet type, name and ID, plus
 * enums for equip and accessory slots.
 */
using UnityEngine;

namespace JalmeDex
{
    public interface IItem
    {
        Sprite GetPreviewSprite();
        int GetPrice();
        int GetUnlockLevel();
        PetType GetPetType();
        string GetName();
        string GetID();
    }
    
    public enum EquipType
    {
        Background,
        Accessory
    }

    public enum AccessoryType
    {
        Head,
        Neck
    }
}
