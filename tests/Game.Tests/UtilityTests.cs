/*
 * Exercises the game's utility classes one region at a time, through their public members, on
 * objects and curves built in the test. Behaviour that depends on time, such as coroutines,
 * tweens, transform checks and music measures, is advanced with EngineHost.Step and Run.
 * EngineHost.Loading holds back Awake so that fields can be set before it runs. Near compares
 * vectors one component at a time to a number of decimal places, and most expected values are
 * derived from the inputs in the comments that follow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 17: the utilities a caller's code can use, each through its own public members; a region per src file.</summary>
    public class UtilityTests : TestBase
    {
        /// <summary>
        /// Assert.Equal for doubles with a precision rounds both values to that many decimals
        /// before comparing. With 3 digits, differences that disappear at the third decimal pass.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, int digits = 3)
        {
            Assert.Equal(expected.x, actual.x, digits);
            Assert.Equal(expected.y, actual.y, digits);
            Assert.Equal(expected.z, actual.z, digits);
        }

        #region AnimationHelpers.cs
        [Fact]
        public void AnimationHelpersMirrorAndStretchACurveInTimeAndRescaleItsValues()
        {
            var curve = new AnimationCurve(new Keyframe(2, 0, 0, 1), new Keyframe(4, 4, 1, 2), new Keyframe(6, 2, 2, 0)) { preWrapMode = WrapMode.Loop };
            // The keys run from time 2 to time 6, so parameter 0.5 lands halfway, at time 4.
            Assert.Equal(4f, AnimationHelpers.GetTimeAtParameter(curve, 0.5f));
            // Squeezing the 4-second span onto 0 to 1 moves the keys to 0, 0.5 and 1 and
            // multiplies every tangent by 4. The middle key's tangents 1 and 2 become 4 and 8.
            AnimationHelpers.NormalizeCurveDomain(curve);
            var keys = curve.keys;
            Assert.Equal(new[] { 0f, 0.5f, 1f }, keys.Select(k => k.time));
            Assert.Equal((4f, 8f), (keys[1].inTangent, keys[1].outTangent));
            var normalized = new AnimationCurve(curve.keys);
            // Reversing mirrors the curve in time. The values 0, 4, 2 become 2, 4, 0, the curve at
            // 0.2 reads what it read at 0.8 before, and the two wrap modes swap sides: the Loop
            // that was before the curve is now after it.
            AnimationHelpers.ReverseCurve(curve);
            Assert.Equal(new[] { 2f, 4f, 0f }, curve.keys.Select(k => k.value));
            Assert.Equal(normalized.Evaluate(0.8f), curve.Evaluate(0.2f), 4);
            Assert.Equal((WrapMode.ClampForever, WrapMode.Loop), (curve.preWrapMode, curve.postWrapMode));

            // A bump between two keys of value 0 rises to 0.75, which only sampling finds.
            var bump = new AnimationCurve(new Keyframe(0, 0, 0, 3), new Keyframe(1, 0, -3, 0));
            // Halfway between the keys, the Hermite tangent terms give 0.125 × 3 + (-0.125) × (-3)
            // = 0.75. The sampler has to find that peak, while low stays at the keys' 0.
            float high = 0, low = 0;
            AnimationHelpers.GetCurveRange(bump, ref high, ref low, 0.01f);
            Assert.Equal(0.75f, high, 3);
            Assert.Equal(0f, low);
            // high is reset so that the second call, with a step of 0, has to find the peak again.
            high = 0;
            AnimationHelpers.GetCurveRange(bump, ref high, ref low, 0f);   // a step of 0 still ends
            Assert.Equal(0.75f, high, 3);
            // Dividing by the range of 0.75 lifts the peak to 1. Flipping then maps each value v
            // to 1 - v, so the keys go from 0 to 1 and the peak goes from 1 to 0.
            AnimationHelpers.NormalizeCurveRange(bump, 0.01f);
            Assert.Equal(1f, bump.Evaluate(0.5f), 3);
            AnimationHelpers.FlipCurve(bump, 0.01f);
            Assert.Equal(new[] { 1f, 1f }, bump.keys.Select(k => (float)System.Math.Round(k.value, 3)));
            Assert.Equal(0f, bump.Evaluate(0.5f), 3);
        }

        [Fact]
        public void AnimationHelpersSmoothTrimAndSnapshotAPose()
        {
            // ReorderKeyframes sorts the keys by time into 0, 1, 2 with values 0, 2, 2. Smoothing
            // gives out tangents of 2 at the start (0 to 2 over 1), 1 in the middle (0 to 2 over
            // 2) and 0 at the end (2 to 2).
            var curve = new AnimationCurve(AnimationHelpers.ReorderKeyframes(new[] { new Keyframe(2, 2), new Keyframe(0, 0), new Keyframe(1, 2) }));
            AnimationHelpers.SmoothAnimationCurveTangents(curve);
            Assert.Equal(new[] { 2f, 1f, 0f }, curve.keys.Select(k => k.outTangent));

            // Frames 15 to 45 at 30 fps are 0.5 s to 1.5 s. The cut is shifted to start at 0 and
            // keeps the source key at 1 s as its middle key. Its end keys take the source curve's
            // values at the cut points, and the first end key gets an out tangent of 2.25.
            AnimationCurve trimmed = AnimationHelpers.GetTrimmedCurve(curve, 15, 45, 30f, 1e-3f);
            Assert.Equal(new[] { 0f, 0.5f, 1f }, trimmed.keys.Select(k => k.time));
            Assert.Equal(new[] { curve.Evaluate(0.5f), 2f, curve.Evaluate(1.5f) }, trimmed.keys.Select(k => k.value));
            Assert.Equal(2.25f, trimmed.keys[0].outTangent, 2);
            // The overload that takes seconds directly gives an equal curve, and AreCurvesEqual
            // still tells the cut apart from the uncut curve.
            Assert.True(AnimationHelpers.AreCurvesEqual(trimmed, AnimationHelpers.GetTrimmedCurve(curve, 0.5f, 1.5f, 1e-3f)));
            Assert.False(AnimationHelpers.AreCurvesEqual(trimmed, curve));

            var body = new GameObject("Body", typeof(Animation));
            Transform hand = Child(Child(body, "Arm"), "Hand").transform;
            hand.localPosition = new Vector3(0, 0.5f, 0);
            // The snapshot records the current transforms as a 1 s ClampForever clip with two
            // equal keys per property. Paths are relative to the Animation's object, with an empty
            // path for that object itself.
            AnimationClip pose = AnimationHelpers.CreatePoseSnapshot(body.GetComponent<Animation>());
            Assert.Equal((1f, WrapMode.ClampForever), (pose.length, pose.wrapMode));
            AnimationCurve handY = pose.GetCurve("Arm/Hand", typeof(Transform), "localPosition.y");
            Assert.Equal(new[] { 0.5f, 0.5f }, handY.keys.Select(k => k.value));
            Assert.Equal(1f, pose.GetCurve("", typeof(Transform), "localScale.x").Evaluate(0.5f));
            Assert.NotNull(pose.GetCurve("Arm", typeof(Transform), "localRotation.w"));
        }
        #endregion

        #region BallisticsUtils.cs
        [Fact]
        public void BallisticsUtilsAimATossFlyAShotAndLeadAMovingTarget()
        {
            Physics.gravity = new Vector3(0, -10, 0);
            // A 10 m toss at 10 m/s under gravity 10 is exactly the maximum range v²/g, so 45° is
            // the only angle. Both times are 10 / (10 cos 45°) = 1.41421 s, and the direction is
            // (0.70711, 0.70711, 0).
            var toss = BallisticsUtils.ComputeToss(new Vector3(1, 2, 3), new Vector3(11, 2, 3), 10, true, true, 0);
            Assert.False(toss.outOfRange || toss.lineCastHit);
            Assert.Equal(1.41421f, toss.shortestFlyTime, 3);
            Assert.Equal(1.41421f, toss.longestFlyTime, 3);
            Near(new Vector3(0.70711f, 0.70711f, 0), toss.shortestPathDir);
            // At 5 m/s the reach is 2.5 m, short of the 10 m needed, so the toss is out of range
            // and longestPathDir holds the raw offset to the target.
            var far = BallisticsUtils.ComputeToss(Vector3.zero, new Vector3(10, 0, 0), 5, false, true, 0);
            Assert.True(far.outOfRange);
            Assert.Equal(new Vector3(10, 0, 0), far.longestPathDir);

            // Speed 12.5 along (0.6, 0.8) is 7.5 across and 10 up. That gives 2 s in the air and a
            // landing 15 m away at launch height.
            var shot = BallisticsUtils.ComputeBallistic(Vector3.zero, new Vector3(0.6f, 0.8f, 0), 12.5f, true, 0);
            Assert.False(shot.lineCastHit);
            Near(new Vector3(15, 0, 0), shot.landPoint);

            // From 10, 2 and 0.5, InstantVelocity gives 2.5 on x.
            Assert.Equal(new Vector3(2.5f, 0, 0), BallisticsUtils.InstantVelocity(new Vector3(10, 0, 0), 2, 0.5f));
            // Drag of 0.99 per 0.02 s step over 1 s is 50 steps, leaving 10 × 0.99^50 on x.
            // Gravity adds -10 on y, undragged.
            Near(new Vector3(10 * Mathf.Pow(0.99f, 50), -10, 0), BallisticsUtils.BulletVelocity(new Vector3(10, 0, 0), Physics.gravity, 0.99f, 0.02f, 1f));
            // The path is the velocity's integral: the dragged 10 m/s covers 0.02 (0.99^50 - 1) / ln 0.99 s, gravity drops it 5 m.
            Near(new Vector3(1 + 10 * 0.02f * (Mathf.Pow(0.99f, 50) - 1) / (float)System.Math.Log(0.99), -5, 0),
                BallisticsUtils.BulletPosition(new Vector3(1, 0, 0), new Vector3(10, 0, 0), Physics.gravity, 0.99f, 0.02f, 1f));
            // The target is 20 m away and moves at 4 m/s along z. It is led by the 0.5 s a 40 m/s
            // shot needs to cover the current distance, in which it moves 2 on z. That gives
            // direction (20, 0, 2) from the shooter and intercept point (21, 0, 2).
            Near(new Vector3(20, 0, 2), BallisticsUtils.InterceptDirection(new Vector3(1, 0, 0), new Vector3(21, 0, 0), new Vector3(0, 0, 4), 40));
            Near(new Vector3(21, 0, 2), BallisticsUtils.InterceptPosition(new Vector3(1, 0, 0), new Vector3(21, 0, 0), new Vector3(0, 0, 4), 40));
        }
        #endregion

        #region FTools.cs
        [Fact]
        public void FToolsWaitOnRealTimeOrOnGameTime()
        {
            var mono = new GameObject("FMonoTools", typeof(FMonoTools)).GetComponent<FMonoTools>();
            var done = new List<string>();
            IEnumerator Wait(IEnumerator wait, string name) { yield return wait; done.Add(name); }
            // One step runs before the waits start.
            EngineHost.Step();
            // With timeScale at 0, only the real-time wait advances: nothing is done at 0.4 s, and
            // "real" is done at 0.6 s. The game-time wait finishes only after the scale is back at
            // 1 and 0.6 s more pass.
            Time.timeScale = 0f;
            mono.StartCoroutine(Wait(FTools.FWaitForSeconds(0.5f), "real"));
            mono.StartCoroutine(Wait(FTools.FWaitForSecondsRegular(0.5f), "game"));
            EngineHost.Run(0.4f);
            Assert.Empty(done);
            EngineHost.Run(0.2f);
            Assert.Equal(new[] { "real" }, done);
            Time.timeScale = 1f;
            EngineHost.Run(0.6f);
            Assert.Equal(new[] { "real", "game" }, done);
        }

        [Fact]
        public void FMonoToolsIsFoundBeforeItsAwakeRuns()
        {
            bool fired = false;
            // Inside Loading the object exists but its Awake has not run. An FInvoke made at that
            // point still fires once 0.1 s have passed after loading ends.
            using (EngineHost.Loading())
            {
                new GameObject("FMonoTools", typeof(FMonoTools));
                FMonoTools.FInvoke(() => fired = true, 0.1f);   // as another object's Awake may, before this one's
            }
            EngineHost.Run(0.2f);
            Assert.True(fired);
        }

        [Fact]
        public void FToolsTestLayersAnglesAndPointsInAScaledTurnedBox()
        {
            var box = new GameObject("Box", typeof(BoxCollider)) { layer = 5 };
            // Layer 5 matches only the mask with bit 1 << 5 set.
            Assert.True(FTools.IsInLayerMask(box, 1 << 5));
            Assert.False(FTools.IsInLayerMask(box, 1 << 4));
            // RoundFloat keeps two decimals. In the angle checks, -30 wraps to 330 in the
            // positive-only form, and 270 becomes -90 in NormalizeEuler.
            Assert.Equal(1.23f, FTools.RoundFloat(1.23456f, 2));
            Assert.Equal((330f, -90f), (FTools.NormalizeAnglePositiveOnly(-30f), FTools.NormalizeEuler(270f)));

            box.transform.position = new Vector3(5, 0, 0);
            box.transform.rotation = Quaternion.Euler(0, 90, 0);
            box.transform.localScale = Vector3.one * 2;
            var collider = box.GetComponent<BoxCollider>();
            collider.center = new Vector3(0, 0, 1);   // the collider spans x 6..8 in the world
            // The collider's center (0, 0, 1), scaled by 2 and turned 90° about y, lands at x 7.
            // So 7.8 is inside the box and 5.2 is outside it.
            Assert.True(FTools.IsPointInBoxOriented(new Vector3(7.8f, 0, 0), collider));
            Assert.False(FTools.IsPointInBoxOriented(new Vector3(5.2f, 0, 0), collider));
            // FTools.TransformPoint turns (0, 0, 1) into (1, 0, 0) and adds the position (5, 0,
            // 0), giving 6 with no scale of 2 applied. InverseTransformPoint reverses the same
            // mapping.
            Near(new Vector3(6, 0, 0), FTools.TransformPoint(box.transform, new Vector3(0, 0, 1)));
            Near(new Vector3(0, 0, 1), FTools.InverseTransformPoint(box.transform, new Vector3(6, 0, 0)));
        }
        #endregion

        #region FScreenController.cs
        [Fact]
        public void FScreenControllerRestoresTheFirstSavedModeAndTimeout()
        {
            UnityEngine.Screen.sleepTimeout = 30;
            FScreenController.SetWindowedMode();
            // The second SetWindowedMode leaves the first saved mode in place, so restoring
            // returns to full screen.
            FScreenController.SetWindowedMode();
            Assert.False(UnityEngine.Screen.fullScreen);
            FScreenController.RestoreFullScreenMode();
            Assert.True(UnityEngine.Screen.fullScreen);
            // NeverSleep sets -1. After SystemSetting, RestoreSleepTimeout still returns the 30
            // saved before the first custom setting.
            FScreenController.SetCustomSleepTimeout(FScreenController.SleepTimeout.NeverSleep);
            Assert.Equal(-1, UnityEngine.Screen.sleepTimeout);
            FScreenController.SetCustomSleepTimeout(FScreenController.SleepTimeout.SystemSetting);
            FScreenController.RestoreSleepTimeout();
            Assert.Equal(30, UnityEngine.Screen.sleepTimeout);
            // Leaves the timeout at -2, Unity's value for the system setting.
            UnityEngine.Screen.sleepTimeout = -2;
        }
        #endregion

        #region GridObjectPlacer.cs
        [Fact]
        public void GridObjectPlacerCountsWholeCellsOnAwakeAndRecountsWhenDrawn()
        {
            GridObjectPlacer grid;
            using (EngineHost.Loading())
            {
                // The fields are set inside Loading so that Awake counts with them. 1.6 / 0.5
                // gives 3 whole cells across and 1.2 / 0.5 gives 2 down, 6 in all.
                grid = new GameObject("Grid").AddComponent<GridObjectPlacer>();
                grid.cellSize = 0.5f;
                grid.mainGridRect = new Rect(0, 0, 1.6f, 1.2f);
            }
            Assert.Equal(6, grid.GetCellCount());
            // Widening to 2 gives 4 cells across, and DrawGrid recounts to 8.
            grid.mainGridRect = new Rect(0, 0, 2f, 1.2f);
            grid.DrawGrid();
            Assert.Equal(8, grid.GetCellCount());
        }
        #endregion

        #region SimplePool.cs, SimplePoolObject.cs
        [Fact]
        public void SimplePoolHandsOutFreeInstancesAndTakesBackDisabledOnes()
        {
            var root = new GameObject("Holes").transform;
            var proto = new GameObject("Hole");
            proto.transform.localScale = new Vector3(2, 2, 2);
            var pool = new SimplePool { root = root };
            // CreatePool turns the prototype off and makes two inactive instances that are not
            // marked as enabled in the pool.
            pool.CreatePool(proto, 2);
            Assert.False(proto.activeSelf);
            Assert.All(pool.instances, i => Assert.False(i.gameObject.activeSelf || i.poolEnabled));

            // The requested scale multiplies the prototype's own: (1, 0.5, 1) times 2 gives (2, 1,
            // 2). Once both instances are out, GetInstance returns null.
            GameObject a = pool.GetInstance(new Vector3(1, 0, 0), Quaternion.identity, new Vector3(1, 0.5f, 1));
            GameObject b = pool.GetInstance();
            Assert.NotSame(a, b);
            Assert.Null(pool.GetInstance());
            Assert.Equal((new Vector3(1, 0, 0), new Vector3(2, 1, 2)), (a.transform.position, a.transform.localScale));

            // An instance detached and turned off by hand counts as free again. It is handed out
            // with its scale reset to 2 times one, and DisableAllInstances brings every instance
            // back under root.
            a.transform.parent = null;
            a.SetActive(false);
            Assert.Same(a, pool.GetInstance(Vector3.zero, Quaternion.identity, Vector3.one));
            Assert.Equal(new Vector3(2, 2, 2), a.transform.localScale);
            pool.DisableAllInstances();
            Assert.All(pool.instances, i => Assert.False(i.gameObject.activeSelf || i.poolEnabled));
            Assert.Same(root, a.transform.parent);
        }
        #endregion

        #region DBGameInfo.cs, DBAdInfo.cs
        [Fact]
        public void DBGameInfoMergesNamedValuesAndDBAdInfoSortsByPriority()
        {
            var info = new DBGameInfo();
            // The first parse stores only named options that have content; the unnamed and the
            // empty option are dropped.
            Assert.Equal(FGameDB.DataParseResult.DataUpdated,
                info.TryParse("<r><v>1</v><o n=\"coins\">50</o><o n=\"speed\">1.5</o><o n=\"title\">Moat</o><o>no name</o><o n=\"empty\"></o></r>"));
            Assert.Equal(new[] { "coins", "speed", "title" }, info.info.Keys.OrderBy(k => k));
            // A later version replaces coins and keeps speed and title from before.
            Assert.Equal(FGameDB.DataParseResult.DataUpdated, info.TryParse("<r><v>2</v><o n=\"coins\">60</o></r>"));
            Assert.Equal(("2", 60, 1.5f, "Moat"), (info.Version, info.GetInt("coins"), info.GetFloat("speed"), info.GetString("title")));
            // Reading a non-numeric value as an int gives int.MaxValue, and missing keys return
            // the defaults passed in.
            Assert.Equal((int.MaxValue, 7, -1f, "none"), (info.GetInt("title"), info.GetInt("lives", 7), info.GetFloat("gravity", -1f), info.GetString("news", "none")));
            // The server's dot-decimal floats read the same on a phone set to a comma-decimal locale.
            var commaDecimal = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            (commaDecimal.NumberFormat.NumberDecimalSeparator, commaDecimal.NumberFormat.NumberGroupSeparator) = (",", ".");
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // The culture swap is undone in finally so that later code keeps the process culture
            // even if the assertion fails.
            System.Globalization.CultureInfo.CurrentCulture = commaDecimal;
            try { Assert.Equal(1.5f, info.GetFloat("speed")); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

            var ads = new List<DBAdInfo> { new DBAdInfo { priority = 3, linkURL = "c" }, null, new DBAdInfo { priority = 1, linkURL = "a" }, new DBAdInfo() };
            // Sort puts the null entry first, then the default-built info whose link reads empty,
            // then priorities 1 and 3.
            ads.Sort();
            Assert.Equal(new[] { null, "", "a", "c" }, ads.Select(a => a?.linkURL));
        }
        #endregion

        #region FRuntimePlatformHandler.cs
        [Fact]
        public void FRuntimePlatformHandlerMatchesOnlyListedPlatforms()
        {
            // Check is true only for the listed platforms. A handler with no list matches nothing.
            var handler = new FRuntimePlatformHandler { platforms = new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer } };
            Assert.True(handler.Check(RuntimePlatform.IPhonePlayer));
            Assert.False(handler.Check(RuntimePlatform.WindowsPlayer));
            Assert.False(new FRuntimePlatformHandler().Check(RuntimePlatform.Android));
        }
        #endregion

        #region BasePanel.cs
        [Fact]
        public void BasePanelTypesTextCountsScoresAndHidesTwoFramesLater()
        {
            var panel = new GameObject("Panel", typeof(BasePanel)).GetComponent<BasePanel>();
            Text word = Child(panel.gameObject, "Word").AddComponent<Text>(), score = Child(panel.gameObject, "Score").AddComponent<Text>(),
                steps = Child(panel.gameObject, "Steps").AddComponent<Text>();
            // The panel is shown, and a step runs before the coroutines start.
            panel.ShowPanel();
            EngineHost.Step();
            int finished = -1;
            // Four letters over 0.5 s show two after 0.2 s. The step counter adds 30 every 0.1 s,
            // reaching 60 after two steps, and stops at 100 rather than 120.
            panel.StartCoroutine(panel.AnimateText("abcd", word, 0.5f));
            // The score counts up to 200 over 2 s and is near 100 at 1 s. When it finishes, it
            // passes its id 7 to the callback.
            panel.StartCoroutine(panel.AnimateScoreText(200, score, 2f, 0, id => finished = id, 7));
            panel.StartCoroutine(panel.AnimateScoreTextStep(100, 30, steps, 0.1f, true));
            EngineHost.Run(0.2f);
            Assert.Equal(("ab", "60"), (word.text, steps.text));
            EngineHost.Run(0.8f);
            Assert.Equal(("abcd", "100"), (word.text, steps.text));
            Assert.InRange(int.Parse(score.text), 95, 105);
            EngineHost.Run(1.1f);
            Assert.Equal(("200", 7), (score.text, finished));

            // A hide takes two steps: the panel is still active after one and inactive and not
            // shown after the second.
            panel.HidePanel();
            EngineHost.Step();
            Assert.True(panel.gameObject.activeSelf);
            EngineHost.Step();
            Assert.False(panel.gameObject.activeSelf || panel.shown);

            // Shown again before the hide ends, it stays up; a count smaller than its step still ends, in one step.
            panel.ShowPanel();
            // Showing the panel again during the hide leaves it up after the hide would have
            // ended.
            panel.HidePanel();
            EngineHost.Step();
            panel.ShowPanel();
            EngineHost.Run(0.1f);
            Assert.True(panel.gameObject.activeSelf && panel.shown);
            bool counted = false;
            // A target of 5 with a step of 10 ends at 5 after one step rather than overshooting.
            // This holds both in BasePanel and in GolfCourseEndPanel's version.
            panel.StartCoroutine(panel.AnimateScoreTextStep(5, 10, steps, 0.5f, false, 0, () => counted = true));
            var end = new GameObject("CourseEnd", typeof(GolfCourseEndPanel)).GetComponent<GolfCourseEndPanel>();
            bool endCounted = false;
            end.StartCoroutine(end.AnimateScoreTextStep(5, 10, score, 0.5f, false, 0, () => endCounted = true));
            EngineHost.Run(1f);
            Assert.True(counted && endCounted);
            Assert.Equal(("5", "5"), (steps.text, score.text));
        }
        #endregion

        #region FGUIAcceptWindow.cs
        [Fact]
        public void FGUIAcceptWindowAnswersItsCallbackOrShowsANotice()
        {
            var window = new GameObject("Accept", typeof(FGUIAcceptWindow)).GetComponent<FGUIAcceptWindow>();
            window.cancelButton = Child(window.gameObject, "Cancel");
            window.mainLabel = Child(window.gameObject, "Label").AddComponent<Text>();
            window.gameObject.SetActive(false);
            int answer = -1;
            // Show with a callback opens the window with Cancel visible. Accept answers 1 and
            // closes the window.
            window.Show("Buy the course?", r => answer = r);
            Assert.True(window.gameObject.activeSelf && window.cancelButton.activeSelf);
            Assert.Equal("Buy the course?", window.mainLabel.text);
            window.Accept();
            Assert.Equal(1, answer);
            Assert.False(window.gameObject.activeSelf);
            // Show without a callback hides Cancel. Cancel then closes the window and leaves the
            // earlier answer of 1 unchanged.
            window.Show("Saved");
            Assert.False(window.cancelButton.activeSelf);
            window.Cancel();
            Assert.Equal(1, answer);
            Assert.False(window.gameObject.activeSelf || window.shown);
        }
        #endregion

        #region FGUIBasePanel.cs
        [Fact]
        public void FGUIBasePanelShownAgainDuringItsHideStaysShown()
        {
            var panel = new GameObject("Dialog", typeof(EasyTween), typeof(FGUIBasePanel)).GetComponent<FGUIBasePanel>();
            panel.inOutTweens = new[] { panel.GetComponent<EasyTween>() };
            // One hide event is needed before the panel closes. Here that event arrives only after
            // the panel was shown again, and the panel stays shown.
            panel.requiredHideEvents = 1;
            panel.ShowPanel();
            panel.HidePanel();
            panel.ShowPanel();
            panel.AddEndEvent();   // the close tween's end, as its end event reports it
            Assert.True(panel.shown && panel.gameObject.activeSelf);
        }
        #endregion

        #region FGUITransform.cs
        [Fact]
        public void FGUITransformReportsMovesAndEnabledChanges()
        {
            var enabled = new List<bool>();
            int updates = 0;
            FGUITransform watched;
            using (EngineHost.Loading())
            {
                // The fields and callbacks are set before Awake, so the first enable is already
                // reported.
                watched = new GameObject("Banner", typeof(RectTransform)).AddComponent<FGUITransform>();
                watched.updatePosition = true;
                watched.onEnabledChange = enabled.Add;
                watched.onTransformUpdate = () => updates++;
            }
            // One update comes within the first second. Moving the transform gives one more within
            // 0.35 s, and with no further move none follow.
            EngineHost.Run(1f);
            Assert.Equal(1, updates);
            watched.transform.position = new Vector3(0, 40, 0);
            EngineHost.Run(0.35f);
            Assert.Equal(2, updates);
            EngineHost.Run(0.35f);
            Assert.Equal(2, updates);
            // The enable and the disable reach onEnabledChange as true, then false.
            watched.enabled = false;
            Assert.Equal(new[] { true, false }, enabled);
        }
        #endregion

        #region FInteractiveMusic.cs, FInteractiveTrack.cs
        [Fact]
        public void FInteractiveMusicChangesPaceOnlyAtTheEndOfAMeasure()
        {
            var music = new GameObject("Music", typeof(AudioSource), typeof(FInteractiveMusic)).GetComponent<FInteractiveMusic>();
            var calm = new AudioClip("Calm", 60f);
            var battle = new AudioClip("Battle", 60f);
            // Calm has 4 beats at 120 bpm, a 2 s measure; battle has 3 beats at 60 bpm, a 3 s
            // measure.
            music.clips = new[] { new FInteractiveTrack { audio = calm, bpm = 120, beats = 4 }, new FInteractiveTrack { audio = battle, bpm = 60, beats = 3 } };
            music.start = true;
            EngineHost.Step();
            Assert.Equal((2f, 3f), (music.clips[0].timing, music.clips[1].timing));
            AudioSource source = music.GetComponent<AudioSource>();
            Assert.True(source.isPlaying && source.clip == calm);
            EngineHost.Run(0.5f);
            // A paceup asked for mid-measure waits for the measure's end. At 0.1 s before
            // startTime + 2 the calm clip still plays, and 0.1 s after it the battle clip does.
            music.paceup = true;
            EngineHost.Run(music.clips[0].startTime + 2f - 0.1f - Time.time);
            Assert.Same(calm, source.clip);
            EngineHost.Run(0.2f);
            Assert.Equal((1, battle), (music.actualClip, source.clip));
            Assert.True(source.isPlaying);
            // Pacedown likewise waits for the 3 s battle measure to end before going back to track
            // 0.
            music.pacedown = true;
            EngineHost.Run(music.clips[1].startTime + 3f - 0.1f - Time.time);
            Assert.Same(battle, source.clip);
            EngineHost.Run(0.2f);
            Assert.Equal((0, calm), (music.actualClip, source.clip));

            // Two requests in one measure on the track before the last: one step up, none past it.
            music.paceup = true;
            // The second request comes within the same measure, so together the two requests move
            // only one track up.
            EngineHost.Step();
            music.paceup = true;
            EngineHost.Run(7f);
            Assert.Equal((1, battle), (music.actualClip, source.clip));
        }
        #endregion

        #region GeneralMonoRegisterer.cs
        [Fact]
        public void GeneralMonoRegistererCallsTheNamedMethodOnTheNextFrame()
        {
            var target = new GameObject("Gate", typeof(Recorder)).GetComponent<Recorder>();
            EngineHost.Step();
            // The log is cleared after the first step so that only the calls below count.
            Recorder.log.Clear();
            // Communicate defers the call, so nothing is logged until the next step. The pairs
            // with a null target or a null method log nothing even then, leaving one Ping entry.
            new GeneralMonoRegisterer(target, "Ping").Communicate();
            new GeneralMonoRegisterer(null, "Ping").Communicate();
            new GeneralMonoRegisterer(target, null).Communicate();
            Assert.Empty(Recorder.log);
            EngineHost.Step();
            Assert.Equal(new[] { "Gate.Ping@0.07" }, Recorder.log.Where(l => l.Contains("Ping")));
        }
        #endregion
    }
}
