/*
 * Runs a race scene. It counts down with sounds before the race, tracks the player's place and an
 * x-sorted racer list every frame, and at the end plays a result sound and moves the scene to its
 * post-game state. Other scripts subscribe to the static SetInitRace and SetStartRace events,
 * which InitRace and StartRace fire, and StartCountDown leads to StartRace once the countdown runs
 * out. The countdown and the winner delay hold while MiniGameScene is paused, and OnPause freezes
 * the player's animation and the last countdown sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGameApp {
public class DogRaceController : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the last one wins.
    /// </summary>
    public static DogRaceController instance;

    public delegate void OnInitRace();
    public static event OnInitRace SetInitRace;

    public delegate void OnStartRace();
    public static event OnStartRace SetStartRace;

    public GameObject FinishUI;
    public ParticleSystem[] ConfettiEmitters;

    public List<GameObject> MouseList = new List<GameObject>();
    /// <summary>
    /// Racers ordered by x, rebuilt every frame, with the leftmost racer first.
    /// </summary>
    public List<GameObject> SortedMouseList = new List<GameObject>();
    /// <summary>
    /// endRace treats index 0 as first place.
    /// </summary>
    public List<GameObject> Rankings = new List<GameObject>();
    public int playerPosition;
    public bool hasStarted;

    private GameObject playerMouse;

    [Header("SFX")]
    public string firstPlaceSFXName;
    public string notFirstPlaceSFXName;
    private AudioPlayer activePlayer;

    private void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        // Update reads the player's transform every frame, so an object tagged Player must exist
        // at Start.
        playerMouse = GameObject.FindWithTag("Player");
    }

    private void OnEnable() {
        MiniGameScene.SetPause += OnPause;
    }

    private void OnDisable() {
        MiniGameScene.SetPause -= OnPause;
    }

    // Update is called once per frame
    void Update () {
        // The place is 1 plus the number of racers with a larger x. The player is never counted,
        // since its x is not greater than its own, and the racer named Chatter is skipped.
        int position = 1;

        // Count racers ahead of the player
        foreach (GameObject otherMouse in MouseList) {
            if (otherMouse.name != "Chatter") {
                if (otherMouse.transform.position.x > playerMouse.transform.position.x) {
                    position++;
                }
            }
        }

        playerPosition = position;

        SortMouseList();
    }

    /// <summary>
    /// Selection sort: each pass moves the remaining racer with the smallest x into the next slot,
    /// and because of &lt;= a tie goes to the later racer in the list.
    /// </summary>
    void SortMouseList() {
        List<GameObject> remaining = new List<GameObject>(MouseList);

        SortedMouseList = new List<GameObject>(MouseList);

        for (int j = 0; j < MouseList.Count; j++) {
            GameObject leftmost = remaining[0];

            for (int i = 0; i < remaining.Count; i++) {
                if ( remaining[i].transform.position.x <= leftmost.transform.position.x ) {
                    leftmost = remaining[i];
                }
            }

            SortedMouseList[j] = leftmost;

            remaining.Remove(leftmost);
        }
    }

    void showWinner() {
        MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.postGame);
    }

    void EmitConfetti () {
        foreach (ParticleSystem emitter in ConfettiEmitters) {
            emitter.Play();
        }
    }

    void ShowRank () {
        
    }

    /// <summary>
    /// Checks for a pause both before the wait starts and after it ends.
    /// </summary>
    IEnumerator ShowWinnerRoutine (float waitTime) {
        while(MiniGameScene.instance.IsPause) {
            yield return null;
        }

        yield return new WaitForSeconds(waitTime);

        while(MiniGameScene.instance.IsPause) {
            yield return null;
        }
        
        showWinner();
    }

    IEnumerator CountDown () {
        // Starts 0.1 above 3, so the first subtraction lands near 3.0; each loop waits 0.1 s and
        // subtracts 0.1.
        float timeLeft = 3f + 0.1f;

        while (timeLeft > 0f) {
            while(MiniGameScene.instance.IsPause) {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);
            timeLeft -= 0.1f;

            // The cues use ranges instead of equality because repeated subtraction of 0.1f drifts
            // away from exact tenths; they give three count beeps near 3, 2 and 1, then the go
            // sound.
            if (timeLeft <= 3f && timeLeft > 2.9f) {
                activePlayer = AudioManager.MakePlayer("321count").SetDestroyOnComplete(true).Play();
            }

            if (timeLeft <= 2.11f && timeLeft > 2f) {
                activePlayer = AudioManager.MakePlayer("321count").SetDestroyOnComplete(true).Play();
            }

            if (timeLeft <= 1.11f && timeLeft >= 1f) {
                activePlayer = AudioManager.MakePlayer("321count").SetDestroyOnComplete(true).Play();
            }

            // Like the count windows, this one spans a single tick, so "go" plays once.
            if (timeLeft < 0.5f && timeLeft > 0.4f) {
                activePlayer = AudioManager.MakePlayer("go").SetDestroyOnComplete(true).Play();
            }
        }

        Debug.Log("Starting Race");
        // Runs once timeLeft reaches 0 or below, after about 31 unpaused ticks.
        StartRace();
    }

    /// <summary>
    /// SetStartRace is invoked without a null check, so at least one listener must be subscribed.
    /// </summary>
    public void StartRace () {
        hasStarted = true;
        SetStartRace();
    }

    public void InitRace () {
        // Fires SetInitRace first, then clears Rankings and turns on whichever follow components
        // the main camera has.
        SetInitRace();
        Rankings.Clear();

        SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
        if (follow != null) {
            follow.enabled = true;
        }

        AdvancingSmoothFollow advancingFollow = Camera.main.GetComponent<AdvancingSmoothFollow>();
        if (advancingFollow != null) {
            advancingFollow.enabled = true;
        }
    }

    public void StartCountDown () {
        StartCoroutine(CountDown());
    }

    public void endRace () {
        // The result sound and confetti play only when the player is in Rankings; the switch to
        // post-game happens 3 s later either way.
        FinishUI.SetActive(true);

        if ( Rankings.Exists( x => x.tag == "Player" ) ) {
            if ( Rankings.FindIndex( x => x.tag == "Player" ) == 0 ) {
                AudioManager.PlayOneShot(firstPlaceSFXName, 1f);
                // Invoke finds methods by name, so these strings must match the method names
                // EmitConfetti and ShowRank.
                Invoke("EmitConfetti", 0.25f);
            } else {
                AudioManager.PlayOneShot(notFirstPlaceSFXName, 1f);
            }

            Invoke("ShowRank", 0.5f);
        }

        StartCoroutine(ShowWinnerRoutine(3f));
    }

    /// <summary>
    /// activePlayer is only the last countdown sound started, so only that one is paused or
    /// resumed.
    /// </summary>
    public void OnPause() {
        if( MiniGameScene.instance.IsPause ) {
            // Pause all animations and sounds
            GameObject.FindGameObjectWithTag("Player").GetComponent<MouseController>().ButtonMashAnim.speed = 0f;

            if (activePlayer != null) {
                Debug.Log("Pausing active player");
                activePlayer.Pause();
            }
        } else {
            // Play all animations and sounds
            GameObject.FindGameObjectWithTag("Player").GetComponent<MouseController>().ButtonMashAnim.speed = 1f;

            if (activePlayer != null) {
                Debug.Log("Unpausing active player");
                activePlayer.Resume();
            }
        }
    }

    public void StartGame() {
        Debug.Log("Starting Game");
        MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.Game);
    }

    public void Retry(bool showPopUp) {
        MiniGameScene.instance.settingsScreen.SetActive(false);

        if (showPopUp) {
            // The popup takes confirm and cancel callbacks, and cancel restores the settings
            // screen hidden above.
            JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to retry?", OnRetry, OnCloseConfirmationPopUp, true);
        } else {
            OnRetry();
        }
    }

    private void OnRetry() {
        // The flag is set before the current scene reloads; Help reloads without setting it.
        MiniGameScene.isRetry = true;
        SceneHelper.ChangeSceneTo(Application.loadedLevelName);
    }

    private void OnCloseConfirmationPopUp() {
        MiniGameScene.instance.settingsScreen.SetActive(true);
    }

    public void Help () {
        
        // Stops running countdown or winner coroutines before reloading.
        StopAllCoroutines();
        SceneHelper.ChangeSceneTo (Application.loadedLevelName);
    }

    public void Home(bool showPopUp) {
        MiniGameScene.instance.settingsScreen.SetActive(false);

        if (showPopUp) {
            JalmeDex.ConfirmationPopUp.ShowPopUp("Are you sure you want to quit?", OnHome, OnCloseConfirmationPopUp, true);
        } else {
            OnHome();
        }
    }

    private void OnHome() {
        SceneHelper.ChangeSceneTo("PetCareScene");
    }
}
}
