/*
 * Base for tappable background objects: on a left mouse press it raycasts at the pointer and hands
 * the first hit on one of checkColliders to OnInteraction, which subclasses override. Presses are
 * ignored while UI or the tutorial is active or while the pointer is over a UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using JalmeDex;

public class BackgroundInteractor : MonoBehaviour
{
	public Collider2D[] checkColliders;

	// Awake, as the subclasses declare their own Start, which would hide this one.
	private void Awake()
	{
		if (checkColliders == null || checkColliders.Length == 0)
			checkColliders = GetComponentsInChildren<Collider2D>();
	}

	protected virtual void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (MainUIManager.GetInstance().isUIActive)
				return;

			if (MainUIManager.GetInstance().isTutorialActive)
				return;

			if (EventSystem.current.IsPointerOverGameObject(0) || EventSystem.current.IsPointerOverGameObject()) {
				return;
			}

            RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			foreach (RaycastHit2D hit in hits)
            {
                bool exitFlag = false;
				if (hit.collider != null)
                {
				    for (int i = 0; i < checkColliders.Length; i++)
				    {
					    if (checkColliders[i] == hit.collider)
					    {
						    OnInteraction(hit);
						    exitFlag = true;
						    break;
					    }
				    }
                }

                // Stops at the first matching hit, so overlapping colliders trigger OnInteraction
                // only once per press.
                if (exitFlag)
                    break;
            }
		}
	}

	public virtual void OnInteraction(RaycastHit2D hit){}
}
