/*
 * Shows a marker sprite over a racer: the race-position sprite while the parent racer may move,
 * otherwise the fixed "you" sprite.
 */
using UnityEngine;

namespace MiniGameApp {
	public class IdentifierController : MonoBehaviour {
		Animator _animator;
		public Sprite youUI;
		public Sprite[] positionUI;
		public SpriteRenderer _spriterenderer;
		RacerMovement _mouseMovement;

		public static IdentifierController instance;
		
		void Awake(){
			_animator = GetComponent<Animator>();
			if(instance == null){
				instance = this;
			}
			// The racer component is read from the parent transform, so this object must be a
			// child of a racer.
			_mouseMovement = transform.parent.GetComponent<RacerMovement>();
		}

		void OnEnable(){
			MiniGameScene.SetPause += OnPause;
			RaceGameController.SetInitRace += OnInit;
			RaceGameController.SetStartRace += OnStart;
		}
		
		void OnDisable(){
			MiniGameScene.SetPause -= OnPause;
			RaceGameController.SetInitRace -= OnInit;
			RaceGameController.SetStartRace -= OnStart;
		}
		
		void OnPause(){
		}

		void OnInit(){
		}

		void OnStart(){
		}

		public void DoIntro(){
			Debug.Log("Doing DoIntro");
		}
		
		// Update is called once per frame
		void Update () {
			if(_mouseMovement.isAllowMove){
				// playerPosition is treated as 1-based: position 1 shows positionUI[0], so it must
				// stay between 1 and positionUI.Length.
				_spriterenderer.sprite = positionUI[RaceGameController.instance.playerPosition-1];
			}else{
				_spriterenderer.sprite = youUI;
			}
		}
	}
}
