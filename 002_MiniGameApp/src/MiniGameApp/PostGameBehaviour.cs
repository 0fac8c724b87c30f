/*
 * Turns the result of whichever minigame just ended into a reward screen. When the component is
 * enabled, OnEnable reads the current game type from the scene singleton and calls one handler.
 * That handler maps the game's result to a star count, usually nudges the pet's fun, hunger and
 * hygiene values, starts the ShowStarPiece coroutine to grant coins and pet EXP and reveal stars,
 * and shows either the win or the lose panel. Some handlers also bump persistent stat counters,
 * grant achievements and log the star count to analytics. The StarObtained field carries the star
 * count from each handler into the coroutine and the analytics call.
 */
using UnityEngine;
using System.Collections;
using MiniGameApp;
using MiniGameApp.Turtle;
using System.Collections.Generic;
using MiniGameApp.Bird;
using MiniGameApp.Maze;
using MiniGameApp.Puppy;
using SOLNONORAnalytics;

namespace MiniGameApp
{
    public class PostGameBehaviour : MonoBehaviour
    {

        /// <summary>
        /// Seconds the coin and score texts take to count up from zero in TweenScore.
        /// </summary>
        const float TEXT_COUNT_TIME = 1f;

        /// <summary>
        /// Keys into the player's persistent stat tracker; the handlers add to these counters and
        /// compare them against achievement thresholds.
        /// </summary>
        const string ACHIEVEMENT_MOUSE_MOUSEFIRSTPLACE = "mouseFirstPlace";
        const string ACHIEVEMENT_TURTLE_PLAYSESSION = "turtlePlayAmount";
        const string ACHIEVEMENT_MAZE_PLAYSESSION = "mazePlayAmount";
        const string ACHIEVEMENT_MAZE_25CHEESE = "maze25Cheese";
		const string ACHIEVEMENT_MAZE_NOFALL = "mazeNoDeath";

        /// <summary>
        /// Reward tiers: a result worth n stars grants STAR_PIECE_COIN_n coins and
        /// STAR_PIECE_SCORE_n pet EXP, so three stars gives 10 coins and 30 EXP.
        /// </summary>
        const int STAR_PIECE_SCORE_5 = 70;
        const int STAR_PIECE_COIN_5 = 50;
        const int STAR_PIECE_SCORE_4 = 50;
        const int STAR_PIECE_COIN_4 = 30;
        const int STAR_PIECE_SCORE_3 = 30;
        const int STAR_PIECE_COIN_3 = 10;
        const int STAR_PIECE_SCORE_2 = 5;
        const int STAR_PIECE_COIN_2 = 5;
        const int STAR_PIECE_SCORE_1 = 3;
        const int STAR_PIECE_COIN_1 = 3;
        /// <summary>
        /// Seconds waited before the first star piece appears and between each following one.
        /// </summary>
        const float STAR_PIECE_SHOW_DELAY = 0.3f;

        /// <summary>
        /// Shows each game's headline result, which depending on the handler is a place such as
        /// "2nd", a distance, a score or a formatted time.
        /// </summary>
        public UnityEngine.UI.Text Rank;
        public UnityEngine.UI.Text BestTime;
        public UnityEngine.UI.Text curTime;
        public UnityEngine.UI.Text BestScore;
        public UnityEngine.UI.Text Score;
        public UnityEngine.UI.Text Coin;
        public GameObject WinUI;
        public GameObject LoseUI;

        /// <summary>
        /// Star images revealed in order by ShowStarPiece; it must hold at least as many entries as
        /// the largest star count passed in, which is five.
        /// </summary>
        public UnityEngine.UI.Image[] StarPieces;

        /// <summary>
        /// Set by each handler before it starts ShowStarPiece, then read again for the analytics
        /// call at the end of that handler.
        /// </summary>
        private int StarObtained;

