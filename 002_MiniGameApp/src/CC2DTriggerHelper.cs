/*
 * Forwards 2D trigger enter, stay and exit events on this object to the CharacterController2D
 * given through setParentCharacterController, but only for colliders that are triggers themselves;
 * the parent must be set before the first such event.
 */
using UnityEngine;

public class CC2DTriggerHelper : MonoBehaviour
{
		
	private CharacterController2D _parentCharacterController;

	public void setParentCharacterController(CharacterController2D parentCharacterController)
	{
		_parentCharacterController = parentCharacterController;
	}

	void OnTriggerEnter2D( Collider2D col )
	{
		if( col.isTrigger )
			_parentCharacterController.OnTriggerEnter2D( col );
	}
		
		
	void OnTriggerStay2D( Collider2D col )
	{
		if( col.isTrigger )
			_parentCharacterController.OnTriggerStay2D( col );
	}
		
		
	void OnTriggerExit2D( Collider2D col )
	{
		if( col.isTrigger )
			_parentCharacterController.OnTriggerExit2D( col );
	}
}
