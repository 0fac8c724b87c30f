using System;
using System.IO;
using System.Linq;
using System.Threading;
using Examples;
using JalmeDex;
using UnityEngine;
using Xunit;
using static Tests.SoundScenes;

namespace Tests
{
    public class ReminderTests : EngineTest
    {
        const string Hungry = "Your pet is hungry! Come back and feed it.";
        const string Dirty = "Your pet is dirty! Come back and give it a bath.";
        const string Bored = "Your pet is bored! Come back and play.";
        const string Misses = "Your pet misses you! Come and say hello.";

        static readonly string[] NeedSlots = { "Su-1000", "Mo-1700", "Tu-1700", "We-1700", "Th-1700", "Fr-1700", "Sa-1000" };
        static readonly Reminder Static = new Reminder { Message = Misses, Slots = new[] { "Sa-1100", "Su-1100" }, Play = 1440, Cooldown = 2880, Offset = 60, Max = 2 };

        string SavedFile
        {
            get { return Path.Combine(Application.persistentDataPath, "notifications.txt"); }
        }

        /// <summary>The app starts, its config fetch fails (no network; a lookup fails within a second when waited
        /// for), and the app goes to the background.</summary>
        void StartAndPause(bool waitForFetch = false)
        {
            StartScenes.BuildFirstScene();
            for (int i = 0; i < (waitForFetch ? 60 : 1); i++)
            {
                Thread.Sleep(20);
                EngineHost.Step();
            }
            EngineHost.SendToAll("OnApplicationPause", true);
        }

        [Fact]
        public void PausingSchedulesTheShippedRemindersAfterTheDirtyPet()
        {
            // Hygiene 0.3 reaches the 1/4 threshold first, within the four hours of play cooldown.
            PetCareScene.SaveProfile("Ann", PetType.KITTEN, p => p.petData[0].SetNeeds(0.9f, 0.3f, 0.9f));
            DateTime now = DateTime.Now;

            StartAndPause(true);

            Assert.Equal(Resources.Load<TextAsset>("App/Notifications").text, File.ReadAllText(SavedFile));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, LocalNotification.Requests.Select(r => r.Id));
            Assert.Single(LocalNotification.Requests.Select(r => r.Title).Distinct());
            AssertSchedule(now, new Reminder { Message = Dirty, Slots = NeedSlots, Play = 240, Cooldown = 720, Offset = 30, Max = 3 }, Static);
            // Coming back cancels them all; leaving again schedules them anew.
            EngineHost.SendToAll("OnApplicationPause", false);
            Assert.Empty(LocalNotification.Requests);
            EngineHost.SendToAll("OnApplicationPause", true);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, LocalNotification.Requests.Select(r => r.Id));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ASavedFileIsReadAndTheSoonestNeedAcrossProfilesPushesTheFirstReminder()
        {
            // A file from an earlier run (CRLF lines): a reminder every three hours, no play cooldown, no random offset.
            string[] everyThreeHours = new[] { "Su", "Mo", "Tu", "We", "Th", "Fr", "Sa" }
                .SelectMany(d => Enumerable.Range(0, 8).Select(h => d + "-" + (h * 3).ToString("00") + "00")).ToArray();
            string text = string.Join("\r\n", "type=Need", "hunger=" + Hungry, "hygiene=" + Dirty, "fun=" + Bored,
                "showTimes=" + string.Join(" ", everyThreeHours), "threshold=4", "playCooldown=0", "notificationCooldown=200",
                "randomTimeOffset=0", "maxQueued=2", "", "type=Static", "message=" + Misses, "showTimes=We-0915",
                "playCooldown=0", "notificationCooldown=0", "randomTimeOffset=0", "maxQueued=1", "");
            File.WriteAllText(SavedFile, text);
            // The first profile's pet is due first for fun, (0.75 - 0.25) / 3.9682538e-05 = 12600 s from now; the
            // second profile's mouse sooner, for hygiene, (0.5 - 0.25) / 2.2222222e-05 = 11250 s from now.
            PetCareScene.SaveProfile("Ann", PetType.KITTEN, p => p.petData[0].SetNeeds(0.75f, 0.75f, 0.75f));
            PetCareScene.SaveProfile("Bob", PetType.PUPPY, p =>
            {
                p.petData[0].SetNeeds(0.9f, 0.9f, 0.9f);
                p.petData.Add(new PetData("Max", PetType.MOUSE));
                p.petData[1].SetNeeds(1f, 0.5f, 1f);
            });
            DateTime now = DateTime.Now;

            StartAndPause(true);

            Assert.Equal(text, File.ReadAllText(SavedFile));
            AssertSchedule(now, new Reminder { Message = Dirty, Slots = everyThreeHours, Play = 0, Cooldown = 200, Max = 2, ExpiresIn = 11250 },
                new Reminder { Message = Misses, Slots = new[] { "We-0915" }, Max = 1 });
        }

        [Theory]
        [InlineData(false)] // no saved profile: no pet to remind of
        [InlineData(true)]  // a profile without pets: no need found
        public void WithoutPetsOnlyTheStaticRemindersAreSent(bool profileWithoutPets)
        {
            if (profileWithoutPets)
            {
                PetCareScene.SaveProfile("Ann", PetType.KITTEN, p => p.petData.Clear());
            }
            DateTime now = DateTime.Now;

            StartAndPause();

            AssertSchedule(now, Static);
        }

        [Theory]
        [InlineData("OnApplicationQuit", null, 5)]
        [InlineData("OnApplicationPause", false, 0)] // coming back to the app sends nothing
        public void QuittingSchedulesAndResumingDoesNot(string message, object argument, int count)
        {
            PetCareScene.SaveProfile("Ann", PetType.KITTEN, p => p.petData[0].SetNeeds(0.9f, 0.3f, 0.9f));
            StartScenes.BuildFirstScene();
            EngineHost.SendToAll(message, argument);
            Assert.Empty(LocalNotification.Requests); // before the first frame nothing is set up

            EngineHost.Step();
            EngineHost.SendToAll(message, argument);
            Assert.Equal(count, LocalNotification.Requests.Count);
        }
    }
}
