/*
 * Runs the turtle race. A singleton set in Awake resets the race, counts down the game timer,
 * recycles track pieces and moves the scene to its post-game state. StartGame marks the scene's
 * starting tracks and switches MiniGameScene to Game. StartTimer starts GameTimer, which updates
 * the meter and hand and calls endGame(false) when time runs out. endGame freezes the turtle and,
 * through ShowWinnerRoutine, changes state once no pause holds it back. Retry, Help and Home
 * reload the current scene or leave it, Retry and Home optionally after a confirmation popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace MiniGameApp
{
    public class TurtleGameController : MonoBehaviour
    {
		#region Constants
		private const int NUM_OF_OBSTACLES_EASY = 8;
        private const float TRACK_LENGTH_EASY = 100.44f;
        
        private const int NUM_OF_OBSTACLES_MID = 14;
        private const float TRACK_LENGTH_MID = 150;

		private const int NUM_OF_OBSTACLES_HARD = 19;
		private const float TRACK_LENGTH_HARD = 200;

		private const float CAMERA_SHOW_TRACK_SPEED = 50f;

        public const float GAME_TIME_LIMIT = 70;
        #endregion
        #region Variables
        public static TurtleGameController instance;

        private GameObject _wallParent;
        
        private int _curNumberOfObstacles;
        public List<GameObject> wallPool = new List<GameObject>();
        /// <summary>
        /// Pieces move between wallPool and ActiveTracks in SpawnTrack; a piece is in one list at a
        /// time.
        /// </summary>
        public List<GameObject> ActiveTracks = new List<GameObject>();
        public float ScrollSpeed = 5;

        private LTDescr timerMeterValue;
        private LTDescr timerHandValue;

        private float _timer;
        public float GameTimeLimit { get { return GAME_TIME_LIMIT; } }
        public float Timer { get { return _timer; } }

		public GameObject startLine;
        public int Life;
        public bool isWinner;
		public Image TimerMeter;
		public Image TimerHand;

		public int Score = 0;

		public float distance;
        #endregion

		#region Unity Callbacks
		private void OnEnable()
        {
            MiniGameScene.SetPause += OnPause;
        }

        private void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;
        }

        private void OnPause()
        {

        }

        #endregion
        #region Function
        #endregion

        #region Public Function
        public void initRace(float levelLength)
        {
			// Resets the score, turns camera follow back on and puts the turtle at the origin.
			Score = 0;

			//Camera Follow to player
			Camera.main.GetComponent<SmoothFollow>().enabled = true;

            //Put player at the start line
			TurtleMovement.instance.gameObject.transform.position = Vector3.zero;
        }

		public void StartTimer(float maxTime)
		{
			// The meter and hand scale the remaining time against GAME_TIME_LIMIT, not against
			// maxTime.
			_timer = maxTime;

			StartCoroutine(GameTimer());
		}

		public void AddScore(int amount)
		{
			Score += amount;
			// Score stays within 0 to 5: from 4, adding 3 gives 5, and a negative amount cannot
			// take it below 0.
			Score = Mathf.Clamp(Score, 0, 5);
		}
		public void SpawnTrack(Vector3 spawnPoint)
		{
			// Takes the front of the pool; an empty wallPool throws here.
			GameObject nextObstacle = wallPool[0];
			Debug.Log("Spawning " + nextObstacle.name);
			
			ActiveTracks.Add(nextObstacle);

			wallPool.Remove(nextObstacle);

			nextObstacle.transform.position = spawnPoint;
            // Collectables on a reused piece are switched back on each time it is placed.
            foreach(Collectable c in nextObstacle.GetComponentsInChildren<Collectable>())
            {
                c.Enable();
            }
            nextObstacle.GetComponent<TurtleObstacle>().enableScroll();
            // ActiveTracks[0] is the oldest active piece, provided the list held one before this
            // call. It stops scrolling, gets its collider back and goes to the back of the pool,
            // so the number of active pieces is unchanged.
            ActiveTracks[0].GetComponent<TurtleObstacle>().disableScroll();
            wallPool.Add(ActiveTracks[0]);
            ActiveTracks.RemoveAt(0);
		}

		public void endGame(bool isWin)
		{
			//Camera to stop following player
			Camera.main.GetComponent<SmoothFollow>().enabled = false;

			// Only a loss plays the turtle's hit reaction; the hit animation trigger below fires
			// for both outcomes.
			if (!isWin)
				TurtleMovement.instance.setHit();

			isWinner = isWin;

			TurtleMovement.instance.isControllable = false;
			TurtleMovement.instance.gameObject.transform.FindChild("Sprite").GetComponent<Animator>().SetTrigger("IsHitEnter");

			// The post-game state follows one second later and is held back while paused. The
			// timer stops here, so it cannot end the game a second time.
			StopAllCoroutines();
			StartCoroutine(ShowWinnerRoutine(1f));
		}
        #endregion

        #region Main Function
        private void Awake()
        {
			// The first controller to wake becomes the instance; later ones are not registered but
			// still run the checks below.
			if (instance == null)
			{
				instance = this;
				Debug.Log("Game Controller initialized");
			}
			_wallParent = GameObject.Find("BaseEnvironment");

			// These checks only log; Awake carries on with missing references.
			if (_wallParent == null)
			{
				Debug.LogError("No obstacle parent found");
			}

			if (startLine == null)
			{
				Debug.LogError("Start line cannot be null");
			}

			if (TimerMeter == null)
			{
				Debug.LogError("Timer Meter cannot be null");
			}

			if (TimerHand == null)
			{
				Debug.LogError("Timer hand cannot be null");
			}

			if(ActiveTracks.Count == 0)
			{
				Debug.LogError("Starting tracks must be in the scene!");
			}
		}

		private void ShowWinner()
		{
			MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.postGame);
		}

		private IEnumerator ShowWinnerRoutine(float waitTime)
		{
			// The pause flag is checked both before and after the wait, so a pause that begins
			// during the wait still holds back ShowWinner until it ends.
			while (MiniGameScene.instance.IsPause)
				yield return null;

			yield return new WaitForSeconds(waitTime);

			while (MiniGameScene.instance.IsPause)
				yield return null;

			ShowWinner();
		}

		IEnumerator GameTimer()
		{
			while (_timer > 0)
			{
				// Time is taken off before each wait, and waiting while paused takes none off, so
				// a paused game keeps its remaining time.
				_timer -= 0.1f;

				while (MiniGameScene.instance.IsPause)
				{
					yield return null;
				}

				yield return new WaitForSeconds(0.1f);

				// With 35 of 70 seconds left, the meter fills to 0.5 and the hand turns to −179.5
				// degrees about z; at 0 it shows empty and 0 degrees.
				TimerMeter.fillAmount = ((_timer * 100) / GAME_TIME_LIMIT) / 100;
				TimerHand.transform.eulerAngles = new Vector3(0, 0, -359 * ((_timer * 100) / GAME_TIME_LIMIT) / 100);
			}
			// Running out of time counts as a loss.
			endGame(false);
		}

		public void StartGame()
		{
			foreach(GameObject track in ActiveTracks)
			{
				// Marks the pieces placed in the scene before play and starts them scrolling.
				track.GetComponent<TurtleObstacle>().isStartingWall = true;
				track.GetComponent<TurtleObstacle>().enableScroll();
			}

			MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.Game);
		}

		public void Retry(bool showPopUp)
		{
			// The settings screen is hidden before the popup; cancelling shows it again through
			// OnCloseConfirmationPopUp.
			MiniGameScene.instance.settingsScreen.SetActive(false);
			if (showPopUp)
			{
				JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to retry?",
							OnRetry,
							OnCloseConfirmationPopUp, true);
			}
			else
			{
				OnRetry();
			}
		}

		private void OnRetry()
		{
			// isRetry is a static set before the reload; Help reloads the same scene without
			// setting it.
			MiniGameScene.isRetry = true;
			SceneHelper.ChangeSceneTo(Application.loadedLevelName);
		}
		private void OnCloseConfirmationPopUp()
		{
			MiniGameScene.instance.settingsScreen.SetActive(true);
		}

		public void Help()
		{
			// Stops the timer and any end-of-game routine before reloading.
			StopAllCoroutines();

			SceneHelper.ChangeSceneTo(Application.loadedLevelName);
		}

		public void Home(bool showPopUp)
		{
			MiniGameScene.instance.settingsScreen.SetActive(false);
			if (showPopUp)
			{
				JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to quit?",
							OnHome,
							OnCloseConfirmationPopUp, true);
			}
			else
			{
				OnHome();
			}
		}

		private void OnHome()
		{
			SceneHelper.ChangeSceneTo("PetCareScene");
		}
        #endregion
    }
}
