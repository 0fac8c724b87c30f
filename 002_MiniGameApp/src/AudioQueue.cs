using UnityEngine;
using System.Collections;

[System.Serializable]
public class AudioNode
{
    /// <summary>
    /// Only OneShot nodes go on to the next node; BGM and Loop nodes end the queue.
    /// </summary>
    public enum AudioNodeType
    {
        BGM,
        OneShot,
        Loop
    }
    public AudioNodeType type;
    public string name;
    public BGMType bgmType;
    public float volume = 1f;
}

/// <summary>
/// Plays its nodes in order, starting the next when a one-shot ends.
/// </summary>
public class AudioQueue : MonoBehaviour
{
    /// <summary>
    /// The nodes for the audios.
    /// </summary>
    public AudioNode[] nodes;
    /// <summary>
    /// If set, the queue starts once the splash screen is done.
    /// </summary>
    public bool playOnStart;
    /// <summary>
    /// If set. the player will perform the title animation "ShowTitle" when this starts and it is ready.
    /// </summary>
    public Animator titleScreenAnimator;

    private int nextID;

    void Start()
    {
        StartCoroutine(SplashScreenCheck());
    }

    private IEnumerator SplashScreenCheck()
    {
        // Waits until the splash screen is gone so the title and sound do not begin under it.
        while (Application.isShowingSplashScreen)
        {
            yield return null;
        }
        if (playOnStart)
        {
            if (titleScreenAnimator != null)
            {
                titleScreenAnimator.SetTrigger("ShowTitle");
            }
            StartQueue();
        }
    }

    /// <summary>
    /// Starts the queue.
    /// </summary>
    public void StartQueue()
    {
        nextID = 0;
        PlayNext();
    }

    /// <summary>
    /// Plays the next node in the queue.
    /// </summary>
    private void PlayNext()
    {
        if (nextID < nodes.Length)
        {
            PlayNode(nodes[nextID++]);
        }
    }

    /// <summary>
    /// Plays the given node.
    /// </summary>
    /// <param name="node"></param>
    private void PlayNode(AudioNode node)
    {
        switch (node.type)
        {
            case AudioNode.AudioNodeType.BGM:
                // The queue does not go on after a BGM node, since nothing here calls PlayNext.
                AudioManager.PlayBGM(node.bgmType);
                break;
            case AudioNode.AudioNodeType.Loop:
                Debug.LogWarning("Using a Loop in the Queue will not trigger the next one because I'm not sure when to trigger next (since it loops). -Alex");
                break;
            case AudioNode.AudioNodeType.OneShot:
                // PlayNext is called when this clip's length has passed, then the player destroys
                // itself.
                AudioManager.MakePlayer(node.name).SetVolume(node.volume).SetOnComplete(PlayNext).SetDestroyOnComplete(true).Play();
                break;
        }
    }
}
