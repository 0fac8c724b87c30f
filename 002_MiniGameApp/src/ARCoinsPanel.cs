/*
 * Shows a coin reward panel that fades and scales in, pulses the coin icon, then moves the awarded
 * coins into the player's profile at about ten per second while the label follows the balance. It
 * saves the app data once and fades out. AddCoins is the entry point, and GetInstance hands out
 * the panel that was last woken.
 */
using System.Collections;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ARCoinsPanel : MonoBehaviour
{

    public GameObject panel;
    public Image coinIcon;
    public Text coinText;
    CanvasGroup canvasGroup;
    /// <summary>
    /// Set in Awake, so it refers to whichever panel woke most recently.
    /// </summary>
    static ARCoinsPanel __instance;

    void Awake()
    {
        __instance = this;
    }

    // Use this for initialization
    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // Hidden at start, so AddCoins must reactivate the object before its coroutine can run.
        this.gameObject.SetActive(false);
    }

    public void AddCoins(int amount)
    {
        this.gameObject.SetActive(true);
        // Shows the balance before counting, so the label rises from the old total.
        coinText.text = string.Empty + AppMain.GetAppMainInstance().player.GetProfileData().coins;
        StartCoroutine(CoinAddingAnimation(amount));
    }

    /// <summary>
    /// Uses canvasGroup, which Start caches, so Start must have run before the first call.
    /// </summary>
    IEnumerator CoinAddingAnimation(int coinsToAdd)
    {
        //Appear
        panel.transform.localScale = Vector3.zero;
        canvasGroup.alpha = 0f;
        LeanTween.value(this.gameObject, 0f, 1f, 0.5f).setOnUpdate(delegate(float f) {
            canvasGroup.alpha = f;
        });
        LeanTween.scale(panel, Vector3.one, 1f).setEase(LeanTweenType.easeOutQuart);
        yield return new WaitForSeconds(1f);

        //Count
        LeanTween.scale(coinIcon.gameObject, Vector3.one * 1.5f, 0.5f).setEase(LeanTweenType.easeInQuart);
        yield return new WaitForSeconds(0.6f);
        LeanTween.scale(coinIcon.gameObject, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutQuart);
        yield return new WaitForSeconds(0.35f);
        coinIcon.transform.rotation = Quaternion.identity;
        coinIcon.transform.localScale = Vector3.one;
        float transfer = 0f;
        while (coinsToAdd > 0)
        {
            // Adds ten coins per second. At 60 fps, transfer gains about 0.167 per frame and
            // reaches 1 roughly every six frames.
            transfer += 10f * Time.deltaTime;
            int coinsToAddFrame = 0;
            if (transfer >= 1)
            {
                coinsToAddFrame = Mathf.FloorToInt(transfer);
                transfer -= coinsToAddFrame;
                AudioManager.PlayOneShot("coin_get",1f);
            }
            // Caps the coins for this frame at what remains, so the final frame never overshoots
            // the amount.
            coinsToAddFrame = Mathf.Min(coinsToAdd, coinsToAddFrame);
            coinsToAdd -= coinsToAddFrame;
            AppMain.GetAppMainInstance().player.AddCoins(coinsToAddFrame, false);
            coinText.text = string.Empty + AppMain.GetAppMainInstance().player.GetProfileData().coins;
            yield return null;
        }
        // Saves once after all coins are added, not on every frame.
        AppMain.GetAppMainInstance().SaveData();

        //Disappear
        LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setOnUpdate(delegate(float f) {
            canvasGroup.alpha = f;
        });
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(false);
    }

    public static ARCoinsPanel GetInstance()
    {
        return __instance;
    }
}
