using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// This is the amount per update the FadeIn/Out moves to.
    /// </summary>
    public const float FADE_UPDATE_INTERVAL = 0.1f;

    /// <summary>
    /// Gets the ID.
    /// </summary>
    public int id { get; private set; }
    /// <summary>
    /// IDs start at 1 and are handed out in Start, so id is 0 until the first frame.
    /// </summary>
    private static int nextSourceID = 1;
    /// <summary>
    /// Is this object persistent?
    /// </summary>
    public bool isPersist { get; private set; }
    /// <summary>
    /// Is the object playing sound?
    /// </summary>
    public bool isPlaying
    {
        get
        {
            return source.isPlaying;
        }
    }
    public int fadingDirection { get; private set; }
    public AudioSource source { get; private set; }

    /// <summary>
    /// If true, the entire source object will be destroyed once the clip is finished playing.
    /// </summary>
    private bool destroyOnComplete;
    /// <summary>
    /// The action to perform once the clip is finished playing.
    /// </summary>
    private Action onCompletePlayback;
    private string queuedClip;

    private float actualVolume = 1f;
    /// <summary>
    /// The volume heard is actualVolume times volumeMultiplier; the multiplier is the mute setting.
    /// </summary>
    private float volumeMultiplier = 1f;

    private System.Collections.IEnumerator currentFadeEnum;
    /// <summary>
    /// -1 means no delayed destroy is waiting.
    /// </summary>
    private int delayedDestroyTweenID = -1;

    /// <summary>
    /// Tweens are not cancelled while the app shuts down.
    /// </summary>
    private bool isApplicationQuitting = false;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        id = nextSourceID++;

        fadingDirection = 0;
    }

    /// <summary>
    /// Sets the clip.
    /// </summary>
    /// <param name="clip">Clip to play.</param>
    /// <returns></returns>
    public AudioPlayer SetClip(AudioClip clip)
    {
        source.clip = clip;
        return this;
    }

    /// <summary>
    /// [Optional] If set, it tells what to do once the clip has finished playing.
    /// </summary>
    /// <param name="onComplete">The function to perform after the current clip has completed.</param>
    /// <returns></returns>
    public AudioPlayer SetOnComplete(Action onComplete)
    {
        this.onCompletePlayback = onComplete;
        return this;
    }

    /// <summary>
    /// [Optional] Tells the name of the next AudioClip to play after the first has completed. This makes background transitions very smooth.
    /// </summary>
    /// <param name="clipName">Name of the AudioClip.</param>
    /// <returns></returns>
    public AudioPlayer SetNextClip(string clipName)
    {
        queuedClip = clipName;
        return this;
    }

    /// <summary>
    /// Sets the volume of the AudioClip in the player.
    /// </summary>
    /// <param name="volume">Volume between 0.0 to 1.0 of the AudioClip.</param>
    /// <returns></returns>
    public AudioPlayer SetVolume(float volume)
    {
        actualVolume = volume;
        source.volume = volume * volumeMultiplier;
        return this;
    }

    public AudioPlayer SetVolumeMultiplier(float volumeMultiplier)
    {
        this.volumeMultiplier = volumeMultiplier;
        source.volume = actualVolume * volumeMultiplier;
        return this;
    }

    /// <summary>
    /// Sets if the AudioClip would be looped. If so, you may want to set if you want it back-to-back for a seamless loop without any transition.
    /// </summary>
    /// <param name="loop"></param>
    /// <returns></returns>
    public AudioPlayer SetLoop(bool loop)
    {
        source.loop = loop;
        return this;
    }
    
    /// <summary>
    /// Sets if the object destorys itself after the player has completed the clip.
    /// </summary>
    /// <param name="destroy"></param>
    /// <returns></returns>
    public AudioPlayer SetDestroyOnComplete(bool destroy)
    {
        destroyOnComplete = destroy;
        return this;
    }

    /// <summary>
    /// Plays the AudioClip that has been set.
    /// </summary>
    /// <returns></returns>
    public AudioPlayer Play()
    {
        if (source.clip == null)
        {
            Debug.LogError("Clip is null.");
            return this;
        }

        // Completion callbacks are timed from the clip length and are not tied to the source's
        // actual end; pausing or looping does not move them.
        source.Play();
        if (onCompletePlayback != null)
        {
            LeanTween.delayedCall(gameObject, source.clip.length, onCompletePlayback);
        }
        if (queuedClip != null)
        {
            LeanTween.delayedCall(gameObject, source.clip.length, () =>
            {
                // Hands off to a new SFX player for the next clip, then destroys this one.
                AudioManager.MakePlayer(queuedClip).Play();
                StopAndDestroy();
            });
        }
        if (destroyOnComplete)
        {
            LeanTween.delayedCall(gameObject, source.clip.length, StopAndDestroy);
        }

        return this;
    }

    /// <summary>
    /// Loops the currently set AudioClip indefinitely
    /// </summary>
    public AudioPlayer Loop()
    {
        if (source.clip == null)
        {
            Debug.LogError("Clip is null.");
            return this;
        }

        if (isPlaying)
        {
            if (!source.loop)
            {
                source.loop = true;
            }
        }
        else
        {
            source.loop = true;
            source.Play();
        }

        return this;
    }

    /// <summary>
    /// Fades the volume of the AudioPlayer in, and if set, plays or loops it too.
    /// </summary>
    /// <param name="volume">Maximum volume (0.0 - 1.0).</param>
    /// <param name="duration">Duration of reaching the max volume.</param>
    /// <param name="loop">If set, it plays the file and loops.</param>
    /// <returns></returns>
    public AudioPlayer FadeIn(float volume = 1f, float duration = 1f, bool loop = false)
    {
        if (source.clip == null)
        {
            Debug.LogError("Clip is null.");
            return this;
        }

        // A clip already playing keeps going and only the volume fades.
        if (source.isPlaying)
        {
            //already playing.
        }
        else if (loop)
        {
            SetVolume(0f).Loop();
        }
        else
        {
            SetVolume(0f).Play();
        }

        if (currentFadeEnum != null)
        {
            StopCoroutine(currentFadeEnum);
        }

        // Any fade already running is stopped first, so two fades never move the volume at once.
        StartCoroutine(currentFadeEnum = VolumeLerp(duration, volume, false, false));

        return this;
    }
      
    /// <summary>
    /// This makes an object persistent when it is needed.
    /// </summary>
    public void Persist()
    {
        isPersist = true;
        // DontDestroyOnLoad keeps the object through scene loads; BGM players rely on it.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Resumes the audio will to play.
    /// </summary>
    public void Resume()
    {
        if (source.isPlaying)
        {
            return;
        }
        source.UnPause();
    }

    /// <summary>
    /// Pauses the audio.
    /// </summary>
    public void Pause()
    {
        if (!source.isPlaying)
        {
            return;
        }
        source.Pause();
    }

    void OnApplicationQuit()
    {
        isApplicationQuitting = true;
    }

    /// <summary>
    /// Cancels pending delayed calls so none run on a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (!isApplicationQuitting)
        {
            LeanTween.cancel(gameObject);
        }
    }

    /// <summary>
    /// Stops the source.
    /// </summary>
    public void Stop()
    {
        if (source != null)
        {
            source.Stop();
        }
    }

    public void CancelDestroy()
    {
        if (delayedDestroyTweenID != -1)
        {
            LeanTween.cancel(gameObject, delayedDestroyTweenID);
            delayedDestroyTweenID = -1;
        }
    }

    public void StopAndDestroy(float delayDuration)
    {
        if (delayDuration > 0)
        {
            // The tween ID is stored so CancelDestroy can call this off.
            delayedDestroyTweenID = LeanTween.delayedCall(gameObject, delayDuration, StopAndDestroy).id;
        }
        else
        {
            StopAndDestroy();
        }
    }

    /// <summary>
    /// Stops and destroyes the object.
    /// </summary>
    public void StopAndDestroy()
    {
        Stop();
        DestroyThis();
    }

    private void DestroyThis()
    {
        Destroy(gameObject);
    }

    public void StopFadeOut()
    {
        if (currentFadeEnum != null)
        {
            StopCoroutine(currentFadeEnum);
        }
    }

    /// <summary>
    /// Fades the player to silent over the given duration. It may stop after fade out complete or destroy itself after finishing.
    /// </summary>
    /// <param name="destroyAfter">Should it destroy itself after fading out?</param>
    /// <param name="duration">Over how long?</param>
    /// <param name="pauseAfter">If it should stay once fade out is complete.</param>
    public void FadeOut(float duration = 1f, bool destroyAfter = true, bool pauseAfter = false)
    {
        StopFadeOut();

        // destroyAfter runs before pauseAfter, so with both set the object is destroyed anyway.
        StartCoroutine(currentFadeEnum = VolumeLerp(duration, 0f, destroyAfter, pauseAfter));
    }

    private IEnumerator VolumeLerp(float duration, float target, bool destroyAfter, bool pauseAfter)
    {
        // The step per interval; for example, fading from 1 to 0 over 1 second gives 10 steps of
        // -0.1.
        float addInterval = (target - actualVolume) / (duration / FADE_UPDATE_INTERVAL);
        if (addInterval > 0)
        {
            fadingDirection = 1;
        }
        else if (addInterval < 0)
        {
            fadingDirection = -1;
        }
        else
        {
            fadingDirection = 0;
        }
        float v = actualVolume;
        while (duration > 0f)
        {
            float waitTime = FADE_UPDATE_INTERVAL;
            // The last wait is cut short so the fade takes exactly the given duration.
            if (duration < FADE_UPDATE_INTERVAL)
            {
                waitTime = duration;
            }

            yield return new WaitForSeconds(waitTime);
            duration -= waitTime;

            v += addInterval;
            source.volume = v * volumeMultiplier;
        }

        // Sets the exact target at the end, so steps that fall short or overshoot are corrected.
        actualVolume = target;
        source.volume = target * volumeMultiplier;
        if (destroyAfter)
        {
            DestroyThis();
        }
        if (pauseAfter)
        {
            Pause();
        }

        fadingDirection = 0;
        currentFadeEnum = null;
    }
}
