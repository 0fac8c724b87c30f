using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// This is sort of an abstract class. Don't spawn this one. It should always be used in a whole.
    /// </summary>
    public class UsableItem : MonoBehaviour, IItem
    {
        public string itemID;
        public string itemName;
        public NeedType needType;
        public int itemAmount;
        public int itemPrice;

        public int hungerModifier;
        public int hygieneModifier;
        public int funModifier;
        public int unlockLevel = 1;

        public int GetUnlockLevel()
        {
            return unlockLevel;
        }

        public PetType GetPetType()
        {
            return PetType.NONE;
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
            return GetSprite();
        }

        /// <summary>
        /// This returns the sprite assigned to this usable item.
        /// </summary>
        /// <returns></returns>
        public Sprite GetSprite()
        {
            if (GetComponent<UnityEngine.UI.Mask>() != null)
            {
 
                // With a Mask present, the child named Sprite must exist with an Image.
                return transform.FindChild("Sprite").GetComponent<UnityEngine.UI.Image>().sprite;
            }
            else if (GetComponent<UnityEngine.UI.Image>() != null)
            {
                return GetComponent<UnityEngine.UI.Image>().sprite;
            }
            else if (GetComponent<SpriteRenderer>() != null)
            {
                return GetComponent<SpriteRenderer>().sprite;
            }
            Transform childSprite = transform.FindChild("Sprite");
            if (childSprite != null && childSprite.GetComponent<SpriteRenderer>() != null)
            {
                return childSprite.GetComponent<SpriteRenderer>().sprite;
            }
            Debug.Log("Returninating Null: " + gameObject.name);
            // Callers that read sprite.rect get an exception when this returns null.
            return null;
        }

        /// <summary>
        /// returns the ID of the usable item for saving into equipment.
        /// </summary>
        /// <returns></returns>
        public string GetID()
        {
            return itemID;
        }

        /// <summary>
        /// Copies the prefab's current values, including itemAmount.
        /// </summary>
        public ItemData ConvertToItemData()
        {
            return new ItemData(itemID, itemAmount, hungerModifier, hygieneModifier, funModifier, itemPrice);
        }
    }
}
