/*
 * Shows a pet's happiness on the Slider on this object. The value is refreshed each frame and
 * clamped to the range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
	public class HappinessIndicatorUI : MonoBehaviour
	{
        private PetData petData;
        private Slider _sliderComponent;

        private void Start()
        {
            SetupHappinessTracker();
        }

        private void SetupHappinessTracker()
        {
            // A pet passed to SetPet before Start is kept. Otherwise the current Pet singleton's
            // data is used.
            if (petData == null)
            {
                petData = Pet.GetInstance().petData;
            }

            _sliderComponent = GetComponent<Slider>();
        }

        public void SetPet(PetData data)
        {
            petData = data;
        } 

        private void Update()
        {
            // Calling SetPet(null) stops the updates and leaves the slider at its last value.
            if (petData != null) {
                UpdateSliderValue();
            }
        }

        private void UpdateSliderValue()
        {
            _sliderComponent.value = Mathf.Clamp01(petData.happiness);
        }        
	}
}
