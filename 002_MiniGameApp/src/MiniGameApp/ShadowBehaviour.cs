using UnityEngine;

namespace MiniGameApp {
	/// <summary>
	/// Keeps a shadow at a fixed height under its target, tracking only x and z.
	/// </summary>
	public class ShadowBehaviour : MonoBehaviour {
		public Transform target;
		float startY;
		Vector3 offset;
		
		// Use this for initialization
		void Start () {
			startY = transform.position.y;
			// Offset is taken once, so the horizontal gap stays as first placed.
			offset = target.position - transform.position;
		}
		
		// Update is called once per frame
		void Update () {
			Vector3 dest = target.position -offset;
			transform.position = new Vector3(dest.x, startY, dest.z);
		}
	}
}
