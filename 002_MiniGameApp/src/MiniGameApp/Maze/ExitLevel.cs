/*
 * Level exit: entering it switches the controller to a new level and clears the mover's drift. It
 * places the entering collider at the new spawn point and destroys itself when the game ends.
 */
using UnityEngine;

namespace MiniGameApp.Maze{
	public class ExitLevel : MonoBehaviour {

		void OnTriggerEnter2D( Collider2D _collider ){
			MouseMazeController.instance.ChangeLevel();
			MazeMovement.instance.ToNextLevel(false);
			// ChangeLevel runs first, so spawnPoint already belongs to the new level here.
			_collider.transform.position = MouseMazeController.instance.spawnPoint.position;
		}

		void OnEnable(){
			MouseMazeController.SetEnd += OnEnd;
		}
		
		void OnDisable(){
			MouseMazeController.SetEnd -= OnEnd;
		}

		void OnEnd(){
			GameObject.Destroy(gameObject);
		}
	}
}
