/*
 * Draws each path of the PolygonCollider2D as blue gizmo lines, offset by the object's position
 * only, so rotation and scale are not applied.
 */
using UnityEngine;

public class ShowCollider : MonoBehaviour {

	PolygonCollider2D thisCollider;
	Vector3  _position;  
	void OnDrawGizmos ()

	{

		thisCollider = this.GetComponent<PolygonCollider2D>();
		_position = transform.position;

		Gizmos.color = Color.blue;

		for (int p = 0; p < thisCollider.pathCount; p++)
		{
			for (int i = 0; i < thisCollider.GetPath(p).Length; i++)
			{
				// (i + 1) % Length wraps the last point back to the first, which closes each
				// outline.
				Gizmos.DrawLine (new Vector3 (thisCollider.GetPath (p)[i].x +_position.x, thisCollider.GetPath (p)[i].y +_position.y)  ,
				                 new Vector3 (thisCollider.GetPath (p)[(i + 1) % thisCollider.GetPath (p).Length].x +_position.x,
				             thisCollider.GetPath (p)[(i + 1) % thisCollider.GetPath (p).Length].y+_position.y ));
			}

            

		}

	}}
