/*
 * Builds each level prop from bare GameObjects in the engine host, wiring only the fields its
 * component reads, then steps or runs the host and sends trigger enter and exit calls by hand.
 * Several tests call MainController.GameLevelReset in the middle of an action to check that the
 * component returns to a state in which it works again. The Portal test alone boots the full game
 * first, because it needs the actual knight and game camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 6: the golf levels' hazards and props that the host's levels do not hold, each built on its own; a region per src file.</summary>
    public class LevelObjectTests : TestBase
    {
        #region CupMovHandler.cs
        [Fact]
        public void TheCupSpillsAgainAfterALevelResetEvenOneDuringTheSpill()
        {
            var cup = new GameObject("Cup", typeof(Rigidbody)).AddComponent<CupMovHandler>();
            cup.waterEffect = Child(cup.gameObject, "Spill").AddComponent<ParticleSystem>();
            cup.waterPlane = new GameObject("WaterPlane");
            cup.waterTrigger = new GameObject("WaterTrigger");
            cup.maxTime = 2f;
            Rigidbody body = cup.GetComponent<Rigidbody>();
            // Tip gives the cup angular velocity for a single step, then zeroes it, so it makes
            // one short tilt.
            void Tip() { body.angularVelocity = new Vector3(1f, 0f, 0f); EngineHost.Step(); body.angularVelocity = Vector3.zero; }
            EngineHost.Run(1.1f);
            Tip();
            // Running 2.1 seconds passes maxTime of 2, so the spill has ended and both the water
            // trigger and the plane are off.
            EngineHost.Run(2.1f);
            Assert.False(cup.waterTrigger.activeSelf || cup.waterPlane.activeSelf);
            MainController.GameLevelReset();
            Assert.True(cup.waterTrigger.activeSelf);

            Tip();
            EngineHost.Run(1f);
            // A reset 1 second into the spill must still leave plane and trigger both active 1.5
            // seconds later.
            MainController.GameLevelReset();
            EngineHost.Run(1.5f);
            Assert.True(cup.waterPlane.activeSelf && cup.waterTrigger.activeSelf);
        }
        #endregion

        #region RubSoundCreator.cs
        [Fact]
        public void TheRubbingSoundPlaysWhileTheContactLastsAndStopsAfterItsExit()
        {
            var rope = new GameObject("Rope", typeof(AudioSource), typeof(BoxCollider), typeof(RubSoundCreator));
            AudioSource audio = rope.GetComponent<AudioSource>();
            audio.clip = new AudioClip("Rub", 10f);
            var beam = new GameObject("Beam", typeof(BoxCollider), typeof(Rigidbody));
            // The beam moves at 0.5 units a second, the same as the asserted volume.
            beam.GetComponent<Rigidbody>().velocity = new Vector3(0.5f, 0f, 0f);
            EngineHost.Run(1f);
            EngineHost.Enter(rope, beam);
            EngineHost.Run(0.5f);
            Assert.True(audio.isPlaying);
            Assert.Equal(0.5f, audio.volume, 3);
            EngineHost.Exit(rope, beam);
            // The sound must stop within 0.3 seconds of the exit.
            EngineHost.Run(0.3f);
            Assert.False(audio.isPlaying);
        }
        #endregion

        #region ScaleController.cs
        [Fact]
        public void ALevelResetPutsTheDishesOfATurnedScaleBackAsTheyWere()
        {
            ScaleController scale;
            GameObject dish;
            using (EngineHost.Loading())
            {
                scale = new GameObject("Scale").AddComponent<ScaleController>();
                // The scale is turned 90 degrees about Y, so the dish's world rotation differs
                // from its local one, and the reset must restore the world rotation.
                scale.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                scale.harm = Child(scale.gameObject, "Harm").transform;
                dish = Child(scale.harm.gameObject, "Dish");
                dish.transform.localPosition = new Vector3(1f, -0.5f, 0f);
                scale.dishes = new[] { dish.transform };
                scale.animationTime = 0.5f;
            }
            Quaternion start = dish.transform.rotation;
            // LeftDish turns the arm over animationTime of 0.5 seconds, and 2 seconds lets it
            // finish.
            scale.LeftDish();
            EngineHost.Run(2f);
            Assert.NotEqual(0f, scale.harm.localEulerAngles.z);
            MainController.GameLevelReset();
            Assert.Equal(Quaternion.identity, scale.harm.localRotation);
            // The dish must end within 0.1 degrees of its starting world rotation.
            Assert.True(Quaternion.Angle(start, dish.transform.rotation) < 0.1f);
        }
        #endregion

        #region SharkAi.cs
        [Fact]
        public void AResetBeforeTheAttackBeginsSendsTheSharkBackOnPatrol()
        {
            var shark = new GameObject("Shark", typeof(Animation)).AddComponent<SharkAi>();
            shark.animationC = shark.GetComponent<Animation>();
            shark.waypoints = new[] { new GameObject("A").transform, new GameObject("B").transform };
            shark.waypoints[1].position = new Vector3(0f, 0f, 30f);
            (shark.movSpeed, shark.turnSpeed, shark.targetReachDistance) = (4f, 1f, 2f);
            shark.currentState = SharkAi.SharkState.Patrolling;
            EngineHost.Step();
            shark.AttackTarget(new GameObject("Knight"));
            EngineHost.Run(0.5f);
            // The reset comes 0.5 seconds after AttackTarget. A patrolling shark must still be
            // moving between the two later samples.
            shark.GeneralReset();
            EngineHost.Run(1f);
            Vector3 at = shark.transform.position;
            EngineHost.Run(1f);
            Assert.Equal(SharkAi.SharkState.Patrolling, shark.currentState);
            Assert.NotEqual(at, shark.transform.position);
        }
        #endregion

        #region SpringCollider.cs
        [Fact]
        public void TheSpringPushesATurnedBodyAlongItsReflectedVelocityInTheWorld()
        {
            new GameObject("Spring", typeof(BoxCollider), typeof(SpringCollider)).GetComponent<SpringCollider>().drumSound = new FSound { name = "Boing", clip = new AudioClip("Boing", 0.5f) };
            var ball = new GameObject("Ball", typeof(SphereCollider), typeof(Rigidbody));
            ball.transform.position = new Vector3(0f, 1f, 0f);
            // The ball is turned 90 degrees about Z while falling at 5. The expected force points
            // straight up in world space regardless of that turn.
            ball.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            Rigidbody body = ball.GetComponent<Rigidbody>();
            body.velocity = new Vector3(0f, -5f, 0f);
            EngineHost.Enter(GameObject.Find("Spring"), ball);
            Vector3 force = body.addedForces[body.addedForces.Count - 1].force;
            Assert.Equal(new Vector3(0f, 100f, 0f), force);
        }
        #endregion

        #region Portal.cs
        [Fact]
        public void ALevelResetRightAfterAPortalTakesTheKnightCancelsItsTeleport()
        {
            Boot();
            Do("click Close", "click Golf", "click Load", "click New", "wait 3", "click CloseHint", "wait 1");
            Portal portal;
            using (EngineHost.Loading())
            {
                portal = new GameObject("Portal", typeof(AudioSource)).AddComponent<Portal>();
                portal.portal_Gfx = Child(portal.gameObject, "PortalGfx");
                portal.dest_pos = portal.dest_camTarget = new GameObject("Exit").transform;
                portal.dest_pos.position = new Vector3(0f, 5f, 30f);
            }
            // A short wait lets the portal start before Activate.
            Do("wait 0.1");
            portal.Activate(MainController.actualKnight.gameObject);
            Do("wait 0.3");
            // The reset comes 0.3 seconds after the knight is taken. Two seconds later the gfx is
            // back at the origin and the camera is not on the exit target.
            MainController.GameLevelReset();
            Do("wait 2");
            Assert.Equal(Vector3.zero, portal.portal_Gfx.transform.position);
            Assert.NotSame(portal.dest_camTarget, MainController.gameCamera.target);
        }
        #endregion

        #region GameCameraController.cs
        [Fact]
        public void AFollowingCameraStaysBehindItsTarget()
        {
            var camera = new GameObject("Camera", typeof(Camera)).AddComponent<GameCameraController>();
            camera.follow = true;
            camera.ToggleSimpleLookAtMode(false);   // as a level does, at the general speed
            camera.target = new GameObject("Knight").transform;
            camera.target.position = new Vector3(0f, 0f, 100f);
            EngineHost.Run(2f);
            // The target sits at z 100, so after 2 seconds the camera is 10 units behind it at z
            // 90.
            Assert.Equal(90f, camera.transform.position.z, 2);
        }
        #endregion

        #region DoublePortalAnimator.cs
        [Fact]
        public void PortalsRunStraightBetweenPointsAwayFromTheOrigin()
        {
            DoublePortalAnimator portals;
            using (EngineHost.Loading())
            {
                portals = new GameObject("Portals").AddComponent<DoublePortalAnimator>();
                portals.portal1 = Child(portals.gameObject, "Portal1").transform;
                portals.portal2 = Child(portals.gameObject, "Portal2").transform;
                portals.animationPoints = new[] { new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), new Vector3(20f, 0f, 10f), new Vector3(20f, 0f, 0f) }
                    .Select(p => { var t = new GameObject("Point").transform; t.position = p; return t; }).ToArray();
            }
            // 0.3 of the loop of four points is 0.2 of the way from the first point to the second.
            Vector3 p = portals.GetPortalPos(0.3f);
            // The first two points differ only in z, from 0 to 10, so 0.2 of that step gives x 10
            // and z 2.
            Assert.Equal(10f, p.x, 3);
            Assert.Equal(2f, p.z, 3);
        }
        #endregion
    }
}
