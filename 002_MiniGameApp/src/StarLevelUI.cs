/*
 * Shows a pet's level in every listed Text and, optionally, its progress within the current level
 * as a fill amount. Start falls back to the pet from Pet.GetInstance when SetPet has not supplied
 * one. Update redraws every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarLevelUI : MonoBehaviour
{
    public Image starFillImage;
    public Text[] levelTexts;

    JalmeDex.PetData petData;
    public bool updateFill = true;
	
    void Start()
    {
        if(petData == null && JalmeDex.Pet.GetInstance() != null)
            petData = JalmeDex.Pet.GetInstance().petData;
    }

    public void SetPet(JalmeDex.PetData data)
    {
        petData = data;
    }

    void Update () 
    {
        if(petData != null)
        {
            for(int i=0; i<levelTexts.Length; i++)
            {
                levelTexts[i].text = string.Empty + petData.petLVL;
            }

            if(updateFill)
            {
                var levelStartExp = JalmeDex.PetData.ExpRequirementAtLevel(petData.petLVL - 1);
                // Progress is measured from the experience at which the current level starts. For
                // example, a start of 100, a next-level target of 200 and 150 experience give a
                // fill of 0.5, clamped to the 0 to 1 range.
                var fillPercent = Mathf.Clamp01((float)(petData.petEXP - levelStartExp) / (petData.petEXP_nextLVL - levelStartExp));
                starFillImage.fillAmount = fillPercent;
            }
        }	
    }
}
