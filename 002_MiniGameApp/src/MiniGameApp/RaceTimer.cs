using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp {
/// <summary>
/// Race countdown display: stars are lost as time passes, once every timePerStar seconds after
/// timeSubtractStart.
/// </summary>
public class RaceTimer : MonoBehaviour {
    private static RaceTimer __instance;

    public Image image;
    public Text text;

    public Sprite[] sprites;

    public int totalTime;
    public int timeSubtractStart;
    public int timePerStar;

    private int currentStarIndex;
    private float _timeElapsed;

    /// <summary>
    /// Assumes five stars when the sprite index is 0.
    /// </summary>
    public int numStars { get { return 5 - currentStarIndex; } }
    public int timeLeft { get { return Mathf.Max(0, Mathf.CeilToInt(totalTime - _timeElapsed)); } }
    public int timeElapsed { get { return Mathf.CeilToInt(_timeElapsed); } }

    private bool isCountingDown;

    public static RaceTimer GetInstance() {
        return __instance;
    }

    private void Awake() {
        __instance = this;
    }

    // Use this for initialization
    void Start () {
        UpdateTimer();
        SetupListeners();
    }

    private void SetupListeners() {
        // Removed again in OnDestroy, so a reloaded race does not keep the old timer's handlers.
        RaceGameController.SetStartRace += StartTimer;
        MiniGameScene.SetPause += OnPause;
    }

    private void OnDestroy() {
        UnSetupListeners();
    }

    private void UnSetupListeners() {
        RaceGameController.SetStartRace -= StartTimer;
        MiniGameScene.SetPause -= OnPause;
    }

    // Update is called once per frame
    void Update () {
        if (!isCountingDown) {
            return;
        }

        float timeBefore = _timeElapsed;

        _timeElapsed += Time.deltaTime;

        // Before timeSubtractStart no star is lost. A frame that crosses that point exactly from
        // below moves straight to index 1.
        if (_timeElapsed > timeSubtractStart) {
            // time increases; set currentStarIndex to 1
            if (timeBefore < timeSubtractStart) {
                SetStarIndex(1);
            } else {
                // check by seconds rather than float time to check whether a second tick has occurred
                int beforeSecond = (int)(totalTime - timeBefore) / timePerStar;
                int afterSecond = (int) (totalTime - _timeElapsed) / timePerStar;
                
                if (beforeSecond != afterSecond) {
                    // lose star
                    SetStarIndex(currentStarIndex+1);
                }
            }
        }

        UpdateTimer();
    }

    private void UpdateTimer() {
        text.text = FormatToTime(timeLeft);
    }

    private void SetStarIndex(int i) {
        // Indexes past the last sprite are ignored, so the star count stops at the final sprite.
        if (i >= sprites.Length) {
            return;
        }

        currentStarIndex = i;
        image.sprite = sprites[currentStarIndex];
    }

    private void OnPause() {
        // Before the race starts or after it ends, unpausing must not start the timer.
        if (!RaceGameController.instance.hasStarted || RaceGameController.instance.hasEnded) {
            return;
        }

        if (MiniGameScene.instance.IsPause) {
            StopTimer();
        } else {
            StartTimer();
        }
    }

    public void StartTimer() {
        isCountingDown = true;
    }

    public void StopTimer() {
        isCountingDown = false;
    }

    public static string FormatToTime(int seconds) {
        // For example, 75 gives "1:15".
        return string.Empty + (seconds / 60).ToString("0") + ":" + (seconds % 60).ToString("00");
    }
}
}
