/*
 * Drives the AR keet scene through ARScene and checks what the player sees and what gets saved:
 * the marker being found and lost, feeding, the feed and dance waits, flying on the gyro camera,
 * dressing up, singing and dancing, and leaving the scene. Each test opens a fresh scene with
 * ARScene.Open. It then acts through taps, drags, covered virtual buttons and marker status
 * changes. It moves simulated time on with Run or Until before asserting. Most tests end by
 * checking that EngineHost recorded no exceptions during the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalmeDex;
using UnityEngine;
using Vuforia;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ARKeetTests : EngineTest
    {
        /// <summary>
        /// Counts the seeds in play by their RigidbodySleepListener; the test for a button still
        /// waiting expects 0 here, so the seed template made in Build is not counted.
        /// </summary>
        static int Seeds => Object.FindObjectsOfType<RigidbodySleepListener>().Length;

        /// <summary>
        /// Reads the profile back from storage rather than from AppMain, so these assertions check
        /// what was actually written.
        /// </summary>
        static ProfileData Saved(ARScene s) => ProfileSaverLoader.LoadProfileData(s.Profile.profileNumber);

        [Fact]
        public void MarkerFoundShowsTheContentAndLostWithoutGyroHidesItBehindTheHint()
        {
            ARScene s = ARScene.Open();

            Assert.False(s.Hint.activeSelf);
            Assert.True(s.Shadow.GetComponent<Renderer>().enabled);
            // Finding the marker makes its ARTarget the one the game controller acts on.
            Assert.Same(s.Marker.GetComponent<ARTarget>(), ARGameController.GetInstance().activeARTarget);
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Only the first two of the three data sets the scene creates are active; Other_DB
            // stays off.
            Assert.Equal(new[] { s.ImageSet, s.ObjectSet }, tracker.GetActiveDataSets());
            Assert.True(tracker.IsActive);
            // Unity's overloaded == is used because a destroyed DatabaseActivator compares equal
            // to null while the reference itself is not null, which Assert.Null would not see.
            Assert.True(DatabaseActivator.GetInstance() == null);

            // Losing the marker while the keet is not flying pauses it: the animator speed drops
            // to 0, the feed button's collider turns off and there is no switch to the gyro
            // camera.
            s.Track(false);
            Assert.True(s.Hint.activeSelf);
            Assert.False(s.Shadow.GetComponent<Renderer>().enabled);
            Assert.False(s.FeedButton.GetComponent<Collider>().enabled);
            Assert.Equal(0f, s.Keet.animator.speed);
            Assert.False(s.GyroCamera.enabled);

            // Finding the marker again undoes each of these.
            s.Track(true);
            Assert.False(s.Hint.activeSelf);
            Assert.True(s.Shadow.GetComponent<Renderer>().enabled);
            Assert.Equal(1f, s.Keet.animator.speed);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void FeedThrowsTwoSeedsThatTheKeetPecksAwayBeforeItFlies()
        {
            ARScene s = ARScene.Open();

            // Covering the feed button for 1.5 s presses and releases it once, which throws the
            // two seeds.
            s.Cover(s.FeedButton, 1.5f);

            Assert.Equal(2, Seeds);
            Assert.IsType<FeedBehaviour>(s.Keet.activeBehaviour);
            // The feed time is saved at once, and the countdown reads 2:5 and one digit, i.e.
            // between 170 and 179 seconds of the wait remain right after the press.
            Assert.InRange((DateTime.Now - Saved(s).lastARFeed).TotalSeconds, 0, 30);
            Assert.Matches("^2:5\\d$", s.FeedButton.GetComponent<FeedButton>().timeLeftMesh.text);
            // Given up to 30 s, the keet pecks both seeds away and then flies; the state log from
            // ARScene must show exactly two Feed states.
            Assert.True(s.Until(() => s.Keet.activeBehaviour is FlyBehaviour, 30));
            Assert.Equal(0, Seeds);
            Assert.Equal(2, s.States.Count(x => x == "Feed"));
            // Everything logged before the first Feed must be Hop: the keet hops to the seed with
            // no Idle in between.
            Assert.True(s.States.IndexOf("Feed") > 0 && s.States.Take(s.States.IndexOf("Feed")).All(x => x == "Hop"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AButtonPressedWithin180SecondsWaitsAndShowsTheTimeLeft(bool feed)
        {
            // One button is saved as used 55 s ago and the other as never used (default DateTime).
            ARScene s = ARScene.Open(p =>
            {
                p.lastARFeed = feed ? DateTime.Now.AddSeconds(-55) : default(DateTime);
                p.lastARDance = feed ? default(DateTime) : DateTime.Now.AddSeconds(-55);
            });
            ARButton button = feed ? s.FeedButton : s.DanceButton;

            // A tap on a button still waiting starts nothing: 180 s minus the 55 s already passed
            // leaves 125 s, shown as 2:05, hence the 2:0 pattern, and the keet stays idle with no
            // seeds thrown.
            s.Tap(button);

            Assert.Matches("^2:0\\d$", button.GetComponent<ARButtonFunction>().timeLeftMesh.text);
            Assert.False(button.canReceiveInput);
            Assert.IsType<IdleBehaviour>(s.Keet.activeBehaviour);
            Assert.Equal(0, Seeds);
            // The two waits are kept apart: the other, never-used button still accepts input.
            Assert.True((feed ? s.DanceButton : s.FeedButton).canReceiveInput);
        }

        [Fact]
        public void TheKeetFliesTheWaypointsOnTheGyroWhileTheMarkerIsLostThenLandsForTenCoins()
        {
            ARScene s = ARScene.Open();
            // A field of view other than the default, so the gyro camera's copy of it can be
            // recognised later.
            s.ArCamera.fieldOfView = 45f;
            s.Tap(s.FeedButton);
            var fly = s.Keet.GetComponent<FlyBehaviour>();
            // Feeding ends in a flight, and the object tracker is stopped while the keet flies.
            Assert.True(s.Until(() => fly.isFlying, 30));
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            Assert.False(tracker.IsActive);
            // The 1.05 factor allows 5% over one frame's travel at MOVESPEED.
            for (int i = 0; i < 120; i++)
            {
                // Along each curve the keet keeps MOVESPEED: no stall at one sample and jump past the next.
                Vector3 before = s.Keet.transform.position;
                s.Frame();
                Assert.InRange(Vector3.Distance(before, s.Keet.transform.position), 0f, FlyBehaviour.MOVESPEED * EngineHost.FrameDelta * 1.05f);
            }

            // Losing the marker mid-flight hands over to the gyro camera, which takes the AR
            // camera's position, rotation and 45° view. The Pet layer (named in ARScene.Open)
            // leaves the AR camera's culling mask. Unlike in the first test, the animator keeps
            // running.
            s.Track(false);
            Assert.True(s.GyroCamera.enabled);
            Assert.Equal(s.ArCamera.transform.position, s.GyroCamera.transform.position);
            Assert.Equal(s.ArCamera.transform.rotation, s.GyroCamera.transform.rotation);
            Assert.Equal(45f, s.GyroCamera.fieldOfView, 2);
            Assert.Equal(0, s.ArCamera.cullingMask & 1 << LayerMask.NameToLayer("Pet"));
            Assert.True(s.GyroHint.activeSelf);
            Assert.False(s.Hint.activeSelf);
            Assert.Equal(1f, s.Keet.animator.speed);
            // After 2 s on the gyro camera the marker comes back, and the gyro camera and its hint
            // are switched off.
            s.Run(2f);
            s.Track(true);
            Assert.False(s.GyroCamera.enabled);
            Assert.False(s.GyroHint.activeSelf);

            // The flight ends by landing into Idle within 60 s: tracking resumes and the waypoint
            // container is gone.
            Assert.True(s.Until(() => s.Keet.activeBehaviour is IdleBehaviour, 60));
            Assert.True(tracker.IsActive);
            Assert.Null(GameObject.Find("WaypointContainer"));
            // After 4 more seconds the keet is back at the origin, and the 100 starting coins have
            // become 110 on screen and in storage, while the feed button is still waiting.
            s.Run(4f);
            Assert.Equal(Vector3.zero, s.Keet.transform.position);
            Assert.Equal("110", s.CoinText.text);
            Assert.Equal(110, Saved(s).coins);
            Assert.False(s.FeedButton.canReceiveInput);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AHatOrNecklaceDraggedOntoTheKeetIsWornAloneAndAPressOnItTakesItOff()
        {
            ARScene s = ARScene.Open();
            s.Tap(s.DressButton);
            // Opening the stands takes 1.5 s, by which time each has grown to full scale.
            s.Run(1.5f);
            Assert.All(s.Stands, x => Assert.Equal(Vector3.one, x.transform.localScale));

            // Dropping a stand on the head collider puts its hat on: NoHat is hidden, and the
            // stand's model is hidden but stays under the stand.
            s.Drag(s.Stands[0], s.ScreenOf(s.Keet.headCollider));
            Assert.True(s.Hat1.activeSelf);
            Assert.False(s.NoHat.activeSelf);
            Assert.False(s.Stands[0].model.activeSelf);
            Assert.Same(s.Stands[0].transform, s.Stands[0].model.transform.parent);
            // A second hat and then a second necklace replace the first of each. Only one item per
            // slot is worn, and the replaced item's stand shows its model again.
            s.Drag(s.Stands[1], s.ScreenOf(s.Keet.headCollider));
            s.Drag(s.Stands[2], s.ScreenOf(s.Keet.neckCollider));
            s.Drag(s.Stands[3], s.ScreenOf(s.Keet.neckCollider));
            Assert.Equal(new[] { false, true, false, true }, new[] { s.Hat1, s.Hat2, s.Necklace1, s.Necklace2 }.Select(x => x.activeSelf));
            Assert.Equal(new[] { true, false, true, false }, s.Stands.Select(x => x.model.activeSelf));

            // Dragging from the head to a point away from the keet takes the hat off and returns
            // its model to its stand; the necklace in the other slot is untouched.
            s.Drag(s.Keet.headCollider, new Vector2(640, 710));
            Assert.False(s.Hat2.activeSelf);
            Assert.True(s.NoHat.activeSelf);
            Assert.True(s.Stands[1].model.activeSelf);
            Assert.Same(s.Stands[1].transform, s.Stands[1].model.transform.parent);
            Assert.True(s.Necklace2.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AHatLeftUnderTheCameraWhenTheStandsHidIsNotRegisteredTwiceWhenPickedUpAgain()
        {
            ARScene s = ARScene.Open();
            s.Tap(s.DressButton);
            s.Run(1.5f);
            // A finger goes down on the first stand and is held while the Simon Says button is
            // covered, so the stands go away mid-drag.
            EngineHost.MouseDown(0, s.ScreenOf(s.Stands[0]));
            s.Frame();
            s.Cover(s.SimonButton, 1.5f);
            // Lifting the finger then leaves the picked model under the AR camera.
            EngineHost.MouseUp(0, new Vector2(640, 710));
            s.Frame();
            Assert.Same(s.ArCamera.transform, s.Stands[0].model.transform.parent);
            // Closing the tutorial and pressing Back returns to the marker, where the stands are
            // opened again.
            EngineHost.Click(s.CloseTutorial);
            s.Frame();
            EngineHost.Click(s.Back);
            s.Cover(s.DressButton, 1.5f);
            s.Run(1f);

            // Picking the stand up again and dropping it away from the keet puts the model back
            // under its stand.
            s.Drag(s.Stands[0], new Vector2(640, 710));

            Assert.Same(s.Stands[0].transform, s.Stands[0].model.transform.parent);
            // GameContainer's private unParentedGameObjects list is read through reflection and
            // must be empty once the model is back.
            var registered = (List<GameObject>)typeof(GameContainer).GetField("unParentedGameObjects",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(s.Container);
            Assert.Empty(registered);
        }

        [Fact]
        public void SingAndDanceSingsThenDancesThirteenTimesWithThePropsAndPaysTenCoins()
        {
            ARScene s = ARScene.Open();
            // Here the dance button is tapped rather than covered.
            s.Tap(s.DanceButton);
            float pressed = Time.time;
            Assert.IsType<SingAndDanceBehaviour>(s.Keet.activeBehaviour);
            Assert.True(s.Stage.activeSelf);
            Assert.InRange((DateTime.Now - Saved(s).lastARDance).TotalSeconds, 0, 30);

            // DanceStart must come within 12 s of the tap but no sooner than 6 s, the singing that
            // comes first.
            Assert.True(s.Until(() => s.States.Contains("DanceStart"), 12));
            Assert.True(Time.time - pressed >= 6f);
            Assert.True(s.Speakers.activeSelf);
            Assert.True(s.Lights.activeSelf);
            // The routine ends in Idle within 20 s with exactly 13 Dance states logged.
            Assert.True(s.Until(() => s.Keet.activeBehaviour is IdleBehaviour, 20));
            Assert.Equal(13, s.States.Count(x => x == "Dance"));
            // After 4 more seconds the props are gone, the reward is 10 coins on top of 100, and
            // the dance countdown shows between 2:00 and 2:59.
            s.Run(4f);

            Assert.False(s.Speakers.activeSelf);
            Assert.False(s.Lights.activeSelf);
            Assert.False(s.Stage.activeSelf);
            Assert.Equal(110, Saved(s).coins);
            Assert.Matches("^2:[0-5]\\d$", s.DanceButton.GetComponent<ARButtonFunction>().timeLeftMesh.text);
            Assert.False(s.DanceButton.canReceiveInput);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LeavingTheARSceneUnloadsItWithoutErrors()
        {
            ARScene s = ARScene.Open();
            // An empty LoadingScene is registered so the load has something to build.
            EngineHost.RegisterScene("LoadingScene", () => { });
            // Home(false) gets one frame before the LoadingScreen, found by type, opens the
            // loading scene.
            ARGameController.GetInstance().Home(false);
            s.Frame();

            Object.FindObjectOfType<LoadingScreen>().OpenLoadingScene();
            s.Frame();

            Assert.Equal("LoadingScene", Application.loadedLevelName);
            // Unity's == null also holds for destroyed objects, so this checks that the keet and
            // the detection handler went with the AR scene.
            Assert.True(s.Keet == null && s.Detection == null);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
