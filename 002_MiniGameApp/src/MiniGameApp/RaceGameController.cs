/*
 * Runs a race mini-game around a static instance set in Awake. InitRace raises SetInitRace so
 * racers stop, clears Rankings and enables camera follow; StartCountDown then plays a pause-aware
 * count-down that ends in StartRace, which raises SetStartRace so racers move. Each frame, Update
 * ranks the player by counting the racers ahead of it in x and rebuilds SortedMouseList. endRace
 * stops the timer and shows the finish UI. It plays a sound, confetti and a rank banner based on
 * the player's index in Rankings, then switches the scene to postGame after three unpaused
 * seconds. Retry, Help and Home reload or change scenes.
 */
using MiniGameApp;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalmeDex;

namespace MiniGameApp
{
    public class RaceGameController : MonoBehaviour
    {
        /// <summary>
        /// Overwritten in Awake by whichever controller wakes last; RacerMovement reads hasStarted
        /// through it when a pause ends.
        /// </summary>
        public static RaceGameController instance;
        public GameObject FinishUI;
        public ParticleSystem[] ConfettiEmitters;
        public GameObject[] RankingsUI;
        /// <summary>
        /// One-based rank rewritten every frame by Update; 1 means no counted racer has a greater x
        /// than the player.
        /// </summary>
        public int playerPosition = 0;
        public bool hasStarted = false;
        public bool hasEnded { get; protected set;}
        /// <summary>
        /// Found by the Player tag in Start and dereferenced every frame in Update, so the scene
        /// needs a Player-tagged object.
        /// </summary>
        GameObject playerMouse;

        [Header("SFX")]
        public string firstPlaceSFXName;
        public string notFirstPlaceSFXName;
        /// <summary>
        /// Holds only the most recent count-down clip, so that OnPause can pause and resume it.
        /// </summary>
        AudioPlayer activePlayer;


        public List<GameObject> MouseList = new List<GameObject>();
        /// <summary>
        /// Rebuilt every frame by SortMouseList in ascending x order, so the racer furthest right
        /// is last.
        /// </summary>
        public List<GameObject> SortedMouseList = new List<GameObject>();
        /// <summary>
        /// Finish order, in which index 0 is first place; InitRace clears it, and endRace and
        /// ShowRank look up the Player-tagged entry in it.
        /// </summary>
        public List<GameObject> Rankings = new List<GameObject>();

        public delegate void OnInitRace();
        /// <summary>
        /// Raised in InitRace without a null check, so at least one subscriber must exist;
        /// RacerMovement subscribes in OnEnable.
        /// </summary>
        public static event OnInitRace SetInitRace;

        public delegate void OnStartRace();
        public static event OnStartRace SetStartRace;

        void Awake()
        {
            instance = this;

        }
        // Use this for initialization
        void Start()
        {
            playerMouse = GameObject.FindWithTag("Player");
        }

        void OnEnable()
        {
            MiniGameScene.SetPause += OnPause;
        }

        void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;
        }

        // Update is called once per frame
        void Update()
        {
            // Rank starts at 1 and grows for each racer strictly right of the player, skipping the
            // one named Chatter; two racers ahead give 3. The player never counts itself, because
            // its x is not greater than its own.
            int currRank = 1;
            foreach (GameObject go in MouseList)
            {
                if (go.name == "Chatter"){
                }
                else{
                    if (go.transform.position.x > playerMouse.transform.position.x){
                        currRank++;
                    }
                }
            }
            playerPosition = currRank;
            SortMouseList();
        }

        /// <summary>
        /// Selection sort on x. Each pass takes the smallest x left in a shrinking clone and
        /// removes it; with the &lt;= test, a tie goes to the later entry. For x values 5, 2, 8 the
        /// result is 2, 5, 8. It does quadratic work every frame.
        /// </summary>
        void SortMouseList()
        {
            List<GameObject> MouseListClone = new List<GameObject>(MouseList); //Temporary clone of mouseList
            // Copied first so that SortedMouseList already has MouseList's length before its slots
            // are written by index.
            SortedMouseList = new List<GameObject>(MouseList); //Assign mouselist to gamecontroller
            for (int i = 0; i < MouseList.Count; i++)
            {
                GameObject lowestPos = MouseListClone[0]; //Assign Lowest and or first positioned Racer

                for (int j = 0; j < MouseListClone.Count; j++)
                {
                    if (MouseListClone[j].transform.position.x <= lowestPos.transform.position.x)
                    {
                        lowestPos = MouseListClone[j];
                    }
                }

                SortedMouseList[i] = lowestPos; //Assign the lowest positioned racer to SortMouseList[i]
                MouseListClone.Remove(lowestPos); //Remove from list


            }
        }

