/*
 * Drives golf mode end to end by passing scripted input steps to Do, then checks game state
 * through the static properties below and the text in Screen. Knight, Level and Game are read
 * fresh on every access, so after a respawn or a level change they reach the new objects.
 * NewSession, Launch, Finish and Die chain common step sequences, and each test begins with
 * NewSession or Boot. The job tests follow whole flows across panels and PlayerPrefs keys. The
 * rule tests set level fields directly and call members such as LevelFinished to check one rule at
 * a time.
 */
using UnityEngine;
using Xunit;
using State = KnightController.KnightState;

namespace Game.Tests
{
    /// <summary>Jobs 6, 7 and 8 through the host's Main scene and golf prefabs, then the rules they rest on.</summary>
    public class GolfTests : TestBase
    {
        static KnightController Knight { get { return MainController.actualKnight; } }
        static GameLevel Level { get { return MainController.actualGolfLevel; } }
        static GameController Game { get { return GameController.instance; } }
        /// <summary>
        /// The name is read at call time, so after a death it follows the replacement knight.
        /// Removing the suffix turns "Percival(Clone)" into "Percival", the form that the enter and
        /// stop steps use.
        /// </summary>
        static string KnightName { get { return Knight.name.Replace("(Clone)", ""); } }

        /// <summary>Menu → free course → New: the first level's intro has ended and its first hint is closed.</summary>
        static void NewSession()
        {
            Boot();
            // The steps close the story, open the free course, start a new game, wait out the
            // intro and close the first hint, so the knight waits on its launch pad.
            Do("click Close", "click Golf", "click Load", "click New", "wait 3", "click CloseHint", "wait 1");
        }
        /// <summary>
        /// The hold time is a string because it is spliced into the wait step. The trailing wait 1
        /// leaves the knight in flight when Launch returns.
        /// </summary>
        static void Launch(string hold = "1") { Do("down Launch", "wait " + hold, "up Launch", "wait 1"); }
        /// <summary>
        /// After launching, this fires the Finish trigger on the knight directly, so the level ends
        /// without a real flight. The wait of 9 lets the end panel reach Screen.
        /// </summary>
        static void Finish() { Launch(); Do("enter Finish " + KnightName, "wait 9"); }
        /// <summary>
        /// Touching Floor kills the knight, and wait 4 covers the respawn. The death test shows
        /// that each call costs one life.
        /// </summary>
        static void Die() { Do("enter Floor " + KnightName, "wait 4"); }

        // ---- jobs ----

        [Fact]
        public void ALevelPlaysFromAimToItsEndPanelAndOnToTheNextLevel()
        {
            NewSession();
            Assert.True(Level.gameStarted);
            Assert.Equal(State.OnLaunchPad, Knight.currentState);
            // Holding Left for half a second lowers the spoon. The check only needs its Y to fall
            // below -1.
            Do("down Left", "wait 0.5", "up Left");
            Assert.True(MainController.launchController.currentSpoonYFloat < -1f);
            Launch();
            Assert.Equal(State.Flying, Knight.currentState);
            Assert.True(Knight.thisRigidbody.velocity.magnitude > 5f);
            Do("enter Apple " + KnightName, "wait 1");
            Assert.Contains("APPLE ! / +50 pts", Screen);

            // The stop step followed by a Ground contact ends the flight, and Skip passes the
            // landing. The launch system is then expected at z 20 after the knight stopped at z
            // 18.
            Do("stop " + KnightName + " 0 0 18", "enter Ground " + KnightName, "wait 4", "click Skip", "wait 1");
            Assert.Equal(State.OnLaunchPad, Knight.currentState);
            Assert.Equal(new Vector3(0f, 0f, 20f), MainController.launchController.launchSystemRoot.position);
            // Only the first launch is counted here. Finish adds the second, which is why the end
            // panel shows 2/2.
            Assert.Equal(1, Level.launches);

            Finish();
            int final = Mathf.RoundToInt(Level.finalScore);
            // On a fresh profile the local best and the top score both equal this first final
            // score.
            foreach (string shown in new[] { "LevelName: Castle Gate", "Launches: 2/2", "Score: " + Mathf.RoundToInt(Level.actualScore), "FinalScore: " + final, "LocalBest: " + final, "TopScore: " + final })
                Assert.Contains(shown, Screen);
            // The best score is stored as the rounded final score under the course and level key.
            Assert.Equal(final, PlayerPrefs.GetInt("GC1_L1_BstSc"));
            // Next loads level two, which opens on its own first hint.
            Do("click Next", "wait 3");
            Assert.Equal("Castle Moat", Level.levelName);
            Assert.Contains("HintTitle: Fire!", Screen);
        }

