/*
 * Scene-level coordinator shared by the mini games, reachable through a static instance. It keeps
 * a three-step flow, preGame then Game then postGame, and changeState dispatches each step to
 * setup for the game chosen in Minigame. TogglePause switches music, the settings screen and the
 * mud overlay, then raises the static SetPause event for subscribers. The static isRetry flag
 * survives a scene reload, so on the next preGame the chosen game's controller starts at once.
 * Start enters preGame; game controllers later call changeState to advance.
 */
using UnityEngine;
using JalmeDex;

namespace MiniGameApp
{
    public class MiniGameScene : MonoBehaviour
    {
        public const string RETRY_TEXT = "Are you sure you want to retry?";
        public const string HOME_TEXT = "Are you sure you want to quit?";
        /// <summary>
        /// Set by the first Awake only; a later MiniGameScene does not replace it.
        /// </summary>
        public static MiniGameScene instance = null;
        public delegate void Pause();
        /// <summary>
        /// Raised without a null check, so at least one subscriber must be registered whenever
        /// TogglePause runs.
        /// </summary>
        public static event Pause SetPause;

        public GameObject settingsScreen;

        /// <summary>
        /// Static so it outlives the scene reload triggered by a retry; onShowPregame clears it
        /// when it consumes it.
        /// </summary>
        public static bool isRetry = false;

        public enum MiniGameState
        {
            preGame, Game, postGame
        };

        public MiniGameState state = MiniGameState.preGame;
        public MinigameType Minigame;
        bool _isPause = false;

        public bool IsPause
        {
            get
            {
                return _isPause;
            }
        }
        void OnApplicationPause(bool isPausing)
        {
            Debug.Log("[MiniGameScene] OnApplicationPause: " + isPausing);
            // Backgrounding during play pauses the game. Returning does not resume it, because
            // this only acts when the game is not already paused.
            if (state == MiniGameState.Game && !IsPause)
            {
                TogglePause();
            }
        }

        public void TogglePause()
        {
            if (!_isPause)
            {
                // Pausing stops the music with BGMType.None and shows the settings screen. In the
                // Mouse game it also freezes the player's mud overlay animator.
                AudioManager.PlayBGM(BGMType.None, 0f);
                settingsScreen.SetActive(true);
                if (Minigame == MinigameType.Mouse)
                {
                    GameObject.FindGameObjectWithTag("Player").GetComponent<RacerMovement>().MudOverlay.speed = 0f;
                }

                _isPause = true;
            }
            else
            {
                // Resuming restarts the music for the current game. Mouse and Frog also set the
                // player's mud overlay speed back to 1, and Kitten plays nothing.
                switch (Minigame)
                {
                    case MinigameType.Mouse:
                    case MinigameType.Frog:
                        AudioManager.PlayBGM(BGMType.MouseGame, 0f);
                        GameObject.FindGameObjectWithTag("Player").GetComponent<RacerMovement>().MudOverlay.speed = 1f;
                        break;

                    case MinigameType.Dog:
                        AudioManager.PlayBGM(BGMType.MouseGame, 0f);

                        break;
                    case MinigameType.Turtle:
                        AudioManager.PlayBGM(BGMType.TurtleGame, 0f);
                        break;
                    case MinigameType.Bird:
                        AudioManager.PlayBGM(BGMType.BirdGame, 0f);
                        break;
                    case MinigameType.Maze:
                        AudioManager.PlayBGM(BGMType.MazeGame, 0f);
                        break;
                    case MinigameType.Puppy:
                        AudioManager.PlayBGM(BGMType.JumbleGame, 0f);
                        break;
                    case MinigameType.Kitten:
                        break;
                }


                settingsScreen.SetActive(false);

                _isPause = false;
            }
            // Raised after _isPause is updated, so subscribers reading IsPause see the new value.
            SetPause();
        }

