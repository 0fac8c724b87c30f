/*
 * Shows the controller's remaining time on this Text as m:ss every frame. Once the time drops
 * under ten seconds, it starts two endless tweens: one shakes the parent panel around its starting
 * anchored position, the other pulses the parent image between white and red.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp.Maze{
	public class FillTimer : MonoBehaviour {
		private Text _text;
		private Image _image;

		private bool isAlarm = false;

		private float xPos;
		private float yPos;
		public float displacementRadius = 0.3f;

		void Start () {

			xPos = transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
			yPos = transform.parent.GetComponent<RectTransform>().anchoredPosition.y;

			_image = transform.parent.GetComponent<Image>();
			_text = GetComponent<Text>();
		}
		
		void Update () {

			int minutes = (int) MouseMazeController.instance.curTime / 60;
			// For example, curTime 75.8 truncates to 75, giving minutes 1 and seconds 15, shown as
			// "1:15".
			int seconds = (int) MouseMazeController.instance.curTime - 60 * minutes;
			
			string secondsText = seconds.ToString();
			if( seconds < 10 ){
				secondsText = "0" + secondsText;
			}
			
			_text.text = minutes.ToString() + ":" + secondsText;
		}

		void LateUpdate(){
			// The isAlarm latch means the looping tweens start only once, since they never stop on
			// their own.
			if( !isAlarm &&  MouseMazeController.instance.curTime < 10 ){
				isAlarm = true;
				LeanTween.value(gameObject, 0, 1, 1).setOnUpdate( (float val) => {
					transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(xPos + Random.Range( -displacementRadius, displacementRadius), yPos + Random.Range( -displacementRadius, displacementRadius), 0f);
				}).setLoopClamp();

				LeanTween.value(gameObject, 0, 1,0.5f).setOnUpdate( (float val) => {
					// As val rises from 0 to 1, green and blue fall, fading white toward red and
					// back.
					_image.color = new Color(1f, 1f-val, 1f-val);
				}).setLoopPingPong();
			}
		}
	
	}
}
