/*
 * Keeps the message and the confirm and close callbacks in static fields, then spawns a
 * confirmation prefab under the MainCanvas object. The popup is renamed so it can be found by name
 * later. The spawned popup's controller reads messageText when enabled and calls Confirm or Close
 * here, which run the stored callbacks. Because this state is static, showing another popup
 * overwrites the callbacks of the earlier one.
 */
using UnityEngine;
using System;

namespace JalmeDex
{
	public class ConfirmationPopUp : MonoBehaviour 
	{
		public const string CONFIRMATION_POPUP_NAME = "ConfirmationPopUp";
		private static Action onConfirm;
		private static Action onClose;
		public static string messageText;

		public static void ShowPopUp( string message , Action OnConfirm , Action OnClose = null )
		{
			messageText = message;

			onConfirm = OnConfirm;
			onClose = OnClose;

			GameObject confirmationPop = Instantiate(Resources.Load<GameObject>("App/Prefabs/UI/ConfirmationPopUp"));
			confirmationPop.name = CONFIRMATION_POPUP_NAME;
			confirmationPop.transform.SetParent(GameObject.FindWithTag("MainCanvas").transform, false);
		}

		public static void ShowPopUp( string message , Action OnConfirm , Action OnClose, bool withBackground  )
		{
			messageText = message;
			
			onConfirm = OnConfirm;
			onClose = OnClose;

			// withBackground only chooses between the plain and the background prefab, and both
			// get the same name.
			if(!withBackground)
			{
				GameObject confirmationPop = Instantiate(Resources.Load<GameObject>("App/Prefabs/UI/ConfirmationPopUp"));
				confirmationPop.name = CONFIRMATION_POPUP_NAME;
				confirmationPop.transform.SetParent(GameObject.FindWithTag("MainCanvas").transform, false);
			}
			else
			{
				GameObject confirmationPop = Instantiate(Resources.Load<GameObject>("App/Prefabs/UI/ConfirmationPopUpWithBackground"));
				confirmationPop.name = CONFIRMATION_POPUP_NAME;
				confirmationPop.transform.SetParent(GameObject.FindWithTag("MainCanvas").transform, false);
			}
		}

		public static void Confirm()
		{
			if (onConfirm != null)
			{
				onConfirm();
			}
		}

		public static void Close()
		{
			if(onClose != null)
			{
				onClose();
			}
		}
	
		
	}
}
