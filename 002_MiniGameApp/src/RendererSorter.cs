/*
 * Applies the configured sorting layer and order once at start, to the TrailRenderer when isTrail
 * is set and otherwise to the object's Renderer.
 */
using UnityEngine;

public class RendererSorter : MonoBehaviour
{
	private Renderer _renderer;
    public int sortingOrder;
    public string sortingLayer = "Default";
    public bool isTrail;
    private TrailRenderer _trailRenderer;


	private void Start ()
	{
        if (isTrail) {
            _trailRenderer = gameObject.GetComponent<TrailRenderer>();
            _trailRenderer.sortingOrder = sortingOrder;
            _trailRenderer.sortingLayerName = sortingLayer;
        }
        else {
            _renderer = gameObject.GetComponent<Renderer>();
            _renderer.sortingOrder = sortingOrder;
            _renderer.sortingLayerName = sortingLayer;
        }
	}
}
