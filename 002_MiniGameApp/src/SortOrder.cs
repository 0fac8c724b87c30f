/*
 * Sets the TrailRenderer's sorting layer and order once at start from the inspector values.
 */
using UnityEngine;

public class SortOrder : MonoBehaviour {

    public string SortingLayerName;
    public int SortingOrderIndex;

    private TrailRenderer _trailRenderer;

	// Use this for initialization
	void Start () {
        _trailRenderer = GetComponent<TrailRenderer>();
        _trailRenderer.sortingLayerName = SortingLayerName;
        _trailRenderer.sortingOrder = SortingOrderIndex;
    }
}