        /// <summary>
        /// Only logs missing references and carries on. Unity calls OnEnable before Start on first
        /// activation, so the first handler has already run by the time these checks log.
        /// </summary>
        private void Start()
        {   

            if (Score == null)
            {
                Debug.LogError("Score Object cannot be null");
            }

            if (Coin == null)
            {
                Debug.LogError("Coin Object cannot be null");
            }
            if (WinUI == null)
            {
                Debug.LogError("Win Object cannot be null");
            }
            if (LoseUI == null)
            {
                Debug.LogError("Lose Object cannot be null");
            }
        }

        /// Should apply to all mini-games since it only depends on the win/lose text. 
        void showWinLoseUI(bool isWin)
        {
            // Deactivates the other panel so only one is visible, then fires the shown panel's
            // Animator trigger; each panel needs an Animator component for that call.
            if(isWin)
            {
                LoseUI.SetActive(false);
                WinUI.SetActive(true);
                WinUI.GetComponent<Animator>().SetTrigger("isWin");
            }
            else
            {
                LoseUI.SetActive(true);
                WinUI.SetActive(false);
                LoseUI.GetComponent<Animator>().SetTrigger("isLose");
            }
        }


		/// <summary>
		/// Grants the coins and EXP at once, before any animation. It then waits 0.3 s and reveals
		/// one star piece every 0.3 s with a numbered sound, so five stars finish after 1.8 s, and
		/// only then do the Coin and Score texts count up. With zero pieces the loop body never
		/// runs and only the counters animate.
		/// </summary>
		IEnumerator ShowStarPiece(int numberOfPieces, int coinObtained, int scoreObtained)
		{
			int index = 0;
            JalmeDex.AppMain.GetAppMainInstance().player.AddCoins (coinObtained, true);
            JalmeDex.AppMain.GetAppMainInstance().player.AddPetEXP (scoreObtained, true);

			yield return new WaitForSeconds (STAR_PIECE_SHOW_DELAY);
			while (index != numberOfPieces)
			{
				yield return new WaitForSeconds (STAR_PIECE_SHOW_DELAY);
				StarPieces [index].gameObject.SetActive (true);
				// Index 0 plays "gainstar_01" and index 4 plays "gainstar_05".
				AudioManager.PlayOneShot ("gainstar_0" + (index + 1), 1f);
				index++;
			}
           


            TweenScore(Coin, coinObtained);
            TweenScore(Score, scoreObtained);

			yield return null;
		}

        /// <summary>
        /// Animates a number from 0 to the target over TEXT_COUNT_TIME with LeanTween, tied to this
        /// GameObject. CeilToInt rounds each frame up, so the text ends exactly on whole targets
        /// such as 50 and shows 1 as soon as the value leaves 0.
        /// </summary>
        void TweenScore(UnityEngine.UI.Text textToTween, float tweenToAmount)
        {
            LeanTween.value(this.gameObject, 0, tweenToAmount, TEXT_COUNT_TIME).setOnUpdate((float val) =>
            {
                textToTween.text = Mathf.CeilToInt(val).ToString();
            });
        }

        /// <summary>
        /// Adds the deltas to the current pet's need percentages rather than setting them. For a
        /// top result the values are 0.1 for fun and -0.05 for hunger and hygiene. No clamping is
        /// applied here.
        /// </summary>
        void SetStatValues(float fun, float hunger, float hygiene)
        {
            JalmeDex.AppMain.GetAppMainInstance().player.currentPetData.funNeedPercentage += fun;
            JalmeDex.AppMain.GetAppMainInstance().player.currentPetData.hungerNeedPercentage += hunger;
            JalmeDex.AppMain.GetAppMainInstance().player.currentPetData.hygieneNeedPercentage += hygiene;
        }

