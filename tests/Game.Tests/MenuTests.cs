/*
 * Checks the main menu flows by booting or reloading the host's Main scene and driving it with the
 * same scripted steps. Tests cover the launch-counted story, crash handling, panel navigation, the
 * treadmill knight and music pitch, persisted settings, a failed purchase, the course panel and
 * level paging. Persistence is tested by asserting the same state before and after a Reload, or by
 * writing PlayerPrefs keys directly before a panel opens. Thrower supplies a component whose
 * Update always throws.
 */
using System;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Throws on its first update, so one Step after it is created raises an uncaught exception.
    /// </summary>
    public class Thrower : MonoBehaviour
    {
        void Update() { throw new InvalidOperationException("boom"); }
    }

    /// <summary>Jobs 1, 2, 3 and 5 through the host's Main scene: boot, menu and story, settings, golf courses.</summary>
    public class MenuTests : TestBase
    {
        /// <summary>
        /// Text that marks the first and the second story pages on Screen.
        /// </summary>
        const string Page1 = "Peace came to the kingdom", Page2 = "Then the ogre found a game";

        [Fact]
        public void StoryShowsOnTheFirstThreeLaunchesOnly()
        {
            for (int launch = 0; launch < 4; launch++)
            {
                // The first pass boots and later passes reload, so the launch count reads 0 to 3.
                // The story shows only while it is below 3.
                if (launch == 0) Boot(); else Reload();
                Assert.Equal(launch, PlayerPrefs.GetInt("LnchCnt"));
                Assert.Equal(launch < 3, Screen.Contains("[Story]"));
                Assert.Contains("[MainMenu]", Screen);
            }
        }

        [Fact]
        public void AnUncaughtExceptionQuitsButALoggedOneDoesNot()
        {
            Boot();
            // A logged exception must not request a quit. The Thrower's uncaught one on the next
            // Step must.
            Debug.LogException(new InvalidOperationException("logged"));
            Assert.False(Application.quitRequested);
            new GameObject("Thrower", typeof(Thrower));
            EngineHost.Step();
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void StoryPagesGoNextAndBackAndClose()
        {
            Boot();
            Do("click Next", "wait 1");
            Assert.Contains(Page2, Screen);
            Assert.DoesNotContain(Page1, Screen);
            Do("click Previous", "wait 1");
            Assert.Contains(Page1, Screen);
            Do("click Close");
            Assert.DoesNotContain("[Story]", Screen);
            Assert.Contains("[MainMenu]", Screen);
        }

        [Fact]
        public void FirstPanelButtonsReachTheirPanels()
        {
            Boot();
            Do("click Close", "click Golf");
            Assert.Contains("[GolfCourses]", Screen);
            Assert.DoesNotContain("[MainMenu]", Screen);
            Do("click Back", "click Darts");
            Assert.Contains("[DartsLevels]", Screen);
            Do("click Back", "click Toss");
            Assert.Contains("[TossLevels]", Screen);
            Do("click Back", "click Story");
            Assert.Contains("[Story]", Screen);
            Do("click Close", "click RemoveAds");
            Assert.Contains("ItemName: Remove Ads", Screen);
        }

        [Fact]
        public void AClickKnocksTheTreadmillKnightDownAndTheMusicSlowsWithIt()
        {
            Boot();
            KnightController knight = UnityEngine.Object.FindObjectOfType<HumanEngine>().knight;
            // The Treadmill click inside Settings must not knock the knight down. Only after Back
            // does it do so.
            Do("click Close", "click Settings", "click Treadmill");
            Assert.NotEqual(KnightController.KnightState.KnockedDown, knight.currentState);
            Do("click Back", "click Treadmill");
            Assert.Equal(KnightController.KnightState.KnockedDown, knight.currentState);
            Do("wait 2");
            // Within 2 seconds of the knockdown the music pitch falls below 0.05. Eight seconds
            // later the knight is Idle again and the pitch is back at 1.
            Assert.True(FMusicController.instance.audio_source.pitch < 0.05f);
            Do("wait 8");
            Assert.Equal(KnightController.KnightState.Idle, knight.currentState);
            Assert.Equal(1f, FMusicController.instance.audio_source.pitch);

            // A game started while the knight is down plays its music at its pitch, and back in the menu the knight runs again.
            Do("click Treadmill", "wait 1", "click Golf", "click Load", "click New", "wait 3");
            Assert.Equal(1f, FMusicController.instance.audio_source.pitch);
            Do("click Pause", "click Menu", "wait 5");
            Assert.Equal(1f, FMusicController.instance.audio_source.pitch);
            Do("click Treadmill");
            Assert.Equal(KnightController.KnightState.KnockedDown, knight.currentState);
        }

        [Fact]
        public void SettingsChangeTheGameAndAreKeptForTheNextRun()
        {
            Boot();
            Do("click Close", "click Settings", "set PerformanceMode 1", "set Trajectory 0", "set MainVolume 0.5",
                "set MusicVolume 0.25", "set AccelSensitivity 1.5", "click QualityLow");
            // The same checks run before and after a Reload, so each setting must also be stored.
            for (int run = 0; run < 2; run++)
            {
                GameController game = GameController.instance;
                Assert.True(game.performanceMode);
                Assert.False(game.fxPro.enabled);
                Assert.False(game.drawTrajectory);
                Assert.Equal(0.5f, AudioListener.volume);
                Assert.Equal(0.25f, FMainAudioController.GetLayerPrototype(FAudioLayer.Music).layerVolume);
                Assert.Equal(1.5f, AccellerometerController.instance.sensitivity);
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                if (run == 0) Reload();
            }
            Do("click Close", "click Settings");
            foreach (string shown in new[] { "MainVolume = 0.5", "MusicVolume = 0.25", "AccelSensitivity = 1.5", "PerformanceMode = on", "Trajectory = off", "quality level = Fastest" })
                Assert.Contains(shown, Screen);
        }

        [Fact]
        public void ThePaidCourseStaysLockedAfterAFailedPurchase()
        {
            Boot();
            Do("click Close", "click Golf");
            Assert.Contains("CourseName: Castle Green", Screen);
            Assert.Contains("Load: LOAD", Screen);
            Do("click Next");
            Assert.Contains("CourseName: Ogre Swamp", Screen);
            Assert.Contains("Load: Purchase", Screen);
            Do("click Load");
            Assert.Contains("[Purchase]", Screen);
            Assert.Contains("Buy: BUY " + AndroidInAppPurchaseManager.StandInPrice, Screen);
            // The purchase fails, the panel closes after 3 more seconds, the course stays marked
            // Purchase and no "IAP_course2" key is written.
            Do("click Buy", "wait 1");
            Assert.Contains("StatusText: Purchase failed", Screen);
            Do("wait 3");
            Assert.DoesNotContain("[Purchase]", Screen);
            Assert.Contains("Load: Purchase", Screen);
            Assert.False(GameController.instance.golfCourses[1].inApp.CheckPurchase());
            Assert.False(PlayerPrefs.HasKey("IAP_course2"));
            Do("click Load");
            // Load on the locked course still opens no course panel.
            Assert.DoesNotContain("[GolfCourse]", Screen);
        }

        [Fact]
        public void TheFreeCourseOpensItsPanelWithNewOrResumeAndLevels()
        {
            Boot();
            Do("click Close", "click Golf", "click Load");
            Assert.DoesNotContain("[GolfCourses]", Screen);
            Assert.Contains("New: New game", Screen);
            Assert.DoesNotContain("Resume", Screen);
            Assert.Contains("LocalBest: 0", Screen);
            Do("click Levels");
            // Removing carriage returns lets the multi-line expectation match whatever line
            // endings Screen uses.
            Assert.Contains("[GolfLevels]\n  LevelNumber: 1\n  LevelNumber: 2\n", Screen.Replace("\r", ""));

            Do("click Back", "click Back");
            // Setting the status to 1 and a best score by hand makes the reopened panel offer
            // Resume and show 1200.
            PlayerPrefs.SetInt("GC1_St", 1);
            PlayerPrefs.SetInt("GC1_bstSc", 1200);
            Do("click Load");
            Assert.Contains("Resume: Resume", Screen);
            Assert.Contains("LocalBest: 1200", Screen);
        }

        [Fact]
        public void ALevelSelectReopensOnItsFirstPage()
        {
            Boot();
            Do("click Close");
            FGUIMenuLevelSelectPanel levels = MenuGUIController.instance.dartsLevelSelectPanel;
            // Six unlocked levels fill more than one page. After NextPage the first button holds
            // the fifth level, index 4.
            var six = new GameController.LevelInfo[6];
            for (int i = 0; i < six.Length; i++) six[i] = new GameController.LevelInfo { name = "Level " + i, id = i, noLock = true };
            levels.ShowPanel(six);
            Do("click NextPage");
            Assert.Same(six[4], levels.levelButtons[0].aLevel);
            levels.HidePanel();
            // Hiding and showing again starts on the first page, and NextPage still moves to index
            // 4.
            levels.ShowPanel(six);
            Assert.Same(six[0], levels.levelButtons[0].aLevel);
            Do("click NextPage");
            Assert.Same(six[4], levels.levelButtons[0].aLevel);
        }
    }
}