        public void changeState(MiniGameState state)
        {

            // The state is stored before dispatch, so the handlers and their logs see the new
            // state.
            this.state = state;
            switch (state)
            {
                case MiniGameState.preGame:
                    onShowPregame();
                    break;
                case MiniGameState.Game:
                    onShowGame();
                    break;
                case MiniGameState.postGame:
                    onShowPostGame();
                    break;
            }
        }

        void Awake()
        {

            if (instance == null)
            {
                instance = this;
            }
            _isPause = false;
            // A missing settings screen is only logged; TogglePause would later fail when it uses
            // it.
            if (settingsScreen == null)
            {
                Debug.LogError("Settings screen should not be null");
            }
        }

        // Use this for initialization
        void Start()
        {
            changeState(MiniGameState.preGame);
        }


        private void onShowPregame()
        {

            Debug.Log("State " + state + ": " + Minigame.ToString());
            UIManager.instance.ChangeUI(UIManager.uiType.preGame);
            switch (Minigame)
            {
                case MinigameType.Mouse:
                case MinigameType.Frog:
                case MinigameType.Dog:
                    // Race games set up the race on every preGame. On a retry they also start
                    // immediately through this object's RaceGameController.
                    RaceGameController.instance.InitRace();
                    Debug.Log("I am a thing");
                    if (isRetry)
                    {
                        isRetry = false;
                        Debug.Log("Starting game from thing.");
                        GetComponent<RaceGameController>().StartGame();
                    }
                    break;
                case MinigameType.Turtle:
                    // The turtle stays uncontrollable until the Game state enables it.
                    TurtleMovement.instance.isControllable = false;
                    if (isRetry)
                    {
                        isRetry = false;
                        GetComponent<TurtleGameController>().StartGame();
                    }
                    break;
                case MinigameType.Bird:
                    if (isRetry)
                    {
                        isRetry = false;
                        MiniGameApp.Bird.BirdGameController.instance.StartMiniGame();
                    }
                    break;
                case MinigameType.Maze:
                    if (isRetry)
                    {
                        isRetry = false;
                        MiniGameApp.Maze.MouseMazeController.instance.StartGame();
                    }
                    break;
                case MinigameType.Puppy:
                    if (isRetry)
                    {
                        isRetry = false;
                        MiniGameApp.Puppy.JumbleGameController.GetInstance().StartGame();
                    }
                    break;

            }


        }

        private void onShowGame()
        {
            UIManager.instance.ChangeUI(UIManager.uiType.Game);
            switch (Minigame)
            {
                case MinigameType.Mouse:
                case MinigameType.Frog:

                    // Mouse and Frog run the identifier intro alongside the countdown; Dog gets
                    // only the countdown.
                    RaceGameController.instance.StartCountDown();
                    IdentifierController.instance.DoIntro();
                    break;
                case MinigameType.Dog:
                    RaceGameController.instance.StartCountDown();

                    break;
                case MinigameType.Turtle:
                    Debug.Log("State " + state + ": Turtle Game");
                    TurtleMovement.instance.isControllable = true;
                    TurtleMovement.instance.StartMove();
                    TurtleGameController.instance.StartTimer(TurtleGameController.instance.GameTimeLimit);
                    break;
                case MinigameType.Bird:
                    Debug.Log("State " + state + ": Bird Game");
                    // A missing bird controller is logged, but StartGame is still called on it.
                    if (MiniGameApp.Bird.BirdGameController.instance == null)
                    {
                        Debug.LogError("bird controller instance missing");
                    }
                    MiniGameApp.Bird.BirdGameController.instance.StartGame();
                    break;
                case MinigameType.Maze:
                    // Maze, Puppy and Kitten need no work here. For Puppy,
                    // JumbleGameController.StartGame enters Game itself and then sets up its first
                    // round.
                    break;
                case MinigameType.Puppy:
                    break;
                case MinigameType.Kitten:
                    break;
            }
        }

        private void onShowPostGame()
        {
            // Every game shares the same game-over music and post-game UI.
            AudioManager.PlayBGM(BGMType.MiniGameOver, 1f);
            UIManager.instance.ChangeUI(UIManager.uiType.postGame);
        }

    }

}
