using UnityEngine;

/// <summary>
/// Both Unity messages are empty, so this component does nothing.
/// </summary>
public class ParticlePauser : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}
}
