/*
 * Each LateUpdate, projects objectToFollow through cameraToUse into viewport space and, when the
 * target falls outside the 0..1 range, shows the "Sprite" child, turns it toward the target and
 * pins the indicator to the canvas edge. When the target is back on screen, the child is hidden.
 * Start must run first: it moves the indicator under the object tagged "MainCanvas", caches that
 * canvas's size and finds the child images. Positions are in canvas units from its top-left, with
 * y running negative downward.
 */
using UnityEngine;

public class OutsideIndicatorGeneric : MonoBehaviour {

	public GameObject objectToFollow;
	public Camera cameraToUse;
	public Sprite spriteToPreview;

	public bool rotateTowardsTarget;


	private RectTransform rectTransform;
	private Vector2 canvasSize;
	private GameObject sprite;
	private GameObject childSprite;

	// Use this for initialization
	void Start () 
	{
		rectTransform = GetComponent<RectTransform>();
		GameObject canvas = GameObject.FindGameObjectWithTag("MainCanvas");
		canvasSize = canvas.GetComponent<RectTransform>().GetSize();
		transform.SetParent(canvas.transform, false);

		sprite = transform.FindChild("Sprite").gameObject;
		childSprite = sprite.transform.FindChild("Ball").gameObject;
		if(spriteToPreview != null)
		{
			childSprite.GetComponent<UnityEngine.UI.Image>().sprite = spriteToPreview;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		if(objectToFollow != null)
		{
			Vector3 viewportPoint = cameraToUse.WorldToViewportPoint(objectToFollow.transform.position);
			if(viewportPoint.y > 1 || viewportPoint.y < 0 || viewportPoint.x > 1 || viewportPoint.x < 0)
			{
				if(!sprite.activeSelf)
				{
					sprite.SetActive(true);
				}
				// Offset from the viewport centre (0.5, 0.5) to the target; the arrow's z angle is
				// taken between screen-up and this offset.
				Vector3 vectorToMarker = viewportPoint - Vector3.one * 0.5f;
				sprite.transform.eulerAngles = new Vector3(0, 0, MathfExtensions.ClockwiseAngle(Vector3.up, vectorToMarker, Vector3.forward));
				// Counteracts the parent's rotation so the preview image inside the arrow stays
				// upright.
				childSprite.transform.eulerAngles = Vector3.zero;

				if (viewportPoint.y > 1)
				{
					viewportPoint.y = 0 - rectTransform.GetHeight()/2;
				} 
				else if (viewportPoint.y < 0)
				{
					viewportPoint.y = (-1*canvasSize.y) + rectTransform.GetHeight()/2;
				} 
				else {
					// Maps viewport y 1..0 to 0..-height; e.g. y 0.25 on an 800-high canvas gives
					// -600.
					viewportPoint.y = (viewportPoint.y - 1) * canvasSize.y;
				}

				if (viewportPoint.x > 1)
				{
					viewportPoint.x = 1 * canvasSize.x - rectTransform.GetWidth()/2;
				}
				else if (viewportPoint.x < 0)
				{
					viewportPoint.x = (0) +  rectTransform.GetWidth()/2;
				}
				else {
					// For example, x 0.25 on a 600-wide canvas gives 150.
					viewportPoint.x *= canvasSize.x;
				}


				// Half the indicator's size is kept from every edge so it stays fully inside the
				// canvas.
				rectTransform.anchoredPosition = new Vector2(
					Mathf.Clamp(viewportPoint.x, rectTransform.GetWidth()/2, canvasSize.x - rectTransform.GetWidth()/2),
					Mathf.Clamp(viewportPoint.y, (-canvasSize.y) + rectTransform.GetHeight()/2, -rectTransform.GetHeight()/2)
				);
			}
			else {
				if(sprite.activeSelf)
				{
					sprite.SetActive(false);
				}
			}
		}
	}
}
