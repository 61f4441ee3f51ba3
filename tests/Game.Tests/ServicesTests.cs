/*
 * Drives the whole game through its host. Boot loads the Loader scene and runs until the menu is
 * up, Do sends host commands, Screen describes what is shown, and Log captures everything written
 * to the console while an action runs. The first five tests follow a player through ads, sign-in,
 * device setup and the debug panel. The rest build the pieces they check directly and test their
 * rules. DEVICE_MODEL and GRAPHICS_DEVICE_NAME choose the device a test runs as, and Dispose
 * clears them before the engine is reset.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 13 to 16 (ads, Google Play, device setup, developer tools) through the host's Main scene, then the rules
    /// they rest on.</summary>
    public class ServicesTests : TestBase
    {
        /// <summary>
        /// These are properties rather than fields, so after Reload they return the new instances
        /// instead of the ones from the first boot.
        /// </summary>
        static GameController Game { get { return GameController.instance; } }
        static MenuGUIController Menu { get { return MenuGUIController.instance; } }

        public override void Dispose()
        {
            // The device tests set these two variables. Clearing them keeps the next test from
            // booting as the same device.
            Environment.SetEnvironmentVariable("DEVICE_MODEL", null);
            Environment.SetEnvironmentVariable("GRAPHICS_DEVICE_NAME", null);
            base.Dispose();
        }

        /// <summary>What the game logs while a runs.</summary>
        static string Log(Action a)
        {
            // Restoring in finally puts the console back even when an assertion inside a fails, so
            // later output is not left in a discarded writer.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { a(); } finally { Console.SetOut(console); }
            return output.ToString();
        }
        /// <summary>
        /// Plays one golf level from the menu to its end screen using host commands, and ends with
        /// a 9 s wait after the finish.
        /// </summary>
        static void FinishGolfLevel()
        {
            Do("click Close", "click Golf", "click Load", "click New", "wait 3", "click CloseHint", "wait 1", "down Launch", "wait 1", "up Launch", "wait 1",
                "enter Finish Galahad", "wait 9");
        }
        /// <summary>
        /// The log line that marks a shown interstitial; both interstitial tests look for it.
        /// </summary>
        const string Shown = "AndroidAdMobController: interstitial shown";

        // ---- jobs ----

        [Fact]
        public void TheBannerMakesRoomAboveTheGuiAndAnInterstitialComesBetweenLevelsAtThePaceSet()
        {
            // After boot the network banner is up, and both GUI roots leave its 100 units free at
            // the top. The cross-promo button stays hidden while the banner shows.
            Boot();
            Assert.True(FAdsManager.instance.BannerDisplayed());
            // The AdMob stand-in's smart banner on a 720-pixel-high screen is 100 pixels high.
            Assert.Equal(-100f, Menu.rootPanel.offsetMax.y);
            Assert.Equal(-100f, GameGUIController.instance.rootPanel.offsetMax.y);
            Assert.False(Game.cAdController.cAdButton.gameObject.activeSelf);
            // The remove-ads purchase does not go through in this run, so ads stay on for the rest
            // of the test.
            Do("click Close", "click RemoveAds", "click Buy", "wait 2");
            Assert.False(Game.noAds);
            Assert.False(Game.removeAdsInApp.CheckPurchase());

            // Three minutes of game time pass before the level ends, so an interstitial is due.
            // The level end screen and the interstitial log line both appear, and Next then loads
            // the following level.
            Do("wait 180");
            string log = Log(FinishGolfLevel);
            Assert.Contains("[LevelEnd]", Screen);
            Assert.Contains(Shown, log);
            Do("click Next", "wait 3");
            Assert.Equal("Castle Moat", MainController.actualGolfLevel.levelName);
        }

        [Fact]
        public void WithNoNetworkBannerTheCrossPromoBannerShowsAndOpensItsLink()
        {
            Boot();
            // Initialising the ad controller with an empty id and removing the banner leaves no
            // network banner. The menu falls back to the cross-promo banner with its 64-pixel-wide
            // image and keeps the same 100-unit room at the top.
            SA_Singleton<AndroidAdMobController>.Instance.Init("");
            FAdsManager.instance.RemoveBanner();
            Do("click Close", "click Golf", "click Back", "wait 1");
            Assert.Contains("CrossPromo: Darts Knights: free on Google Play", Screen);
            Assert.Equal(64, Game.cAdController.cAdImage_display.texture.width);
            Assert.Equal(-100f, Menu.rootPanel.offsetMax.y, 3);
            // Clicking the banner only logs the Application.OpenURL call with the link from
            // Scenes.
            Assert.Contains("Application.OpenURL: " + Scenes.CrossPromoLink, Log(() => Do("click CrossPromo")));
        }

        [Fact]
        public void SignInSyncsAchievementsAndTheScoreboardButtonShowsTheLeaderboard()
        {
            // A value of 100 saved under the first achievement's id before boot is what sign-in
            // syncs. That achievement becomes unlocked on the service and completed in the game,
            // while the second one is only revealed.
            PlayerPrefs.SetFloat("CgkI4Kn1qYkQEAIQAQ", 100f);
            Boot();
            Assert.True(GameController.socialPlatformLoggedIn);
            Assert.Equal(GPAchievementState.STATE_UNLOCKED, GooglePlayManager.Instance.GetAchievement("CgkI4Kn1qYkQEAIQAQ").State);
            Assert.Equal(new[] { true, false, false, false }, Game.generalAchievements.Select(a => a.completed));
            Assert.Equal(GPAchievementState.STATE_REVEALED, GooglePlayManager.Instance.GetAchievement("CgkI4Kn1qYkQEAIQAg").State);
            // The Scoreboard button on the level screen logs a ShowLeaderBoardById call with the
            // leaderboard's id.
            Assert.Contains("ShowLeaderBoardById(CgkI4Kn1qYkQEAIQ01)", Log(() => Do("click Close", "click Golf", "click Load", "click Scoreboard")));
        }

        [Fact]
        public void TheDeviceModelPicksItsProfileAndSlowFramesOfferPerformanceModeOnce()
        {
            // The model variable picks the profile by its market name. That profile gives quality
            // level 0, a resolution of 800 by 480 and a shader LOD of 200.
            Environment.SetEnvironmentVariable("DEVICE_MODEL", "samsung GT-S5830");
            Boot();
            Assert.Equal("Samsung Galaxy Ace", FDeviceSetup.instance.actualDevice.name);
            Assert.Equal((0, 800, 480, 200), (QualitySettings.GetQualityLevel(), UnityEngine.Screen.width, UnityEngine.Screen.height, Shader.globalMaximumLOD));
            // GameController sizes the banner's room on the new resolution: 67 of 480 pixels, in the 720-high canvas.
            Assert.Equal(-67f / 480f * 720f, Menu.rootPanel.offsetMax.y, 3);
            // Eleven seconds of slow frames make the game offer performance mode. Accepting turns
            // the setting on and sets the quality level to Fastest.
            Do("click Close", "wait 11 0.1");
            Assert.Contains("AcceptTitle: Performance Mode", Screen);
            Do("click Yes", "click Settings");
            Assert.Contains("PerformanceMode = on", Screen);
            Assert.Contains("quality level = Fastest", Screen);

            // Reload keeps the PlayerPrefs folder, so the earlier answer is still stored. With the
            // mode switched off by hand, the same slow frames bring no second offer.
            Reload();
            Do("click Close", "click Settings", "set PerformanceMode 0", "click Back", "wait 11 0.1");
            Assert.DoesNotContain("Performance Mode", Screen);
        }

        [Fact]
        public void TheDebugPanelKeysTouchDisplayAndScreenshotWork()
        {
            Boot();
            // The debug panel commands set effects, depth of field, rendering path, god mode,
            // quality level and the touch display, then perform a touch and take a screenshot.
            Do("click Close", "click Settings", "click Debug", "set FxPro 0", "set DOF 1", "set FocalLength 2.5", "click RenderPath", "click GodMode",
                "click Quality1", "set TouchDisplay 1", "touch 960 540", "click Screenshot");
            FxPro fx = Game.fxPro;
            Assert.Equal((false, true, 2.5f), (fx.enabled, fx.DOFEnabled, fx.DOFParams.FocalLengthMultiplier));
            Assert.Equal(RenderingPath.VertexLit, Camera.main.renderingPath);
            Assert.True(GameController.godMode);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            // The touch at (960, 540) places the first finger icon at (320, 180) in anchored
            // units, and the icon is inactive afterwards.
            RectTransform finger = UnityEngine.Object.FindObjectOfType<TouchDisplayer>().fingerIcons[0];
            Assert.Equal(new Vector2(320f, 180f), finger.anchoredPosition);
            Assert.False(finger.gameObject.activeSelf);
            // The screenshot goes into this test's own data folder, and its file name carries the
            // 2560 by 1440 size.
            Assert.Single(Directory.GetFiles(dataPath, "screen_2560x1440_*_knights.png"));

            // The arrow key raises the camera by 20/30 of a unit. After the G key, the launch
            // panel is hidden.
            float y = Camera.main.transform.position.y;
            Do("key UpArrow", "key G");
            Assert.Equal(y + 20f / 30f, Camera.main.transform.position.y, 3);
            Assert.False(GameGUIController.instance.launchPanel.activeSelf);

            // The ads-off control, unwired in the host: ads stop, and the remove-ads purchase stays unmade.
            UnityEngine.Object.FindObjectOfType<FGUIDebugPanel>().RemoveAds();
            // RemoveAds turns ads off and banner mode with them, without recording the purchase.
            // The screen then reports the new ads status.
            Assert.True(Game.noAds);
            Assert.False(Game.bannerMode);
            Assert.False(Game.removeAdsInApp.CheckPurchase());
            Assert.Contains("AdsStatus: Ads status = False", Screen);
        }

        // ---- rules ----

        [Fact]
        public void TheWaterfallSkipsDisabledPlatformsAndMovesOnAfterAFailureOrATimeout()
        {
            Boot();
            var root = new GameObject("TestAds");
            // Each platform is a child of root carrying the given component, renamed so the log
            // shows which one is being processed. They are created in the order the waterfall is
            // expected to try them.
            FAdPlatformBase Platform(Type type, string name) { var p = (FAdPlatformBase)Scenes.Make(name, root.transform, type).GetComponent(type); p.name = name; return p; }
            Platform(typeof(FAdPlatform_AdMob), "AdMob");
            // A plain base platform with a 1 s limit never answers, so the manager must give up on
            // it and move on.
            Platform(typeof(FAdPlatformBase), "Silent").maxWaitTime = 1f;
            Platform(typeof(FAdPlatform_AdMob_Android), "AdMob Android");
            Platform(typeof(FAdPlatform_ChartBoost), "ChartBoost");
            // An empty interstitial unit id makes the Android platform report a failure.
            SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID("");
            var ads = root.AddComponent<FAdsManager>();
            bool answered = false;
            string log = Log(() =>
            {
                // LoadAds returns true at once and answers later. The answer does not come by 0.9
                // s, because the silent platform holds the waterfall for its full second, but it
                // has come by 1.4 s.
                Assert.True(ads.LoadAds(() => answered = true));
                Do("wait 0.9");
                Assert.False(answered);
                Do("wait 0.5");
            });
            Assert.True(answered && ads.loaded);
            string[] steps = { "AdMob DISABLED", "processing Silent", "LoadInterstizial timeout (1 secs)", "processing AdMob Android", "AdMob Android InterstitialFail",
                "processing ChartBoost", "AD FOUND for platform ChartBoost" };
            // IndexOf gives -1 for a missing step. If every step is found and the positions rise,
            // each step's first occurrence was logged after the one before it.
            int[] at = steps.Select(s => log.IndexOf(s, StringComparison.Ordinal)).ToArray();
            Assert.All(at, i => Assert.True(i >= 0));
            Assert.Equal(at.OrderBy(i => i), at);
            // The loaded ad is shown by the platform that found it.
            Assert.Contains("Chartboost: interstitial shown", Log(() => { Assert.True(ads.ShowInterstitialAd()); Do("wait 0.1"); }));
        }

        [Fact]
        public void TheNextInterstitialIsShownNoSoonerThanTheRateAfterTheLast()
        {
            Boot();
            // Each level end runs the ad reset coroutine and then one second of game time.
            string LevelEnd() { return Log(() => { Game.StartCoroutine(Game.AdLevelReset()); Do("wait 1"); }); }
            // The rate is 30 s from the reset. The second level end comes at about 28 s and shows
            // nothing; the third, after 2 s more plus the second level end's own second, comes at
            // about 31 s and shows the interstitial.
            Game.interstitialAdRate = 30f;
            Game.ResetInterstitialTime();
            LevelEnd();
            Do("wait 27");
            Assert.DoesNotContain(Shown, LevelEnd());
            Do("wait 2");
            Assert.Contains(Shown, LevelEnd());
        }

        [Fact]
        public void ADeviceIsMatchedByMarketNameThenByGpuThenFallsBackToTheFallbackId()
        {
            // Each case is (model, GPU name, expected market name, expected profile).
            var cases = new[]
            {
                ("samsung GT-I9195", "Adreno (TM) 305", "Samsung Galaxy S4 mini", "Samsung Galaxy S4"),
                ("samsung GT-I9300", "Mali-400 MP", "Samsung Galaxy S III", "Mali-400 GPUs"),
                ("acme X1", "PowerVR SGX 544MP", "X1", "Generic phone"),
                // The model is a whole last field: the Nexus 5X row above does not match the Nexus 5, nor a newer Mali the Mali-400 profile.
                ("LGE Nexus 5", "Mali-T760", "LGE Nexus 5", "Generic phone"),
            };
            // For each case the market name comes from the two environment variables. A fresh
            // setup component, given the profile list, picks a profile on its first step and is
            // then destroyed, so the next case starts without it.
            foreach (var (model, gpu, market, profile) in cases)
            {
                Environment.SetEnvironmentVariable("DEVICE_MODEL", model);
                Environment.SetEnvironmentVariable("GRAPHICS_DEVICE_NAME", gpu);
                Assert.Equal(market, FAndroidDeviceRecognition.GetDeviceMarketName(true));
                var setup = new GameObject("DeviceSetup").AddComponent<FDeviceSetup_android>();
                setup.devices = Scenes.DeviceProfiles();
                EngineHost.Step();
                Assert.Equal(profile, setup.actualDevice.name);
                UnityEngine.Object.Destroy(setup.gameObject);
            }

            // A profile with custom quality settings gets its quality level, then those settings over it.
            FDeviceInfo custom = Scenes.DeviceProfiles()[0];
            custom.hasCustomQualitySettings = true;
            custom.customQualitySettingsInfo.shadowDistance = 25f;
            new GameObject("DeviceSetup").AddComponent<FDeviceSetup_android>().ConfigureForDevice(custom);
            Assert.Equal((5, 25f), (QualitySettings.GetQualityLevel(), QualitySettings.shadowDistance));
        }

        [Fact]
        public void AchievementPercentageComesFromTheStepsOrTheLocalRecord()
        {
            // Connecting and running 0.1 s signs in before any achievement is defined.
            GooglePlayConnection.Instance.Connect();
            EngineHost.Run(0.1f);
            GooglePlayManager gp = GooglePlayManager.Instance;
            gp.DefineAchievement("steps", GPAchievementType.TYPE_INCREMENTAL, 60);
            gp.IncrementAchievementById("steps", 45);
            var steps = new FAchievement { name = "Steps", achievementId = "steps", gplay_incremental = true };
            steps.Setup();
            // 45 of 60 steps is 75 percent, so the achievement is not yet complete.
            Assert.Equal((75f, false), (steps.actualPercentage, steps.completed));

            // 200 of 500 m is 40 percent points, sent as steps.
            gp.DefineAchievement("metres", GPAchievementType.TYPE_INCREMENTAL, 100);
            var metres = new FAchievement { name = "Metres", achievementId = "metres", gplay_incremental = true, unlockAfterMeters = true, metersToUnlock = 500f };
            metres.ReportProgress(200f);
            metres.Setup();
            Assert.Equal((40, 40f), (gp.GetAchievement("metres").CurrentSteps, metres.actualPercentage));
            // A shorter run keeps the record, so a longer one sends only its gain: 300 m, 60 points.
            metres.ReportProgress(100f);
            metres.ReportProgress(300f);
            // The 300 m run adds 20 steps to the 40 already sent, for 60 in total.
            Assert.Equal(60, gp.GetAchievement("metres").CurrentSteps);
        }
    }
}
