/*
 * Plays the AR Simon Says game through an ARScene driver. A tap opens the game with its tutorial,
 * and closing the tutorial starts the replays. Each round is answered by tapping the pads in the
 * order of the game's own colorGoal list. Repeat and PressWrong both wait for pad 0 to accept
 * input before pressing, so no press lands while a sequence is still being shown. The tests then
 * check the score text, the coins paid into the profile, the stored best score and the return to
 * idle.
 */
using System.Linq;
using MiniGameApp.AR;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ARSimonSaysTests : EngineTest
    {
        /// <summary>
        /// Runs one frame after tapping the Simon button. The first test expects the Simon
        /// behaviour, all pads and the tutorial's close button to be showing after that frame.
        /// </summary>
        static ARScene OpenTutorial()
        {
            ARScene s = ARScene.Open();
            s.Tap(s.SimonButton);
            s.Frame();
            return s;
        }

        /// <summary>Waits for the replay to end, then repeats it on the pads; false when the input never opened.</summary>
        static bool Repeat(ARScene s)
        {
            // Pad 0 accepting input is taken as the sign that the whole replay has ended.
            if (!s.Until(() => s.Pads[0].canReceiveInput, 20))
            {
                return false;
            }
            // ToArray copies the goal first, so the loop is not disturbed if a tap makes the game
            // change colorGoal.
            foreach (ARSimonSays.ColorType c in s.Simon.colorGoal.ToArray())
            {
                // Pad indices follow the ColorType values, so the cast picks the pad of that
                // color.
                s.Tap(s.Pads[(int)c]);
            }
            return true;
        }

        static void PressWrong(ARScene s)
        {
            Assert.True(s.Until(() => s.Pads[0].canReceiveInput, 20));
            // The press is checked against colorGoal[0], so any pad of another color is a wrong
            // answer. The two seconds let the game-over play out.
            s.Tap(s.Pads.First(p => p.GetComponent<ColorButton>().color != s.Simon.colorGoal[0]));
            s.Run(2f);
        }

        [Fact]
        public void RoundsGrowUntilAWrongPressThenCoinsByRoundsTheBestScoreAndTryAgain()
        {
            ARScene s = OpenTutorial();
            Assert.IsType<SimonSaysBehaviour>(s.Keet.activeBehaviour);
            Assert.False(s.FeedButton.gameObject.activeSelf);
            Assert.All(s.Pads, p => Assert.True(p.gameObject.activeSelf));
            Assert.True(s.CloseTutorial.gameObject.activeInHierarchy);

            Assert.True(EngineHost.Click(s.CloseTutorial));
            // After round n is repeated, the goal holds n colors and n points have been earned.
            for (int round = 1; round <= 3; round++)
            {
                Assert.True(Repeat(s));
                Assert.Equal(round, s.Simon.colorGoal.Count);
                Assert.Equal(round, s.Simon.PointsEarned);
            }
            PressWrong(s);

            // Three rounds give a score of 3 and 5 coins, and four seconds later the profile shows
            // 105 coins.
            Assert.Equal("Score:\n3", s.ScoreText.text);
            Assert.Equal("Coins\nEarned:\n5", s.CoinsText.text);
            Assert.Equal(3, s.Profile.statTracker.Get(ARSimonSays.BEST_SCORE).intValue);
            Assert.All(s.Pads, p => Assert.False(p.gameObject.activeSelf));
            s.Run(4f);
            Assert.Equal(105, s.Profile.coins);

            // Try again hides its own button and empties the goal.
            s.Tap(s.TryAgain);
            Assert.False(s.TryAgain.gameObject.activeSelf);
            Assert.Empty(s.Simon.colorGoal);
            // A try with no round completed still pays 3 coins (105 to 108), and it leaves the
            // best score at 3.
            PressWrong(s);
            s.Run(4f);
            Assert.Equal(108, s.Profile.coins);
            Assert.Equal(3, s.Profile.statTracker.Get(ARSimonSays.BEST_SCORE).intValue);

            EngineHost.Click(s.Back);
            s.Frame();
            Assert.IsType<IdleBehaviour>(s.Keet.activeBehaviour);
            Assert.True(s.FeedButton.gameObject.activeSelf);
            Assert.All(s.Pads, p => Assert.False(p.gameObject.activeSelf));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheReplayWaitsForTheMarkerAndTheEighthRoundEndsTheGameForSeventyCoins()
        {
            ARScene s = OpenTutorial();
            // While the marker is untracked the replay does not start: after four seconds every
            // pad still shows its base sprite and takes no input.
            s.Track(false);
            EngineHost.Click(s.CloseTutorial);
            s.Run(4f);
            Assert.All(s.Pads, p => Assert.Same(p.baseSprite, p.targetRenderer.sprite));
            Assert.False(s.Pads[0].canReceiveInput);
            s.Track(true);

            Assert.True(s.Until(() => s.Pads.Any(p => p.targetRenderer.sprite == p.GetComponent<ColorButton>().keetHighlight), 2f));
            Assert.True(s.Until(() => s.Pads[0].canReceiveInput, 5));
            // The first round is answered by covering the pad for 1.5 seconds instead of tapping,
            // and it still earns the point.
            s.Cover(s.Pads[(int)s.Simon.colorGoal[0]], 1.5f);
            Assert.Equal(1, s.Simon.PointsEarned);
            for (int round = 2; round <= 8; round++)
            {
                Assert.True(Repeat(s));
            }
            s.Run(2f);

            Assert.Equal("Score:\n8", s.ScoreText.text);
            Assert.True(s.TryAgain.gameObject.activeSelf);
            // Ending at the eighth round pays 70 coins, seen as the profile reaching 170 within 12
            // seconds.
            Assert.True(s.Until(() => s.Profile.coins == 170, 12f));
            Assert.Equal(8, s.Profile.statTracker.Get(ARSimonSays.BEST_SCORE).intValue);
        }
    }
}
