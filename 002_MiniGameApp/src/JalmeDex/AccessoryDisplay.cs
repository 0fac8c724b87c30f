/*
 * One inventory slot for an accessory. It shows the accessory's icon, and greys it out with the
 * required level when the pet is below that level. When used, it spawns a draggable copy that
 * equips through the enclosing InventoryPopup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex { 
    public class AccessoryDisplay : MonoBehaviour
    {

        public Image icon;
        public GameObject lockObject;
        public Text lockText;
        public AccessoryEquip accessory { get; protected set; }

        private bool isLocked = false;

        public void SetAccessory(AccessoryEquip item) {
            this.accessory = item;
            icon.sprite = item.selectionIcon;
            AppMain app = AppMain.GetAppMainInstance();

            if (app.petObject.GetComponent<Pet>().petData.petLVL >= item.unlockLevel)
            {
                isLocked = false;
                lockObject.SetActive(false);
                icon.color = Color.white;
            }
            else
            {
                isLocked = true;
                lockObject.SetActive(true);
                lockText.text = item.unlockLevel.ToString();
                // A half-brightness grey tint marks a locked icon; the unlocked branch restores
                // full white.
                icon.color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
        }

        public void SpawnItem() {
            if (isLocked) return;

            InventoryPopup inventoryPopup = this.GetComponentInAncestors<InventoryPopup>();
            AccessoryEquip toDrag = (AccessoryEquip)PetCareManager.GetInstance().SpawnEquippablePetCareObject(accessory, true);
            // The dragged copy calls EquipAccessory only if it is released over the pet.
            toDrag.SetToCallOnEquip(inventoryPopup.EquipAccessory);
        }

    }
}
