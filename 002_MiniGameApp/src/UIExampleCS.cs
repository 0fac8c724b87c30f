using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Delays of 1, 2, 3 and 4 seconds queue the one-second tweens below one after another. The two
/// rotations cancel out: +90 then -90 degrees.
/// </summary>
public class UIExampleCS : MonoBehaviour {

	public RectTransform button;
	// Use this for initialization
	void Start () {
		Debug.Log ("For better examples unzip the 4.6_Examples folder!");
		// Make sure the button is set, if you don't see the Inspector variable named "Button" then create a new button
		// by going to Hierarchy->Create->UI->Button
		if(button==null){
			Debug.LogError("Button not assigned! Create a new button via Hierarchy->Create->UI->Button. Then assign it to the button variable");
			return;
		}

		// MOVE the button position from whereever it is playing to another position on the screen
		LeanTween.value( button.gameObject, button.anchoredPosition , new Vector2(200f, 100f), 1f ).setOnUpdate( (Vector2 val)=>{
			button.anchoredPosition = val;
		});

		// Interpolate a float value and log it
		LeanTween.value( gameObject, 1f ,0.5f, 1f).setOnUpdate( (float volume)=>{
			Debug.Log( "volume:" + volume);
		});

		// MOVE the game object up on the y axis
		LeanTween.value( gameObject,  transform.position , transform.position + new Vector3(0, 1, 0) , 1f).setOnUpdate( (Vector3 val)=>{
			transform.position = val;
		});

		// TINTING the color by Interpolating the key value color
		LeanTween.value (gameObject, Color.red, Color.green, 1.0f).setOnUpdate( (Color val)=>{
			Image img = (Image)button.gameObject.GetComponent(typeof(Image));
			img.color = val;
        } );

		// MOVE
		LeanTween.move(button, new Vector3(200f, -100f, 0f), 1f).setDelay(1f);

		// ROTATE
		LeanTween.rotateAround(button, Vector3.forward, 90f, 1f).setDelay(2f);

		// SCALE
		LeanTween.scale(button, button.localScale * 2f, 1f).setDelay(3f);

		// EASE
		LeanTween.rotateAround(button, Vector3.forward, -90f, 1f).setDelay(4f).setEase(LeanTweenType.easeOutBack);
	}
}
