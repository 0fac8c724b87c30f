/*
 * Runs a watch-and-repeat swipe game. A coroutine plays a random sequence of directions that grows
 * each round, then opens input so Update can turn the player's swipes into a direction answer. The
 * coroutine and Update share state through isAllowInput, directionChosen and _directionAnswer: the
 * coroutine opens input, Update records each swipe it recognises, and the coroutine compares that
 * swipe to the sequence every frame. A wrong swipe sets curHP to zero, which ends the round loop
 * and calls EndGame. StartGame begins play, and OnPause plus the repeated IsPause wait loops
 * handle pausing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace MiniGameApp.Bird
{
	public class BirdGameController : MonoBehaviour 
	{
        /// <summary>
        /// Set by the first instance that reaches Awake; later instances leave it unchanged.
        /// CounterController reaches the game through it.
        /// </summary>
        public static BirdGameController instance;

        public int goalAmount = 5;
        /// <summary>
        /// curHP starts from maxHP, but a wrong swipe sets it straight to zero rather than
        /// subtracting, so rounds continue until the first mistake.
        /// </summary>
        public int curHP = 3;
        private int maxHP = 3;
        /// <summary>
        /// score is copied from goalProgress after each fully correct round.
        /// </summary>
        public int score;

        /// <summary>
        /// Gates the touch handling in Update. The coroutine sets it before the player's turn and
        /// clears it once every element is answered or a wrong swipe is seen.
        /// </summary>
        private bool isAllowInput;
        /// <summary>
        /// Counts clean rounds; the next round asks AddToSequence for a length of goalProgress + 1.
        /// </summary>
        private int goalProgress;

        //sequence management
        private List<DirectionType> directionSequence = new List<DirectionType>();
        private DirectionType _curAnswer;
        /// <summary>
        /// Holds the last recognised swipe, or none while no finger is down. The answer loop reads
        /// it every frame during the player's turn.
        /// </summary>
        private DirectionType _directionAnswer = DirectionType.none;

        //player controller
        public ParticleSystem notesParticle;
        /// <summary>
        /// Start, end and direction are in viewport units (0 to 1 across the screen), so the swipe
        /// threshold does not depend on resolution.
        /// </summary>
        Vector2 startPos;
        Vector2 endPos;
        Vector2 direction;
        /// <summary>
        /// Becomes true in the same Update call that sets _directionAnswer, and goes back to false
        /// when all touches lift. The answer loop uses it as its exit signal.
        /// </summary>
        bool directionChosen;
        private GameObject _player;
        private Transform _CameraTarget;

        //UI
        public Animator bubbleAnimator;
        public Text bubbleText;
        public Text arrowCounter;
        /// <summary>
        /// Texts shown in the speech bubble at each step of the intro and of every round.
        /// </summary>
        const string INTRODUCTION_TEXT = "Hello there!";
        const string INTRODUCTION_TEXT_TWO = "Can you sing like me?";
        const string KEET_TURN_TEXT = "Listen!";
        const string PLAYER_TURN_TEXT = "Your turn!";
        const string WRONG_TEXT = "Wrong!";
        const string CORRECT_TEXT = "Correct!";

        int _arrowCount;
        /// <summary>
        /// Captured in Start so EndGame can tween the zoom back to it.
        /// </summary>
        float _defaultCamerasize;
        const float HIGHLIGHT_ARROW_INBETWEEN_DELAY = 1f;
        const float TURN_DELAY = 1f;
        const float WINLOSE_FEEDBACK_DELAY = 0.7f;
        const float CAMERA_MOVE_AMOUNT = 0.3f;
        /// <summary>
        /// Remembers whether input was open when a pause began, so resuming reopens input only if
        /// it was open before.
        /// </summary>
        bool wasAllowInput;

        /// <summary>
        /// Setting ArrowCount also pushes the value to the counter display, so
        /// CounterController.instance must exist before any assignment.
        /// </summary>
        public int ArrowCount
        {
            get { return _arrowCount; }
            set
            {
                _arrowCount = value;
                CounterController.instance.changeTextValue(_arrowCount);
            }
        }
		// Use this for initialization
		void Awake () 
        {
			// The first instance wins; a second controller keeps running but is not reachable
			// through instance.
			if(instance == null)
            {
                instance = this;
                Debug.Log("Game Controller initialized");
            }
		}

        public int GameProgress
        {
            get { return goalProgress; }
        }

        /// <summary>
        /// Example: a swipe from (0.5, 0.5) to (0.5, 0.58) covers 0.08 viewport units and is
        /// ignored.
        /// </summary>
        private const float swipeMinDistance = 0.1f;

        void Start()
        {
            // The player is found by tag once, and every later animator call goes through this
            // reference, so a Player-tagged object must exist at Start.
            _player = GameObject.FindWithTag("Player");
            Debug.Log(_player);
            _defaultCamerasize = Camera.main.orthographicSize;
        }

        void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps a disabled controller from
            // reacting to pause events.
            MiniGameScene.SetPause += OnPause;
        }
        void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;
        }

        Touch? _touch;
        void Update()
        {
            // Only the first touch is read, and only while the coroutine has opened input.
            if (isAllowInput == true)
            {
                // With no finger down the answer is cleared, so a recognised swipe does not linger
                // into later frames.
                if (Input.touchCount <= 0)
                {
                    _touch = null;

                    directionChosen = false;
                    _directionAnswer = DirectionType.none;
                }
                else
                {
                    switch (Input.GetTouch(0).phase)
                    {
                        case TouchPhase.Began:
                            startPos = Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position);
                            // endPos starts equal to startPos, so a tap without movement measures
                            // zero distance and is rejected at Ended.
                            endPos = startPos;

                            directionChosen = false;
                            break;
                        case TouchPhase.Moved:
                            // direction is recomputed on each Moved frame from the touch's start.
                            // At Ended it reflects the last movement, not the release frame.
                            direction = (Vector2)Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position) - startPos;
                            endPos = Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position);
                            break;
                        case TouchPhase.Ended:
                            // A touch no longer than swipeMinDistance leaves directionChosen false
                            // and produces no answer.
                            if (Vector2.Distance(startPos, endPos) > swipeMinDistance)
                            {
                                directionChosen = true;

                                // The larger axis decides, and a tie goes to the vertical branch.
                                // Example: direction (-0.3, 0.1) has |x| greater than |y| and x
                                // below zero, so it gives left.
                                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                                {
                                    if (direction.x < 0f)
                                    {
                                        // Player swipes pass 1 as the second argument, while the
                                        // demonstration loop passes 0.
                                        ArrowController.instance.SpawnArrow(DirectionType.left, 1);
                                        _directionAnswer = DirectionType.left;
                                    }
                                    else
                                    {
                                        ArrowController.instance.SpawnArrow(DirectionType.right, 1);
                                        _directionAnswer = DirectionType.right;
                                    }
                                }
                                else
                                {
                                    if (direction.y > 0f)
                                    {
                                        ArrowController.instance.SpawnArrow(DirectionType.up, 1);
                                        _directionAnswer = DirectionType.up;
                                    }
                                    else
                                    {
                                        ArrowController.instance.SpawnArrow(DirectionType.down, 1);
                                        _directionAnswer = DirectionType.down;
                                    }
                                }
                            }
                            else
                                _touch = null;
                            break;
                    }
                }
            }
        }

        void AddToSequence(int sequenceLength)
        {
            // Adds at most one random direction per call, and only when the list is not already at
            // the requested length. Earlier entries are kept, so each round repeats the previous
            // sequence plus one new step.
            if (directionSequence.Count != sequenceLength)
            {
                // Random.Range with ints excludes the upper bound, so this yields 0 to 3, one
                // index per direction.
                directionSequence.Add(intToDirection(UnityEngine.Random.Range(0, 4)));
            }
        }

        /// <summary>
        /// Any index other than 0, 1 or 2, including negative ones, falls through to right.
        /// </summary>
        DirectionType intToDirection(int index)
        {
            if (index == 0)
                return DirectionType.up;
            else if (index == 1)
                return DirectionType.down;
            else if (index == 2)
                return DirectionType.left;
            else
                return DirectionType.right;
        }

        void ShowChatBubble(string text)
        {
            // The IsOpen animator bool drives the bubble's open and close animation; the text
            // changes immediately.
            bubbleAnimator.SetBool("IsOpen", true);
            bubbleText.text = text;
        }

        void CloseChatBubble()
        {
            bubbleAnimator.SetBool("IsOpen", false);
        }

        void OnFinishShowSequence()
        {
            isAllowInput = true;
        }

        

        /// <summary>
        /// Replacing the list means the first round's AddToSequence(1) starts from an empty
        /// sequence.
        /// </summary>
        public void InitGame()
        {
            goalProgress = 0;
            curHP = maxHP;

            directionSequence = new List<DirectionType>();
        }

        void OnPause()
        {
            // On pause, the input state is saved, input is closed and the player's animation is
            // frozen. On resume, the animation speed returns to 1.
            if(MiniGameScene.instance.IsPause == true)
            {
                wasAllowInput = isAllowInput;
                _player.GetComponent<Animator>().speed = 0f;
                isAllowInput = false;
            }
            else
            {
                _player.GetComponent<Animator>().speed = 1f;
                if (wasAllowInput == true)
                    isAllowInput = true;
            }
        }

        public void StartGame()
        {
            // Stopping all coroutines first keeps a restart from running two game loops side by
            // side.
            StopAllCoroutines();
            StartCoroutine("StartArrowGame");
            
        }

        public void EndGame()
        {
            // Moves the scene to post-game, then eases the camera back to the size recorded in
            // Start over half a second.
            MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.postGame);
#region MoveCameraBackOutward
            LeanTween.value(gameObject, Camera.main.orthographicSize, _defaultCamerasize, 0.5f).
                setOnUpdate((float val) =>
                {
                    Camera.main.orthographicSize = val;
                });
#endregion
        }

        IEnumerator StartArrowGame()
        {
            // Each round shows the sequence, opens input, checks swipes one by one, gives
            // feedback, then grows the sequence or stops. The IsPause loops hold the coroutine at
            // each step boundary while the game is paused.
            InitGame();
            ShowChatBubble(INTRODUCTION_TEXT);

			while(MiniGameScene.instance.IsPause == true)
				yield return null;
            yield return new WaitForSeconds(1f);

			while(MiniGameScene.instance.IsPause == true)
				yield return null;
            CloseChatBubble();

			while(MiniGameScene.instance.IsPause == true)
				yield return null;
            yield return new WaitForSeconds(1.2f);

			while(MiniGameScene.instance.IsPause == true)
				yield return null;
            ShowChatBubble(INTRODUCTION_TEXT_TWO);

			while(MiniGameScene.instance.IsPause == true)
				yield return null;
            yield return new WaitForSeconds(1f);

			while(MiniGameScene.instance.IsPause == true)
				yield return null;
            CloseChatBubble();

			while(MiniGameScene.instance.IsPause == true)
				yield return null;
            yield return new WaitForSeconds(1f);

			while(MiniGameScene.instance.IsPause == true)
				yield return null;

            while (curHP != 0)
            {
                CounterController.instance.Reset();
#region MoveCameraTowardPlayer
                // Raises the orthographic size by 0.5 over 0.2 s. The tween before the player's
                // turn lowers it by 0.5, so each round returns near its starting size.
                LeanTween.value(gameObject, Camera.main.orthographicSize, Camera.main.orthographicSize+0.5f, 0.2f).
                setOnUpdate((float val) =>
                {
                    Camera.main.orthographicSize = val;
                });
#endregion

				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                ShowChatBubble(KEET_TURN_TEXT);
				
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                yield return new WaitForSeconds(1f);
				
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                CloseChatBubble();
				
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
				
                int cnt = 0;

                // Example: after two clean rounds goalProgress is 2, so the list grows from 2 to 3
                // entries.
                AddToSequence(goalProgress + 1);
                
                _player.GetComponent<Animator>().SetBool("isWaiting", false);
                
                while(cnt != directionSequence.Count)
                {
                    
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                    if (directionSequence[cnt] == DirectionType.up)
                    {
                        // The tutorial pointer accompanies only the first two rounds: goalProgress
                        // 0 and 1, with sequences of one and two steps.
                        if(goalProgress <= 1)
                        {
                            SwipeTutorialController.instance.SwipeTo(DirectionType.up);
                        }
                        ArrowController.instance.SpawnArrow(DirectionType.up, 0);
                        notesParticle.Play();
                        _player.GetComponent<Animator>().SetTrigger("isUp");
                    }
                    else if (directionSequence[cnt] == DirectionType.down)
                    {
                        if (goalProgress <= 1)
                        {
                            SwipeTutorialController.instance.SwipeTo(DirectionType.down);
                        }
                        _player.GetComponent<Animator>().SetTrigger("isDown");
                        ArrowController.instance.SpawnArrow(DirectionType.down, 0);
                        notesParticle.Play();
                    }
                    else if (directionSequence[cnt] == DirectionType.left)
                    {
                        if (goalProgress <= 1)
                        {
                            SwipeTutorialController.instance.SwipeTo(DirectionType.left);
                        }
                        _player.GetComponent<Animator>().SetTrigger("isLeft");
                        ArrowController.instance.SpawnArrow(DirectionType.left, 0);
                        notesParticle.Play();
                    }
                    else if (directionSequence[cnt] == DirectionType.right)
                    {
                        if (goalProgress <= 1)
                        {
                            SwipeTutorialController.instance.SwipeTo(DirectionType.right);
                        }
                        _player.GetComponent<Animator>().SetTrigger("isRight");
                        ArrowController.instance.SpawnArrow(DirectionType.right,0);
                        notesParticle.Play();
                    }

                    // One second per demonstrated direction, so a three-step sequence takes about
                    // three seconds to show.
                    yield return new WaitForSeconds(HIGHLIGHT_ARROW_INBETWEEN_DELAY);
                    cnt++;
                }
                
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
#region ShowPlayerTurn
                ShowChatBubble(PLAYER_TURN_TEXT);
                
				while(MiniGameScene.instance.IsPause == true)
					yield return null;

                yield return new WaitForSeconds(WINLOSE_FEEDBACK_DELAY);
                // Zeroes the counter again so the player's turn starts counting from zero.
                CounterController.instance.Reset();

				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                CloseChatBubble();

				while(MiniGameScene.instance.IsPause == true)
					yield return null;
#endregion

                // From here on, Update reports swipes. swipeCount indexes the sequence element
                // being answered, and isPoint stays true unless a wrong swipe is seen.
                isAllowInput = true;
                int swipeCount = 0;
                bool isPoint = true;
#region MoveCameraBackOutward
                LeanTween.value(gameObject, Camera.main.orthographicSize, Camera.main.orthographicSize - 0.5f, 0.2f).
                setOnUpdate((float val) =>
                {
                    Camera.main.orthographicSize = val;
                });
#endregion
                cnt = 0;
				
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                // Holds the player in its waiting animation for the whole turn; the bool is
                // cleared after feedback.
                _player.GetComponent<Animator>().SetBool("isWaiting", true);
                while (isAllowInput == true)
                {
					
					while(MiniGameScene.instance.IsPause == true)
						yield return null;
                    //check for correct input
                    bool isInput = false;
                    // Polled once per frame. A matching answer plays that direction's animation, a
                    // different answer other than none is a failure, and none does nothing. The
                    // loop exits once Update reports a chosen swipe.
                    while (isInput != true)
                    {
                        if (directionSequence[swipeCount].Equals(_directionAnswer) == true)
                        {
                            Debug.Log("Correct! " + directionSequence[swipeCount] + " and " + _directionAnswer);

                            if (directionSequence[swipeCount] == DirectionType.up)
                            {
                                _player.GetComponent<Animator>().SetTrigger("isUp");
                                notesParticle.Play();
                            }
                            else if (directionSequence[swipeCount] == DirectionType.down)
                            {
                                _player.GetComponent<Animator>().SetTrigger("isDown");
                                notesParticle.Play();
                            }
                            else if (directionSequence[swipeCount] == DirectionType.left)
                            {
                                _player.GetComponent<Animator>().SetTrigger("isLeft");
                                notesParticle.Play();
                            }
                            else if (directionSequence[swipeCount] == DirectionType.right)
                            {
                                _player.GetComponent<Animator>().SetTrigger("isRight");
                                notesParticle.Play();
                            }
                        }
                        else if (_directionAnswer != DirectionType.none)
                        {
                            Debug.Log("Wrong! " + directionSequence[swipeCount] + " and " + _directionAnswer);
                            _player.GetComponent<Animator>().SetTrigger("isFail");
                            isPoint = false;
                            // A wrong swipe ends everything at once. curHP 0 stops the round loop,
                            // and setting swipeCount to the sequence length makes the check below
                            // close input.
                            curHP = 0;
                            swipeCount = directionSequence.Count;
                            ShowChatBubble(WRONG_TEXT);
                        }
                        cnt++;
                        // directionChosen is set in the same Update call as _directionAnswer, so
                        // the answer checked above belongs to the swipe that ends this loop.
                        isInput = directionChosen;
                        yield return null;
						
						while(MiniGameScene.instance.IsPause == true)
							yield return null;
                    }
                    Debug.Log("Got an answer!");
					
                    // Example: with a three-entry sequence, the third correct swipe makes
                    // swipeCount 3, which closes input. After a wrong swipe swipeCount becomes
                    // length + 1, which also closes it.
                    swipeCount++;
                    if (directionSequence.Count <= swipeCount)
                    {
                        isAllowInput = false;
                    }
                    yield return null;

					while(MiniGameScene.instance.IsPause == true)
						yield return null;
                }
                yield return new WaitForSeconds(WINLOSE_FEEDBACK_DELAY);
                // Only a round with no wrong swipe gets the correct animation, a random one of
                // three win stingers (Random.Range(0, 3) gives 0, 1 or 2) and the Correct bubble.
                // Otherwise the error sound plays under the Wrong bubble.
                if (isPoint == true)
                {
                    _player.GetComponent<Animator>().SetTrigger("isCorrect");
                    switch (UnityEngine.Random.Range(0, 3))
                    {

                        case (0):
                            AudioManager.PlayOneShot("bird_win_stinger_01", 1f);
                            break;
                        case (1):
                            AudioManager.PlayOneShot("bird_win_stinger_02", 1f);
                            break;
                        case (2):
                            AudioManager.PlayOneShot("bird_win_stinger_03", 1f);
                            break;
                        default:
                            AudioManager.PlayOneShot("bird_win_stinger_01", 1f);
                            break;
                    }
					
					while(MiniGameScene.instance.IsPause == true)
						yield return null;
                    ShowChatBubble(CORRECT_TEXT);
                    notesParticle.Play();
                    yield return new WaitForSeconds(WINLOSE_FEEDBACK_DELAY);
					while(MiniGameScene.instance.IsPause == true)
						yield return null;
                }
                else
                {
                    AudioManager.PlayOneShot("swipe_error", 1f);
                }
				
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                CloseChatBubble();
				
				while(MiniGameScene.instance.IsPause == true)
					yield return null;

				while(MiniGameScene.instance.IsPause == true)
					yield return null;
                _player.GetComponent<Animator>().SetBool("isWaiting", false);

                // Progress grows only after a clean round, and that lengthens the next round's
                // sequence by one.
                if (isPoint == true)
                {
                    goalProgress++;
                    score = goalProgress;
                }
                yield return new WaitForSeconds(1f);
				
				while(MiniGameScene.instance.IsPause == true)
					yield return null;
            }
            // Waits one frame after the last round before ending the game.
            yield return null;
            EndGame();
        }

        public void StartMiniGame()
        {
			// Only changes the scene state; the arrow game coroutine itself is started through
			// StartGame.
			MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.Game);
        }
        /// <summary>
        /// Settings are hidden first. With showPopUp the retry waits for confirmation, and
        /// cancelling shows the settings again through OnCloseConfirmationPopUp.
        /// </summary>
        public void Retry(bool showPopUp)
        {
			MiniGameScene.instance.settingsScreen.SetActive(false);
            if (showPopUp == true)
                JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to retry?", OnRetry, OnCloseConfirmationPopUp, true);
            else
                OnRetry();
        }

        void OnRetry()
        {
            // isRetry is a static flag, so it survives the scene reload that follows and tells the
            // new scene the load came from a retry.
            MiniGameScene.isRetry = true;
            SceneHelper.ChangeSceneTo(Application.loadedLevelName);
        }

        void OnCloseConfirmationPopUp()
        {
			MiniGameScene.instance.settingsScreen.SetActive(true);
        }

        public void Help()
        {
            // Stops the game coroutine and reloads the current scene without setting isRetry,
            // unlike OnRetry.
            StopAllCoroutines();
            SceneHelper.ChangeSceneTo(Application.loadedLevelName);
            
        }

        /// <summary>
        /// Uses the same confirmation flow as Retry, but confirming loads PetCareScene.
        /// </summary>
        public void Home(bool showPopUp)
        {
			MiniGameScene.instance.settingsScreen.SetActive(false);
            if (showPopUp == true)
                JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to quit?", OnHome, OnCloseConfirmationPopUp, true);
            else
                OnHome();
        }

        void OnHome()
        {
            SceneHelper.ChangeSceneTo("PetCareScene");
        }
    }
}
