/*
 * Plays scene music and sound effects through whole scene loads and checks the results at fixed
 * simulated times: cross-fades between scene tracks, mute buttons saved to player prefs, one-shot
 * clip lookup by name, self-destroying players and an ordered audio queue. Each test first builds
 * the app root with its clips, then registers scenes with the music type each one asks for, then
 * loads them. Time moves only through EngineHost.Step and RunSeconds, so the fade levels read at a
 * given point are repeatable. Playing finds a live player by its clip name for the queue test.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.PetCareScene;
using static Tests.SoundScenes;

namespace Tests
{
    public class SoundTests : EngineTest
    {
        /// <summary>
        /// The two music clips are separate instances, so Assert.Same can tell which one the shared
        /// bgm player is holding.
        /// </summary>
        readonly AudioClip care = Tone("care", 4f, 0.5f), maze = Tone("maze", 4f, 0.5f);

        /// <summary>
        /// Loading alone is not enough: the single Step runs the new scene's startup, so its
        /// manager has already asked for music before the caller reads AudioManager.bgmPlayer.
        /// </summary>
        void LoadScene(string name)
        {
            EngineHost.LoadScene(name);
            EngineHost.Step();
        }

        [Fact]
        public void SceneMusicCrossFadesAndTheSettingsButtonsMuteWhatPlays()
        {
            // Two music entries plus one shared effect, "pop", which is used later to check that
            // sfx muting reaches players made after the click.
            BuildAppRoot(new[] { Bgm(BGMType.PetCare, care), Bgm(BGMType.MazeGame, maze) }, Tone("pop", 1f, 0.4f));
            RegisterAudioScene("PetCareScene", BGMType.PetCare);
            RegisterAudioScene("MazeScene", BGMType.MazeGame);

            LoadScene("PetCareScene");
            // The first player is kept here because once the maze scene takes over, bgmPlayer
            // points at a new player and this reference is the only way to reach the old one.
            AudioPlayer first = AudioManager.bgmPlayer;
            Assert.Same(care, first.source.clip);
            Assert.True(first.isPlaying && first.source.loop);
            Assert.Equal(1f, first.source.volume);

            // The next scene's manager asks for its own music: the old track fades out while the new one fades in.
            LoadScene("MazeScene");
            AudioPlayer second = AudioManager.bgmPlayer;
            Assert.Same(maze, second.source.clip);
            // Half a second into the cross-fade, both levels are expected to be in the middle (0.3
            // to 0.7). After another 0.6 s the old player is destroyed, and Unity's overloaded ==
            // reports that as null where Assert.Null would not.
            EngineHost.RunSeconds(0.5f);
            Assert.InRange(first.source.volume, 0.3f, 0.7f);
            Assert.InRange(second.source.volume, 0.3f, 0.7f);
            EngineHost.RunSeconds(0.6f);
            Assert.True(first == null);
            Assert.Equal(1f, second.source.volume);
            Assert.True(second.isPlaying);

            // After one frame the new settings panel reflects the current prefs. Clicking bgm and
            // then sfx turns both off: both prefs become 0, the playing music drops to 0 at once,
            // and a player made afterwards for "pop" also starts at 0.
            SettingsSetter settings = BuildSettings();
            EngineHost.Step();
            Assert.True(EngineHost.Click(settings.bgmButton.button));
            Assert.True(EngineHost.Click(settings.sfxButton.button));
            Assert.Equal(0, PlayerPrefs.GetInt("bgmEnabled"));
            Assert.Equal(0, PlayerPrefs.GetInt("sfxEnabled"));
            Assert.Equal(0f, second.source.volume);
            Assert.Equal(0f, AudioManager.MakePlayer("pop").source.volume);

            // A later scene's manager reads the settings back.
            LoadScene("PetCareScene");
            // 1.1 s lets the cross-fade back to the care music finish. The level must still be 0,
            // which shows the new scene reads bgmEnabled instead of fading up to full. One-shots
            // play on the manager's own AudioSource, so their level is read there.
            EngineHost.RunSeconds(1.1f);
            Assert.Equal(0f, AudioManager.bgmPlayer.source.volume);
            AudioManager.PlayOneShot("pop");
            EngineHost.Step();
            Assert.Equal(0f, Level(AudioManager.GetInstance().GetComponent<AudioSource>()));

            // A rebuilt panel is expected to report its bgm button as active. One click sets the
            // pref back to 1 and restores the current player to 1, while sfx stays off.
            settings = BuildSettings();
            EngineHost.Step();
            Assert.True(settings.bgmButton.isActive);
            EngineHost.Click(settings.bgmButton.button);
            Assert.Equal(1, PlayerPrefs.GetInt("bgmEnabled"));
            Assert.Equal(1f, AudioManager.bgmPlayer.source.volume);
            // Besides thrown exceptions, no log line may start with "Error", so a missing clip or
            // player at any point in the sequence fails the test.
            Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData("pop", 0.2f)]   // the manager's own clip comes before the loader's of the same name
        [InlineData("ding", 0.3f)]  // else the loader's common clip
        [InlineData("honk", 0f)]    // none: an error, and nothing plays
        public void OneShotFindsItsClipByName(string name, float level)
        {
            // The root registers "pop" at 0.4 and "ding" at 0.3, and the scene registers its own
            // "pop" at 0.2, so each case's expected level shows which source won.
            BuildAppRoot(new BGMClip[0], Tone("pop", 1f, 0.4f), Tone("ding", 1f, 0.3f));
            RegisterAudioScene("PetCareScene", BGMType.None, Tone("pop", 1f, 0.2f));
            LoadScene("PetCareScene");

            AudioManager.PlayOneShot(name);
            EngineHost.Step();

            // The level is compared to three decimals. For "honk", both the 0 level and the "No
            // SFX Found" log line are required; for the other names that log line must be absent.
            Assert.Equal(level, Level(AudioManager.GetInstance().GetComponent<AudioSource>()), 3);
            Assert.Equal(level == 0f, EngineHost.Log.Any(l => l.Contains("No SFX Found: honk")));
        }

        [Fact]
        public void AskingForTheMusicAlreadyOnKeepsItAndNoneStopsIt()
        {
            BuildAppRoot(new[] { Bgm(BGMType.PetCare, care) });
            RegisterAudioScene("PetCareScene", BGMType.PetCare);
            LoadScene("PetCareScene");
            AudioPlayer player = AudioManager.bgmPlayer;
            // After a second of playback, reloading the same scene must keep the same player and
            // not restart it. A playback time between 0.9 and 1.2 shows the track carried on.
            EngineHost.RunSeconds(1f);

            LoadScene("PetCareScene");
            Assert.Same(player, AudioManager.bgmPlayer);
            Assert.InRange(player.source.time, 0.9f, 1.2f);

            // Asking for None must clear bgmPlayer and destroy the old player by the next frame.
            AudioManager.PlayBGM(BGMType.None);
            EngineHost.Step();
            Assert.Null(AudioManager.bgmPlayer);
            Assert.True(player == null);
        }

        [Fact]
        public void MadePlayersLoopFadeAndDestroyThemselves()
        {
            BuildAppRoot(new BGMClip[0], Tone("chew", 0.5f, 0.4f));
            RegisterAudioScene("PetCareScene", BGMType.None);
            LoadScene("PetCareScene");

            bool completed = false;
            // The builder calls each return the player, so they chain. The first player runs once,
            // and by 0.6 s its callback has run and destroy-on-complete has removed it. The second
            // fades to 0.8 over 1 s with looping: at 0.6 s that is about 0.48, inside the checked
            // range, and at 1.1 s it sits at 0.8 and is still playing.
            AudioPlayer once = AudioManager.MakePlayer("chew").SetOnComplete(() => completed = true).SetDestroyOnComplete(true).Play();
            AudioPlayer looped = AudioManager.MakePlayer("chew").FadeIn(0.8f, 1f, true);
            Assert.Equal(0f, looped.source.volume);
            EngineHost.RunSeconds(0.6f);
            Assert.True(completed);
            Assert.True(once == null);
            Assert.True(looped.isPlaying);
            Assert.InRange(looped.source.volume, 0.3f, 0.6f);

            EngineHost.RunSeconds(0.5f);
            Assert.Equal(0.8f, looped.source.volume);
            // Half a second of fade-out, plus a frame's margin, destroys the looping player.
            looped.FadeOut(0.5f);
            EngineHost.RunSeconds(0.6f);
            Assert.True(looped == null);
        }

        [Fact]
        public void QueuePlaysItsNodesInOrder()
        {
            // TitleScene asks for no music, so bgmPlayer stays null until the queue reaches its
            // BGM node.
            BuildAppRoot(new[] { Bgm(BGMType.PetCare, care) }, Tone("jingle", 0.5f, 0.4f), Tone("hello", 0.5f, 0.4f));
            RegisterAudioScene("TitleScene", BGMType.None);
            LoadScene("TitleScene");
            // The object is built inactive so every queue field is set before its startup runs on
            // SetActive(true); playOnStart makes the queue begin by itself.
            var title = new GameObject("Title");
            title.SetActive(false);
            var queue = title.AddComponent<AudioQueue>();
            queue.playOnStart = true;
            queue.titleScreenAnimator = title.AddComponent<Animator>();
            queue.nodes = new[]
            {
                new AudioNode { type = AudioNode.AudioNodeType.OneShot, name = "jingle", volume = 0.5f },
                new AudioNode { type = AudioNode.AudioNodeType.OneShot, name = "hello" },
                new AudioNode { type = AudioNode.AudioNodeType.BGM, bgmType = BGMType.PetCare },
            };
            title.SetActive(true);
            // After two frames the title animator flag is expected to be set, and "jingle" to be
            // playing at the node's 0.5 volume while "hello" waits.
            EngineHost.Step(2);

            Assert.True(queue.titleScreenAnimator.GetBool("ShowTitle"));
            AudioPlayer jingle = Playing("jingle");
            Assert.Equal(0.5f, jingle.source.volume);
            Assert.Null(Playing("hello"));
            // Nodes play one after another. Once jingle has finished it is gone and hello is
            // playing, but the music has not started yet. Half a second later the BGM node has
            // started the care track.
            EngineHost.RunSeconds(0.5f);
            Assert.True(jingle == null);
            Assert.NotNull(Playing("hello"));
            Assert.Null(AudioManager.bgmPlayer);
            EngineHost.RunSeconds(0.5f);
            Assert.Same(care, AudioManager.bgmPlayer.source.clip);
        }

        /// <summary>
        /// Returns the first playing AudioPlayer whose clip has the given name, or null.
        /// FindObjectsOfType only sees active objects.
        /// </summary>
        static AudioPlayer Playing(string clip)
        {
            return Object.FindObjectsOfType<AudioPlayer>().FirstOrDefault(p => p.isPlaying && p.source.clip.name == clip);
        }
    }
}
