/*
 * Resets the Renderer's sorting order to 10 every frame, overriding any other change.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererSortingLayer : MonoBehaviour {

	void Update () {
        Renderer renderer = GetComponent<Renderer>();
        renderer.sortingOrder = 10;
	}
}
