/*
 * Shows one store entry for a usable item or an equippable asset, and lets the player buy it.
 * UpdateUI fills the icon, title and price from whichever asset is set. It then locks the entry
 * when the required level is not reached, and shows either an owned count or a BOUGHT state. Buy
 * hands the entry to the StoreUIController found among its ancestors and refreshes the UI
 * afterwards. HabitatsStorePopup assigns equippableItem at runtime and calls UpdateUI again, so
 * the method must work when called more than once.
 */
using UnityEngine;
using UnityEngine.UI;
using JalmeDex;
using SOLNONORAnalytics;

public class BuyableItem : MonoBehaviour
{
    public UsableItem usableItem;
    public EquippableItemAsset equippableItem;

    public Image icon;
    public Image[] otherIcons;
    public Text titleText;
    public Text countText;
    public Text priceText;
    public Image coinIcon;
    public GameObject countContianer;
    public GameObject priceContainer;

    public Button buyButton;

    public GameObject shadowObject;
    public GameObject lockObject;
    public Text levelRequirementText;

    /// <summary>
    /// Reference width in pixels for scaling the icon, used only when it is greater than zero. With
    /// the default of -1 the icon keeps its own scale.
    /// </summary>
    public float scaleWithRespectToPixelSize = -1;

    /// <summary>
    /// Each of these two properties is true only when exactly one of the two assets is set. If both
    /// are set, both are false.
    /// </summary>
    public bool isUsableItem
    {
        get{return (usableItem != null && equippableItem == null);}
    }

    public bool isEquippableItem
    {
        get{return (equippableItem != null && usableItem == null);}
    }

    void Start()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        // An entry with no asset assigned keeps its prefab contents.
        if(usableItem == null && equippableItem == null)
        {
            return;
        }

        PetType petType = PetType.NONE;
        var unlockLevel = 1;

        Sprite iconSprite = null;

        // When both assets are set, the usable item wins, and the equippable branch never runs.
        if(usableItem != null)
        {
            iconSprite = usableItem.GetSprite();
            icon.sprite = iconSprite;

            titleText.text = usableItem.itemName;
            priceText.text = string.Empty + usableItem.itemPrice;
            unlockLevel = usableItem.unlockLevel;
        }
        else if(equippableItem != null)
        {
            var sprite = equippableItem.GetDisplaySprite();
            iconSprite = sprite;
            icon.sprite = sprite;

            // Equippable entries show only the main icon, so any extra icons are hidden.
            for(int i=0; i<otherIcons.Length; i++)
            {
                otherIcons[i].enabled = false;
            }

            titleText.text = equippableItem.itemName;
            priceText.text = string.Empty + equippableItem.itemPrice;
            unlockLevel = equippableItem.unlockLevel;
            petType = equippableItem.GetPetType();

            Debug.Log("[BuyableItem] Updated BuyableItem: " + equippableItem.name);
        }

        // Scale is the sprite width divided by the reference size. For example, a 256-pixel-wide
        // sprite with a reference of 128 gives a local scale of 2.
        if(scaleWithRespectToPixelSize > 0)
        {
            var scale = iconSprite.rect.width / scaleWithRespectToPixelSize;
            this.icon.rectTransform.localScale = Vector2.one * scale;
        }

        var profile = AppMain.GetAppMainInstance().player.GetProfileData();
        var currentPet = AppMain.GetAppMainInstance().player.currentPetData;
        // An unlock level of 1 never locks. Pet-neutral items (PetType.NONE) compare against the
        // current pet's level. Pet-specific items compare against the profile's level for that pet
        // type.
        if(unlockLevel == 1)
        {
            //Item is already unlocked, so do nothing
        }
        else if(petType == PetType.NONE)
        {
            if(currentPet.petLVL < unlockLevel)
                LockItem(unlockLevel);
        }
        else
        {
            if(profile.GetPetLevel(petType) < unlockLevel)
                LockItem(unlockLevel);
        }

        // Hunger items can be stacked, so they show the owned amount, with 0 when the profile has
        // no record. Every other item can only be owned once, so a record counts as 1.
        if(usableItem != null && usableItem.needType == NeedType.HUNGER)
        {
            var text = "OWNED: ";
            var data = profile.GetItemData(usableItem.itemID);
            if (data == null)
                text += "0";
            else
                text += data._itemAmount.ToString();
            
            countText.text = text;
        }
        else
        {
            var count = 0;
            if(usableItem != null)
                count = (AppMain.GetAppMainInstance().player.GetProfileData().GetItemData(usableItem.itemID) == null) ? 0 : 1;
            else if(equippableItem != null)
                count = (AppMain.GetAppMainInstance().player.GetProfileData().GetEquipData(equippableItem.itemID) == null) ? 0 : 1;

            // An owned single item hides its buy button and coin icon and replaces the price with
            // BOUGHT.
            if(count > 0)
            {
                this.buyButton.gameObject.SetActive(false);
                priceText.text = "BOUGHT";
                this.coinIcon.enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows the lock with the required level over a shadow, and hides the buy button. The price
    /// and count containers are optional and are checked for null.
    /// </summary>
    void LockItem(int requiredLevel)
    {
        this.lockObject.SetActive(true);
        levelRequirementText.text = requiredLevel.ToString();
        this.shadowObject.SetActive(true);
        buyButton.gameObject.SetActive(false);
        if(priceContainer != null)
            priceContainer.SetActive(false);
        if(countContianer != null)
            countContianer.SetActive(false);
    }

    /// <summary>
    /// The purchase sound plays only when the controller reports success. The UI is refreshed
    /// either way so the owned state is shown.
    /// </summary>
    public void Buy()
    {
        StoreUIController storeController = this.GetComponentInAncestors<StoreUIController>();
        if(storeController.Buy(this))
        {
            AudioManager.MakePlayer("buysfx").SetDestroyOnComplete(true).Play();
        }
        UpdateUI();
    }

    /// <summary>
    /// Returns -1 when no asset is set.
    /// </summary>
    public int price
    {
        get
        {
            if(usableItem != null)
                return usableItem.itemPrice;
            else if(equippableItem != null)
                return equippableItem.itemPrice;
            else
                return -1;
        }
    }
}
