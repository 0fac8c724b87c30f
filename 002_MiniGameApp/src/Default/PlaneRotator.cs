/*
 * Tilts this object every frame to follow the accelerometer direction: device y sets the x angle
 * and device x sets the z angle.
 */
using UnityEngine;

namespace Default{
	public class PlaneRotator : MonoBehaviour {

		void Start () {
			Input.compensateSensors = false;
		}
		
		// Update is called once per frame
		void Update () {

			Debug.Log( Input.acceleration.normalized.x );

			gameObject.transform.rotation = Quaternion.Euler(new Vector3( -Input.acceleration.normalized.y * 100, 0, Input.acceleration.normalized.x * 100));
		}
	}
}
