/*
 * Drives one inventory slot. SetUsableItem shows the item's sprite and optional count, and locks
 * and greys the slot when the pet's level is below the item's unlock level. SpawnItem does nothing
 * while locked; otherwise it may play an eating animation, spawns the item through PetCareManager,
 * tells an enclosing shelf popup, and lowers the shown food count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    public class ItemContainerDisplay : MonoBehaviour
    {
        public Image imageIcon;
        public Image shadowIcon;
        public Text amountDisplay;
        public GameObject lockObject;
        public Text lockText;
        private bool isLocked;

        public UsableItem usableItem { get; protected set; }

        public ItemData itemData { get; protected set; }

        public float scaleWithRespectToPixelSize = -1f;

        public void SetUsableItem(UsableItem item, ItemData data)
        {
            usableItem = item;
            itemData = data;
            Sprite sprite = usableItem.GetSprite();
            imageIcon.sprite = sprite;

            //scale using pixelsOnXScale.
            if (scaleWithRespectToPixelSize > 0)
            {
                // Sizes the icon from the sprite's pixel width: a 128-pixel sprite with this set
                // to 64 gives scale 2, applied to the icon's x and y but to the shadow's x only.
                // The default of -1 skips scaling.
                float scaleToUse = sprite.rect.width / scaleWithRespectToPixelSize;
                imageIcon.rectTransform.localScale = (Vector2.one * scaleToUse);
                shadowIcon.rectTransform.localScale = new Vector3(scaleToUse, 1f, 1f);
            }

            if (amountDisplay != null)
            {
                amountDisplay.text = itemData._itemAmount.ToString();
            }
            // The lock check uses the pet on AppMain's petObject, so that object must carry a Pet
            // component.
            Pet pet = AppMain.GetAppMainInstance().petObject.GetComponent<Pet>();
            if (pet.petData.petLVL >= item.unlockLevel)
            {
                isLocked = false;
                lockObject.SetActive(false);
                imageIcon.color = Color.white;
            }
            else
            {
                isLocked = true;
                lockObject.SetActive(true);
                lockText.text = item.unlockLevel.ToString();
                // Locked slots tint the icon to half brightness and show the level needed.
                imageIcon.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        public void SpawnItem()
        {
            if (isLocked)
            {
                return;
            }

            //spawns the item in the pet care manager.
            if ((PetCareManager.GetInstance().currentPetCareObject == null && usableItem.needType == NeedType.HUNGER) || usableItem.needType != NeedType.HUNGER)
            {
                Pet pet = Pet.GetInstance();
                // Only food makes the pet ready to eat.
                if (usableItem.needType == NeedType.HUNGER)
                {
                    // Above the hunger satisfaction threshold the pet plays its full reaction
                    // instead of preparing to eat, but the food is still spawned.
                    if (pet.hungerNeed.percentage > NeedType.HUNGER.GetSatisfactionThreshold())
                    {
                        pet.petObject.activeAvatar.PlayEatingFull();
                    }
                    else
                    {
                        pet.petObject.activeAvatar.PlayPrepareToEat();
                    }
                }

                // The second argument is false only for fun items and true for all other need
                // types.
                UsablePetCareObject spawnedObject = PetCareManager.GetInstance().SpawnUsablePetCareObject(usableItem, usableItem.needType == NeedType.FUN ? false : true);

                ItemContainerManager parent = GetComponentInParent<ItemContainerManager>();
                //If this is in an item container.
                if (parent != null)
                {
                    ShelvedPetCarePopup popup = parent.GetComponent<ShelvedPetCarePopup>();
                    if (popup != null)
                    {
                        popup.OnSpawnItem(spawnedObject);
                    }
                }

                if (usableItem.needType == NeedType.HUNGER)
                {
                    if (amountDisplay != null)
                    {
                        // Only the label drops by one, so a stock of 3 reads 2; itemData itself is
                        // not changed here.
                        amountDisplay.text = (itemData._itemAmount - 1).ToString();
                    }
                }
            }
        }
    }
}
