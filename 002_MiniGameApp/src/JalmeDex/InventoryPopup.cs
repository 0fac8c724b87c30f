using System.Collections.Generic;
using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// The accessories shelf: head and neck items are dragged from it onto the pet to wear them, and
    /// each slot can be emptied again. What the pet wears is kept in its PetData and saved.
    /// </summary>
    public class InventoryPopup : ShelvedPetCarePopup
    {
        #region Data Members
        /// <summary>
        /// Shown on opening until the inventory tutorial is done, or when help asked for it again.
        /// </summary>
        public GameObject tutorialObject;

        /// <summary>
        /// Set when the popup first wakes, that is when it is first opened; until then GetInstance
        /// gives null.
        /// </summary>
        private static InventoryPopup __instance;
        #endregion

        #region Methods
        public static InventoryPopup GetInstance()
        {
            return __instance;
        }

        protected override void Awake()
        {
            base.Awake();

            __instance = this;
        }

        protected override void OpenPopupAnimations()
        {
            base.OpenPopupAnimations();

            ProfileData profile = AppMain.GetAppMainInstance().player.GetProfileData();
            if (tutorialObject != null && (!profile.IsInventoryTutorialDone || InventoryTutorial.forceThisTutorial))
            {
                InventoryTutorial.forceThisTutorial = false;
                tutorialObject.SetActive(true);
            }
        }

        /// <summary>
        /// Puts the accessory on the pet, replacing whatever it wore in that slot, and saves.
        /// </summary>
        public void EquipAccessory(AccessoryEquip equip)
        {
            Pet pet = Pet.GetInstance();
            pet.petObject.activeAvatar.Equip(equip);

            List<EquipData> equipped = GetEquippedWithout(pet.petData, equip.accessoryType);
            EquipData data = equip.ConvertToEquipData();
            data.isEquipped = true;
            equipped.Add(data);
            pet.petData.equippedAccessories = equipped.ToArray();

            OnChangesMade();
        }

        /// <summary>
        /// Takes off whatever the pet wears in the slot; the caller saves through OnChangesMade.
        /// </summary>
        public void UnequipAccessory(AccessoryType type)
        {
            Pet pet = Pet.GetInstance();
            pet.petData.equippedAccessories = GetEquippedWithout(pet.petData, type).ToArray();

            switch (type)
            {
                case AccessoryType.Head:
                    pet.petObject.activeAvatar.SetHeadAccessory(null);
                    break;
                case AccessoryType.Neck:
                    pet.petObject.activeAvatar.SetNeckAccessory(null);
                    break;
            }
        }

        public void OnChangesMade()
        {
            AppMain.GetAppMainInstance().SaveData();
        }

        /// <summary>
        /// The pet's worn accessories minus those of the given slot.
        /// </summary>
        private List<EquipData> GetEquippedWithout(PetData petData, AccessoryType type)
        {
            List<EquipData> result = new List<EquipData>();
            EquipData[] equipped = petData.equippedAccessories;
            for (int i = 0; i < equipped.Length; i++)
            {
                AccessoryEquip accessory = (AccessoryEquip)equipped[i].ConvertToEquippableItem();
                if (accessory.accessoryType != type)
                {
                    result.Add(equipped[i]);
                }
            }
            return result;
        }
        #endregion
    }
}
