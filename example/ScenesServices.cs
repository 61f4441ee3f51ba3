// The Main scene's services: the device setup with its profiles, the ads manager with its platforms (tried in the order
// of its children) and the menu's cross-promo banner, the Google Play achievements, and the developer tools (the debug
// panel, reached from the settings panel's debug buttons, the debug camera keys, the touch display and the screenshots).
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public const string CrossPromoLink = "https://play.google.com/store/apps/details?id=com.example.dartsknights";

        /// <summary>The device profiles, matched by market name (`src/Resources/supported_devices.txt`); the Mali one is the GPU
        /// fallback and the last, a phone not in the list, the fallback id (-1).</summary>
        public static FDeviceInfo_android[] DeviceProfiles()
        {
            return new[]
            {
                Profile("Samsung Galaxy S4", 5, 1920, 1080, 600, false, RenderingPath.Forward, FxProNS.EffectsQuality.High),
                Profile("Samsung Galaxy Ace", 0, 800, 480, 200, true, RenderingPath.VertexLit, null),
                Profile("Mali-400 GPUs", 1, 960, 540, 300, true, RenderingPath.VertexLit, null),
                GenericPhone(),
            };
        }
        static FDeviceInfo_android Profile(string name, int quality, int width, int height, int shaderLod, bool performanceMode, RenderingPath path, FxProNS.EffectsQuality? fx)
        {
            return new FDeviceInfo_android
            {
                name = name, unityQualityId = quality, changeResolution = true, wantedResolution = new Vector2(width, height), shaderLodLevel = shaderLod,
                allowsPerformanceMode = performanceMode, camerasRenderPath = path, toggleFxPro = fx.HasValue, fxProQuality = fx ?? FxProNS.EffectsQuality.Fastest,
                bannerHeight = 50, customQualitySettingsInfo = new FDeviceCustomQualitySettingsInfo(), postEffects = new string[0],
            };
        }
        /// <summary>The profile of a phone not in the device list: it keeps the player's quality level (-1) and offers performance mode.</summary>
        static FDeviceInfo_android GenericPhone()
        {
            return new FDeviceInfo_android
            {
                name = "Generic phone", unityQualityId = -1, allowsPerformanceMode = true, toggleFxPro = true, bannerHeight = 50, camerasRenderPath = RenderingPath.Forward,
                fxProQuality = FxProNS.EffectsQuality.Normal, customQualitySettingsInfo = new FDeviceCustomQualitySettingsInfo(), postEffects = new string[0],
            };
        }

        static void BuildDeviceSetup(FxPro fxPro)
        {
            var device = Add<FDeviceSetup_android>("DeviceSetup", null);
            device.devices = DeviceProfiles();
            device.actualDevice = GenericPhone();
            device.fxPro = fxPro;
            device.wantedPlatform = RuntimePlatform.Android;
            device.wantedGameDBPlatform = FGameDB.Platform.Android;
        }

        /// <summary>The ads manager and its platforms in waterfall order: AdMob (the generic one, which turns itself off),
        /// AdMob Android (interstitials and the banner) and Chartboost (interstitials). The unit ids are AdMob's sample ids.</summary>
        static void BuildAds()
        {
            var ads = Add<FAdsManager>("AdsManager", null);
            Add<FAdPlatform_AdMob>("AdMob", ads.transform).name = "AdMob";
            var admob = Add<FAdPlatform_AdMob_Android>("AdMobAndroid", ads.transform);
            admob.name = "AdMob Android";
            admob.hasBanner = true;
            admob.adMobInsterstitialUnitId = "ca-app-pub-3940256099942544/1033173712";
            admob.MY_BANNERS_AD_UNIT_ID = "ca-app-pub-3940256099942544/6300978111";
            Add<FAdPlatform_ChartBoost>("ChartBoost", ads.transform).name = "ChartBoost";
        }

        /// <summary>The game's achievements (name, description, Google Play id, Game Center id, metres to unlock or 0).</summary>
        static readonly (string name, string text, string gplay, string gc, float meters)[] achievements =
        {
            ("First Flight", "Launch your first knight.", "CgkI4Kn1qYkQEAIQAQ", "knights.firstflight", 0f),
            ("Hole in One", "Finish a hole with a single launch.", "CgkI4Kn1qYkQEAIQAg", "knights.holeinone", 0f),
            ("Bullseye", "Hit the bull in darts.", "CgkI4Kn1qYkQEAIQAw", "knights.bullseye", 0f),
            ("Frequent Flyer", "Fly your knights 5000 m in all.", "CgkI4Kn1qYkQEAIQBA", "knights.frequentflyer", 5000f),
        };
        static FAchievement[] Achievements(bool gplay)
        {
            return System.Array.ConvertAll(achievements, a => new FAchievement
            {
                name = a.name, description = a.text, achievementId = gplay ? a.gplay : a.gc, unlockAfterMeters = a.meters > 0f, metersToUnlock = a.meters,
                gplay_incremental = gplay && a.meters > 0f,
            });
        }

        /// <summary>What the real Play Console held: the game's achievements, known to the Google Play stand-in from the start
        /// (the incremental one in percent points, as FAchievement reports it).</summary>
        static void DefineAchievements()
        {
            foreach (var a in achievements)
                GooglePlayManager.Instance.DefineAchievement(a.gplay, a.meters > 0f ? GPAchievementType.TYPE_INCREMENTAL : GPAchievementType.TYPE_STANDARD, a.meters > 0f ? 100 : 0);
        }

        /// <summary>The cross-promo banner in the menu's banner strip, the achievements and the developer tools.</summary>
        static void BuildServices(GameController game, MenuGUIController menu, GameGUIController hud, Camera camera, FxPro fxPro)
        {
            game.gplay_generalAchievements = Achievements(true);
            game.gc_generalAchievements = Achievements(false);
            DefineAchievements();

            // The strip shows the network's banner; with none, the cross-promo button (hidden until then) with its image.
            var promo = game.cAdController = menu.cAdBanner.gameObject.AddComponent<CAdBannerController>();
            promo.cAds_android = new[] { new CAdBannerController.CAdBanner { imageResource = "CrossPromo/DartsKnights", wantedLink = CrossPromoLink } };
            promo.cAdButton = Button(menu.cAdBanner, "CrossPromo", promo.BannerPressed, "Darts Knights: free on Google Play");
            promo.cAdImage_display = Ui<RawImage>("CrossPromoImage", promo.cAdButton.transform);
            promo.cAdButton.gameObject.SetActive(false);

            hud.launchPanel = hud.mainGameGUIPanel.launchGUIRoot.transform.Find("LaunchPanel").gameObject;
            var keys = Add<DebugCameraFunctions>("DebugCamera", null);
            keys.gameCamera = camera;
            var shots = camera.gameObject.AddComponent<HiResScreenShots>();
            shots.finalPath = Application.persistentDataPath;
            shots.resWidth = 2560;
            shots.resHeight = 1440;
            shots.nameSuffix = "knights";
            shots.targetTextureFormat = TextureFormat.RGB24;
            BuildDebugPanel(menu, camera, fxPro, shots);
        }

        /// <summary>The debug panel, opened by the settings panel's Debug button (shown in debug builds). Its ads-off control
        /// (RemoveAds) is left unwired: it would pass the remove-ads purchase.</summary>
        static void BuildDebugPanel(MenuGUIController menu, Camera camera, FxPro fxPro, HiResScreenShots shots)
        {
            var touch = Ui<TouchDisplayer>("TouchDisplay", menu.mainGUITransform);
            touch.panelRect = (RectTransform)touch.transform;
            touch.panelRect.sizeDelta = menu.mainGUITransform.sizeDelta;
            touch.guiCanvas = menu.GetComponent<Canvas>();
            touch.fingerIcons = new RectTransform[5];
            for (int i = 0; i < 5; i++) { touch.fingerIcons[i] = Ui<RectTransform>("Finger" + (i + 1), touch.transform); touch.fingerIcons[i].gameObject.SetActive(false); }
            touch.gameObject.SetActive(false);

            var debug = Panel<FGUIDebugPanel>("Debug", menu.rootPanel);
            Transform d = debug.transform;
            debug.fxProController = fxPro;
            debug.mainCamera = camera;
            debug.touchDisplayPanel = touch.gameObject;
            debug.fxProToggle = Toggle(d, "FxPro");
            debug.dof_toggle = Toggle(d, "DOF");
            debug.dof_focalLengthM_slider = Slider(d, "FocalLength", 0f, 5f);
            debug.dof_focalLengthM_disp = Label("FocalLengthValue", d);
            debug.dof_strength_slider = Slider(d, "FocalDist", 0f, 5f);
            debug.dof_strength_disp = Label("FocalDistValue", d);
            debug.touchDisplayToggle = Toggle(d, "TouchDisplay");
            debug.renderPathDisplay = LabelOf(Button(d, "RenderPath", debug.SwitchRenderPath));
            debug.godModeButton_disp = LabelOf(Button(d, "GodMode", debug.GodModeButtonToggle, "GOD MODE = False"));
            debug.adsStatusDisplay = LabelOf(Button(d, "AdsStatus", debug.UpdateAdsStatus, "Ads status"));
            Button(d, "ResetAdTimer", debug.ResetInterstitialTime, "Reset ad timer");
            string[] levels = QualitySettings.names;
            for (int i = 0; i < levels.Length; i++) { int level = i; Button(d, "Quality" + i, () => debug.SetQualityLevel(level), levels[i]); }
            Button(d, "Screenshot", shots.TakeScreenshot);
            Button(d, "CloseDebug", debug.HidePanel, "Close");

            SettingsPanel settings = menu.settingsPanel;
            settings.debugButtonsRoot = Group("DebugButtons", settings.transform).gameObject;
            Button(settings.debugButtonsRoot.transform, "Debug", debug.ShowPanel);
        }
    }
}
