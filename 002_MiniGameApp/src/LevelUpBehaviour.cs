/*
 * When it starts, shows the current pet's level in a Text. It destroys its own object when
 * ExitLevelUpWindow is called.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelUpBehaviour : MonoBehaviour {

    public Text levelIndicator;

	void Start () 
    {
        if (levelIndicator == null)
        {
            Debug.LogError("Level indicator must not be null");
        }

        levelIndicator.text = JalmeDex.AppMain.GetAppMainInstance().player.currentPetData.petLVL.ToString();
	}

    public void ExitLevelUpWindow()
    {
        Destroy(gameObject);
    }
}
