/*
 * Serializable saved record of one usable item: its ID, owned amount, price and hunger, hygiene
 * and fun modifiers, built from explicit values or copied from a UsableItem. Converting back looks
 * the ID up in the app-wide ItemLoader.
 */
using UnityEngine;
using System.Xml.Serialization;
using Vectrosity;

namespace JalmeDex
{
    [System.Serializable]
    public class ItemData
    {
        public string _itemID;
        public int _itemAmount;
        public int _itemPrice;
        public int _hungerModifier;
        public int _hygieneModifier;
        public int _funModifier;

        /// <summary>
        /// Price comes last here, after the three modifiers, unlike the field order.
        /// </summary>
        public ItemData(string itemID, int itemAmount, int hungerModifier, int hygieneModifier, int funModifier, int itemPrice)
        {
            _itemID = itemID;
            _itemAmount = itemAmount;
            _hungerModifier = hungerModifier;
            _hygieneModifier = hygieneModifier;
            _funModifier = funModifier;
            _itemPrice = itemPrice;
        }

        public ItemData(UsableItem usableItemToConvert)
        {
            _itemID = usableItemToConvert.itemID;
            _itemAmount = usableItemToConvert.itemAmount;
            _hungerModifier = usableItemToConvert.hungerModifier;
            _hygieneModifier = usableItemToConvert.hygieneModifier;
            _funModifier = usableItemToConvert.funModifier;
            _itemPrice = usableItemToConvert.itemPrice;
        }

        /// <summary>
        /// Converts an itemdata to a usable item.
        /// </summary>
        /// <returns></returns>
        public UsableItem ConvertToUsableItem()
        {
           // Only the ID is used, so the amount and modifiers stored in this record are not
           // carried into the returned item.
           return AppMain.GetAppMainInstance().itemLoader.GetItem(_itemID);
        }
    }
}
