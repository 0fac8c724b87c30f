/*
 * Drives the pet-care scene through the engine host to check the fun toys and the tappable
 * background. WithToy stocks one fun item, sets the mouse pet's fun to 0.2 and opens the fun
 * shelf. Each toy test then picks the toy off the shelf, drags and releases it, steps frames and
 * fakes 2D contacts, and reads the fun need and the play counter that Plays returns. The scenery
 * tests tap world points through Tap and check seesaw angles, sprite swaps, animator speed and the
 * ground splash. The last test runs two looping movers on their own, without a care scene.
 */
using System.Linq;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The toys (ball, basketball with its hoop, jumping rope) and the tappable scenery.</summary>
    public class ToySceneryTests : EngineTest
    {
        /// <summary>
        /// Builds a profile with one fun item of the given id, so that item becomes the fun shelf's
        /// first child once the shelf opens. The 0.2 fun baseline lets later checks show each
        /// play's step, such as 0.2 to 0.25 to 0.3.
        /// </summary>
        static CareHandles WithToy(string id)
        {
            CareHandles h = CareScene.Start(p =>
            {
                p.AddItem(new ItemData(id, 1, 0, 0, 10, 5), NeedType.FUN);
                p.GetPet(PetType.MOUSE).funNeedPercentage = 0.2f;
            });
            CareScene.Open(h.FunButton);
            return h;
        }

        /// <summary>
        /// A stat that was never recorded reads as zero, so tests can assert 0 plays before any
        /// play has happened.
        /// </summary>
        static int Plays(CareHandles h)
        {
            Stat stat = h.Profile.statTracker.Get("numberOfTimesPlay");
            return stat != null ? stat.intValue : 0;
        }

        [Fact]
        public void BallDroppedOverTheHeadIsHeadedBackEachBounceAddsFunAndAMissEndsIt()
        {
            CareHandles h = WithToy("fun_ball");
            var ball = (Ball)CareScene.Pick(h.FunShelf.childItems[0]);
            Collider2D col = ball.GetComponentInChildren<Collider2D>();
            // Drags from a fixed screen point to the screen position two world units above the
            // head centre, so the ball is released over the pet's head.
            CareScene.Move(new Vector2(900, 500), h.ScreenOf(h.Avatar.headCenterPoint.position + Vector3.up * 2f));
            CareScene.Release();
            // The jump trigger: the animator plays "play jump"; the ball falls onto the head.
            Assert.True(h.Avatar.animator.GetBool("play jump"));
            EngineHost.SetAnimatorState(h.Avatar.animator, "play jump");
            // Steps up to 60 frames until the ball falls below y 3.45, then fakes the contact with
            // the head collider instead of waiting for physics.
            Assert.True(EngineHost.StepUntil(() => ball.transform.position.y < 3.45f, 60));
            Assert.True(EngineHost.BeginContact2D(col, h.Avatar.headCollider));
            // One header adds 0.05 fun, taking it from 0.2 to 0.25, and raises the play count to
            // 1.
            Assert.Equal(0.25f, h.Pet.funNeed.percentage, 3);
            Assert.Equal(1, Plays(h));

            // Caught in the second half of its flight, it flies back and the pet heads it again as it arrives.
            Assert.True(EngineHost.StepUntil(ball.IsClickable, 200));
            EngineHost.Click(h.ScreenOf(ball.transform.position));
            EngineHost.Step(2);
            // Two frames after the click the ball no longer accepts clicks while it flies back
            // toward the pet.
            Assert.False(ball.IsClickable());
            // The return flight counts as arrived once the ball is within half a unit of the
            // avatar's highest head position.
            Assert.True(EngineHost.StepUntil(() => (ball.transform.position - (Vector3)h.Avatar.maxHeadPosition).magnitude < 0.5f, 200));
            Assert.True(EngineHost.BeginContact2D(col, h.Avatar.headCollider));
            // The second header adds another 0.05, taking fun from 0.25 to 0.3, and the play count
            // becomes 2.
            Assert.Equal(0.3f, h.Pet.funNeed.percentage, 3);
            Assert.Equal(2, Plays(h));

            // Not caught: it lands on the floor, which splashes.
            Collider2D floor = h.Floor;
            Assert.True(EngineHost.StepUntil(() => ball.transform.position.y <= floor.transform.position.y, 300));
            // Once the ball drops to the floor's height it takes the floor's sorting order, so it
            // draws at floor depth.
            Assert.Equal(floor.GetComponent<BackgroundFloor>().sortingOrder, ball.GetComponentInChildren<SpriteRenderer>().sortingOrder);
            Assert.True(EngineHost.BeginContact2D(col, floor));
            ParticleSystem splash = h.Background.GetComponent<BackgroundEmitter>().particles;
            Assert.True(splash.isPlaying);
            // The splash is moved to the ball's landing point in x and y.
            Assert.Equal((Vector2)ball.transform.position, (Vector2)splash.transform.position);
            EngineHost.Step();
            // Unity's overloaded equality makes a destroyed object compare equal to null. That is
            // how the test sees the ball removed one frame after landing.
            Assert.True(ball == null);
            Assert.Null(Object.FindObjectOfType<OutsideIndicatorGeneric>());
            // The miss adds no play, so the count stays at 2.
            Assert.Equal(2, Plays(h));
            // Errors raised during the frames are gathered in EngineHost.Exceptions, and an empty
            // list means the run threw nothing.
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData("fun_ball")]
        [InlineData("fun_jumpingrope")]
        public void ToyDroppedAwayFromThePetIsPutAway(string id)
        {
            CareHandles h = WithToy(id);
            UsablePetCareObject toy = CareScene.Pick(h.FunShelf.childItems[0]);
            // World point (5, -2) is away from the pet, so releasing there puts the toy back
            // instead of starting play.
            CareScene.Move(h.ScreenOf(new Vector3(5f, -2f, 0)));
            CareScene.Release();
            EngineHost.Step();

            // The toy is gone and no rope object is left. Fun and the play count are untouched at
            // 0.2 and 0.
            Assert.True(toy == null);
            Assert.Null(GameObject.Find("Rope"));
            Assert.Equal(0.2f, h.Pet.funNeed.percentage, 3);
            Assert.Equal(0, Plays(h));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void BasketballAfterItsTutorialScoresInTheHoopAndEndsOnAMiss()
        {
            CareHandles h = WithToy("fun_basketball");
            var ball = (Basketball)CareScene.Pick(h.FunShelf.childItems[0]);
            // Releasing the basketball where it was picked opens its tutorial. The next frame lets
            // the tutorial object appear under Canvas.
            CareScene.Release();
            EngineHost.Step();
            Collider2D col = ball.GetComponentInChildren<Collider2D>();
            GameObject tutorial = GameObject.Find("Canvas").transform.FindChild("BasketballTutorial(Clone)").gameObject;
            // The scene UI stays hidden while the tutorial shows.
            Assert.False(h.Scene.UI.gameObject.activeSelf);
            Button right = tutorial.transform.Find("Tutorial/PageRightButton").GetComponent<Button>();
            Assert.True(EngineHost.Click(right));
            // Waits 1.5 seconds after turning to page two, so the ball has settled over the head
            // before its position is checked.
            EngineHost.RunSeconds(1.5f);
            // Page 2 holds the ball over the head and shows the aim; page 3 drops it for a demo shot.
            Assert.Equal(h.Avatar.headCenterPoint.position + Vector3.up * 1.5f, ball.transform.position);
            Assert.True(GameObject.Find("Pointer(Clone)").GetComponentInChildren<SpriteRenderer>().enabled);
            Assert.True(GameObject.Find("TrajectoryPoint(Clone)").GetComponent<SpriteRenderer>().enabled);
            Assert.True(EngineHost.Click(right));
            Collider2D shooter = GameObject.Find("ShootCollider").GetComponent<Collider2D>();
            // Waits up to 120 frames for the ball to fall within 0.6 of the shooter's height,
            // where the header contact is faked.
            Assert.True(EngineHost.StepUntil(() => ball.transform.position.y < shooter.transform.position.y + 0.6f, 120));
            // The demo shot goes toward the success point.
            Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
            // Velocity is saved just before the contact, so the shot's added velocity can be
            // isolated as the new velocity minus this one.
            Vector2 falling = body.velocity;
            Assert.True(EngineHost.BeginContact2D(col, shooter));
            // The aim runs from half a unit above the shooter to the first waypoint's success
            // point. The velocity added by the header must lie within half a degree of it.
            Vector2 aim = ball.petShootDirWaypoints[0].successShootPoint - ((Vector2)shooter.transform.position + new Vector2(0, 0.5f));
            Assert.InRange(Vector2.Angle(aim, body.velocity - falling), 0f, 0.5f);
            Assert.True(EngineHost.Click(tutorial.transform.Find("StartPlaying").GetComponent<Button>()));
            EngineHost.Step();
            // Start Playing puts the ball on the floor, shows the scene UI again and destroys the
            // tutorial.
            Assert.Equal(Basketball.BallPhase.OnFloor, ball.currentPhase);
            Assert.True(h.Scene.UI.gameObject.activeSelf);
            Assert.True(tutorial == null);

            BasketballHoop hoop = Object.FindObjectOfType<BasketballHoop>();
            Shoot(h, ball, col, shooter);
            // Waits until the ball passes the hoop's x, then fakes the hoop contact, which marks
            // the shot a success.
            Assert.True(EngineHost.StepUntil(() => ball.transform.position.x >= hoop.transform.position.x, 120));
            Assert.True(EngineHost.BeginContact2D(col, hoop.GetComponent<Collider2D>()));
            Assert.True(ball.shotSuccess);
            // A score of 1 shows as tens sprite 0 and ones sprite 1.
            Assert.Same(hoop.tensDigitSprites[0], hoop.scoreTensDigitUI.sprite);
            Assert.Same(hoop.onesDigitSprites[1], hoop.scoreOnesDigitUI.sprite);
            // A basket adds 0.05 fun, from 0.2 to 0.25, and counts one play.
            Assert.Equal(0.25f, h.Pet.funNeed.percentage, 3);
            Assert.Equal(1, Plays(h));
            EngineHost.RunSeconds(1f);
            // One second after the basket, the hoop object's x scale is 0.9.
            Assert.Equal(0.9f, hoop.hoopObject.localScale.x, 3);
            // After a basket the ball comes down to be thrown again.
            Assert.True(EngineHost.BeginContact2D(col, h.Floor));
            Assert.Equal(Basketball.BallPhase.OnFloor, ball.currentPhase);
            // The floor contact is ended so the next shot starts from a clean contact state.
            EngineHost.EndContact2D(col, h.Floor);

            // A miss lands on the floor and ends the game.
            Shoot(h, ball, col, shooter);
            // This shot goes from the shooter straight to a faked floor contact with no hoop
            // contact, so it counts as a miss.
            Assert.True(EngineHost.BeginContact2D(col, h.Floor));
            Assert.True(h.Background.GetComponent<BackgroundEmitter>().particles.isPlaying);
            EngineHost.Step();
            // The miss destroys both the ball and the hoop and adds no play, so the count stays at
            // 1.
            Assert.True(ball == null);
            Assert.True(hoop == null);
            Assert.Equal(1, Plays(h));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>The player picks the ball up and lets it go over the pet's head; it drops onto the shoot collider
        /// (the pet's header), which shoots it toward the ring.</summary>
        static void Shoot(CareHandles h, Basketball ball, Collider2D col, Collider2D shooter)
        {
            // Presses on the ball and steps one frame so the press registers before the drag
            // toward world point (0, 4.5).
            EngineHost.MouseDown(0, h.ScreenOf(ball.transform.position));
            EngineHost.Step();
            CareScene.Move(h.ScreenOf(new Vector3(0, 4.5f, 0)));
            CareScene.Release();
            // Release over the head puts the ball in BallSet. The header contact that follows
            // turns it to TowardRing.
            Assert.Equal(Basketball.BallPhase.BallSet, ball.currentPhase);
            Assert.True(EngineHost.StepUntil(() => ball.transform.position.y < shooter.transform.position.y + 0.6f, 120));
            Assert.True(EngineHost.BeginContact2D(col, shooter));
            Assert.Equal(Basketball.BallPhase.TowardRing, ball.currentPhase);
        }

        [Fact]
        public void JumpingRopeDroppedOnThePetStartsOnATapAndEachLoopAddsFun()
        {
            CareHandles h = WithToy("fun_jumpingrope");
            var rope = (JumpingRope)CareScene.Pick(h.FunShelf.childItems[0]);
            // The rope is dropped onto the pet's body collider, which sets it up but does not
            // start it.
            CareScene.Move(new Vector2(900, 500), h.ScreenOf(h.Avatar.bodyCollider.transform.position));
            CareScene.Release();
            Assert.NotNull(GameObject.Find("Rope"));
            EngineHost.RunSeconds(1f);
            // A second of waiting after the drop adds no play, because the rope waits for a tap.
            Assert.Equal(0, Plays(h));

            // A tap at screen point (900, 300) starts the rope.
            EngineHost.Click(new Vector2(900, 300));
            // Two loops: two seconds, then a tenth less.
            EngineHost.RunSeconds(4f);
            // Loops of 2 and 1.8 seconds end by 3.8 seconds, inside the 4 seconds run, so two
            // plays count and fun goes from 0.2 to 0.3.
            Assert.Equal(2, Plays(h));
            Assert.Equal(0.3f, h.Pet.funNeed.percentage, 3);
            // The pet jumps only on a tap. Its play jump flag is off until the second tap sets it.
            Assert.False(h.Avatar.animator.GetBool("play jump"));
            EngineHost.Click(new Vector2(900, 300));
            EngineHost.Step(2);
            Assert.True(h.Avatar.animator.GetBool("play jump"));

            // The rope catching the pet ends it.
            Collider2D col = rope.GetComponentInChildren<Collider2D>(true);
            // The rope's collider starts disabled, which is why the search includes inactive
            // children. The test waits up to 200 frames for it to switch on.
            Assert.True(EngineHost.StepUntil(() => col.enabled, 200));
            // The faked contact with the body means the rope caught the pet. Within half a second
            // the rope and its Rope object are gone.
            Assert.True(EngineHost.BeginContact2D(col, h.Avatar.bodyCollider));
            EngineHost.RunSeconds(0.5f);
            Assert.True(rope == null);
            Assert.Null(GameObject.Find("Rope"));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Clicks the screen point of a world position, then steps two frames so the tapped object
        /// has reacted before the caller checks it.
        /// </summary>
        static void Tap(CareHandles h, Vector3 world)
        {
            EngineHost.Click(h.ScreenOf(world));
            EngineHost.Step(2);
        }

        [Fact]
        public void TappedSceneryReactsAndTheEmptyGroundSplashes()
        {
            CareHandles h = CareScene.Start();
            BackgroundSeesaw seesaw = h.Scenery<BackgroundSeesaw>();
            Tap(h, seesaw.seesaw.transform.position);
            EngineHost.RunSeconds(1f);
            // The first tap tips the seesaw to 345 degrees, which is minus 15. The second tap tips
            // it to 15.
            Assert.Equal(345f, seesaw.seesaw.transform.eulerAngles.z, 1);
            Tap(h, seesaw.seesaw.transform.position);
            EngineHost.RunSeconds(1f);
            Assert.Equal(15f, seesaw.seesaw.transform.eulerAngles.z, 1);

            BackgroundSpriteSwapper swapper = h.Scenery<BackgroundSpriteSwapper>();
            SpriteRenderer flower = swapper.GetComponent<SpriteRenderer>();
            Assert.Same(swapper.sprites[0], flower.sprite);
            // Each tap moves the flower to the next sprite, and after the third it wraps back to
            // sprite 0.
            foreach (int next in new[] { 1, 2, 0 })
            {
                Tap(h, swapper.transform.position);
                Assert.Same(swapper.sprites[next], flower.sprite);
            }

            BackgroundAnimator bush = h.Scenery<BackgroundAnimator>();
            // The bush animator rests at speed 0. A tap sets it to about 2, and it is back at 0
            // within a second.
            Assert.Equal(0f, bush.animator.speed);
            Tap(h, bush.transform.position);
            Assert.InRange(bush.animator.speed, 1.9f, 2f);
            EngineHost.RunSeconds(1f);
            Assert.Equal(0f, bush.animator.speed);

            BackgroundEmitter emitter = h.Background.GetComponent<BackgroundEmitter>();
            // A tap on open ground at (3, -4) plays the splash at that point. It draws one sorting
            // order above the first checked collider's renderer.
            Tap(h, new Vector3(3f, -4f, 0));
            Assert.True(emitter.particles.isPlaying);
            Assert.InRange((emitter.particles.transform.position - new Vector3(3f, -4f, 0)).magnitude, 0f, 0.01f);
            Assert.Equal(emitter.checkColliders[0].GetComponent<Renderer>().sortingOrder + 1, emitter.particles.GetComponent<Renderer>().sortingOrder);

            // With a shelf open the scenery is left alone.
            CareScene.Open(h.FoodButton);
            Tap(h, swapper.transform.position);
            EngineHost.RunSeconds(1f);
            Assert.Same(swapper.sprites[0], flower.sprite);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void SceneryWithNoCollidersListedReactsToTapsOnItsOwnColliders()
        {
            CareHandles h = CareScene.Start();
            // Builds a seesaw and a swing at runtime without any colliders listed on their
            // components. Each must react through the collider on itself or its child.
            var seesaw = new GameObject("Seesaw2");
            seesaw.transform.position = new Vector3(-3f, 2f, 0);
            GameObject board = PetCareScene.Child(seesaw, "Board");
            // The board starts at 15 degrees, and one tap tips it to 345.
            board.transform.rotation = Quaternion.Euler(0, 0, 15f);
            board.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
            seesaw.AddComponent<BackgroundSeesaw>().seesaw = board;
            var swing = new GameObject("Swing");
            swing.transform.position = new Vector3(3f, 2f, 0);
            swing.AddComponent<BoxCollider2D>();
            var oneShot = swing.AddComponent<BackgroundAnimatorOneShot>();
            oneShot.animator = swing.AddComponent<Animator>();
            oneShot.animationNamesToPlay = new[] { "swing" };
            // The swing's animator starts in the still state, and one tap switches it to swing.
            EngineHost.SetAnimatorState(oneShot.animator, "still");
            EngineHost.Step();

            Tap(h, board.transform.position);
            EngineHost.RunSeconds(1f);
            Assert.Equal(345f, board.transform.eulerAngles.z, 1);
            Tap(h, swing.transform.position);
            Assert.True(oneShot.animator.GetCurrentAnimatorStateInfo(0).IsName("swing"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LoopingMoversTurnRoundOnEveryLeg()
        {
            var improved = new GameObject("Cloud").AddComponent<ImprovedMoveTo>();
            improved.loopRepeat = true;
            improved.endPosition = new Vector3(2f, 0, 0);
            // Equal minimum and maximum durations fix each leg at one second, so the half-second
            // samples fall mid-leg.
            improved.minDuration = improved.maxDuration = 1f;
            var dynamic = new GameObject("Bird").AddComponent<DynamicMoveTo>();
            dynamic.loopRepeat = true;
            dynamic.endPosition = new Vector3(2f, 0, 0);
            dynamic.minDuration = dynamic.maxDuration = 1f;
            // Halfway through each of four legs: out facing as placed, back mirrored, out again, back again.
            foreach (float facing in new[] { 1f, -1f, 1f, -1f })
            {
                EngineHost.RunSeconds(0.5f);
                Assert.Equal(facing, improved.transform.localScale.x);
                Assert.Equal(facing, dynamic.transform.localScale.x);
                EngineHost.RunSeconds(0.5f);
            }
        }
    }
}
