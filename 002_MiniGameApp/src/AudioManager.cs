using UnityEngine;
using SOLNONORAnalytics;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    public const float BGM_CROSSFADE_DURATION = 1f;
    /// <summary>
    /// The BGM player is static and persistent, so music carries on across scenes and managers.
    /// </summary>
    public static AudioPlayer bgmPlayer;
    private static BGMType currentBGM = BGMType.None;

    /// <summary>
    /// The BGM to play on awake.
    /// </summary>
    public BGMType bgmToPlay;
    /// <summary>
    /// This plays the BGM to play in case you find any need for it.
    /// </summary>
    public bool playBGMOnAwake = true;
    /// <summary>
    /// The SE clips
    /// </summary>
    public AudioClip[] clips;

    private List<AudioPlayer> players;

    private AudioSource source;

    private float sfxMultiplier;
    private float bgmMultiplier;

    private AudioPlayer testSFX;

    private static AudioManager __instance;

    void Awake()
    {
        // Each new manager replaces the instance, so the latest scene's manager serves the static
        // calls.
        __instance = this;

        AudioListener listen = FindObjectOfType<AudioListener>();
        // An AudioListener tagged DontFind does not count.
        if (listen == null || listen.gameObject.tag == "DontFind")
        {
            gameObject.AddComponent<AudioListener>();
        }
        players = new List<AudioPlayer>();
        source = GetComponent<AudioSource>();

        // PlayBGM applies the old bgmMultiplier, which is 0 on a fresh manager; SetBGMVolume below
        // then sets the stored setting.
        if (playBGMOnAwake)
        {
            PlayBGM(bgmToPlay);
        }

        // A missing setting counts as on.
        bool isSFXOn = PlayerPrefs.GetInt("sfxEnabled", 1) == 1;
        SetSFXVolume(isSFXOn);

        bool isBGMOn = PlayerPrefs.GetInt("bgmEnabled", 1) == 1;
        SetBGMVolume(isBGMOn);
    }

    #region PlayMethods

    public static AudioPlayer PlayBGM(BGMType type, float transitionDuration = BGM_CROSSFADE_DURATION)
    {
        if (type == BGMType.None)
        {
            // Stops the music at once, with no fade.
            if (bgmPlayer != null)
            {
                bgmPlayer.StopAndDestroy();
                bgmPlayer = null;
            }
        }
        else
        {
            // Asking for the track already set keeps it playing instead of restarting it.
            if (currentBGM == type)
            {
                return bgmPlayer;
            }

            if (bgmPlayer == null)
            {
                //make player
                bgmPlayer = InstantiatePlayer();
                bgmPlayer.Persist();
            }

            if (bgmPlayer.isPlaying)
            {
                // Crossfade: the old player fades out and destroys itself while a new persistent
                // one fades in over the same time.
                bgmPlayer.FadeOut(transitionDuration);
                bgmPlayer = InstantiatePlayer();
                bgmPlayer.Persist();

                bgmPlayer.SetClip(AudioLoader.GetInstance().GetBGM(type)).SetLoop(true).FadeIn(1f, transitionDuration, true);
            }
            else
            {
                // A player that is not playing reuses its object and loops the new clip at once
                // with no fade.
                bgmPlayer.SetClip(AudioLoader.GetInstance().GetBGM(type)).Loop();
            }
            bgmPlayer.SetVolumeMultiplier(GetInstance().bgmMultiplier);
        }
        currentBGM = type;
        return bgmPlayer;
    }
    //play
    /// <summary>
    /// Plays a one-shot of the given clip.
    /// </summary>
    /// <param name="clipName"></param>
    public static void PlayOneShot(string clipName, float volume = 1f)
    {
        PlayOneShot(GetClip(clipName), volume);
    }

    /// <summary>
    /// Plays a one-shot of the given clip.
    /// </summary>
    /// <param name="clip"></param>
    public static void PlayOneShot(AudioClip clip, float volume = 1f)
    {
        // Multiplied by the SFX setting, so a muted setting plays at volume zero.
        GetInstance().source.PlayOneShot(clip, volume * GetInstance().sfxMultiplier);
    }

    /// <summary>
    /// Makes an AudioPlayer to allow for loops or other manipulations. The game object can be destroyed.
    /// </summary>
    /// <returns></returns>
    public static AudioPlayer MakePlayer(string clipName)
    {
        //make an object
        AudioPlayer player = InstantiatePlayer();

        // Tracked so a later mute change reaches this player.
        GetInstance().players.Add(player);

        //attach the clip.
        player.SetClip(GetClip(clipName));
        player.SetVolumeMultiplier(GetInstance().sfxMultiplier);

        return player;
    }

    /// <summary>
    /// Makes an AudioPlayer to allow for loops or other manipulations. The game object can be destroyed.
    /// </summary>
    /// <returns></returns>
    public static AudioPlayer MakePlayer(AudioClip clip)
    {
        //make an object
        AudioPlayer player = InstantiatePlayer();

        GetInstance().players.Add(player);

        //attach the clip.
        player.SetClip(clip);
        player.SetVolumeMultiplier(GetInstance().sfxMultiplier);

        return player;
    }

    /// <summary>
    /// Clips on this manager come first, then the loader's common clips; it logs an error and
    /// returns null if neither has it.
    /// </summary>
    private static AudioClip GetClip(string name)
    {
        AudioClip clip = null;
        foreach (AudioClip c in GetInstance().clips)
        {
            if (c.name == name)
            {
                clip = c;
                break;
            }
        }
        if (clip == null)
        {
            clip = AudioLoader.GetInstance().GetClip(name);
        }
        if (clip == null)
        {
            Debug.LogError("[AudioManager] No SFX Found: " + name);
        }
        return clip;
    }

    /// <summary>
    /// Makes an instance of an AudioPlayer with an AudioSource on a new GameObject.
    /// </summary>
    /// <returns></returns>
    private static AudioPlayer InstantiatePlayer()
    {
        GameObject playerObject = new GameObject();
        //add audio, add player, yep
        playerObject.AddComponent<AudioSource>();
        return playerObject.AddComponent<AudioPlayer>();
    }
    #endregion PlayMethods

    public void SetSFXVolume(bool active)
    {
        // Players whose objects were destroyed are dropped first, so the list does not grow with
        // dead entries.
        players.RemoveAll(p => p == null);
        players.RemoveAll(p => p.source == null);
        float volumeMult = active ? 1f : 0f;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i] != null)
            {
                players[i].SetVolumeMultiplier(volumeMult);
            }
        }
        sfxMultiplier = volumeMult;
    }

    public void SetBGMVolume(bool active)
    {
        float volumeMult = active ? 1f : 0f;
        if (bgmPlayer != null)
        {
            bgmPlayer.SetVolumeMultiplier(volumeMult);
        }
        bgmMultiplier = volumeMult;
    }

    public static AudioManager GetInstance()
    {
        return __instance;
    }
}
