/*
 * Shows one message popup under the main canvas and removes it after a short shrink. ShowPopup
 * loads the prefab, parents it to the MainCanvas-tagged object's Canvas or, failing that, any
 * Canvas, and sets message and onClosePopup. Start then copies message into the child Text. Close
 * starts a 0.1 s scale-to-zero tween, and when it completes onClosePopup runs and the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InformationPopup : MonoBehaviour 
{
	/// <summary>
	/// This is set when the popup is shown and cleared when closing begins, so a new popup can open
	/// during the 0.1 s close animation.
	/// </summary>
	public static GameObject activePopup;
	
	public Text text;

	public Image background;

	[HideInInspector] public string message;
	[HideInInspector] public Action onClosePopup;

	void Start () 
	{
		text = GetComponentInChildren<Text>();
		text.text = message;

		activePopup = this.gameObject;
	}

	public void Close()
	{
		LeanTween.scale(this.gameObject, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(OnFinishCloseAnimation);
		activePopup = null;
	}

	public void OnFinishCloseAnimation()
	{
		if (onClosePopup != null)
		{
			onClosePopup();
		}
		
		Destroy(this.gameObject);
	}

	public static InformationPopup ShowPopup(string message, Action onClose = null, bool hasAlphaMask = true)
	{
		// Only one popup can be open at a time, so a second call returns null and callers must
		// handle that.
		if (InformationPopup.activePopup != null)
		{
			Debug.LogWarning("[InformationPopup] Trying to open a popup, but another one is already open. New popup will not show.");
			return null;
		}
		
		Canvas canvas = null;
		
		GameObject mainCanvasObject = GameObject.FindGameObjectWithTag("MainCanvas");
		
		if (mainCanvasObject != null)
		{
			canvas = mainCanvasObject.GetComponent<Canvas>();
		}
		
		if (canvas == null)
		{
			canvas = GameObject.FindObjectOfType<Canvas>();
		}
		
		GameObject popupObject = Instantiate( Resources.Load<GameObject>("App/Prefabs/UI/InformationPopup"));
		
		// Passing false keeps the prefab's local layout instead of preserving its world position.
		popupObject.transform.SetParent(canvas.transform, false);
		
		InformationPopup popup = popupObject.GetComponent<InformationPopup>();
		activePopup = popupObject;
		popup.message = message;
		popup.onClosePopup = onClose;
		
		// With hasAlphaMask false the background Image is made fully transparent rather than
		// removed.
		if (hasAlphaMask == false)
		{
			popup.background.color = Color.clear;
		}
		
		return popup;
	}
}
