/*
 * Base for buttons that register their own OnClick on the attached Button in Start. Subclasses
 * override OnClick and call base to keep the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BaseButton : MonoBehaviour
{
	public Button button
	{
		get 
		{
			return GetComponent<Button>();
		}
	}
	
	/// <summary>
	/// A subclass that overrides Start must call base, or the click listener is never added.
	/// </summary>
	protected virtual void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

    protected virtual void OnClick()
    {
        AudioManager.PlayOneShot("buttonsfx");
    }
}
