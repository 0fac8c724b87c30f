/*
 * Fills the habitat store with the current pet's habitat assets before the base store popup sets
 * up its pages. Assets are looked up by the name "bg_", then the pet type in lower case, then "_"
 * and an index. The index counts only child entries that are active themselves, so the first
 * active entry gets 0 and the next gets 1, while inactive entries are skipped without using up an
 * index.
 */
using UnityEngine;
using JalmeDex;

public class HabitatsStorePopup : StorePopup
{
    protected override void Start()
    {
        var petType = AppMain.GetAppMainInstance().player.currentPetData.petType;

        var buyableItems = this.GetComponentsInChildren<BuyableItem>(true);

        var j=0;
        for(int i=0; i<buyableItems.Length; i++)
        {
            if(buyableItems[i].gameObject.activeSelf)
            {
                var habitatAsset = ItemLoader.GetInstance().GetEquipAsset("bg_" + (petType.ToString()).ToLower() + "_" + j);
                buyableItems[i].equippableItem = habitatAsset;
                buyableItems[i].UpdateUI();
                j++;
            }
        }

        // Called after the items are assigned, so page setup sees entries that are already filled.
        base.Start();
    }
}
