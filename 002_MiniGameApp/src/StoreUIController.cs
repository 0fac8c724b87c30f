/*
 * Owns the store's popups and performs purchases against the player's profile. Start collects
 * every StorePopup beneath it, including inactive ones, and OpenAndCloseAll opens one popup while
 * closing the rest. Buy checks the coins and the usable-item cap. It then adds the item to the
 * profile, logs the purchase, deducts the price and saves.
 */
using UnityEngine;
using JalmeDex;
using SOLNONORAnalytics;

public class StoreUIController : MonoBehaviour
{
    #region Data Members
    private StorePopup[] popups;
    #endregion

    #region Methods
    void Start()
    {
        popups = this.GetComponentsInChildren<StorePopup>(true);
    }

    public void OpenAndCloseAll(StorePopup popup)
    {
        for(int i=0; i<popups.Length; i++)
        {
            if(popups[i] == popup)
            {
                popups[i].OpenPopup();
            }
            else
            {
                popups[i].ClosePopup();
            }
        }
    }

    //<summary>
    //Purchase the given Item.
    //</summary>
    public bool Buy(BuyableItem item)
    {
        var profile = AppMain.GetAppMainInstance().player.GetProfileData();

        // Equal coins are enough. For example, 50 coins buy an item priced 50 and leave 0.
        if(profile.coins >= item.price)
        {
            //Check for max items
            if(item.isUsableItem && profile.GetItemQuantity(item.usableItem.itemID)  >= 99)
            {
                InformationPopup.ShowPopup("You cannot buy any more of that item.", null, true);
                return false;
            }

            if (item.isUsableItem)
            { 
                profile.AddItem(item.usableItem.ConvertToItemData(), item.usableItem.needType);
                SOLNONORAnalyticsClass.GetInstance().LogItemPurchase(item.usableItem.itemID);
            }
            else
            {
                profile.AddItem(item.equippableItem.ConvertToEquipData(), item.equippableItem.equipType);
                SOLNONORAnalyticsClass.GetInstance().LogItemPurchase(item.equippableItem.itemID);
            }
            // Coins are deducted after the item is added and logged, and the save comes last, so
            // it stores both changes together.
            profile.coins -= item.price;
            
            AppMain.GetAppMainInstance().SaveData();


            return true;
        }
        else
        {
            InformationPopup.ShowPopup("You don't have enough coins to buy this.", null, true);
            return false;
        }
            

    }
    #endregion
}
