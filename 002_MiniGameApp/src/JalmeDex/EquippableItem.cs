/*
 * EquipData is a serializable record of an item ID and an equipped flag, turned back into the live
 * EquippableItem by looking the ID up in the app-wide ItemLoader. EquippableItem serves name,
 * price and unlock level through its getters, while its sprite and pet type default to null and
 * NONE and equipType to Accessory unless a subclass overrides them.
 */
using UnityEngine;
using System.Xml.Serialization;
using Vectrosity;

namespace JalmeDex
{
    /// <summary>
    /// This class is for the convenience of equipping. So from there on, simply use the id (assuming you have the assets) to display, because this does not have the sprite. :)
    /// </summary>
    [System.Serializable]
    public class EquipData
    {
        public string itemID;
        public bool isEquipped;

        public EquipData(string itemID, bool isEquipped)
        {
            this.itemID = itemID;
            this.isEquipped = isEquipped;
        }

        /// <summary>
        /// Building from an item or an asset copies only the ID, so isEquipped stays false.
        /// </summary>
        public EquipData(EquippableItem item)
        {
            this.itemID = item.itemID;
        }

        public EquipData(EquippableItemAsset asset)
        {
            this.itemID = asset.itemID;
        }

        public EquippableItem ConvertToEquippableItem()
        {
            // Needs the AppMain instance to exist and its ItemLoader to know this ID.
            return AppMain.GetAppMainInstance().itemLoader.GetEquip(itemID);
        }
    }

    public class EquippableItem : MonoBehaviour, IItem
    {
        public virtual EquipType equipType
        {
            get {
                return EquipType.Accessory;
            }
        }

        public string itemID;
        public string itemName;
        public int itemPrice;
        public int unlockLevel = 1;

        public virtual Sprite GetDisplaySprite()
        {
            return null;
        }

        public virtual PetType GetPetType()
        {
            return PetType.NONE;
        }

        public int GetUnlockLevel()
        {
            return unlockLevel;
        }

        public int GetPrice()
        {
            return itemPrice;
        }

        public string GetName()
        {
            return itemName;
        }

        public Sprite GetPreviewSprite()
        {
            // Preview and display sprites are the same, so the preview is null unless a subclass
            // overrides GetDisplaySprite.
            return GetDisplaySprite();
        }

        public string GetID()
        {
            return itemID;
        }

        public EquipData ConvertToEquipData()
        {
            return new EquipData(this);
        }
    }
}
