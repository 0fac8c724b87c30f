/*
 * Drives the spawned confirmation popup. On enable it shows ConfirmationPopUp.messageText. Its
 * Confirm and Close buttons run the stored callback at once while a 0.1 s shrink plays, and then
 * the object named ConfirmationPopUp is found and destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
	public class ConfirmationPopUpController : MonoBehaviour 
	{
		public static ConfirmationPopUpController instance;
		Text _text;

		void Awake()
		{
			instance = this;
		}

		void OnEnable()
		{

			_text = GetComponentInChildren<Text>();
			_text.text = ConfirmationPopUp.messageText;
		}

		public void SetMessage(string message)
		{
			_text.text = message;
		}

		public void Confirm()
		{
			LeanTween.scale(this.gameObject, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(instance.DestroyPopUp);
			ConfirmationPopUp.Confirm();
		}

		public void Close()
		{
			LeanTween.scale(this.gameObject, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(instance.DestroyPopUp);
			ConfirmationPopUp.Close();
		}

		public void DestroyPopUp()
		{
			Destroy(GameObject.Find(ConfirmationPopUp.CONFIRMATION_POPUP_NAME));
		}
	}

}
