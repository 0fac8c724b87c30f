/*
 * Runs the maze mini-game. It holds the score, remaining time, current level and spawn point
 * behind a static instance, and raises SetLevelChange and SetEnd for listeners. StartGame enters
 * Game, starts the 90-second timer and enables control. EndGame stops the timer, enters postGame,
 * idles the mover and raises SetEnd. ChangeLevel draws an unused random level from a pool chosen
 * by score and moves the camera to it. Retry reloads this scene and Home loads PetCareScene, each
 * optionally after a confirmation popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGameApp.Maze {
	public class MouseMazeController : MonoBehaviour {

		public delegate void LevelChange();
		public static event LevelChange SetLevelChange;

		public delegate void IsEnd();
		public static event LevelChange SetEnd;

		public const float GAME_DURATION = 90f;
		private const string LEVEL_NAME = "Level";

		public static MouseMazeController instance;
		public GameObject activeLevel;
		public Transform spawnPoint;
		public int score = 0;

		public List<GameObject> easyLevel = new List<GameObject>();
		public List<GameObject> medLevel= new List<GameObject>();
		public List<GameObject> hardLevel= new List<GameObject>();

		public float curTime = 0;

		private List<GameObject> allLevel = new List<GameObject>();

		public bool isGetNoFallAchievement = true;

		void Awake(){
			if( instance == null ){
				instance = this;
			}

			// Landscape autorotation stays off during the game; OnHome turns it back on.
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;

		}

		void Start () {

			curTime = GAME_DURATION;

			// allLevel is filled before ChangeLevel removes anything, so it keeps every level for
			// the score-9 fallback.
			foreach ( GameObject _level in easyLevel ){
				allLevel.Add(_level);
			}

			foreach ( GameObject _level in medLevel ){
				allLevel.Add(_level);
			}

			foreach ( GameObject _level in hardLevel ){
				allLevel.Add(_level);
			}

		}

		public void StartGame(){
			MiniGameScene.instance.changeState( MiniGameScene.MiniGameState.Game );
			StartCoroutine( GameTimer() );
			MazeMovement.instance.isControllable = true;
		}

		public void EndGame(){
			// The timer stops here, so it cannot end the game a second time.
			StopAllCoroutines();
			MiniGameScene.instance.changeState( MiniGameScene.MiniGameState.postGame );
			MazeMovement.instance.isControllable = false;
			MazeMovement.instance.IdleMode();
			SetEnd();
		}

		public void Retry(bool showPopUp){
			MiniGameScene.instance.settingsScreen.SetActive(false);
			if(showPopUp){
				JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to retry?", OnRetry, OnCloseConfirmationPopUp, true);
			}else{
				OnRetry();
			}
		}
		
		void OnCloseConfirmationPopUp(){
			MiniGameScene.instance.settingsScreen.SetActive(true);
		}
		
		void OnRetry(){
			// Set before the reload so that the reloaded scene can see it was a retry.
			MiniGameScene.isRetry = true;
			SceneHelper.ChangeSceneTo(Application.loadedLevelName);
		}

		public void Home( bool showPopUp ){
			MiniGameScene.instance.settingsScreen.SetActive(false);
			
			if( showPopUp ){
				JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to quit?", OnHome, OnCloseConfirmationPopUp, true);
			}else{
				OnHome();
			}
		}
		
		void OnHome(){
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			SceneHelper.ChangeSceneTo("PetCareScene");
		}

		/// <summary>
		/// For example, 45 seconds left gives 45 / 90 = 0.5.
		/// </summary>
		public float GetTimePercent(){
			return curTime/GAME_DURATION;
		}

		public void ChangeLevel(){

			GameObject lastActiveLevel = activeLevel;

			// Redraws while the pick equals the current level. Scores 0–2 use easy, 3–5 medium and
			// 6–8 hard. Picks are removed from these pools, so each level is used once per tier.
			while( activeLevel == lastActiveLevel ){
				if( score < 3 ){
					int random = Random.Range( 0, easyLevel.Count );
					activeLevel = easyLevel[random];
					easyLevel.RemoveAt( random );
					easyLevel.TrimExcess();
				}else if( score < 6 ) {
					int random = Random.Range( 0, medLevel.Count );
					activeLevel = medLevel[random];
					medLevel.RemoveAt( random );
					medLevel.TrimExcess();
				}else if ( score < 9 ){
					int random = Random.Range( 0, hardLevel.Count );
					activeLevel = hardLevel[random];
					hardLevel.RemoveAt( random );
					hardLevel.TrimExcess();
				}else{
					// easy will finish first, then med , then hard.
					// use all level instead
					int random = Random.Range( 0, allLevel.Count );
					// The fallback draws from allLevel without removing anything, so levels can
					// repeat.
					activeLevel = allLevel[random];
				}
			}

			// change spawn point
			instance.spawnPoint = instance.activeLevel.transform.FindChild("SpawnPoint");

			// activate level
			Camera.main.transform.position = new Vector3(instance.activeLevel.transform.position.x, instance.activeLevel.transform.position.y, -10);

			// Listeners such as the cheese re-enable themselves for the new level.
			SetLevelChange();
		}



		IEnumerator GameTimer(){
			// game loop 
			float startTime = Time.time;
			// endTime is a moving deadline rather than a fixed one, so pauses can extend it.
			float endTime = startTime + GAME_DURATION;

			while( Time.time < endTime ){

				if( MiniGameScene.instance.IsPause == true ){
					// Each paused frame pushes the deadline back by that frame's deltaTime,
					// freezing the remaining time; a 2 s pause adds 2 s.
					endTime += Time.deltaTime;
				}

				yield return null;
				// Updated after the yield, so curTime reflects the new frame.
				curTime = endTime - Time.time;
			}

			EndGame();
		}
	}
}
