using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    /// <summary>
    /// One page of the profile popup: a pet's name with its level star, happiness and need
    /// indicators, all showing the pet handed to SetPet rather than the pet in the scene.
    /// </summary>
    public class ProfilePetContainer : MonoBehaviour
    {
        public Text petNameText;

        /// <summary>
        /// Hands the pet to every indicator below, inactive ones included; they keep it over the
        /// scene's pet because SetPet runs before their Start.
        /// </summary>
        public void SetPet(PetData petData)
        {
            petNameText.text = petData.petName;

            NeedIndicatorUI[] needIndicators = GetComponentsInChildren<NeedIndicatorUI>(true);
            for (int i = 0; i < needIndicators.Length; i++)
            {
                needIndicators[i].SetPet(petData);
            }

            HappinessIndicatorUI[] happinessIndicators = GetComponentsInChildren<HappinessIndicatorUI>(true);
            for (int i = 0; i < happinessIndicators.Length; i++)
            {
                happinessIndicators[i].SetPet(petData);
            }

            StarLevelUI[] starLevels = GetComponentsInChildren<StarLevelUI>(true);
            for (int i = 0; i < starLevels.Length; i++)
            {
                starLevels[i].SetPet(petData);
            }
        }
    }
}
