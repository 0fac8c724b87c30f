using System;
using System.Linq;
using Examples;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>What the scenes and asset files hold for sound, settings, reminders and the certificate, built by hand.</summary>
    public static class SoundScenes
    {
        /// <summary>The app root of the first scene, its audio loader holding these clips as the inspector would.</summary>
        public static void BuildAppRoot(BGMClip[] bgms, params AudioClip[] common)
        {
            StartScenes.BuildFirstScene();
            AudioLoader.GetInstance().bgms = bgms;
            AudioLoader.GetInstance().common = common;
        }

        public static BGMClip Bgm(BGMType type, AudioClip clip)
        {
            return new BGMClip { type = type, clip = clip };
        }

        /// <summary>A scene whose sound object holds an AudioManager playing bgm on awake, with its own clips.</summary>
        public static void RegisterAudioScene(string name, BGMType bgm, params AudioClip[] clips)
        {
            EngineHost.RegisterScene(name, () =>
            {
                var sound = new GameObject("SceneAudio");
                sound.SetActive(false);
                var manager = sound.AddComponent<AudioManager>();
                manager.bgmToPlay = bgm;
                manager.clips = clips;
                sound.SetActive(true);
            });
        }

        /// <summary>The settings panel: two toggle buttons whose onClick the scene wires to ToggleActive, and the setter.</summary>
        public static SettingsSetter BuildSettings()
        {
            var panel = new GameObject("Settings", typeof(RectTransform));
            panel.AddComponent<Canvas>();
            panel.SetActive(false);
            var setter = panel.AddComponent<SettingsSetter>();
            setter.sfxButton = Toggle<SFXButton>(panel, "SFXButton");
            setter.bgmButton = Toggle<BGMButton>(panel, "BGMButton");
            panel.SetActive(true);
            return setter;
        }

        static T Toggle<T>(GameObject panel, string name) where T : ToggleButton
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(panel.transform, false);
            var button = go.AddComponent<Button>();
            var toggle = go.AddComponent<T>();
            toggle.iconToChange = go.AddComponent<Image>();
            toggle.activeState = Resources.Load<Sprite>("UI/SoundOn");
            toggle.inactiveState = Resources.Load<Sprite>("UI/SoundOff");
            EngineHost.AddPersistentListener(button.onClick, toggle, "ToggleActive");
            return toggle;
        }

        /// <summary>The loudest sample the source has just put out.</summary>
        public static float Level(AudioSource source)
        {
            var samples = new float[256];
            source.GetOutputData(samples, 0);
            return samples.Max(Math.Abs);
        }

        // ---- reminders ----

        /// <summary>One reminder entry as its file gives it; ExpiresIn is how far off (seconds) its need falls due.</summary>
        public class Reminder
        {
            public string Message;
            public string[] Slots;
            public int Play, Cooldown, Offset, Max;
            public double ExpiresIn;
        }

        /// <summary>The first weekly slot ("Mo-1700") strictly after time.</summary>
        public static DateTime NextSlot(DateTime time, string[] slots)
        {
            string[] days = { "Su", "Mo", "Tu", "We", "Th", "Fr", "Sa" };
            DateTime best = DateTime.MaxValue;
            foreach (string slot in slots)
            {
                int hhmm = int.Parse(slot.Substring(3));
                for (int d = 0; d <= 7; d++)
                {
                    DateTime at = time.Date.AddDays(d).AddHours(hhmm / 100).AddMinutes(hhmm % 100);
                    if ((int)at.DayOfWeek == Array.IndexOf(days, slot.Substring(0, 2)) && at > time && at < best)
                    {
                        best = at;
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Replays the schedule: each request is the entry whose next slot after the previous reminder plus its cooldown
        /// (the play cooldown from now for the first), or after its need falls due, comes first, within its random
        /// offset; every entry is sent up to its cap.
        /// </summary>
        public static void AssertSchedule(DateTime now, params Reminder[] entries)
        {

            var sent = new int[entries.Length];
            DateTime previous = now;
            bool first = true;
            foreach (LocalNotification.Request request in LocalNotification.Requests)
            {
                DateTime at = now.AddSeconds(request.Delay);
                DateTime[] next = entries.Select((e, i) => sent[i] >= e.Max ? DateTime.MaxValue
                    : NextSlot(new[] { previous.AddMinutes(first ? e.Play : e.Cooldown), now.AddSeconds(e.ExpiresIn) }.Max(), e.Slots)).ToArray();
                int k = Array.IndexOf(next, next.Min());
                Assert.Equal(entries[k].Message, request.Message);
                Assert.InRange((at - next[k]).TotalSeconds, -entries[k].Offset * 60 - 5, entries[k].Offset * 60 + 5);
                sent[k]++;
                previous = at;
                first = false;
            }
            Assert.Equal(entries.Sum(e => e.Max), LocalNotification.Requests.Count);
        }

        // ---- certificate ----

        public const int FontMapWidth = 128, FontMapHeight = 72;

        /// <summary>
        /// The font map art for Certificate/CertificateFont: printable ASCII from the space on, 16 to a row of 8 x 12
        /// cells counted from the top left; a glyph is a half-covered edge column, five solid columns and a clear one.
        /// </summary>
        public static Texture2D FontMap()
        {
            var map = new Texture2D(FontMapWidth, FontMapHeight, TextureFormat.RGBA32, false);
            map.SetPixels(new Color[FontMapWidth * FontMapHeight]);
            for (int i = 1; i < 95; i++)
            {
                int left = (i % 16) * 8, top = FontMapHeight - (i / 16) * 12;
                for (int y = top - 12; y < top; y++)
                {
                    map.SetPixel(left, y, new Color(1f, 1f, 1f, 0.5f));
                    for (int x = left + 1; x < left + 6; x++)
                    {
                        map.SetPixel(x, y, Color.white);
                    }
                }
            }
            map.Apply();
            return map;
        }

        /// <summary>The certificate template art: a white 640 x 360 page.</summary>
        public static Texture2D Template()
        {
            var page = new Texture2D(640, 360, TextureFormat.RGBA32, false);
            page.SetPixels(Enumerable.Repeat(Color.white, 640 * 360).ToArray());
            page.Apply();
            return page;
        }

        /// <summary>The print button, wired in the scene to the generator that holds the art, the font data and the tint.</summary>
        public static Button BuildCertificateButton(Texture2D template, Color tint)
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            var go = new GameObject("PrintCertificate", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            go.SetActive(false);
            var generator = go.AddComponent<CertificateGenerator>();
            generator.certificateTemplate = template;
            generator.fontMap = FontMap();
            generator.fontFile = Resources.Load<TextAsset>("Certificate/CertificateFont");
            generator.tint = tint;
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            EngineHost.AddPersistentListener(button.onClick, generator, "GenerateCertificate");
            go.SetActive(true);
            return button;
        }
    }
}
