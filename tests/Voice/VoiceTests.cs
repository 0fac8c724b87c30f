/*
 * Plays through the kitten voice recorder and the kitten game controls, with every test opening a
 * fresh VoiceScene. The tests record a generated vowel, then check playback and seeking, sound
 * effects on the seek bar, saving and loading (the WAV files in DataFolder and the profile's
 * list), lip sync, the analyser's key command and export. Timing comes only from EngineHost's
 * frame and second stepping. Most tests end with NoErrors, which fails on any exception or logged
 * line starting with "Error".
 */
using System;
using System.IO;
using System.Linq;
using JalmeDex;
using MiniGameApp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The voice recorder and the kitten game controls, as the player reaches them in the kitten scene.</summary>
    public class VoiceTests : EngineTest
    {
        // Formants of a sound nearest to the "eh" vowel (ratios 0.47, 0.34, 0.72).
        static readonly float[] EH = { 450, 1050, 2250, 3150 };

        static float[] Heard()
        {
            // Half a second of vowel, then 0.7 s of silence: 1.2 s in all, which is why most tests
            // record for 1.2 s.
            return VoiceScene.Vowel(0.5f, EH).Concat(VoiceScene.Silence(0.7f)).ToArray();
        }

        static void NoErrors()
        {
            Assert.Empty(EngineHost.Exceptions);
            Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error"));
        }

        string WavPath(string identifier)
        {
            // For "Ann_0" this is a file named ".Ann_0.wav" directly in DataFolder.
            return Path.Combine(DataFolder, "." + identifier + ".wav");
        }

        static AudioFile[] SavedFiles()
        {
            // Single fails the test unless there is exactly one profile.
            return ProfileSaverLoader.GetProfileList().Single().audioFiles;
        }

        [Fact]
        public void Record_ClipIsCutToTheRecordedLengthAndOpensForPlayback()
        {
            VoiceScene s = VoiceScene.Open();
            float[] heard = Heard();
            EngineHost.FeedMicrophone(heard);
            EngineHost.Click(s.Record);
            // 1.1 s of recording shows "00 : 01", whole seconds only.
            EngineHost.RunSeconds(1.1f);
            Assert.Equal("00 : 01", s.UI.recordingDurationText.text);
            EngineHost.Click(s.Stop);
            EngineHost.Step(2);

            AudioClip clip = s.Playback.clip.recording;
            Assert.Equal(44100, clip.frequency);
            // The clip is cut to the recorded time, not kept at a fixed length; the upper bound
            // allows a little extra.
            Assert.InRange(clip.length, 1.1f, 1.15f);
            var data = new float[clip.samples];
            clip.GetData(data, 0);
            // 40000 samples is about 0.91 s: all of the vowel and part of the silence must come
            // through unchanged.
            Assert.Equal(heard.Take(40000), data.Take(40000));
            Assert.False(s.UI.recordingUI.activeSelf);
            Assert.True(s.UI.postRecordingUI.activeSelf);
            // A new recording gets a default name before it is saved.
            Assert.Equal("Sound 1", s.Playback.audioFile.recordingName);
            NoErrors();
        }

        [Fact]
        public void Play_PauseResumesWhereItStoppedAndADragSeeksAndPlaysOn()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            EngineHost.Click(s.Play);
            EngineHost.RunSeconds(0.2f);
            EngineHost.Click(s.Pause);
            // Read right after Pause; 0.3 s later the position must still be the same.
            float pausedAt = s.Playback.audioSource.time;
            EngineHost.RunSeconds(0.3f);
            Assert.True(s.Play.gameObject.activeSelf);
            Assert.Equal(pausedAt, s.Playback.audioSource.time);
            EngineHost.Click(s.Play);
            Assert.True(s.Pause.gameObject.activeSelf);

            // Dragging the handle to the middle of the bar both seeks and keeps playback going.
            VoiceScene.Drag(VoiceScene.Centre(s.Handle), s.OnBar(0.5f), s.Handle.gameObject);
            float half = s.Playback.clip.recording.length / 2;
            // Checked to one decimal place; the analyser's source must follow the seek to two.
            Assert.Equal(half, s.Playback.audioSource.time, 1);
            Assert.Equal(s.Playback.audioSource.time, s.Analyser.audioSource.time, 2);
            // Stops 0.15 s before the end, so the audio is still playing; 0.25 s more runs past
            // the end, and playback must then have stopped and returned to 0 with Play shown
            // again.
            EngineHost.RunSeconds(half - 0.15f);
            Assert.True(s.Playback.audioSource.isPlaying);
            EngineHost.RunSeconds(0.25f);
            Assert.True(s.Play.gameObject.activeSelf);
            Assert.Equal(0f, s.Playback.audioSource.time);
            NoErrors();
        }

        [Fact]
        public void Play_AfterSeekingStoppedAudio_EndsWithTheAudio()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            EngineHost.Click(s.Play);
            // 1.4 s is longer than the 1.2 s recording, so playback has finished before the seek.
            EngineHost.RunSeconds(1.4f);
            VoiceScene.Drag(VoiceScene.Centre(s.Handle), s.OnBar(0.75f), s.Handle.gameObject);
            float left = s.Playback.clip.recording.length / 4;
            // A drop at three quarters of the bar puts the time at three quarters of the clip,
            // with a quarter left to play; 0.1 s past that quarter the audio must have stopped.
            Assert.Equal(3 * left, s.Playback.audioSource.time, 2);
            EngineHost.Click(s.Play);
            EngineHost.RunSeconds(left + 0.1f);
            Assert.False(s.Playback.audioSource.isPlaying);
            Assert.True(s.Play.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void Play_SeekBackWhilePlaying_PlaysOnToTheEnd()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            EngineHost.Click(s.Play);
            EngineHost.RunSeconds(0.6f);
            // Seeks back to 0 through the controller at 0.6 s; after 0.8 s more (less than the
            // full 1.2 s) it must still be playing.
            s.Playback.SetTime(0);
            EngineHost.RunSeconds(0.8f);
            Assert.True(s.Playback.audioSource.isPlaying);
            NoErrors();
        }

        [Fact]
        public void Effects_StartAtTheirPointAndMoveRemoveAndClear()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            EngineHost.Click(s.Edit);
            EngineHost.RunSeconds(0.6f);
            Assert.Equal("Meow", s.Soundboard.clipText.text);
            EngineHost.Click(s.Soundboard.nextButton.GetComponent<Button>());
            Assert.Equal("Boing", s.Soundboard.clipText.text);
            // With two clips on the board, Next is hidden once the last one is shown.
            Assert.False(s.Soundboard.nextButton.activeSelf);

            // Drops the clip now shown (Boing) at the middle of the bar.
            s.AddEffect(0.5f);
            PlaybackClip.SoundClip effect = Assert.Single(s.Playback.clip.soundClips);
            float length = s.Playback.clip.recording.length;
            Assert.Equal("sfx_boing", effect.clip.name);
            Assert.Equal(length / 2, effect.timeOffset, 2);
            EngineHost.Click(s.Play);
            // The effect must start at its offset and not before: it is silent 0.05 s before the
            // middle and playing 0.05 s after.
            EngineHost.RunSeconds(length / 2 - 0.05f);
            Assert.False(effect.source.isPlaying);
            EngineHost.RunSeconds(0.1f);
            Assert.True(effect.source.isPlaying);
            EngineHost.Click(s.Pause);

            // Released under the bar, the marker moves the effect; released over the bar, it removes it.
            GameObject marker = s.SeekBar.GetComponentInChildren<SoundClipHandle>().gameObject;
            VoiceScene.Drag(VoiceScene.Centre(marker.transform), s.OnBar(0.25f, -1f), marker);
            Assert.Equal(length / 4, effect.timeOffset, 2);
            // The marker is looked up again rather than reusing the reference from the previous
            // drag.
            marker = s.SeekBar.GetComponentInChildren<SoundClipHandle>().gameObject;
            VoiceScene.Drag(VoiceScene.Centre(marker.transform), s.OnBar(0.25f, 3f), marker);
            Assert.Empty(s.Playback.clip.soundClips);
            // Unity's == null check: the effect's AudioSource has been destroyed.
            Assert.True(effect.source == null);

            s.AddEffect(0.2f);
            s.AddEffect(0.8f);
            Assert.Equal(2, s.Playback.clip.soundClips.Count);
            EngineHost.Click(s.ClearSfx);
            EngineHost.Step();
            Assert.Empty(s.Playback.clip.soundClips);
            // Clearing removes the markers from the bar as well as the effects from the clip.
            Assert.Null(s.SeekBar.GetComponentInChildren<SoundClipHandle>());

            EngineHost.Click(s.CloseSoundboard);
            EngineHost.RunSeconds(0.6f);
            // The close button hides the popup after its 0.6 s close.
            Assert.False(s.Soundboard.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void Save_NewRecordingIsNamedWrittenListedAndSavedAgainInPlace()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            EngineHost.Click(s.Save);
            EngineHost.Step();
            RenamePopup rename = UnityEngine.Object.FindObjectOfType<RenamePopup>();
            Assert.Equal("Save file as", rename.titleText.text);
            // The rename popup is filled in with the recording's default name.
            Assert.Equal("Sound 1", rename.inputField.text);
            VoiceScene.ConfirmName("My very first kitten song");
            Assert.Equal("My very first kitten song has been saved!", VoiceScene.CloseInfo());

            // A 44-byte WAV header plus two bytes per sample, which is 16-bit mono.
            Assert.Equal(44 + 2 * s.Playback.clip.recording.samples, new FileInfo(WavPath("Ann_0")).Length);
            AudioFile listed = Assert.Single(SavedFiles());
            Assert.Equal("My very first kitten song", listed.recordingName);
            Assert.Empty(listed.clips);
            // The bar shows the name cut to fit its label.
            Text label = s.SeekBar.underlayClipText;
            Assert.EndsWith("...", label.text);
            Assert.True(label.preferredWidth <= label.rectTransform.rect.width);

            // Saved again: no prompt, the same file and entry, now with the effect added since.
            s.AddEffect(0.5f);
            Assert.Equal("My very first kitten song has been saved!", s.SaveAs(null));
            listed = Assert.Single(SavedFiles());
            AudioFile.SoundboardClipSave save = Assert.Single(listed.clips);
            Assert.Equal("sfx_meow", save.name);
            // The effect is saved as a fraction of the recording's length, not in seconds.
            Assert.Equal(0.5f, save.percentage, 2);
            // Saving again rewrote the same file; no second WAV was made.
            Assert.Single(Directory.GetFiles(DataFolder, "*.wav"));
            NoErrors();
        }

        [Fact]
        public void Save_NameAlreadyUsedIsRefusedAndAskedAgain()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            s.SaveAs("Hello");
            s.RecordSeconds(Heard(), 0.5f);
            Assert.Equal("A file with that name already exists!", s.SaveAs("Hello"));
            // A refused name must not write the next file.
            Assert.False(File.Exists(WavPath("Ann_1")));
            // One frame lets the rename popup come back before the name is typed again.
            EngineHost.Step();
            VoiceScene.ConfirmName("Bye");
            Assert.Equal("Bye has been saved!", VoiceScene.CloseInfo());
            Assert.Equal(new[] { "Hello", "Bye" }, SavedFiles().Select(f => f.recordingName));
            Assert.True(File.Exists(WavPath("Ann_1")));
            NoErrors();
        }

        [Fact]
        public void SavedClips_AreListedLoadedWithEffectsAndDeletedAfterConfirming()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            s.AddEffect(0.25f);
            s.SaveAs("Hello");
            AudioClip recorded = s.Playback.clip.recording;
            // A new recording of silence replaces the loaded one, so the load below must bring
            // back the saved audio.
            s.RecordSeconds(VoiceScene.Silence(0.3f), 0.3f);

            Assert.Equal("Hello", Assert.Single(s.SelectSaved()).soundClipName.text);
            EngineHost.Click(s.LoadSaved);
            EngineHost.Step(2);
            // Loading closes the list and opens the post-recording screen.
            Assert.False(s.UI.loadSavedClipsUI.activeSelf);
            Assert.True(s.UI.postRecordingUI.activeSelf);
            Assert.Equal("Hello", s.Playback.audioFile.recordingName);
            AudioClip loaded = s.Playback.clip.recording;
            var a = new float[recorded.samples];
            var b = new float[loaded.samples];
            recorded.GetData(a, 0);
            loaded.GetData(b, 0);
            // Zip stops at the shorter clip. The WAV is 16-bit, with steps of about 3e-5, so a
            // round trip stays within 1e-4.
            Assert.True(a.Zip(b, (x, y) => Math.Abs(x - y)).Max() < 1e-4f);
            PlaybackClip.SoundClip effect = Assert.Single(s.Playback.clip.soundClips);
            Assert.Equal("sfx_meow", effect.clip.name);
            // The saved fraction of 0.25 becomes a time offset a quarter of the way into the
            // loaded clip.
            Assert.Equal(loaded.length / 4, effect.timeOffset, 2);

            s.SelectSaved();
            EngineHost.Click(s.DeleteSaved);
            // Declining keeps the file; the second Delete, answered yes, removes the file, the
            // profile entry and the list row.
            VoiceScene.Answer(false);
            Assert.Single(SavedFiles());
            EngineHost.Click(s.DeleteSaved);
            VoiceScene.Answer(true);
            Assert.False(File.Exists(WavPath("Ann_0")));
            Assert.Empty(SavedFiles());
            Assert.Empty(s.SavedClips.GetComponentsInChildren<SavedClipButton>());
            NoErrors();
        }

        [Fact]
        public void SavedClips_LoadOfAMissingWav_LeavesTheListOpen()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            s.SaveAs("Hello");
            File.Delete(WavPath("Ann_0"));
            s.SelectSaved();
            EngineHost.Click(s.LoadSaved);
            EngineHost.Step(2);
            // The missing file is logged as an error rather than thrown, so this test checks only
            // for exceptions instead of calling NoErrors.
            Assert.Contains("Error: [AudioFile] Unmodulated audioFile could not be found.", EngineHost.Log);
            Assert.True(s.UI.loadSavedClipsUI.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LipSync_TalkingOpensTheNearestVowelsMouthAndSilenceClosesIt()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            EngineHost.Click(s.Play);
            // The test vowel is formed like "eh", so the EH mouth clip is the one expected to
            // play.
            AnimationState eh = s.MouthAnimation["mouthtalkback_EH"];
            float widest = 0;
            for (int frame = 0; frame < 27; frame++)
            {
                EngineHost.Step();
                // Keeps the largest normalized time seen over the 27 frames; reaching 1 means the
                // clip played through to its end.
                widest = Math.Max(widest, eh.normalizedTime);
            }
            Assert.True(s.Analyser.IsHumanTalking());
            Assert.Equal("mouthtalkback_EH", s.MouthAnimation.clip.name);
            Assert.Equal(1f, eh.weight);
            Assert.Equal(1f, widest);
            // By now playback has reached the silent part, and the mouth must be back on the
            // resting clip with EH reset to 0.
            EngineHost.RunSeconds(0.5f);
            Assert.False(s.Analyser.IsHumanTalking());
            Assert.Equal("mouthtalkback_legacy", s.MouthAnimation.clip.name);
            Assert.Equal(0f, eh.normalizedTime);
            NoErrors();
        }

        [Fact]
        public void Analyser_PressingAAfterARun_AveragesAgain()
        {
            VoiceScene s = VoiceScene.Open();
            // One short 500 Hz tone per vowel name replaces the analyser's test clips.
            s.Analyser.testClips = VowelConstants.VOWEL_NAMES.Select(n => PetCareScene.Tone(n, 0.05f, 0.2f, 500, VoiceScene.Rate)).ToArray();
            for (int run = 1; run <= 2; run++)
            {
                EngineHost.PressKey(KeyCode.A);
                // Each press of A must add one more log line starting with "u" and a tab; the
                // second run checks that a new run is logged again. Each run is given up to 600
                // frames.
                Assert.True(EngineHost.StepUntil(() => EngineHost.Log.Count(l => l.StartsWith("u\t")) == run, 600));
            }
            NoErrors();
        }

        [Fact]
        public void Export_PausedEarly_GivesAClipOfTheRecordingsLength()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            AudioClip exported = null;
            s.Listener.onFinishRecording += c => exported = c;
            EngineHost.Click(s.Export);
            EngineHost.RunSeconds(0.2f);
            EngineHost.Click(s.Pause);
            // Pausing ends the export early, yet the clip still has the recording's sample count,
            // and the listener is switched off.
            Assert.Equal(s.Playback.clip.recording.samples, exported.samples);
            Assert.False(s.Listener.enabled);
            // Paused before any sound was heard: a silent clip of the same length.
            exported = null;
            EngineHost.Click(s.Export);
            // Export and Pause are clicked with no frame in between.
            EngineHost.Click(s.Pause);
            Assert.Equal(s.Playback.clip.recording.samples, exported.samples);
            NoErrors();
        }

        [Fact]
        public void Export_WhilePlaying_RecordsUntilTheRestartedPlayEnds()
        {
            VoiceScene s = VoiceScene.Open();
            s.RecordSeconds(Heard(), 1.2f);
            AudioClip exported = null;
            s.Listener.onFinishRecording += c => exported = c;
            EngineHost.Click(s.Play);
            EngineHost.RunSeconds(0.4f);
            EngineHost.Click(s.Export);
            // Export starts playback again from the beginning, so 1 s later the 1.2 s recording is
            // still playing and nothing has been exported; 0.3 s more passes its end.
            EngineHost.RunSeconds(1f);
            Assert.Null(exported);
            EngineHost.RunSeconds(0.3f);
            Assert.NotNull(exported);
            NoErrors();
        }

        [Fact]
        public void KittenGame_StartShowsTheGameAndACancelledRetryStays()
        {
            VoiceScene s = VoiceScene.Open();
            EngineHost.Click(s.StartGame);
            Assert.Equal(MiniGameScene.MiniGameState.Game, s.MiniGame.state);
            // Starting the game hides the start button along with its parent screen.
            Assert.False(s.StartGame.gameObject.activeInHierarchy);
            EngineHost.Click(s.RetryGame);
            // Retry first closes the settings screen and asks for confirmation; answering no
            // brings the settings back without a loading screen.
            Assert.False(s.MiniGame.settingsScreen.activeSelf);
            VoiceScene.Answer(false);
            Assert.True(s.MiniGame.settingsScreen.activeSelf);
            Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingScreen>());
            NoErrors();
        }

        [Theory]
        [InlineData("RetryGame", true, VoiceScene.SceneName)]
        [InlineData("HelpGame", false, VoiceScene.SceneName)]
        [InlineData("HomeGame", true, "PetCareScene")]
        public void KittenGame_ButtonsLoadTheirScene(string button, bool asks, string scene)
        {
            VoiceScene s = VoiceScene.Open();
            // Fetches the button from the VoiceScene field of that name, the same reflection Wire
            // uses to store it.
            Assert.True(EngineHost.Click((Button)typeof(VoiceScene).GetField(button).GetValue(s)));
            if (asks)
            {
                VoiceScene.Answer(true);
            }
            // The button leaves a loading screen in the scene; opening it starts the move to the
            // target scene, which is given up to 600 frames.
            UnityEngine.Object.FindObjectOfType<LoadingScreen>().OpenLoadingScene();
            Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == scene, 600));
            // The kitten UI controller exists only while the kitten scene is loaded.
            Assert.Equal(scene == VoiceScene.SceneName, KittenUIController.GetInstance() != null);
            // The kitten scene reads no retry flag, so none is left for the next minigame.
            Assert.False(MiniGameScene.isRetry);
            NoErrors();
        }
    }
}