        [Fact]
        public void EachDeathCostsALifeAndTheLastEndsTheSessionOnTheCourseEndPanel()
        {
            NewSession();
            Launch();
            // The fire zone kills the knight: its object is deactivated and lives drop from 3 to
            // 2.
            Do("enter FireZone " + KnightName, "wait 2");
            Assert.False(Knight.gameObject.activeSelf);
            Assert.Equal(2, Game.playerLifes);
            Do("wait 3");
            // The replacement knight is a new clone of the same prefab.
            Assert.Equal("Percival(Clone)", Knight.name);
            Die();
            Assert.Equal(1, Game.playerLifes);
            // Only wait 1 here, so the GAME OVER message is still shown before the course end
            // panel replaces it after wait 4.
            Do("enter Floor " + KnightName, "wait 1");
            Assert.Equal(0, Game.playerLifes);
            Assert.Contains("MainMessage: GAME OVER!", Screen);
            Do("wait 4");
            Assert.Contains("[CourseEnd]", Screen);
            Assert.Contains("GameOver: Game over", Screen);
            Assert.Contains("CompletionBonus: 0", Screen);
            // A game over resets "GC1_St" to 0. The menu test shows that a value of 1 there is
            // what makes Resume appear.
            Assert.Equal(0, PlayerPrefs.GetInt("GC1_St"));
            // The retried course goes on with the tutorial where it was, its launch controls shown.
            Do("click Retry", "wait 3");
            Assert.Contains("Launch: Launch", Screen);
            Assert.True(GameGUIController.instance.launchPanelTween.IsObjectOpened());
        }

        [Fact]
        public void ResumeContinuesTheSavedSessionAfterARestart()
        {
            NewSession();
            // One death and a finished first level leave the saved session on level two with 2
            // lives.
            Die();
            Finish();
            float score = Game.currentGolfCourse.totalCourseScore;
            // The reload sits between the reads, so the level, lives and course score must come
            // back from saved data.
            Reload();
            Do("click Close", "click Golf", "click Load", "click Resume", "wait 3");
            Assert.Equal("Castle Moat", Level.levelName);
            Assert.True(Game.inGolfSession);
            Assert.Equal(2, Game.playerLifes);
            Assert.Equal(score, Game.currentGolfCourse.totalCourseScore);
        }

        [Fact]
        public void AfterLeavingASessionALevelPlaysOnItsOwnAndResumeOfAFinishedCourseEndsIt()
        {
            NewSession();
            Die();
            Finish();
            // Leaving through Menu ends the session. Level 1 picked from the level list then plays
            // outside any session with a fresh 3 lives.
            Do("click Menu", "click Golf", "click Load", "click Levels", "click Level1", "click Play", "wait 3", "click CloseHint", "wait 1");
            Assert.False(Game.inGolfSession);
            Assert.Equal(3, Game.playerLifes);
            Die();
            Die();
            Die();
            Do("wait 4");
            Assert.Contains("[LevelFail]", Screen);
            // Failing a lone level leaves the course status at 1, so the earlier session is still
            // resumable.
            Assert.Equal(1, PlayerPrefs.GetInt("GC1_St"));

            // The course's last level finished, then the menu instead of Next: Resume ends the course.
            Do("click Menu", "click Golf", "click Load", "click Resume", "wait 3", "click CloseHint", "wait 1");
            // Resume returns to level two, the course's last, and Finish completes it without
            // pressing Next.
            Finish();
            Do("click Menu", "click Golf", "click Load", "click Resume", "wait 1");
            Assert.Contains("[CourseEnd]", Screen);
            Assert.Equal(0, PlayerPrefs.GetInt("GC1_St"));
        }

