/*
 * Each frame, copies one of the current pet's need percentages into the Slider on this object. The
 * three flags choose which need is shown.
 */
using UnityEngine;
using JalmeDex;
using UnityEngine.UI;

public class GetValueFromNeed : MonoBehaviour {

    private Slider slider;

    public bool isHungerSlider;
    public bool isFunSlider;
    public bool isHygieneSlider;
	
    void Start()
    {
        slider = GetComponent<Slider>();
    }

	void Update () 
    {
        // The checks are independent, so each later assignment overwrites an earlier one: hygiene
        // wins over fun, and fun wins over hunger. With no flag set, the slider is left untouched.
        if (isHungerSlider)
        {
            this.slider.value = AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().hungerNeed.percentage;
        }
        if (isFunSlider)
        {
            this.slider.value = AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().funNeed.percentage;
        }
        if (isHygieneSlider)
        {
            this.slider.value = AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().hygieneNeed.percentage;
        }   
	}
}