        /// <summary>
        /// Ranks the player by their position in the race controller's Rankings list. Places one to
        /// three show the win panel and four and lower show the lose panel, while rewards fall from
        /// five stars to one.
        /// </summary>
        void OnMouseGame()
        {
            int Index = 0;

            // Exists guards FindIndex, which returns -1 when nothing matches; without the guard,
            // -1 would reach the final branch. When no entry is tagged Player, Index stays 0 and
            // the first-place branch runs.
            if (RaceGameController.instance.Rankings.Exists(x => x.tag == "Player"))   
            {
                Index = RaceGameController.instance.Rankings.FindIndex(x => x.tag == "Player");
            }

            if (Index == 0)
            {
                Rank.text = "1st";
                // Counts first places across sessions; the achievement checks below read this
                // running total.
                JalmeDex.AppMain.GetAppMainInstance ().player.GetProfileData ().statTracker.Add(ACHIEVEMENT_MOUSE_MOUSEFIRSTPLACE, 1);
                SetStatValues(0.1f, -0.05f, -0.05f);
                StarObtained = 5;

                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_5, STAR_PIECE_SCORE_5));
                showWinLoseUI(true);

            }
            else if (Index == 1)
            {
                Rank.text = "2nd";
                SetStatValues(0.07f, -0.05f, -0.05f);
                StarObtained = 4;
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_4, STAR_PIECE_SCORE_4));
                showWinLoseUI(true);
            }
            else if (Index == 2)
            {
                Rank.text = "3rd";
                SetStatValues(0.05f, -0.05f, -0.05f);
                StarObtained = 3;

                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_3, STAR_PIECE_SCORE_3));
                showWinLoseUI(true);
            }
            else if (Index == 3)
            {
                Rank.text = "4th";
                SetStatValues(0.03f, -0.03f, -0.03f);
                StarObtained = 2;

                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_2, STAR_PIECE_SCORE_2));
                showWinLoseUI(false);
            }
            else
            {
                // Index 4 gives "5th"; every place from fifth down gets one star.
                Rank.text = (Index + 1) + "th";
                SetStatValues(0.02f, -0.02f, -0.02f);
                StarObtained = 1;

                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_1, STAR_PIECE_SCORE_1));
                showWinLoseUI(false);
            }

            
            // MILESTONE CHECK:: mouse achievements
            if (JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get (ACHIEVEMENT_MOUSE_MOUSEFIRSTPLACE)?.intValue >= 1) {
                // Reached when the running first-place total is at least 1. The null-conditional
                // makes a missing tracker entry compare as false, so no achievement is granted
                // without one. These checks run after every mouse race, not only after a win.
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.MouseFirst1stPlace, true);
            }

            if (JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get (ACHIEVEMENT_MOUSE_MOUSEFIRSTPLACE)?.intValue >= 5) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.Mouse1stPlace5Times, true);
            }

            if (JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get (ACHIEVEMENT_MOUSE_MOUSEFIRSTPLACE)?.intValue >= 10) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.Mouse1stPlace10Times, true);
            }

            // Logs the star count set in the branch above.
            SOLNONORAnalyticsClass.GetInstance().LogMinigameResults("MouseGame", StarObtained);

        }

        /// <summary>
        /// Uses the same rank-to-reward tiers as the mouse race, but only first and second place
        /// show the win panel; third place already shows the lose panel.
        /// </summary>
        void OnFrogGame()
        {
            Debug.Log ("[PostGameBehaviour] OnFrogGame()");
            int index = 0;

            if (RaceGameController.instance.Rankings.Exists(x => x.tag == "Player"))
            {
                index = RaceGameController.instance.Rankings.FindIndex(x => x.tag == "Player");
            }

            if (index == 0)
            {
                Rank.text = "1st";
                JalmeDex.AppMain.GetAppMainInstance ().player.GetProfileData ().statTracker.Add(ACHIEVEMENT_MOUSE_MOUSEFIRSTPLACE, 1);
                SetStatValues(0.1f, -0.05f, -0.05f);
                StarObtained = 5;

                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_5, STAR_PIECE_SCORE_5));
                showWinLoseUI(true);

            }
            else if (index == 1)
            {
                Rank.text = "2nd";
                SetStatValues(0.07f, -0.05f, -0.05f);
                StarObtained = 4;
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_4, STAR_PIECE_SCORE_4));
                showWinLoseUI(true);
            }
            else if (index == 2)
            {
                Rank.text = "3rd";
                SetStatValues(0.05f, -0.05f, -0.05f);
                StarObtained = 3;

                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_3, STAR_PIECE_SCORE_3));
                showWinLoseUI(false);
            }
            else if (index == 3)
            {
                Rank.text = "4th";
                SetStatValues(0.02f, -0.02f, -0.02f);
                StarObtained = 2;

                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_2, STAR_PIECE_SCORE_2));
                showWinLoseUI(false);
                showWinLoseUI(false);
            }          
        }

        /// <summary>
        /// Reward follows the turtle controller's Score in five tiers, and only the top tier (Score
        /// above 4) shows the win panel. Rank shows the distance rounded to whole metres, so 12.6
        /// becomes "13m".
        /// </summary>
        void OnTurtleGame()
        {
            // let's record this session
            JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add(ACHIEVEMENT_TURTLE_PLAYSESSION, 1);

            Rank.text = Mathf.RoundToInt(TurtleGameController.instance.distance) + "m" ;

            // Tiers are upper-bounded and checked in order, so a Score of 3 fails the first two
            // tests and lands in the three-star branch.
            if (TurtleGameController.instance.Score <= 1)
            {
                showWinLoseUI(false);
                StarObtained = 1;

                SetStatValues(0.02f, -0.02f, -0.02f);
                StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_1,STAR_PIECE_SCORE_1));

            }
            else if (TurtleGameController.instance.Score <= 2)
            {
                showWinLoseUI(false);

                StarObtained = 2;

                SetStatValues(0.03f, -0.03f, -0.03f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_2, STAR_PIECE_SCORE_2));
            }
            else if (TurtleGameController.instance.Score <= 3)
            {
                StarObtained = 3;
                showWinLoseUI(false);

                SetStatValues(0.05f, -0.05f, -0.05f);
                StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_3,STAR_PIECE_SCORE_3));
            }
            else if (TurtleGameController.instance.Score <= 4)
            {
                showWinLoseUI(false);
                StarObtained = 4;

                SetStatValues(0.07f, -0.05f, -0.05f);
                StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_4,STAR_PIECE_SCORE_4));
            }
            else
            {
                StarObtained = 5;
                // The obstacle achievement is checked only in the five-star tier, and only when
                // the turtle was never hit.
                if (TurtleMovement.instance.hitCount == 0) {
                   JalmeDex.AchievementManager.GetInstance().EarnAchievement(JalmeDex.AchievementType.TurtleAvoidObstacles, true);
                }

                SetStatValues(0.1f, -0.05f, -0.05f);
                showWinLoseUI(true);
                StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_5, STAR_PIECE_SCORE_5));
            }

            // The session counter was incremented at the top of this method. This equality
            // therefore fires only on the very first session, and the next check only on the
            // tenth; later sessions skip both.
            if (JalmeDex.AppMain.GetAppMainInstance ().player.GetProfileData ().statTracker.Get (ACHIEVEMENT_TURTLE_PLAYSESSION).intValue == 1) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.TurtleFirstPlay, true);
            }

            if (JalmeDex.AppMain.GetAppMainInstance ().player.GetProfileData ().statTracker.Get (ACHIEVEMENT_TURTLE_PLAYSESSION).intValue == 10) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.TurtlePlay10Times, true);
            }

            SOLNONORAnalyticsClass.GetInstance().LogMinigameResults("TurtleGame", StarObtained);
        }

        /// <summary>
        /// Stars come from the number of songs in birdController.score, while the win panel is
        /// decided separately by a score above 3. A score of 4 or 5 therefore shows the win panel
        /// with three stars.
        /// </summary>
        void OnBirdgame()
        {

            MiniGameApp.Bird.BirdGameController birdController = MiniGameApp.Bird.BirdGameController.instance;
            Rank.text = birdController.score.ToString();

            // Tiers are checked in order: up to 1, up to 3, up to 5, up to 7, then above 7 for
            // five stars. A score of 6 fails <= 5 and passes <= 7, giving four stars.
            if (birdController.score <= 1)
            {
                StarObtained = 1;
                SetStatValues(0.02f, -0.02f, -0.02f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_1, STAR_PIECE_SCORE_1));
            }
            else if (birdController.score <= 3)
            {
                StarObtained = 2;
                SetStatValues(0.03f, -0.03f, -0.03f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_2, STAR_PIECE_SCORE_2));
            }
            else if (birdController.score <= 5)
            {
                StarObtained = 3;
                SetStatValues(0.05f, -0.05f, -0.05f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_3, STAR_PIECE_SCORE_3));
            }
            else if (birdController.score <= 7)
            {
               
                StarObtained = 4;
                SetStatValues(0.07f, -0.05f, -0.05f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_4, STAR_PIECE_SCORE_4));
            }
            else
            {
                StarObtained = 5;

                // The bird's five-star tier applies larger need changes than the other games' top
                // tiers: 0.15 fun and -0.15 hunger and hygiene.
                SetStatValues(0.15f, -0.15f, -0.15f);
                StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_5, STAR_PIECE_SCORE_5));
            }

            if (birdController.score > 3)
            {
                showWinLoseUI(true);
            }
            else
            {
                showWinLoseUI(false);
            }

            // These thresholds use this run's score, not a running total, so a score of 12 grants
            // both the 5-song and 10-song achievements in the same run.
            if (birdController.score >= 5) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.BirdSing5Songs, true);
            }

            if (birdController.score >= 10) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.BirdSing10Songs, true);
            }

            if (birdController.score >= 20) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.BirdSing20Songs, true);
            }

            SOLNONORAnalyticsClass.GetInstance().LogMinigameResults("BirdGame", StarObtained);

        }

        /// <summary>
        /// Updates the play-session counter, the cheese counter and their achievements first, then
        /// picks stars from this run's cheese score.
        /// </summary>
        void OnMazeGame()
        {
            JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add(ACHIEVEMENT_MAZE_PLAYSESSION, 1);

            // Counts the session before comparing, so this equality fires only on the run that
            // brings the total to exactly 3.
            if (JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get(ACHIEVEMENT_MAZE_PLAYSESSION).intValue == 3) { // check 3 times played Maze
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.MazePlay3Times, true);
            }

            // Adds this run's cheese to a running total, so runs of 10, 8 and 7 reach 25 on the
            // third run. The achievement check then runs again on every later run.
            JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add(ACHIEVEMENT_MAZE_25CHEESE, MouseMazeController.instance.score);

            if (JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get(ACHIEVEMENT_MAZE_25CHEESE).intValue >= 25) {
                JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.Maze25Cheese, true);
            }

		    // The maze controller decides the no-fall flag; this method only turns it into the
		    // achievement.
		    if (MouseMazeController.instance.isGetNoFallAchievement == true) {
				JalmeDex.AchievementManager.GetInstance().EarnAchievement (JalmeDex.AchievementType.MazeNoDeath, true);
			}

            Rank.text = MouseMazeController.instance.score.ToString();
            // 0–2 cheese gives one star, 3–4 two, 5–6 three, 7–8 four with the win panel, and any
            // other value the default branch's five stars.
            switch (MouseMazeController.instance.score)
            {
                case 0:
                case 1:
                case 2:
                    StarObtained = 1;
                    showWinLoseUI(false);
                    StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_1,STAR_PIECE_SCORE_1));
                    break;
                case 3:
                case 4:
                    showWinLoseUI(false);
                    StarObtained = 2;
                    StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_2, STAR_PIECE_SCORE_2));
                    break;
                case 5:
                case 6:
                    showWinLoseUI(false);
                    StarObtained = 3;
                    StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_3, STAR_PIECE_SCORE_3));
                    break;
                case 7:
                case 8:
                    showWinLoseUI(true);
                    StarObtained = 4;
                    StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_4, STAR_PIECE_SCORE_4));
                    break;
                default:
                    showWinLoseUI(true);
                    StarObtained = 5;
                    StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_5, STAR_PIECE_SCORE_5));
                    break;

            }
        }

        /// <summary>
        /// Maps the jumble controller's Score to stars with a switch. Only the 7, 8 and default
        /// branches show the win panel, and any score not listed as a case, including anything
        /// above 8, gets five stars.
        /// </summary>
        void OnPuppyGame()
        {

            JumbleGameController jumbleController = JumbleGameController.GetInstance();
            Rank.text = jumbleController.Score.ToString();

            switch (jumbleController.Score)
            {
                case 0:
                    // Passes zero coins, zero EXP and zero pieces, so ShowStarPiece reveals
                    // nothing and both counters tween to 0.
                    StarObtained = 0;
                    showWinLoseUI(false);
                    StartCoroutine(ShowStarPiece(StarObtained, 0, 0));
                    break;
                case 1:
                case 2:
                    StarObtained = 1;
                    showWinLoseUI(false);
                    StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_1,STAR_PIECE_SCORE_1));
                    break;
                case 3:
                    showWinLoseUI(false);
                    StarObtained = 2;
                    StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_2,STAR_PIECE_SCORE_2));
                    break;
                case 4:
                    showWinLoseUI(false);
                    StarObtained = 3;
                    StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_3,STAR_PIECE_SCORE_3));
                    break;

                case 7:
                case 8:
                    showWinLoseUI(true);
                    StarObtained = 4;
                    StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_4,STAR_PIECE_SCORE_4));
                    break;
                default:
                    showWinLoseUI(true);
                    StarObtained = 5;
                    StartCoroutine(ShowStarPiece(StarObtained,STAR_PIECE_COIN_5,STAR_PIECE_SCORE_5));
                    break;

            }
            
        }

        /// <summary>
        /// The star count comes from the race timer rather than being computed here, and three to
        /// five stars show the win panel. Rank shows the elapsed time formatted by
        /// RaceTimer.FormatToTime.
        /// </summary>
        void OnDogGame()
        {
            Debug.Log ("[PostGameBehaviour] OnDogGame()");

            Rank.text = RaceTimer.FormatToTime(RaceTimer.GetInstance().timeElapsed);

            StarObtained = RaceTimer.GetInstance().numStars;

            if (StarObtained == 5)
            {
                SetStatValues(0.1f, -0.05f, -0.05f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_5, STAR_PIECE_SCORE_5));
                showWinLoseUI(true);
            }
            else if (StarObtained ==4)
            {
                SetStatValues(0.07f, -0.05f, -0.05f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_4, STAR_PIECE_SCORE_4));
                showWinLoseUI(true);
            }
            else if (StarObtained == 3)
            {
                SetStatValues(0.05f, -0.05f, -0.05f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_3, STAR_PIECE_SCORE_3));
                showWinLoseUI(true);
            }
            else if (StarObtained == 2)
            {
                SetStatValues(0.03f, -0.03f, -0.03f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_2, STAR_PIECE_SCORE_2));
                showWinLoseUI(false);
            }
            else if (StarObtained == 1)
            {
                SetStatValues(0.02f, -0.02f, -0.02f);
                StartCoroutine(ShowStarPiece(StarObtained, STAR_PIECE_COIN_1, STAR_PIECE_SCORE_1));
                showWinLoseUI(false);
            }
            else
            {
                // Any other star count, such as 0, only applies small need changes and the lose
                // panel. No coroutine starts, so no coins or EXP are granted and no stars are
                // revealed.
                SetStatValues(0.01f, -0.01f, -0.01f);
                showWinLoseUI(false);
            }

        }

        /// <summary>
        /// Runs every time the component becomes enabled, so re-activating the post-game object
        /// repeats the rewards. Minigame types not listed here do nothing.
        /// </summary>
        void OnEnable()
        {

            if (MiniGameScene.instance.Minigame == MinigameType.Mouse)
            {
                OnMouseGame();
            }
            else if (MiniGameScene.instance.Minigame == MinigameType.Turtle)
            {
                OnTurtleGame();
            }
            else if (MiniGameScene.instance.Minigame == MinigameType.Bird)
            {
                OnBirdgame();
            }
            else if (MiniGameScene.instance.Minigame == MinigameType.Maze)
            {
                OnMazeGame();
            }
            else if (MiniGameScene.instance.Minigame == MinigameType.Puppy)
            {
                OnPuppyGame();
            }
            else if (MiniGameScene.instance.Minigame == MinigameType.Frog)
            {
                OnFrogGame();
            }
            else if (MiniGameScene.instance.Minigame == MinigameType.Dog)
            {
                OnDogGame();
            }
        }


    }
}
