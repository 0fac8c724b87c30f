using UnityEngine;

namespace Default
{
	/// <summary>
	/// Has no behaviour; swipes are read in BirdGameController.Update.
	/// </summary>
	public class SwipeInputController : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
