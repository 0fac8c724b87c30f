/*
 * Records from a named microphone into a clip and hands the clip to onFinishRecording once the
 * device stops, whether StopRecording stopped it or it reached its length limit. Update checks the
 * device every frame, and FinishRecording cuts the long buffer down to the elapsed time before
 * handing it over and clearing isRecording.
 */
using UnityEngine;
using System;
using System.IO;

public class MicrophoneRecorder : MonoBehaviour {
    public string deviceName = "Built-in Microphone";       // for iOS, it's usually "Built-in Microphone"

    // duration in seconds
    public int defaultDuration = 9999;
    /// <summary>
    /// Passed to Microphone.Start as the sample rate in Hz, and reused as the frequency of the
    /// trimmed clip.
    /// </summary>
    public int bitRate = 44100;
    public bool loopable = false;

    private float startRecordingTime = 0;

    private AudioClip clip;
    private AudioSource source;

    private static MicrophoneRecorder __instance;

    public bool isRecording { get; protected set; }
    public float currentRecordingDuration { get { return Time.time - startRecordingTime; } }

    /// <summary>
    /// Both events start with an empty handler, so they can be invoked when nothing has subscribed.
    /// </summary>
    public event Action onStartRecording = () => { };
    public event Action<AudioClip> onFinishRecording = (clip) => { };

    private void Awake() {
        __instance = this;
    }

    // Use this for initialization
    void Start () {
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Fires onStartRecording before the device starts; the elapsed time is measured from Time.time
    /// taken here, so it follows scaled game time.
    /// </summary>
    public void StartRecording() {
        onStartRecording();
        
        clip = Microphone.Start(deviceName, loopable, defaultDuration, bitRate);
        isRecording = true;
        startRecordingTime = Time.time;

        Debug.Log("[MicrophoneRecorder] Started microphone.");
    }

    /// <summary>
    /// Only ends the device; the clip is delivered later, when Update sees that the device has
    /// stopped.
    /// </summary>
    public void StopRecording() {
        if (Microphone.IsRecording(deviceName)) {
            Microphone.End(deviceName);
            Debug.Log("[MicrophoneRecorder] Stopping microphone.");
        } else {
            Debug.Log("[MicrophoneRecorder] Stopping microphone, but it wasn't recording.");
        }
    }

    private void FinishRecording() {
        // Trims when recording stopped early. pointsPerSecond equals the clip's sample rate, so
        // for example 44100 samples per second over 2.5 s copies 110250 samples into a new mono
        // clip.
        if (currentRecordingDuration < defaultDuration) {
            float lengthInSeconds = clip.length;
            float sampleCount = clip.samples;
            float pointsPerSecond = sampleCount / lengthInSeconds;

            Debug.Log("[MicrophoneRecorder] Length: " + lengthInSeconds);
            Debug.Log("[MicrophoneRecorder] Sample Count: " + sampleCount);

            float[] samples = new float[(int)(pointsPerSecond * currentRecordingDuration)];
            clip.GetData(samples, 0);

            clip = AudioClip.Create("TrimmedSound", (int) (currentRecordingDuration * pointsPerSecond), 1, bitRate, false, false);
            clip.SetData(samples, 0);
        }

        // Subscribers receive the trimmed clip, and the field is then cleared, so the recorder
        // keeps no reference to it.
        onFinishRecording(clip);

        clip = null;
        isRecording = false;
    }

    void Update () {
        // isRecording keeps FinishRecording from running twice, because FinishRecording clears it.
        if (isRecording && !Microphone.IsRecording(deviceName)) {
            FinishRecording();
        }
	}

    public static MicrophoneRecorder GetInstance() {
        return __instance;
    }
}
