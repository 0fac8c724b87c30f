/*
 * A cheese pickup that bobs up and down. Touching it adds a point, hides it and plays its
 * particles and sound. At nine points it ends the game; below that, it tells the mover to drift
 * toward the next level. A level-change event makes it visible and touchable again.
 */
using UnityEngine;

namespace MiniGameApp.Maze{
	public class CheeseBehaviour : MonoBehaviour {

		void Start () {
			LeanTween.moveLocal(gameObject, new Vector3(transform.localPosition.x , transform.localPosition.y + 0.1f, transform.localPosition.z), 1f).setLoopPingPong();
		}

		void OnEnable(){
			MouseMazeController.SetLevelChange += OnChangeLevel;
		}

		void OnDisable(){
			MouseMazeController.SetLevelChange -= OnChangeLevel;
		}

		void OnTriggerEnter2D( Collider2D _collider ){
			MouseMazeController.instance.score++;
			GetComponent<SpriteRenderer>().enabled = false;
			GetComponent<Collider2D>().enabled = false;
			GetComponent<ParticleSystem>().Play();
			AudioManager.PlayOneShot("cheese_get", 1.0f);
			
			// Nine is also the score at which the controller's ChangeLevel stops using the hard
			// pool and draws from all levels.
			if( MouseMazeController.instance.score >= 9 ){
				MouseMazeController.instance.EndGame();
			}else{
				MazeMovement.instance.ToNextLevel(true);
			}
		}

		void OnChangeLevel(){
			GetComponent<SpriteRenderer>().enabled = true;
			GetComponent<Collider2D>().enabled = true;
		}
	}
}