        [Fact]
        public void PauseStopsTheGameAndRetryRestartsTheCourse()
        {
            // Marking the tutorial as done means its steps do not interrupt the pause checks.
            PlayerPrefs.SetInt("tutorialStatus", 1);
            NewSession();
            Die();
            Do("click Pause", "wait 1");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("[Pause]", Screen);
            float elapsed = Level.levelElapsedTime;
            Do("wait 1");
            // With time scale 0 the level clock does not advance during the wait.
            Assert.Equal(elapsed, Level.levelElapsedTime);
            Do("click Resume");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("[Pause]", Screen);

            GameLevel before = Level;
            Do("click Pause", "click Retry");
            Assert.Contains("AcceptTitle: Restart Golf Course ?", Screen);
            // Retry asks for confirmation first. Yes builds a new GameLevel, restores 3 lives and
            // sets the time scale back to 1.
            Do("click Yes", "wait 3");
            Assert.NotSame(before, Level);
            Assert.Equal(3, Game.playerLifes);
            Assert.Contains("Launch: Launch", Screen);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheTutorialRunsItsStepsOnceOnAFreshProfile()
        {
            Boot();
            Do("click Close", "click Golf", "click Load", "click New", "wait 3");
            // Each entry without a space is a hint title expected on Screen at that point. Every
            // other entry is a step run by Do, in order.
            string[] steps =
            {
                "click CloseHint", "wait 1", "down Left", "wait 1.4", "up Left", "wait 2.5", "View",
                "click CloseHint", "wait 1", "click View", "wait 2.5", "Launch",
                "click CloseHint", "wait 1", "down Launch", "wait 1", "up Launch", "wait 0.5", "Steer",
                "click CloseHint", "wait 2", "stop " + KnightName + " 0 0 18", "wait 4", "click Skip", "wait 1", "Spoons",
                "click CloseHint", "wait 1", "click View", "wait 3", "click Spoon", "click Spoon", "wait 2.5", "Time",
            };
            Assert.Contains("HintTitle: Aim", Screen);
            foreach (string step in steps)
                if (step.Contains(" ")) Do(step); else Assert.Contains("HintTitle: " + step, Screen);
            // Finishing the steps stores tutorialStatus 1. After a reload, a new game opens with
            // no hint and its launch controls shown.
            Assert.Equal(1, PlayerPrefs.GetInt("tutorialStatus"));

            Reload();
            Do("click Close", "click Golf", "click Load", "click New", "wait 3");
            Assert.DoesNotContain("HintTitle", Screen);
            Assert.Contains("Launch: Launch", Screen);
        }

        // ---- rules ----

        [Theory]
        [InlineData(4, 1, 50f, 0f, 520f)]      // 10 s under the time par at 7 a second, 3 under par: 0 + 150 + 300
        [InlineData(2, 5, 70f, 1000f, 650f)]   // 10 s over at -5 a second, 3 over par: 0 - 100 - 200
        public void TheFinalScoreAddsTheTimeAndLaunchParBonuses(int par, int launches, float elapsed, float score, float final)
        {
            NewSession();
            Level.par = par;
            Level.launches = launches;
            Level.levelTimePar = 60f;
            Level.levelElapsedTime = elapsed;
            Level.actualScore = score;
            // LevelFinished works the final score out from the fields set above and adds it to the
            // course total, which is still 0 in a new session, so both asserts match. In the first
            // row 70 for time plus 450 for par gives 520. In the second, 1000 minus 50 minus 300
            // gives 650.
            Level.LevelFinished();
            Assert.Equal(final, Level.finalScore, 3);
            Assert.Equal(final, Game.currentGolfCourse.totalCourseScore, 3);
        }

        [Fact]
        public void ScoresInOneFlightChainTheirMultiplierAndKeepThePerfectLaunch()
        {
            NewSession();
            // Holding for 2 seconds gives the launch counted as perfect, worth 75. The apple then
            // scores 50 at multiplier 1 and the cheese 100 at multiplier 2: 75 + 50 + 200 = 325.
            Launch("2");
            Do("enter Apple " + KnightName, "enter Cheese " + KnightName, "wait 7");
            Assert.Equal(75f + 50f * 1 + 100f * 2, Level.actualScore);
            Assert.Contains("ScoreBar: 325", Screen);
        }

        [Fact]
        public void TheClockRunsOnlyWhileTheKnightWaitsOnTheSpoon()
        {
            NewSession();
            Launch();
            Do("stop " + KnightName + " 0 0 18", "enter Ground " + KnightName, "wait 4", "click Skip", "wait 1");
            // Once the knight is back on the spoon the clock runs again, so it gains more than a
            // second in 2 seconds.
            float reset = Level.levelElapsedTime;
            Do("wait 2");
            Assert.True(Level.levelElapsedTime - reset > 1f);
            Launch();
            float launched = Level.levelElapsedTime;
            Do("wait 3");
            // In flight the clock holds its value.
            Assert.Equal(launched, Level.levelElapsedTime);
        }

        [Fact]
        public void WithoutAnIntroFlyoverALevelStartingOnEnableStartsAfterItsWaitAndHasNoBirdEyeView()
        {
            NewSession();
            GameLevel level = Level;
            // Destroying the flyover mover and clearing the field leaves the level with no intro.
            // The BirdEye button then stays visible but opens nothing.
            Object.Destroy(level.introCameraSplineMover);
            level.introCameraSplineMover = null;
            Do("click BirdEye");
            Assert.False(GameGUIController.instance.birdEyeGUI.shown);
            Assert.Contains("BirdEye: Bird's eye", Screen);

            level.startLevelOnAwake = true;
            level.startWaitTime = 1f;
            // Toggling the object off and on runs its enable path. gameStarted stays false until
            // startWaitTime of 1 second has passed, so it is checked after wait 1.5.
            level.gameObject.SetActive(false);
            level.gameObject.SetActive(true);
            Assert.False(level.gameStarted);
            Do("wait 1.5");
            Assert.True(level.gameStarted);
        }

        [Fact]
        public void APauseHoldsTheTimeScaleWhileItEasesBack()
        {
            NewSession();
            Game.ForceTimeScale(0.2f);
            // The scale is forced to 0.2 and then eased toward 1. The pause must hold 0 while that
            // easing is under way, and resuming still ends at 1.
            Game.LerpTimeScale(1f);
            Do("click Pause", "wait 1");
            Assert.Equal(0f, Time.timeScale);
            Do("click Resume", "wait 3");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AKnightWithoutABipedGetsUpOnceItLies()
        {
            NewSession();
            // With no biped ragdoll the knight still passes from lying to OnGround.
            Knight.bipedRagdoll = null;
            Launch();
            Do("stop " + KnightName + " 0 0 18", "enter Ground " + KnightName, "wait 4");
            Assert.Equal(State.OnGround, Knight.currentState);
        }

        [Fact]
        public void ALowerScoreKeepsTheLocalBest()
        {
            NewSession();
            Level.actualScore = 900f;
            Level.LevelFinished();
            int best = PlayerPrefs.GetInt("GC1_L1_BstSc");
            // LoadGolfLevel(0) reloads the first level. Its unchanged score finishes below the
            // 900-point best, and the stored best is left as it was.
            Game.LoadGolfLevel(0);
            Do("wait 3");
            Level.LevelFinished();
            Assert.True(Level.finalScore < best);
            Assert.Equal(best, PlayerPrefs.GetInt("GC1_L1_BstSc"));
        }

        [Fact]
        public void OutsideASessionLosingTheKnightsShowsTheFailPanel()
        {
            Boot();
            Do("click Close", "click Golf", "click Load", "click Levels", "click Level1", "click Play", "wait 3", "click CloseHint", "wait 1");
            Assert.False(Game.inGolfSession);
            // Three deaths outside a session end the level on its fail panel and never on the
            // course end panel.
            Die();
            Die();
            Die();
            Do("wait 4");
            Assert.Contains("[LevelFail]", Screen);
            Assert.DoesNotContain("[CourseEnd]", Screen);
        }

        [Fact]
        public void FinishingTheLastLevelAddsTheCompletionBonus()
        {
            NewSession();
            Finish();
            Do("click Next", "wait 3", "click CloseHint", "wait 1");
            Finish();
            // Both values are read before Next, because Next on the last level adds the bonus.
            // With parDiff -3 the bonus is 1000 plus 100 for each of the 3.
            int parDiff = Game.currentGolfCourse.totalParDiff;
            float before = Game.currentGolfCourse.totalCourseScore;
            Do("click Next", "wait 3");
            Assert.Equal(-3, parDiff);
            Assert.Equal(1000f + 3 * 100f, Game.currentGolfCourse.totalCompletitionBonus);
            Assert.Equal(before + 1300f, Game.currentGolfCourse.totalCourseScore);
            Assert.Contains("AllHoles: All holes completed!", Screen);
            Assert.Contains("CompletionBonus: 1300", Screen);
        }

        [Fact]
        public void TheDrumScoresOnceAndLowersTheGateAndWaterPutsOutTheFire()
        {
            NewSession();
            Launch();
            // Entering, leaving and entering the drum again scores its 75 only once. The gate is
            // lowered below y -2.9.
            Do("enter Drum " + KnightName, "exit Drum " + KnightName, "enter Drum " + KnightName, "wait 4");
            Assert.Equal(75f, Level.actualScore);
            Assert.True(GameObject.Find("Gate").transform.position.y < -2.9f);
            // The bucket makes the knight carry water. When the fire zone meets Water it is
            // destroyed, and 50 at multiplier 2 adds 100.
            Do("enter Bucket " + KnightName, "wait 2", "enter FireZone Water", "wait 6");
            Assert.Null(GameObject.Find("FireZone"));
            Assert.Equal(75f + 50f * 2, Level.actualScore);
        }

        [Fact]
        public void InFlightTheSliderSlowsTimeAndTiltSteers()
        {
            NewSession();
            Launch();
            // The slider sets the time scale and stores it under "InF_TS". The tilt feeds the
            // steering force checked below.
            Do("set SlowMotion 0.5", "tilt 0.5 0 0", "wait 1");
            Assert.Equal(0.5f, Time.timeScale, 3);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("InF_TS"));
            // Half a tilt sideways at sensitivity 1 pushes with half the knight's horizontal force, along the camera's right.
            Assert.Contains(Knight.thisRigidbody.addedForces, f => !f.torque && f.mode == ForceMode.Force && Mathf.Abs(f.force.magnitude - 5f) < 0.01f);
        }
    }
}
