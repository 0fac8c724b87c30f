/*
 * Reads the audio source's output each frame while it plays, and derives loudness, a peak-pitch
 * estimate, a band-averaged volume and four formant frequencies from a 1024-bin spectrum. Formant
 * ratios are then matched to reference points to pick a vowel. Update drives everything:
 * AnalyzeSound fills the shared samples and spectrum buffers first, and AnalyzeFormants and
 * DrawSpectrum read the spectrum it left. Pressing A starts a calibration pass that plays each
 * test clip several times, accumulates valid formants across those plays and logs their averages
 * per clip. GetVowel works on whatever formants the last playing frame produced.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClipAnalyser : MonoBehaviour {
    /// <summary>
    /// Assumed output sample rate; with 1024 bins each bin spans 48000 / 2 / 1024 = 23.4375 Hz, and
    /// every index and frequency conversion here relies on that.
    /// </summary>
    private const int FREQUENCY = 48000;
    private const int SAMPLECOUNT = 1024;
    /// <summary>
    /// An RMS of 0.01 gives 20 * log10(0.1) = -20 dB.
    /// </summary>
    private const float REFVALUE = 0.1f;  // RMS value for 0 dB
    private const float THRESHOLD = 0.02f;   // minimum amplitude to extract pitch

    /// <summary>
    /// Floor for dbValue; silence gives an RMS of 0, and Log10(0) is negative infinity.
    /// </summary>
    private const float CLAMP_VOLUME = 160f;

    /// <summary>
    /// The formant search band becomes bins 0 through floor(4000 * 2048 / 48000) = 170 in Start,
    /// which is 171 bins.
    /// </summary>
    private const float MIN_VOWELDETECTION_FREQ = 0;
    private const float MAX_VOWELDETECTION_FREQ = 4000;

    /// <summary>
    /// The band averaged for humanVolume, which maps to bins 4 to 51 (floors of 4.27 and 51.2).
    /// </summary>
    private const float MIN_HUMAN_FREQ = 100;
    private const float MAX_HUMAN_FREQ = 1200;

    private const float MIN_FUNDAMENTAL_FREQUENCY = 60;     // Also known as... fundamental frequency

    private const int NUM_FORMANTS = 4;

    private const int HISTORY_LENGTH = 10;

    public AudioSource audioSource;

    /// <summary>
    /// samples holds the raw waveform and spectrum the magnitudes; AnalyzeSound refills both on
    /// each playing frame, and the later steps only read them.
    /// </summary>
    private float[] samples;
    private float[] spectrum;

    private float rmsValue;
    private float dbValue;
    private float pitchValue;

    public AudioClip[] testClips;
    private bool isAveraging = false;
    /// <summary>
    /// -1 means the calibration pass has not begun; otherwise the value indexes both testClips and
    /// VowelConstants.VOWELS, so testClips needs at least one clip per vowel.
    /// </summary>
    private int currentVowelAveraging = -1;
    /// <summary>
    /// Counts plays of the current clip, starting at 1; the clip is replayed until this reaches
    /// NUM_AVG_ITERATIONS.
    /// </summary>
    private int currentVowelIteration;
    private float[] averageValues;
    private int averageCount;
    /// <summary>
    /// Frames where formant extraction failed, logged alongside the averages.
    /// </summary>
    private int invalidCount;
    private const int NUM_AVG_ITERATIONS = 4;

    private int minHumanIndex;
    private int maxHumanIndex;
    private int numIndices;

    private float humanVolume;
    /// <summary>
    /// Formant frequencies in Hz, lowest first, or all -1 when the last extraction failed.
    /// </summary>
    private float[] formants;
    /// <summary>
    /// Distance from the current formant ratios to each reference point, shaped like
    /// VowelConstants.VOWELS.
    /// </summary>
    private float[][] vowelGuesses;

    private static ClipAnalyser __instance;

    /// <summary>
    /// The last Awake wins, and GetInstance returns this static reference.
    /// </summary>
    void Awake() {
        __instance = this;
    }

	// Use this for initialization
	void Start () {
        // The buffers must exist before the first Update, because AnalyzeSound writes into them
        // and does not create them.
        samples = new float[SAMPLECOUNT];
        spectrum = new float[SAMPLECOUNT];
        minHumanIndex = FrequencyToIndex(MIN_VOWELDETECTION_FREQ);
        maxHumanIndex = FrequencyToIndex(MAX_VOWELDETECTION_FREQ);
        numIndices = maxHumanIndex - minHumanIndex + 1;

        formants = new float[NUM_FORMANTS];
        vowelGuesses = new float[VowelConstants.VOWELS.Length][];

        for (int i = 0; i < vowelGuesses.Length; i++) {
            vowelGuesses[i] = new float[VowelConstants.VOWELS[i].Length];
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.A)) {
            // Clearing the mixer group sends the source straight to the listener, without any
            // mixer group, before calibration starts.
            audioSource.outputAudioMixerGroup = null;
            isAveraging = true;
        }

        // Order matters: AnalyzeSound refreshes spectrum, which AnalyzeFormants and DrawSpectrum
        // read, and UpdateAverages then reads the new formants.
        if (audioSource.isPlaying) {
            AnalyzeSound();
            AnalyzeFormants();
            DrawSpectrum();

            if (isAveraging) {
                UpdateAverages();
            }
        } else if (isAveraging) {
            // First stop after pressing A: reset the accumulators and play clip 0.
            if (currentVowelAveraging == -1) {
                currentVowelAveraging = 0;
                currentVowelIteration = 1;

                averageValues = new float[NUM_FORMANTS];
                averageCount = 0;
                invalidCount = 0;
                for (int i = 0; i < averageValues.Length; i++) {
                    averageValues[i] = 0;
                }

                PlayClip(testClips[currentVowelAveraging]);
            } else if (currentVowelIteration >= NUM_AVG_ITERATIONS) {
                ComputeAverages();

                currentVowelAveraging++;

                // Past the last vowel the pass ends, and the index returns to -1 so pressing A
                // again restarts from clip 0.
                if (currentVowelAveraging >= VowelConstants.VOWELS.Length) {
                    isAveraging = false;
                    currentVowelAveraging = -1;
                } else {
                    currentVowelIteration = 1;

                    averageValues = new float[NUM_FORMANTS];
                    averageCount = 0;
                    invalidCount = 0;
                    for (int i = 0; i < averageValues.Length; i++) {
                        averageValues[i] = 0;
                    }

                    PlayClip(testClips[currentVowelAveraging]);
                }
            } else {
                // Replays the same clip without resetting, so its frames keep summing into the
                // same averages.
                currentVowelIteration++;
                PlayClip(testClips[currentVowelAveraging]);
            }
        }
    }

    public void PlayClip(AudioClip clip) {
        audioSource.clip = clip;
        audioSource.Play();
    }

    public void PauseClip() {
        audioSource.Pause();
    }

    public void UnPauseClip() {
        audioSource.UnPause();
    }

    public bool IsHumanTalking() {
        // True only for a band-average volume strictly between 2 and 50, after the x1000 scaling
        // in AnalyzeSound.
        return humanVolume > 2 && humanVolume < 50;
    }

    public int GetVowel() {
        // Recomputes distances from the current formants and returns the vowel index i of the
        // single closest reference point. The strict comparison keeps the first point found on
        // ties, and if every distance is NaN the result stays 0.
        AnalyzeVowel();

        float minVowelDistance = float.PositiveInfinity;
        int vowelIdx = 0;
        int arbitraryIdx = 0;

        for (int i = 0; i < vowelGuesses.Length; i++) {
            for (int j = 0; j < vowelGuesses[i].Length; j++) {
                if (vowelGuesses[i][j] < minVowelDistance) {
                    minVowelDistance = vowelGuesses[i][j];
                    vowelIdx = i;
                    arbitraryIdx = j;
                }
            }
        }

        return vowelIdx;
    }

    private void AnalyzeVowel() {
        for (int i = 0; i < VowelConstants.VOWELS.Length; i++) {
            for (int j = 0; j < VowelConstants.VOWELS[i].Length; j++) {
                // The ratios F2/F3, F2/F4 and F3/F4 do not change when all formants are scaled by
                // one factor. After ResetFormants all three ratios are -1 / -1 = 1.
                float x = formants[1] / formants[2];
                float y = formants[1] / formants[3];
                float z = formants[2] / formants[3];
                // Only the first three values of each reference point are used.
                float[] spatialCoord = VowelConstants.VOWELS[i][j];

                vowelGuesses[i][j] = Vector3.Distance(new Vector3(spatialCoord[0], spatialCoord[1], spatialCoord[2]), new Vector3(x, y, z));
            }
        }
    }

    /// <summary>
    /// Finds the peaks of the 0 to 4000 Hz spectrum, then the peaks among those peak heights,
    /// giving the tops of the spectral envelope; the lowest four become the formants.
    /// </summary>
    private void AnalyzeFormants() {
        float[] humanFrequencyRange = new float[maxHumanIndex - minHumanIndex + 1];

        for (int i = 0; i < humanFrequencyRange.Length; i++) {
            humanFrequencyRange[i] = spectrum[minHumanIndex + i];
        }

        int[] localMaximaIndices = FindLocalMaximaIndices(humanFrequencyRange);

        // The second pass works on the heights of the first-pass peaks, so its results index into
        // localMaximaIndices, not into spectrum.
        humanFrequencyRange = new float[localMaximaIndices.Length];

        for (int i = 0; i < humanFrequencyRange.Length; i++) {
            humanFrequencyRange[i] = spectrum[minHumanIndex + localMaximaIndices[i]];
        }

        int[] formantSpectrum = FindLocalMaximaIndices(humanFrequencyRange);

        // Fewer than four envelope peaks counts as a failure, and all formants become -1 instead
        // of keeping stale values.
        if (formantSpectrum.Length < NUM_FORMANTS) {
            ResetFormants();
            return;
        }

        for (int i = 0; i < NUM_FORMANTS; i++) {
            if (formantSpectrum.Length > i) {
                // find the indices of each formant and store in the `formants` array
                formants[i] = IndexToFrequency(localMaximaIndices[formantSpectrum[i]]);
            }
        }

        // A first formant below 50 Hz means a peak in bins 0 to 2 (0, 23.4 or 46.9 Hz), and that
        // is treated as a failure too.
        if (formants[0] < 50f) {
            ResetFormants();
        }
    }

    /// <summary>
    /// -1 is the failure marker that UpdateAverages checks through formants[0].
    /// </summary>
    private void ResetFormants() {
        for (int i = 0; i < formants.Length; i++) {
            formants[i] = -1;
        }
    }

    private void AnalyzeSound() {
        // null pointer exception check
        if (audioSource == null) {
            return;
        }

        // Channel 0 of the last 1024 output samples.
        audioSource.GetOutputData(samples, 0);

        float sum = 0;

        for (int i = 0; i < SAMPLECOUNT; i++) {
            sum += samples[i] * samples[i];
        }

        // Example: a constant amplitude of 0.05 gives an RMS of 0.05, and 20 * log10(0.5) is about
        // -6 dB.
        rmsValue = Mathf.Sqrt(sum / SAMPLECOUNT);
        dbValue = 20 * Mathf.Log10(rmsValue / REFVALUE);

        // clamp db value to something reasonable
        if (dbValue < -CLAMP_VOLUME) {
            dbValue = -CLAMP_VOLUME;
        }

        // The Blackman-Harris window reduces leakage of energy into neighbouring bins.
        audioSource.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);

        float maxValue = 0;
        int maxIdx = 0;

        // find the index of the highest peak in the spectrum
        for (int i = 0; i < SAMPLECOUNT; i++) {
            // Only bins above THRESHOLD can become the peak; if none do, maxIdx stays 0 and
            // pitchValue ends up 0 Hz.
            if (spectrum[i] > maxValue && spectrum[i] > THRESHOLD) {
                maxValue = spectrum[i];
                maxIdx = i;
            }
        }

        float pitchIdx = maxIdx;

        // use quadratic region fitting to find the estimated pitch frequency

        // if max idx is outside range of buffer, interpolation not possible
        if (maxIdx > 0 && maxIdx < SAMPLECOUNT - 1) {
            // where the point [x, y] is the bottom of the parabola
            float dl = spectrum[maxIdx - 1] / spectrum[maxIdx];     // same as `x_left = idx - (1-x)`
            float dr = spectrum[maxIdx + 1] / spectrum[maxIdx];     // same as `x_right = idx + (1 + x)`

            // Moves the peak by half the difference of the squared neighbour ratios. Example: peak
            // bin 10 with a left ratio of 0.5 and a right ratio of 0.7 gives 10 + 0.5 * (0.49 -
            // 0.25) = 10.12, about 237.2 Hz.
            pitchIdx += 0.5f * (dr * dr - dl * dl);
        }

        // The fractional bin times 23.4375 Hz per bin.
        pitchValue = pitchIdx * FREQUENCY / (2 * SAMPLECOUNT);

        // Average magnitude over bins 4 to 51, scaled by 1000 for the bounds used in
        // IsHumanTalking.
        humanVolume = GetHumanVolume() * 1000;
    }

    /// <summary>
    /// Draws debug lines for the editor Scene view that spread 0 to 4000 Hz across 20 units
    /// starting at x = 10. It draws grey ticks every 100 Hz, the green spectrum, and a white marker
    /// at each formant.
    /// </summary>
    private void DrawSpectrum() {
        float yScale = 20;
        float xScale = yScale / (maxHumanIndex - minHumanIndex);

        // starting position of drawn spectrum
        var position = Vector3.right * 10;

        float frequencyScale = MIN_HUMAN_FREQ;
        // 20 / 4000 * 100 = 0.5 units per 100 Hz, matching xScale, so 4000 Hz and bin 170 both
        // fall at 20 units; every fifth tick (500 Hz) is brighter.
        float tallyWidth = yScale / MAX_VOWELDETECTION_FREQ * frequencyScale;

        // draw frequency tally marks
        for (int i = 0; i < 40; i++) {
            Debug.DrawLine(position + Vector3.right * (tallyWidth * i), position + Vector3.right * (tallyWidth * i) + Vector3.up * 4, i % 5 == 0 ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(0.5f, 0.5f, 0.5f, 0.25f));
        }

        // draw spectrum
        for (int i = minHumanIndex; i < maxHumanIndex - 1; i++) {
            // Heights are the magnitudes times 100, reusing frequencyScale as a vertical gain.
            Debug.DrawLine(position + new Vector3(i*xScale, spectrum[i]*frequencyScale, 1), position + new Vector3((i+1)*xScale, spectrum[i+1]*frequencyScale, 1), Color.green);
        }

        for (int i = 0; i < formants.Length; i++) {
            // A failed formant of -1 maps to bin -1, so its marker sits just left of the origin.
            Vector3 tip = position + new Vector3(FrequencyToIndex(formants[i]) * xScale, 0, 0);
            Debug.DrawLine(tip, tip + Vector3.up * 8, Color.white);
        }
    }

    /// <summary>
    /// Returns each index i where points[i] rose from its predecessor and points[i+1] falls.
    /// Example: [1, 3, 2, 5, 4] has differences [1, 2, -1, 3, -1], so the result is [1, 3]. Flat
    /// runs give a zero product and are skipped, and the last index cannot qualify. Index 0
    /// qualifies when points[0] is positive and points[1] is smaller, because derivatives[0] is the
    /// value itself.
    /// </summary>
    private int[] FindLocalMaximaIndices(float[] points) {
        if (points.Length == 0) {
            return new int[0];
        }

        float[] derivatives = new float[points.Length];
        derivatives[0] = points[0];

        // calculate the "derivative" from the given `points`
        for (int i = 1; i < points.Length; i++) {
            derivatives[i] = points[i] - points[i - 1];
        }

        // find the indices where the derivative "crosses" zero
        List<int> localMaximaIndices = new List<int>();
        for (int i = 0; i < derivatives.Length - 1; i++) {
            if (derivatives[i] * derivatives[i + 1] < 0 && derivatives[i] > 0) {
                localMaximaIndices.Add(i);
            }
        }

        return localMaximaIndices.ToArray();
    }

    private float VolumeBetweenFrequency(float fLow, float fHigh) {
        // find indices from [fLow, fHigh] inclusive
        int idxLow = (int)Mathf.Floor((fLow * SAMPLECOUNT * 2) / FREQUENCY);
        int idxHigh = (int)Mathf.Floor((fHigh * SAMPLECOUNT * 2) / FREQUENCY);

        float totalValue = 0;

        for (int i = idxLow; i <= idxHigh; i++) {
            totalValue += spectrum[i];
        }

        // compute average amplitude
        return totalValue / (idxHigh - idxLow + 1);
    }

    private float IndexToFrequency(int index) {
        // Converts a bin to Hz at 23.4375 Hz per bin; for example, bin 10 is 234.375 Hz.
        return index * (FREQUENCY / 2f) / SAMPLECOUNT;
    }

    private int FrequencyToIndex(float frequency) {
        // The result is floored, so several frequencies share a bin; for example, 234.375 Hz and
        // 240 Hz both map to bin 10.
        return Mathf.FloorToInt(frequency * 2 * SAMPLECOUNT / FREQUENCY);
    }

    private float GetHumanVolume() {
        return VolumeBetweenFrequency(MIN_HUMAN_FREQ, MAX_HUMAN_FREQ);
    }

    private void UpdateAverages() {
        // Sums one frame of formants when they are valid and otherwise counts the frame as
        // invalid; ComputeAverages later divides by averageCount.
        if (formants[0] < 0) {
            invalidCount++;
            return;
        }

        for (int i = 0; i < averageValues.Length; i++) {
            averageValues[i] += formants[i];
        }

        averageCount++;
    }

    private void ComputeAverages() {
        // Logs the clip name, the four mean formants and the invalid-frame count, separated by
        // tabs. If no frame was valid, the sums are 0 and 0 / 0 logs NaN.
        string toLog = string.Empty;

        for (int i = 0; i < averageValues.Length - 1; i++) {
            toLog += (averageValues[i] / averageCount) + "\t";
        }
        toLog += (averageValues[averageValues.Length - 1] / averageCount);

        toLog += "\t" + invalidCount;

        Debug.Log(testClips[currentVowelAveraging].name + "\t" + toLog);
    }
 
    public static ClipAnalyser GetInstance() {
        return __instance;
    }
}
