/*
 * Shows a popup with a title and a text field, parented to the MainCanvas-tagged object's Canvas
 * or, if that is missing, any Canvas found. ShowPopup fills in the title, default text and
 * callbacks. Start copies these into the UI and records the popup as the active one. Cancel and
 * Confirm both shrink popupTransform to zero over 0.1 s and then destroy the object. Cancel
 * afterwards calls onClosePopup, and Confirm passes the field's text to onConfirmPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace JalmeDex
{
	public class RenamePopup : MonoBehaviour 
	{
		public static GameObject activePopup;

		public RectTransform popupTransform;
		
		public Text titleText;
		public InputField inputField;
		
		[HideInInspector] public string titleString;
		[HideInInspector] public string defaultInputFieldValue;
		[HideInInspector] public Action onClosePopup;
		[HideInInspector] public Action<string> onConfirmPopup;

		void Start () 
		{
			titleText.text = titleString;
			inputField.text = defaultInputFieldValue;

			activePopup = this.gameObject;
		}
		
		public void Cancel()
		{
			LeanTween.scale(popupTransform, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(OnFinishCloseAnimation);
		}
		
		void OnFinishCloseAnimation()
		{
			if (onClosePopup != null)
			{
				onClosePopup();
			}
			
			Destroy(this.gameObject);
		}

		public void Confirm()
		{
			LeanTween.scale(popupTransform, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(OnFinishConfirmAnimation);
			// Clearing the active popup as the shrink begins lets another popup open before this
			// one is destroyed.
			activePopup = null;
		}
		
		void OnFinishConfirmAnimation()
		{
			if (onConfirmPopup != null)
			{
				// The text is read when the animation finishes, so any edit made during the 0.1 s
				// shrink is included.
				onConfirmPopup(inputField.text);
			}
			
			Destroy(this.gameObject);
		}
		
		public static RenamePopup ShowPopup(string titleString, string defaultValue, Action onClose, Action<string> onConfirm, bool hasAlphaMask = true)
		{
			// A popup that is already recorded as active blocks this call, which then returns
			// null.
			if (RenamePopup.activePopup != null)
			{
				Debug.LogWarning("[RenamePopup] Trying to open a popup, but another one is already open. New popup will not show.");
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
			
			GameObject popupObject = Instantiate( Resources.Load<GameObject>("App/Prefabs/UI/RenamePopup"));
			
			popupObject.transform.SetParent(canvas.transform, false);
			
			RenamePopup popup = popupObject.GetComponent<RenamePopup>();
			popup.titleString = titleString;
			popup.defaultInputFieldValue = defaultValue;
			popup.onClosePopup = onClose;
			popup.onConfirmPopup = onConfirm;
			
			if (hasAlphaMask == false)
			{
				popupObject.GetComponent<Image>().enabled = false;
			}
			
			return popup;
		}
	}

}