        void showWinner()
        {
            MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.postGame);
        }
        void EmitConfetti()
        {
            foreach (ParticleSystem particle in ConfettiEmitters)
                particle.Play();
        }
        /// <summary>
        /// Shows only the RankingsUI entry whose index equals the player's finish index, for
        /// indices 0 to 4. An index of 5 or more, or -1 when the player is not in Rankings, hides
        /// every entry.
        /// </summary>
        void ShowRank()
        {
            int i = 0;
            switch (Rankings.FindIndex(x => x.tag == "Player"))
            {
                case 0:
                    foreach (GameObject go in RankingsUI)
                    {
                        go.SetActive(i == 0);
                        i++;
                    }
                    break;
                case 1:
                    foreach (GameObject go in RankingsUI)
                    {
                        go.SetActive(i == 1);
                        i++;
                    }
                    break;
                case 2:
                    foreach (GameObject go in RankingsUI)
                    {
                        go.SetActive(i == 2);
                        i++;
                    }
                    break;
                case 3:
                    foreach (GameObject go in RankingsUI)
                    {
                        go.SetActive(i == 3);
                        i++;
                    }
                    break;
                case 4:
                    foreach (GameObject go in RankingsUI)
                    {
                        go.SetActive(i == 4);
                        i++;
                    }
                    break;
                default:
                    foreach (GameObject go in RankingsUI)
                    {
                        go.SetActive(false);
                    }
                    break;
            }

        }

        /// <summary>
        /// Holds while the game is paused both before and after the delay, so the postGame switch
        /// never happens during a pause.
        /// </summary>
        IEnumerator ShowWinnerRoutine(float waitTime)
        {
            while (MiniGameScene.instance.IsPause)
            {
                yield return null;
            }
            yield return new WaitForSeconds(waitTime);
            while (MiniGameScene.instance.IsPause)
            {
                yield return null;
            }
            showWinner();
        }

        IEnumerator CountDown()
        {
            // Starts at 3.1 and drops by 0.1 each 0.1 s tick, about 3.1 s in all. The repeated
            // subtraction drifts slightly above each tenth, so each window takes one tick.
            float timeLeft = 3.1f;
            while (timeLeft > 0)
            {
                while (MiniGameScene.instance.IsPause)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(0.1f);
                timeLeft -= 0.1f;
                // Three windows, near 3, 2 and 1 seconds left, each play the 321count clip once.
                // The go clip plays in the window between 0.4 and 0.5. Each new clip replaces
                // activePlayer, so only the latest one follows pause events.
                if((timeLeft <= 3f && timeLeft > 2.9f) || (timeLeft <= 2.11f && timeLeft > 2.01f) || (timeLeft <= 1.11f && timeLeft > 1.01f))
                {
                    activePlayer =
                        AudioManager.MakePlayer("321count")
                                    .SetDestroyOnComplete(true)
                                    .Play();
                }
                if(timeLeft < 0.5f && timeLeft > 0.4f)
                {
                    activePlayer =
                        AudioManager.MakePlayer("go")
                                    .SetDestroyOnComplete(true)
                                    .Play();
                }
            }
            Debug.Log("Starting Race");
            StartRace();
        }
        /// <summary>
        /// Marks the race as running; listeners such as RacerMovement.OnStart begin moving.
        /// SetStartRace is raised without a null check.
        /// </summary>
        public void StartRace()
        {
            hasStarted = true;
            hasEnded = false;
            SetStartRace();

        }

        /// <summary>
        /// Must run before the count-down: listeners stop their racers, and Rankings is cleared for
        /// the new finish order.
        /// </summary>
        public void InitRace()
        {
            SetInitRace();

            Rankings.Clear();

            SmoothFollow follow;
            // Each follow component on the main camera is enabled only if present, so a camera may
            // have either, both or neither.
            follow = Camera.main.GetComponent<SmoothFollow>();
            if (follow != null)
                follow.enabled = true;

            AdvancingSmoothFollow advancingFollow;
            advancingFollow = Camera.main.GetComponent<AdvancingSmoothFollow>();
            if (advancingFollow != null)
                advancingFollow.enabled = true;
        }


        public void StartCountDown()
        {
            StartCoroutine(CountDown());
        }
        /// <summary>
        /// Looks up the player's index in Rankings. Index 0 gets the first-place sound and confetti
        /// after 0.25 s; any other index gets the other sound, and an empty sound name is skipped.
        /// The rank banner appears after 0.5 s only if the player is listed. The postGame switch is
        /// scheduled in every case.
        /// </summary>
        public void endRace()
        {
            hasEnded = true;
            if(RaceTimer.GetInstance() != null)
            {
                RaceTimer.GetInstance().StopTimer();
            }
            FinishUI.SetActive(true);
            if (Rankings.Exists(x => x.tag == "Player"))
            {
                if (Rankings.FindIndex(x => x.tag == "Player") == 0)
                {
                    if(!string.IsNullOrEmpty(firstPlaceSFXName))
                    {
                        AudioManager.PlayOneShot(firstPlaceSFXName, 1.0f);
                    }
                    // Invoke calls these by method name, so renaming EmitConfetti or ShowRank
                    // breaks the delayed calls.
                    Invoke("EmitConfetti", 0.25f);
                }
                else
                {
                    if (!string.IsNullOrEmpty(notFirstPlaceSFXName))
                    {
                        AudioManager.PlayOneShot(notFirstPlaceSFXName, 1.0f);
                    }
                }
                Invoke("ShowRank", 0.5f);
            }
            StartCoroutine(ShowWinnerRoutine(3f));
        }

        /// <summary>
        /// Looks up the Player-tagged object on every call and needs a MouseController on it.
        /// Paused sets the mash animation speed to 0 and pauses the count-down clip; unpaused sets
        /// speed 1 and resumes the clip.
        /// </summary>
        public void OnPause()
        {
            if(MiniGameScene.instance.IsPause)
            {
                GameObject.FindGameObjectWithTag("Player").GetComponent<MouseController>().ButtonMashAnim.speed = 0;
                if (activePlayer != null){
                    Debug.Log("Pausing active player");
                    activePlayer.Pause();
                }
                    
            }
            else
            {
                GameObject.FindGameObjectWithTag("Player").GetComponent<MouseController>().ButtonMashAnim.speed = 1;
                if (activePlayer != null){
                    Debug.Log("Unpausing active player");
                    activePlayer.Resume();
                }
                    
            }
        }

        public void StartGame()
        {
            Debug.Log("Starting Game");
            MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.Game);
        }
        /// <summary>
        /// Hides the settings screen first; in the pop-up, confirming reloads the scene and
        /// cancelling shows settings again.
        /// </summary>
        public void Retry(bool showPopUp)
        {
            MiniGameScene.instance.settingsScreen.SetActive(false);

            if (showPopUp)
            {
                ConfirmationPopUp.ShowPopUp("Are you sure you want to retry?",
                                                OnRetry,
                                                OnCloseConfirmationPopUp,
                                                true);
            }
            else
            {
                OnRetry();
            }
        }

        void OnRetry()
        {
            // The flag is static, so it keeps its value across the reload of the current scene.
            MiniGameScene.isRetry = true;
            SceneHelper.ChangeSceneTo(Application.loadedLevelName);
        }

        void OnCloseConfirmationPopUp()
        {
            MiniGameScene.instance.settingsScreen.SetActive(true);
        }

        /// <summary>
        /// Stops this controller's coroutines, such as a running count-down, before reloading the
        /// current scene; unlike OnRetry it leaves isRetry unset.
        /// </summary>
        public void Help()
        {
            this.StopAllCoroutines();
            SceneHelper.ChangeSceneTo(Application.loadedLevelName);
        }



        public void Home(bool showPopUp)
        {
            MiniGameScene.instance.settingsScreen.SetActive(false);

            if (showPopUp)
            {
                ConfirmationPopUp.ShowPopUp("Are you sure you want to quit?",
                                                OnHome,
                                                OnCloseConfirmationPopUp,
                                                true);
            }
            else
            {
                OnHome();
            }
        }

        void OnHome()
        {
            SceneHelper.ChangeSceneTo("PetCareScene");
        }
    }
}
