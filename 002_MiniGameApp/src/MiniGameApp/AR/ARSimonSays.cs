/*
 * Runs a Simon Says memory game. Each round adds one random color to colorGoal, plays the whole
 * sequence back by highlighting buttons on the SimonSaysColorManager, and then enables input so
 * each player pick can be checked by AnswerCheck. SetupGame leads through ShowIntro, StartRound,
 * GenerateColor and ShowColorGoal. A right answer goes to ShowWin, which starts the next round or
 * ends the game after eight wins; a wrong one goes to ShowLose and EndGame. EndGame records the
 * best score, pays coins by rounds won and raises OnEndSimonSays. During playback, Score counts
 * the colors shown so far and is reset to 0 around each round.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//SOLNONOR
using JalmeDex;

namespace MiniGameApp.AR
{
	public class ARSimonSays : MonoBehaviour
	{
		/// <summary>
		/// Coins paid by RewardCoins and shown by PostGameUI, chosen by rounds won: at most 1, 3, 5
		/// and 7, then 8 or more.
		/// </summary>
		public const int SCORE_1STAR = 3;
		public const int SCORE_2STAR = 5;
		public const int SCORE_3STAR = 30;
		public const int SCORE_4STAR = 50;
		public const int SCORE_5STAR = 70;
	
		/// <summary>
		/// Stat key under which the highest PointsEarned is stored.
		/// </summary>
		public const string BEST_SCORE = "ARLetsPlayBestScore";
		/// <summary>
		/// Base playback timings in seconds; ShowColorGoal takes 0.06 s off each per round won,
		/// with a floor of 0.1 s.
		/// </summary>
		private const float SHOW_COLOR_INBETWEEN_DELAY = 0.5f;
		private const float SHOW_COLOR_HIGHLIGHT_TIME = 0.7f;
		/// <summary>
		/// Set by the first Awake only; once destroyed it compares equal to null.
		/// </summary>
		private static ARSimonSays __instance;
		public ARButton LetsPlayButton;

		/// <summary>
		/// colorGoal keeps growing across rounds, while answerList holds only the current round's
		/// picks and is cleared in StartRound.
		/// </summary>
		public List<ColorType> colorGoal = new List<ColorType> ();
		public List<ColorType> answerList = new List<ColorType> ();
		private SimonSaysColorManager _colorManager;

		private int _score;
		/// <summary>
		/// Rounds completed in the current game.
		/// </summary>
		public int PointsEarned;

		//Events
		public event System.Action OnSimonSaysTutorial = delegate{};
		public event System.Action OnSetupSimonSays = delegate{};
		public event System.Action OnEndSimonSays = delegate{};
		public event System.Action OnExitSimonSays = delegate{};
		public event System.Action OnAddScore = delegate{};

		public static ARSimonSays GetInstance () {
			return __instance;
		}

		/// <summary>
		/// Every set raises OnAddScore, which ScoreUI listens to.
		/// </summary>
		public int Score {
			get {return _score; }
			set {
				_score = value;
				OnAddScore();
			}
		}

		/// <summary>
		/// Only the first instance is kept as the singleton, but every instance caches its own
		/// color manager.
		/// </summary>
		private void Awake () {
			if (__instance == null) {
				__instance = this;
			}

			_colorManager = GetComponent<SimonSaysColorManager> ();
		}

		public void OpenTutorial () {
			_colorManager.DisableInput ();
			OnSimonSaysTutorial ();
		}

		public void SetupGame () {
			OnSetupSimonSays ();

			StopAllCoroutines ();
			Debug.Log ("Setup game");
			Score = 0;
			PointsEarned = 0;

			answerList.Clear ();
			colorGoal.Clear ();

			_colorManager.DisableInput ();


			StartCoroutine(ShowIntro());
		}

		/// <summary>
		/// Expects answerList to already hold the newest pick and to be no longer than colorGoal.
		/// Only the last pick is compared, since each earlier pick was checked on its own call. For
		/// example, goal [Red, Blue] with answers [Red] matches but is incomplete, so input stays
		/// open; [Red, Blue] wins.
		/// </summary>
		public void AnswerCheck(ColorType color){
			if (answerList [answerList.Count - 1] == colorGoal [answerList.Count - 1]) {
				if (answerList.Count == colorGoal.Count) {
					StartCoroutine (ShowWin ());
					// ShowWin runs up to its first wait before this line, so its later check of
					// PointsEarned >= 8 sees the new count.
					PointsEarned++;
					_colorManager.DisableInput ();
				}
			} else {
				_colorManager.DisableInput ();
				StartCoroutine (ShowLose ());
			}
		}

		/// <summary>
		/// colorGoal is kept, so the next round replays the old sequence plus one new color.
		/// </summary>
		private void EndRound () {
			StartCoroutine(ShowIntro());
		}

		private void StartRound () {
			Debug.Log ("Start Game");
			_colorManager.DisableInput ();
			answerList.Clear ();
			GenerateColor ();
		}	

		/// <summary>
		/// If no entry exists yet, one is added with this game's result; otherwise it is
		/// overwritten only by a strictly higher count.
		/// </summary>
		private void HighscoreCheck () {
			//check high score
			if(AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get(BEST_SCORE) != null) {
				if(PointsEarned > AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get(BEST_SCORE).intValue) {
					AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Set(BEST_SCORE, PointsEarned);
				}
			} else {
				AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add( BEST_SCORE, PointsEarned );
			}
		}	

		/// <summary>
		/// Example: PointsEarned 4 fails the first two tests and passes the one for at most 5, so
		/// SCORE_3STAR pays 30 coins.
		/// </summary>
		private void RewardCoins () {
			if(PointsEarned <= 1){
				ARCoinsPanel.GetInstance().AddCoins(SCORE_1STAR);
			} else if(PointsEarned <= 3) {
				ARCoinsPanel.GetInstance().AddCoins(SCORE_2STAR);
			} else if(PointsEarned <= 5) {
				ARCoinsPanel.GetInstance().AddCoins(SCORE_3STAR);
			} else if(PointsEarned <= 7) {
				ARCoinsPanel.GetInstance().AddCoins(SCORE_4STAR);
			} else {
				ARCoinsPanel.GetInstance().AddCoins(SCORE_5STAR);
			}
		}

		/// <summary>
		/// The best score and coins must be handled, and OnEndSimonSays raised, before PointsEarned
		/// is reset, because PostGameUI reads it in that event.
		/// </summary>
		public void EndGame () {
			HighscoreCheck ();
			RewardCoins ();

			OnEndSimonSays ();

			_colorManager.DisableInput ();
			PointsEarned = 0;
			Score = 0;
			Debug.Log ("End game");
		}

		/// <summary>
		/// Score and the lists are not reset here; SetupGame does that when the next game starts.
		/// </summary>
		public void ExitSimonSays () {
			ARUIControl.GetInstance().ChangeUITo(ARUIControl.UIMode.Game);
			StopAllCoroutines();
			OnExitSimonSays ();
		}

		public void GenerateColor () {
			colorGoal.Add (GetRandomEnum<ColorType> ());
			StartCoroutine (ShowColorGoal ());
		}

		IEnumerator ShowWin () {
			KeetController.GetInstance().GetComponent<SimonSaysBehaviour>().SetCorrect();
			yield return new WaitForSeconds (1.5f);

			// Eight wins end the game, which is also where the SCORE_5STAR tier begins.
			if(PointsEarned >= 8)
				EndGame ();
			else
				EndRound ();
		}

		IEnumerator ShowLose () {
			KeetController.GetInstance().GetComponent<SimonSaysBehaviour>().SetWrong();
			yield return new WaitForSeconds (1.5f);
			EndGame();
		}

		/// <summary>
		/// Waits 1 s, clears all four highlights, resets Score, waits 0.5 s more, then starts the
		/// round.
		/// </summary>
		IEnumerator ShowIntro () {
			yield return new WaitForSeconds (1f);	//wait for colors to reset

			_colorManager.UnHighlightButton (ColorType.Red);
			_colorManager.UnHighlightButton (ColorType.Green);
			_colorManager.UnHighlightButton (ColorType.Blue);
			_colorManager.UnHighlightButton (ColorType.Yellow);

			Score = 0;
			yield return new WaitForSeconds (.5f);
			StartRound ();
		}

		/// <summary>
		/// Each step waits while AR tracking is lost, so playback pauses instead of running on
		/// unseen.
		/// </summary>
		IEnumerator ShowColorGoal () {
			foreach (ColorType col in colorGoal) {
				while (!ARDetectionHandler.GetInstance().IsTracking()) {
					yield return null;
				}

				_colorManager.HighlightButton (col, false);
				Score++;
				// Example: at PointsEarned 5 the highlight is 0.7 - 0.3 = 0.4 s and the gap is 0.5
				// - 0.3 = 0.2 s; at 7 the gap would be 0.08 s and is clamped to 0.1 s.
				yield return new WaitForSeconds (Mathf.Clamp(SHOW_COLOR_HIGHLIGHT_TIME - 0.06f * PointsEarned, 0.1f, SHOW_COLOR_HIGHLIGHT_TIME));

				while (!ARDetectionHandler.GetInstance().IsTracking()) {
					yield return null;
				}
				_colorManager.UnHighlightButton (col);
				yield return new WaitForSeconds (Mathf.Clamp(SHOW_COLOR_INBETWEEN_DELAY - 0.06f * PointsEarned, 0.1f, SHOW_COLOR_INBETWEEN_DELAY));

				while (!ARDetectionHandler.GetInstance().IsTracking()) {
					yield return null;
				}
			}

			Score = 0;
			// Input opens only after the whole sequence has been shown.
			_colorManager.EnableInput ();
		}

		//Source: http://stackoverflow.com/questions/1127752/get-a-random-value-from-a-enum
		private static T GetRandomEnum<T> () {
			System.Array values = System.Enum.GetValues (typeof(T));
			return (T)values.GetValue (UnityEngine.Random.Range (0, values.Length));
		}
		

		private void OnDestroy ()
		{
			//clear collections
			colorGoal = null;
			answerList = null;
			_colorManager = null;

			//events
			OnSimonSaysTutorial = null;
			OnSetupSimonSays = null;
			OnEndSimonSays = null;
			OnExitSimonSays = null;
			OnAddScore = null;

			LetsPlayButton = null;
		}

		/// <summary>
		/// The four button colors; GetRandomEnum draws from all of them.
		/// </summary>
		public enum ColorType
		{
			Red,
			Blue,
			Yellow,
			Green
		}
	}
}
