/*
 * Shows a portrait pinned to the screen edge while target is off-screen horizontally: at the left
 * edge with normal scale, at the right edge mirrored by an x scale of -1, and hidden while target
 * is in view.
 */
using UnityEngine;

public class MousePortrait : MonoBehaviour {
	public Transform target;
	Camera camera;
	public GameObject spriteObject;

	void Start () {
		camera =	Camera.main.GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 targetScreenPoint = camera.WorldToScreenPoint(target.position);

		if(targetScreenPoint.x < 0 || targetScreenPoint.x > Screen.width){
			spriteObject.SetActive(true);
			if(targetScreenPoint.x < 0 ){
				transform.position = new Vector3(camera.ScreenToWorldPoint(new Vector3(0,1)).x, transform.position.y);
				transform.localScale = new Vector3(1,1,1);
			}else{
				transform.position = new Vector3(camera.ScreenToWorldPoint(new Vector3(Screen.width,1)).x, transform.position.y);
				transform.localScale = new Vector3(-1,1,1);
			}

		}else{
			spriteObject.SetActive(false);
			
		}
	}
}
