/*
 * Exercises the ragdoll demo's components on small bipeds built in code. MakeBiped and Part
 * assemble a root with a Biped, a skinned mesh, health and a tree of BodyParts, and Prefab
 * registers such a builder with EngineHost so that Resources.Load returns it as a prefab. Each
 * test then advances engine time with EngineHost.Step or Run and checks health, ragdoll flags,
 * recorded forces, animation state or the GUI calls kept in GUI.drawn. The base class gives every
 * test a fresh engine, so objects built in one test are gone in the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 17: the ragdoll demo scripts on the ragdoll stand-in; a region per src file.</summary>
    public class RagdollDemoTests : TestBase
    {
        /// <summary>A biped as the demo's prefabs are built: skin, pelvis with a leg and an arm, health; legacy or Mecanim.</summary>
        static GameObject MakeBiped(string name, bool mecanim)
        {
            var root = new GameObject(name, typeof(Biped));
            // The Mecanim variant gets only an Animator. The legacy variant gets an Animation
            // holding a one-second GetUp clip, which the projectile test expects to be playing
            // once the biped recovers.
            if (mecanim) root.AddComponent<Animator>();
            else
            {
                var anim = root.AddComponent<Animation>();
                anim.clip = new AnimationClip("GetUp", 1f);
                anim.AddClip(anim.clip, "GetUp");
                // Turned on here so that the BipedManager test can show that spawned clones come
                // out with animatePhysics off.
                anim.animatePhysics = true;
            }
            var skin = new GameObject("Skin", typeof(SkinnedMeshRenderer));
            skin.transform.SetParent(root.transform, false);
            // The health test follows damage through this material's color, so the skin needs a
            // material.
            skin.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            Biped biped = root.GetComponent<Biped>();
            // Builds pelvis, LeftHip and LeftLowerLeg as one chain, and LeftArm and LeftHand as a
            // second branch under the pelvis. Only the three leg parts go into Biped's fields; the
            // arm and hand are found later by name.
            biped.pelvis = Part(root, "Pelvis").AddComponent<BodyPart>();
            biped.leftHip = Part(biped.pelvis.gameObject, "LeftHip").AddComponent<BodyPart>();
            biped.leftLowerLeg = Part(biped.leftHip.gameObject, "LeftLowerLeg").AddComponent<BodyPart>();
            Part(Part(biped.pelvis.gameObject, "LeftArm").AddComponent<BodyPart>().gameObject, "LeftHand").AddComponent<BodyPart>();
            root.AddComponent<CharacterHealth>();
            return root;
        }

        /// <summary>
        /// Each part sits 0.3 above its parent, so with the root at the origin the lower leg ends
        /// up at y 0.9 (pelvis 0.3, hip 0.6, leg 0.9). The projectile test uses that height for its
        /// contact point.
        /// </summary>
        static GameObject Part(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(BoxCollider));
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = Vector3.up * 0.3f;
            return go;
        }

        /// <summary>
        /// The object returned is whatever Resources.Load gives for the path after registration,
        /// cast to GameObject.
        /// </summary>
        static GameObject Prefab(string path, System.Func<GameObject> build)
        {
            EngineHost.RegisterPrefab(path, build);
            return (GameObject)Resources.Load(path);
        }

        /// <summary>
        /// The MainCamera tag lets Camera.main find it. It is placed at (0, 1, -10) facing +z, and
        /// the launcher test's expected position rests on that.
        /// </summary>
        static void MainCamera()
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 1, -10);
        }

        /// <summary>
        /// Single throws unless exactly one BodyPart under the biped carries the name.
        /// </summary>
        static BodyPart PartNamed(GameObject biped, string name)
        {
            return biped.GetComponentsInChildren<BodyPart>().Single(p => p.name == name);
        }

        #region CharacterHealth.cs
        [Fact]
        public void CharacterHealthShowsDamageInSkinAndAnimatorAndDiesAtZero()
        {
            // Health starts at 1, and the Animator's EnergyLevel float follows it.
            var ogre = MakeBiped("Ogre", true).GetComponent<CharacterHealth>();
            var skin = ogre.GetComponentInChildren<SkinnedMeshRenderer>();
            Animator animator = ogre.biped.animator;
            Assert.Equal((1f, 1f), (ogre.health, animator.GetFloat("EnergyLevel")));
            ogre.ApplyDamage(0.25f);
            ogre.ApplyDamage(0.25f);
            Assert.Equal((0.5f, 0.5f), (ogre.health, animator.GetFloat("EnergyLevel")));
            // After two hits of 0.25, health is 0.5. Red stays at 1 while green and blue drop to
            // the health value, giving (1, 0.5, 0.5).
            Assert.True(skin.material.color == new Color(1f, 0.5f, 0.5f, 1f));
            // A hit larger than the health left stops health at 0, marks the character dead and
            // turns the skin fully red. ResetHealth clears both.
            ogre.ApplyDamage(2f);
            Assert.True(ogre.isDead);
            Assert.Equal(0f, ogre.health);
            Assert.True(skin.material.color == Color.red);
            ogre.ResetHealth();
            Assert.False(ogre.isDead);
            Assert.True(skin.material.color == Color.white);
        }
        #endregion

        #region Projectile.cs
        [Fact]
        public void AProjectileOnALegHurtsRagdollsAndPushesTheBipedWhichGetsUpFiveSecondsLater()
        {
            GameObject knight = MakeBiped("Knight", false);
            var health = knight.GetComponent<CharacterHealth>();
            var stone = new GameObject("Stone", typeof(Rigidbody), typeof(SphereCollider), typeof(Projectile)).GetComponent<Projectile>();
            stone.destructionPrefab = Prefab("Effects/Puff", () => new GameObject("Puff"));
            // The stone has mass 2 and moves at 10 along -z.
            stone.rigidbody.velocity = new Vector3(0, 0, -10);
            stone.rigidbody.mass = 2f;
            BodyPart shin = PartNamed(knight, "LeftLowerLeg");
            Vector3 contact = new Vector3(0, 0.9f, 0.1f);

            // Enter reports the stone reaching the shin's collider. The single hit costs 0.05
            // health, puts the biped into ragdoll and adds a RagdollTimer set to 5 s.
            EngineHost.Enter(shin.gameObject, stone.gameObject, contact);
            Assert.Equal(0.95f, health.health, 4);
            Assert.True(health.biped.isRagdoll);
            Assert.Equal(5f, knight.GetComponent<RagdollTimer>().timeToSpendRagdoll);
            // Exactly one force reaches the shin's ragdoll body: -10000 along z, the stone's
            // direction of travel, applied at the contact point.
            Rigidbody.AddedForce push = Assert.Single(shin.ragdoll.rigidbody.addedForces);
            Assert.Equal((new Vector3(0, 0, -10000), contact), (push.force, push.position));
            // The stone is destroyed during this step, and Unity's overloaded == makes the
            // destroyed component compare equal to null. The puff prefab's clone is now in the
            // scene.
            EngineHost.Step();
            Assert.True(stone == null);
            Assert.NotNull(GameObject.Find("Puff(Clone)"));

            // At 4.8 s after the hit the biped is still down. Another 0.3 s passes the 5 s mark:
            // the biped leaves ragdoll, plays GetUp, and the timer removes itself.
            EngineHost.Run(4.8f);
            Assert.True(health.biped.isRagdoll);
            EngineHost.Run(0.3f);
            Assert.False(health.biped.isRagdoll || shin.isRagdoll);
            Assert.True(knight.GetComponent<Animation>().IsPlaying("GetUp"));
            Assert.Null(knight.GetComponent<RagdollTimer>());
        }
        #endregion

        #region RagdollTimer.cs
        [Fact]
        public void RagdollTimerHoldsALimbThenBlendsItBackAndRemovesItself()
        {
            GameObject knight = MakeBiped("Knight", false);
            BodyPart arm = PartNamed(knight, "LeftArm"), hand = PartNamed(knight, "LeftHand");
            // Duplicate mode returns the limb's parts, and the timer takes charge of them through
            // SetLimb.
            BodyPart[] limb = arm.EnableRagdoll(EnableRagdollMode.Duplicate);
            var timer = arm.gameObject.AddComponent<RagdollTimer>();
            timer.SetLimb(limb);
            timer.timeToSpendRagdoll = 1f;
            timer.blendToFKTime = 0.5f;
            EngineHost.Run(0.5f);
            // Halfway through the 1 s hold, a blend weight forced down to 0.2 is back at 1 after
            // one step, so the hold keeps the limb fully physical each frame.
            hand.mimic.blendWeight = 0.2f;
            EngineHost.Step();
            Assert.Equal(1f, hand.mimic.blendWeight);
            // About 1.1 s in, the hold is over and the 0.5 s blend is under way. The weight is
            // falling, but the hand is still a ragdoll.
            EngineHost.Run(0.6f);
            Assert.InRange(hand.mimic.blendWeight, 0.5f, 0.99f);
            Assert.True(hand.isRagdoll);
            // Past 1.5 s the blend has ended: the weight is 0, both parts are animated again, the
            // timer is gone, and the biped as a whole is out of ragdoll.
            EngineHost.Run(0.5f);
            Assert.False(arm.isRagdoll || hand.isRagdoll);
            Assert.Equal(0f, hand.mimic.blendWeight);
            Assert.Null(arm.GetComponent<RagdollTimer>());
            Assert.False(knight.GetComponent<Biped>().isRagdoll);
        }
        #endregion

        #region BipedManager.cs
        [Fact]
        public void BipedManagerLinesUpItsBipedsShowsTheirHealthAndRevivesTheDead()
        {
            MainCamera();
            GameObject knight = Prefab("Bipeds/Knight", () => MakeBiped("Knight", false));
            GameObject ogre = Prefab("Bipeds/Ogre", () => MakeBiped("Ogre", true));
            // Turned on so that the check below shows the manager turning it off on the Animator
            // as well as on the legacy Animation.
            ogre.GetComponent<Animator>().animatePhysics = true;
            var manager = new GameObject("Manager").AddComponent<BipedManager>();
            manager.prefabs = new[] { knight.GetComponent<CharacterHealth>(), ogre.GetComponent<CharacterHealth>() };
            // Clearing before each step leaves only that frame's GUI calls in GUI.drawn.
            GUI.ClearDrawn();
            // One step spawns one clone per prefab. Ordered by x, the clones sit at -0.5 and 0.5,
            // one unit apart around the origin.
            EngineHost.Step();
            CharacterHealth[] bipeds = Object.FindObjectsOfType<CharacterHealth>().OrderBy(c => c.transform.position.x).ToArray();
            Assert.Equal(new[] { "Knight(Clone)", "Ogre(Clone)" }, bipeds.Select(b => b.name));
            Assert.Equal(new[] { -0.5f, 0.5f }, bipeds.Select(b => b.transform.position.x));
            Assert.False(bipeds[0].GetComponent<Animation>().animatePhysics || bipeds[1].GetComponent<Animator>().animatePhysics);
            // Distinct folds repeated draws of the same label within the step into one. Each label
            // shows the clone's name and its health as a percent.
            Assert.Equal(new[] { "Knight(Clone): 100%", "Ogre(Clone): 100%" }, GUI.drawn.Select(d => d.Key).Distinct());

            // The ogre is killed, left in ragdoll and has its Animator off. The next step draws a
            // Revive button with its name at (5, 32), 200 by 22.
            CharacterHealth dead = bipeds[1];
            dead.ApplyDamage(1f);
            dead.biped.EnableRagdoll();
            dead.biped.animator.enabled = false;
            GUI.ClearDrawn();
            EngineHost.Step();
            Assert.Contains(new System.Collections.Generic.KeyValuePair<string, Rect>("Revive Ogre(Clone)", new Rect(5, 32, 200, 22)), GUI.drawn);
            // The queued click is handled in the next step: the Animator is back on with IsRagdoll
            // and IsSupine set, and health is full. One step later IsRagdoll is cleared and the
            // biped is out of ragdoll.
            GUI.QueueClick("Revive Ogre(Clone)");
            EngineHost.Step();
            Animator animator = dead.biped.animator;
            Assert.True(animator.enabled && animator.GetBool("IsRagdoll") && animator.GetBool("IsSupine"));
            Assert.Equal(1f, dead.health);
            EngineHost.Step();
            Assert.False(animator.GetBool("IsRagdoll") || dead.biped.isRagdoll);
        }
        #endregion

        #region ProjectileLauncher.cs
        [Fact]
        public void ProjectileLauncherThrowsAProjectileFromTheNearPlaneAlongTheClickRay()
        {
            MainCamera();
            var launcher = new GameObject("Launcher").AddComponent<ProjectileLauncher>();
            launcher.projectilePrefab = Prefab("Demo/Stone", () => new GameObject("Stone", typeof(Rigidbody), typeof(SphereCollider), typeof(Projectile))).GetComponent<Projectile>();
            // The tap is acted on only when RunInput processes input.
            EngineHost.Tap(new Vector2(640, 360));
            EngineHost.RunInput();
            Projectile stone = Assert.Single(Object.FindObjectsOfType<Projectile>());
            // The stone starts 0.3 ahead of the camera at (0, 1, -10), which is Unity's default
            // near clip distance. The ray runs straight along +z, so the tap is at the screen's
            // center, and the one force is 750 along that ray.
            Assert.True(stone.transform.position == new Vector3(0, 1, -9.7f));
            Assert.True(Assert.Single(stone.rigidbody.addedForces).force == new Vector3(0, 0, 750));
        }
        #endregion
    }
}
