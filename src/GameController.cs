/*
 * Runs the game as a single scene-wide controller: it starts the billing and Google Play
 * connections, loads and unloads level prefabs, keeps lives and per-course scores, and drives ads
 * and time scale. Awake registers every in-app product id with the Android billing client before
 * connecting, then reads the remove-ads state from PlayerPrefs. Start restores settings and starts
 * the Play Games sign-in, whose result flows through SocialPlatformLogin. A golf session selects a
 * GolfCourseInfo, and each LoadGolfLevel instantiates one level. LevelCompleted adds that level's
 * result to the course, which saves itself to PlayerPrefs under keys prefixed by its saveSuffix.
 * Time scale changes go through TogglePause or through LerpTimeScale and its coroutine, which
 * share the static pause flag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class GameController : MonoBehaviour
{
    public FAchievement[] gc_generalAchievements;
    /// <summary>
    /// Returned by the generalAchievements property, so this is the array UpdateAchievements calls
    /// Setup on after each successful social login.
    /// </summary>
    public FAchievement[] gplay_generalAchievements;

    /// <summary>
    /// When true, PlayerKilled keeps playerLifes unchanged. It still pushes the count to the course
    /// and GUI and still runs the game-over check.
    /// </summary>
    public static bool godMode;

    public static bool gameCenterAuthenticated;
    public static bool googlePlayAuthenticated;

    #region Singleton
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points at this object. The static
    /// SocialPlatformLogin calls through it on success, so a controller must exist by then.
    /// </summary>
    public static GameController instance;
    #endregion

    #region Game Pause events
    /// <summary>
    /// Raised at the end of TogglePause with the new state, after Time.timeScale has already been
    /// changed.
    /// </summary>
    public static Action<bool> onGamePause;
    /// <summary>
    /// Raised by SocialPlatformLogin with the result, before achievements and leaderboards are
    /// loaded.
    /// </summary>
    public static Action<bool> onSocialPlatformLogin;

    public static bool inputLock;
    /// <summary>
    /// Read every frame by LerpTimeScale_CO, which stops stepping the scale while this is true.
    /// </summary>
    public static bool gamePaused;
    /// <summary>
    /// The scale in force when the game was paused. For example, a lerp that had reached 0.5 is
    /// saved here, time is frozen at 0, and unpausing puts back 0.5.
    /// </summary>
    static float prevTimeScale;

    /// <summary>
    /// Calls must alternate. A second pause in a row stores the frozen 0 as prevTimeScale, so the
    /// next unpause leaves time stopped.
    /// </summary>
    public static void TogglePause(bool pause)
    {
        if (pause)
        {
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            gamePaused = true;
        }
        else
        {
            Time.timeScale = prevTimeScale;
            gamePaused = false;
        }

        if (onGamePause != null) onGamePause(pause);
    }
    #endregion

    #region Safe Spawn Surfaces
    /// <summary>
    /// All three are cleared by each Load*Level method, so a new level never starts with a spawn
    /// point left over from the previous one.
    /// </summary>
    public static Transform currentSafeSurfaceSpawnPosition;
    public static Transform tmpSafeSurfaceSpawnPosition;

    public static SpawnSurfaceController lastSpawnableSurface;

    #endregion

    /// <summary>
    /// Set to Golf by LoadGolfLevel. Both LoadDartsLevel and LoadKnightTossLevel set Darts.
    /// </summary>
    public static GameType currentGameType;

    /// <summary>
    /// ResetPlaySession zeroes these session totals. The per-course totals that LevelCompleted
    /// accumulates are kept in GolfCourseInfo instead.
    /// </summary>
    public int totalParDiff;
    public float totalSessionScore;
    public int levelReached;
    public float launchTimeTook;
    public int lifesLost;

    #region Crear Golf Courses from levelInfos
    /// <summary>
    /// Editor menu action that replaces golfCourses with one course whose levels are copies of
    /// levelInfos. The course name, saveSuffix and id keep their default values, and the copy
    /// constructor does not carry inApp over.
    /// </summary>
    [ContextMenu("Create Golf Course From level infos")]
    void CreateGolfCourseFromLevelInfo()
    {
        // Golf
        golfCourses = new GolfCourseInfo[1];

        golfCourses[0] = new GolfCourseInfo();
        golfCourses[0].levels = new LevelInfo[levelInfos.Length];
        for (int i = 0; i < levelInfos.Length; i++)
        {
            golfCourses[0].levels[i] = new LevelInfo(levelInfos[i]);
        }
    }
    #endregion
    #region GolfCourseInfo
    /// <summary>
    /// Holds one course's inspector data together with its running score, lives and save state.
    /// Every PlayerPrefs key it uses is saveSuffix followed by a short tag, so courses with
    /// different suffixes keep separate saves.
    /// </summary>
    [Serializable]
    public class GolfCourseInfo
    {
        public string name;
        public string description;
        public string imageRes;
        /// <summary>
        /// Data serialized under the old field name scoreboardId is loaded into this field.
        /// </summary>
        [FormerlySerializedAs("scoreboardId")]
        public string iosScoreboardId;
        public string androidScoreboardId;
        /// <summary>
        /// Returns the Android id on every platform; the iOS id is not read through this property.
        /// </summary>
        public string scoreboardId { get { return this.androidScoreboardId; } }

        public string saveSuffix;

        public int id;

        public InAppInfo inApp;

        /// <summary>
        /// Index of the last completed level. ClearCourseSave writes -1 to the _lv key, and
        /// ResumeGolfCourse loads lastLevel + 1.
        /// </summary>
        public int lastLevel;
        /// <summary>
        /// The level started most recently. StartLevel stores it under the _lstlvl key and Load
        /// reads it back.
        /// </summary>
        public int currentLevelId;

        public LevelInfo[] levels;

        public int currentLifes;
        public int defaultPlayerLifes = 3;
        public int totalParDiff;
        public float launchTimeTook;
        public float totalCourseScore;
        /// <summary>
        /// SaveSession writes 1 by default. Game over and course completion pass 0, and
        /// ResumeGolfCourse resumes only when this reads 1.
        /// </summary>
        public int sessionStatus; // 0 = none in progress; 1 = in progress

        /// <summary>
        /// Raised by SaveSession whenever the running total beats it, and read back from the _bstSc
        /// key by LoadCourseSave.
        /// </summary>
        public float localBestScore;
        public float totalCompletitionBonus;
        public float baseCompletitionBonus = 1000f;
        public float negativeParDiffBonus = 100;

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, so a course that was never started
        /// reports level 0.
        /// </summary>
        public void Load()
        {
            currentLevelId = PlayerPrefs.GetInt(saveSuffix + "_lstlvl");
        }

        /// <summary>
        /// Checkpoints the whole session, so a restart can resume at lastLevel + 1. The score is
        /// rounded to an int and LoadCourseSave reads it back as an int, so any fractional part is
        /// lost on reload.
        /// </summary>
        public void SaveSession(int sessionSt = 1)
        {
            // Save In Course
            PlayerPrefs.SetInt(saveSuffix + "_St", sessionSt);

            PlayerPrefs.SetInt(saveSuffix + "_lv", lastLevel);
            PlayerPrefs.SetInt(saveSuffix + "_lf", currentLifes);
            PlayerPrefs.SetInt(saveSuffix + "_sc", Mathf.RoundToInt(totalCourseScore));
            PlayerPrefs.SetFloat(saveSuffix + "_ltt", launchTimeTook);
            PlayerPrefs.SetInt(saveSuffix + "_tpd", totalParDiff);

            sessionStatus = sessionSt;

            // The comparison uses the unrounded total, but the stored best is rounded, the same as
            // the stored score.
            if (totalCourseScore > localBestScore)
            {
                localBestScore = totalCourseScore;
                PlayerPrefs.SetInt(saveSuffix + "_bstSc", (Mathf.RoundToInt(totalCourseScore)));
            }
        }

        /// <summary>
        /// The in-memory lives become 0 while the stored lives get defaultPlayerLifes, so callers
        /// must set currentLifes afterwards, as NewGolfSession does. The best score and its key are
        /// left untouched, so it survives a new session.
        /// </summary>
        public void ClearCourseSave()
        {
            totalCompletitionBonus = 0f;
            totalCourseScore = 0;
            lastLevel = 0;
            totalParDiff = 0;
            launchTimeTook = 0;
            currentLifes = 0;

            PlayerPrefs.SetInt(saveSuffix + "_St", 0);
            PlayerPrefs.SetInt(saveSuffix + "_lv", (-1));
            PlayerPrefs.SetInt(saveSuffix + "_lf", defaultPlayerLifes);
            PlayerPrefs.SetInt(saveSuffix + "_sc", 0);
            PlayerPrefs.SetFloat(saveSuffix + "_ltt", 0);
            PlayerPrefs.SetInt(saveSuffix + "_tpd", 0);
        }

        public void LoadCourseSave()
        {
            // The best score and the course total are stored as ints, so they come back as whole
            // numbers.
            localBestScore = PlayerPrefs.GetInt(saveSuffix + "_bstSc");
            sessionStatus = PlayerPrefs.GetInt(saveSuffix + "_St");
            lastLevel = PlayerPrefs.GetInt(saveSuffix + "_lv");
            totalCourseScore = PlayerPrefs.GetInt(saveSuffix + "_sc");
            totalParDiff = PlayerPrefs.GetInt(saveSuffix + "_tpd");
            launchTimeTook = PlayerPrefs.GetFloat(saveSuffix + "_ltt");
            currentLifes = PlayerPrefs.GetInt(saveSuffix + "_lf");
        }

        public void StartLevel(int id)
        {
            currentLevelId = id;

            PlayerPrefs.SetInt(saveSuffix + "_lstlvl", currentLevelId);
        }

        /// <summary>
        /// Each score is rounded before it is added, so 87.4 adds 87. The SaveSession call that
        /// follows marks the session as in progress, which lets it be resumed after any completed
        /// level.
        /// </summary>
        public void LevelCompleted(int lvid, float score, float elTime, int parDiff)
        {
            lastLevel = lvid;
            totalCourseScore += Mathf.RoundToInt(score);
            launchTimeTook += elTime;
            totalParDiff += parDiff;
            SaveSession();
        }

        /// <summary>
        /// Resets the bonus and then adds it to totalCourseScore. For a completed course with
        /// totalParDiff -3 the bonus is 1000 + 100 × 3 = 1300; a diff of 0 or more gives 1000, and
        /// an incomplete course gives 0. The course total keeps growing with each call, so call
        /// this once per session end.
        /// </summary>
        public float ComputeCompletitionBonus(bool completed)
        {
            totalCompletitionBonus = 0;

            if (completed)
            {
                totalCompletitionBonus += baseCompletitionBonus;

                if (totalParDiff < 0)
                    totalCompletitionBonus += negativeParDiffBonus * Mathf.Abs(totalParDiff);
            }

            totalCourseScore += totalCompletitionBonus;
            return totalCompletitionBonus;
        }
    }
    #endregion
    #region LevelInfo
    /// <summary>
    /// Describes one playable level: its prefab name under Resources/GameLevels, its unlock key and
    /// its optional in-app product.
    /// </summary>
    [Serializable]
    public class LevelInfo
    {
        public string name;
        public int id;
        public string levelRes;
        public string imageRes;
        public string saveName;
        /// <summary>
        /// Overrides every other rule: CheckLevel reports the level unlocked without reading
        /// PlayerPrefs.
        /// </summary>
        public bool noLock;
        public bool isLocked;

        [FormerlySerializedAs("scoreboardId")]
        public string iosScoreboardId;
        public string androidScoreboardId;
        public string scoreboardId { get { return this.androidScoreboardId; } }

        public string globalBestScore;
        public string localBestScore;

        public InAppInfo inApp;

        public LevelInfo() { }
        /// <summary>
        /// Copies every field except inApp.
        /// </summary>
        public LevelInfo(LevelInfo level)
        {
            name = level.name;
            id = level.id;
            levelRes = level.levelRes;
            imageRes = level.imageRes;
            saveName = level.saveName;
            noLock = level.noLock;
            isLocked = level.isLocked;
            iosScoreboardId = level.iosScoreboardId;
            androidScoreboardId = level.androidScoreboardId;
            globalBestScore = level.globalBestScore;
            localBestScore = level.localBestScore;
        }

        /// <summary>
        /// Returns true when the level is playable, and stores the opposite in isLocked. Checks run
        /// in order: noLock, then an empty saveName, then the saveName key. With that key missing
        /// the level is locked, with 0 it is locked, and with 1 it is unlocked.
        /// </summary>
        public bool CheckLevel()
        {
            if (noLock)
            {
                isLocked = false;
                return true;
            }

            if (string.IsNullOrEmpty(saveName))
            {
                isLocked = false;
                return !isLocked;
            }

            if (PlayerPrefs.HasKey(saveName))
            {
                isLocked = PlayerPrefs.GetInt(saveName) <= 0;

            }
            else
            {
                isLocked = true;
            }

            return !isLocked;
        }
    }
    #endregion

    #region InApps
    /// <summary>
    /// Purchase state for one store product. Ownership is kept locally as an int under the
    /// PlayerPrefs key named in psave.
    /// </summary>
    [Serializable]
    public class InAppInfo
    {
        [Tooltip("Either the purchased id or the SKU or the platform's equivalent")]
        public string purchaseId;
        public string name;
        public string description;
        public bool purchased;
        public bool inAppDisabled;

        /// <summary>
        /// Filled from the store's localized price by CheckPurchase.
        /// </summary>
        public string actualPrice;
        public string psave;

        public string imageResource;

        private GoogleProductTemplate gplayProduct;

        public InAppInfo()
        {

        }

        /// <summary>
        /// True means the content can be used, either because it was bought or because the purchase
        /// is switched off. It does not mean the product is for sale.
        /// </summary>
        public bool Available()
        {
            if (purchased || inAppDisabled)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true without asking the store when the product is disabled or has no id.
        /// Otherwise the store lookup only supplies the price, and ownership comes from the psave
        /// key being greater than 0.
        /// </summary>
        public bool CheckPurchase()
        {
            if (inAppDisabled || string.IsNullOrEmpty(purchaseId))
                return true;

            gplayProduct = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(purchaseId);
            actualPrice = gplayProduct.LocalizedPrice;

            purchased = PlayerPrefs.GetInt(psave) > 0;

            return purchased;
        }

        public void PurchaseShow()
        {

        }

        /// <summary>
        /// Persists ownership so that later CheckPurchase calls return true.
        /// </summary>
        public void Purchase()
        {
            PlayerPrefs.SetInt(psave, 1);
            purchased = true;
        }

        void PurchaseAcceptResult(int res)
        {

        }
    }
    /// <summary>
    /// Indexed by course id in SetGolfCourse; Awake also walks every course and level to register
    /// products.
    /// </summary>
    public GolfCourseInfo[] golfCourses;
    public GolfCourseInfo currentGolfCourse;
    public int currentGofCourseId;

    public string[] levels;
    public LevelInfo[] levelInfos;
    public LevelInfo currentLevelInfo;
    /// <summary>
    /// The level index within whichever mode loaded last: the current course's levels for golf, or
    /// the darts or knight-toss arrays. NextGolfLevel and PreviousLevel step it.
    /// </summary>
    public int currentLevel;
    /// <summary>
    /// Used only when loadLevelOnStart is set. LoadGolfLevel reads currentGolfCourse, and nothing
    /// in Awake or Start selects a course, so one must already be assigned.
    /// </summary>
    public int startFromLevel;
    public bool hardcoreMode;

    /// <summary>
    /// Enabled by LoadGolfLevel and disabled by ResetGameLevel, so it is active only while a golf
    /// level is in play.
    /// </summary>
    public KnightLaunchController knightLaunchController;
    #endregion

    #region Darts and KnightToss
    public string[] dartsLevels;
    public LevelInfo[] darts_levelInfos;
    public LevelInfo[] knightToss_levelInfos;

    public Transform dartsCameraPosition;
    public Transform knightToss_CameraPosition;
    #endregion

    public Camera[] renderPathTargetCameras;
    public Camera[] allCameras;

    /// <summary>
    /// Each root is shrunk by ToggleBannerMode to leave room for a banner.
    /// </summary>
    public GUIController[] toResizeGUI;

    public int bannerPixelSize;

    public TutorialController tutorialController;

    public bool loadLevelOnStart;

    /// <summary>
    /// Enabled by LoadMainMenu and disabled by every level loader, so it runs only in the menu.
    /// </summary>
    public KnightGrabber grabber;

    public Transform mainMenuCameraPosition;

    // PostFX
    public bool inGolfSession;
    /// <summary>
    /// Switched off by performance mode; otherwise Awake turns it on or off and sets its quality
    /// from the device profile.
    /// </summary>
    public FxPro fxPro;

    public FGameModePlaylistManager menuMusicPlaylist;
    public Transform mainMenuDOFTarget;

    public bool performanceMode;

    // InApp
    public bool noAds;

    public InAppInfo removeAdsInApp;
    InAppInfo[] allInApps;

    /// <summary>
    /// Starts at -1 so that the first launch, which has no LnchCnt key, stores 0; later launches
    /// store 1, 2 and so on.
    /// </summary>
    public int launchCounter = -1;

    void Awake()
    {
        Debug.Log("GameController Awake");
        instance = this;

        // Runs before anything else reads the cameras, so later setup sees the device's rendering
        // path.
        SetupRenderingPath();

        // Both subscriptions are removed in OnDestroy to match.
        MainController.onActualPlayerKilled += PlayerKilled;
        MainController.onActualPlayerReset += PlayerReset;

        tutorialController = GameObject.FindObjectOfType<TutorialController>();

        Application.targetFrameRate = 30;

        Resources.UnloadUnusedAssets();

        // Performance mode is restored only when the stored value is 1 and the device allows it.
        // With no FDeviceSetup instance, neither performance mode nor FxPro is configured here.
        int perf = PlayerPrefs.GetInt("PerfMode");
        if (PlayerPrefs.HasKey("InF_TS"))
        {
            inFlightTimeScale = PlayerPrefs.GetFloat("InF_TS");
        }

        if (FDeviceSetup.instance != null)
        {
            if (FDeviceSetup.instance.actualDevice.allowsPerformanceMode && perf == 1)
            {
                TogglePerformanceMode(true);
            }

            // When performance mode is on, TogglePerformanceMode has already disabled fxPro, and
            // the device quality is not applied.
            if (performanceMode == false)
            {
                if (FDeviceSetup.instance.actualDevice.toggleFxPro)
                    fxPro.enabled = true;
                else
                    fxPro.enabled = false;

                fxPro.Quality = FDeviceSetup.instance.actualDevice.fxProQuality;
            }
        }
        if (PlayerPrefs.HasKey("LnchCnt"))
        {
            launchCounter = PlayerPrefs.GetInt("LnchCnt");
        }
        launchCounter++;
        PlayerPrefs.SetInt("LnchCnt", launchCounter);

        #region Google store
        // Subscribes only when billing is not already connected; GPlayStoreConnected then
        // continues the setup chain once billing is ready.
        if (!AndroidInAppPurchaseManager.Client.IsConnected)
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += GPlayStoreConnected;

        // Ids are lowercased in place, so the == comparisons in PurchaseInAppWithIdentifier use
        // the lowercase form. A SKU arriving with capitals would not match.
        if (!string.IsNullOrEmpty(removeAdsInApp.purchaseId))
        {
            removeAdsInApp.purchaseId = removeAdsInApp.purchaseId.ToLowerInvariant();
            if (Debug.isDebugBuild)
                Debug.Log("Adding In-App purchase: " + removeAdsInApp.purchaseId);
            AndroidInAppPurchaseManager.Client.AddProduct(removeAdsInApp.purchaseId);
        }

        // Every course, each of its levels, and every darts and knight-toss level must have a
        // non-null inApp, because each purchaseId is read here.
        foreach (GolfCourseInfo glinfo in golfCourses)
        {
            if (!string.IsNullOrEmpty(glinfo.inApp.purchaseId))
            {
                glinfo.inApp.purchaseId = glinfo.inApp.purchaseId.ToLowerInvariant();
                if (Debug.isDebugBuild)
                    Debug.Log("Adding In-App purchase: " + glinfo.inApp.purchaseId);
                AndroidInAppPurchaseManager.Client.AddProduct(glinfo.inApp.purchaseId.ToLowerInvariant());
            }

            foreach (LevelInfo llv in glinfo.levels)
            {
                if (!string.IsNullOrEmpty(llv.inApp.purchaseId))
                {
                    llv.inApp.purchaseId = llv.inApp.purchaseId.ToLowerInvariant();
                    if (Debug.isDebugBuild)
                        Debug.Log("Adding In-App purchase: " + llv.inApp.purchaseId);
                    AndroidInAppPurchaseManager.Client.AddProduct(llv.inApp.purchaseId.ToLowerInvariant());
                }
            }
        }
        foreach (LevelInfo llv in darts_levelInfos)
        {
            if (!string.IsNullOrEmpty(llv.inApp.purchaseId))
            {
                llv.inApp.purchaseId = llv.inApp.purchaseId.ToLowerInvariant();
                if (Debug.isDebugBuild)
                    Debug.Log("Adding In-App purchase: " + llv.inApp.purchaseId);
                AndroidInAppPurchaseManager.Client.AddProduct(llv.inApp.purchaseId.ToLowerInvariant());
            }
        }
        foreach (LevelInfo llv in knightToss_levelInfos)
        {
            if (!string.IsNullOrEmpty(llv.inApp.purchaseId))
            {
                llv.inApp.purchaseId = llv.inApp.purchaseId.ToLowerInvariant();
                if (Debug.isDebugBuild)
                    Debug.Log("Adding In-App purchase: " + llv.inApp.purchaseId);
                AndroidInAppPurchaseManager.Client.AddProduct(llv.inApp.purchaseId.ToLowerInvariant());
            }
        }

        // Called after every AddProduct so that the product list is complete before billing
        // starts.
        AndroidInAppPurchaseManager.Client.Connect();

        #endregion

        // Reads the local flag, or true when remove-ads is disabled or has no id. Ownership from
        // the store is applied later by GPlayAndroid_CheckPurchases.
        noAds = removeAdsInApp.CheckPurchase();

        if (noAds)
        {

        }
        else
        {
            // Uses real time, so a slowed or paused game does not delay the first interstitial,
            // which can come interstitialAdRate seconds after startup.
            nextInterstitialTime = Time.realtimeSinceStartup + interstitialAdRate;
            if (FAdsManager.instance != null)
                FAdsManager.instance.LoadAds(null);

        }

        Debug.Log("GameController Awake END");
    }

    /// <summary>
    /// The remove-ads product is matched first. Otherwise every matching product is flagged, except
    /// that a match on a course's own product skips that course's levels. An unknown id changes
    /// nothing.
    /// </summary>
    void PurchaseInAppWithIdentifier(string identifierOrSku)
    {
        if (identifierOrSku == removeAdsInApp.purchaseId)
        {
            removeAdsInApp.Purchase();
            AdsRemoved();
        }
        else
        {
            foreach (GolfCourseInfo glinfo in golfCourses)
            {
                if (glinfo.inApp.purchaseId == identifierOrSku)
                {
                    glinfo.inApp.Purchase();
                }
                else
                {
                    foreach (LevelInfo llv in glinfo.levels)
                    {
                        if (llv.inApp.purchaseId == identifierOrSku)
                        {
                            llv.inApp.Purchase();
                        }
                    }
                }
            }

            foreach (LevelInfo llv in darts_levelInfos)
            {
                if (llv.inApp.purchaseId == identifierOrSku)
                {
                    llv.inApp.Purchase();
                }
            }

            foreach (LevelInfo llv in knightToss_levelInfos)
            {
                if (llv.inApp.purchaseId == identifierOrSku)
                {
                    llv.inApp.Purchase();
                }
            }
        }
    }

    #region RenderPath Setup
    /// <summary>
    /// Devices whose profile says UsePlayerSettings keep the rendering path the cameras already
    /// have.
    /// </summary>
    void SetupRenderingPath()
    {
        if (FDeviceSetup.instance != null)
        {
            if (FDeviceSetup.instance.actualDevice.camerasRenderPath != RenderingPath.UsePlayerSettings)
            {
                // Update the specified cameras
                if (renderPathTargetCameras != null)
                {
                    for (int i = 0; i < renderPathTargetCameras.Length; i++)
                    {
                        renderPathTargetCameras[i].renderingPath = FDeviceSetup.instance.actualDevice.camerasRenderPath;
                    }
                }
            }
        }
    }
    #endregion

    #region Store subscribtions


    #region Apple storekit
    void StoreLoaded(ISN_Result res)
    {
    }

    /// <summary>
    /// inAppUpdate is raised whether or not the transaction succeeded, so listeners can refresh
    /// either way.
    /// </summary>
    void TransactionComplete(IOSStoreKitResult res)
    {
        if (res.IsSucceeded)
        {
            PurchaseInAppWithIdentifier(res.ProductIdentifier);
        }

        if (inAppUpdate != null)
            inAppUpdate();
    }
    #endregion

    #region Google Android

    /// <summary>
    /// Billing setup is only the first step. Products are retrieved once the Play Games connection
    /// is also connected, directly here or from OnAndroidNativeAuth.
    /// </summary>
    void GPlayStoreConnected(BillingResult res)
    {
        Debug.Log("FInAppStore Android, store Udpate(" + res.Response + ": " + res.Message);

        if (res.IsSuccess)
        {
            if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
            {

                Debug.Log("Need to connect before retrieving Player's In-App inventory! GooglePlayConnection.State: " + GooglePlayConnection.State);

                // Removing before adding keeps exactly one subscription when this runs more than
                // once.
                GooglePlayConnection.ActionConnectionResultReceived -= OnAndroidNativeAuth;
                GooglePlayConnection.ActionConnectionResultReceived += OnAndroidNativeAuth;

                // Avoids starting a second connect while one is already under way; the pending
                // result still reaches OnAndroidNativeAuth.
                if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTING)
                {
                    GooglePlayConnection.Instance.Connect();
                }
            }
            else
            {
                GPlayAndroid_RetrieveProductsStandard();
            }
        }
        else
        {
            GPlayAndroid_GenericPlayStoreConnectFailedNotification(res.Message, res.Response);
        }
    }

    /// <summary>
    /// One-shot handler. Products are retrieved whatever the result, and then any service error is
    /// reported.
    /// </summary>
    void OnAndroidNativeAuth(GooglePlayConnectionResult result)
    {
        GooglePlayConnection.ActionConnectionResultReceived -= OnAndroidNativeAuth;
        GPlayAndroid_RetrieveProductsStandard();

        GPlayAndroid_HandleGPlayServiceError(result);
    }

    /// <summary>
    /// Does nothing on success. A resolvable code gets the system dialog; otherwise it checks Play
    /// Services availability, where 0 means available, and shows a generic window if services are
    /// present but the connection still failed.
    /// </summary>
    public static void GPlayAndroid_HandleGPlayServiceError(GooglePlayConnectionResult result)
    {
        if (result.code != GP_ConnectionResultCode.SUCCESS)
        {

            Debug.Log("GPlayAndroid_HandleGPlayServiceError: failure result.code: " + result.code);

            // The using blocks release the Java references as soon as the checks finish.
            using (var GoogleApiAvailability = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability"))
            using (var googleApiAvailabilityInstance = GoogleApiAvailability.CallStatic<AndroidJavaObject>("getInstance"))
            {
                int errorCode = (int)result.code;
                var isUserResolvableError = googleApiAvailabilityInstance.Call<bool>("isUserResolvableError", errorCode);

                if (isUserResolvableError)
                {
                    Debug.Log("GPlayAndroid_HandleGPlayServiceError: isUserResolvableError");
                    GPlayAndroid_ShowErrorDialog(errorCode);
                }
                else
                {
                    using (var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    using (var unityActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        errorCode = googleApiAvailabilityInstance.Call<int>("isGooglePlayServicesAvailable", unityActivity);
                        if (errorCode != 0)
                        {
                            Debug.Log("GPlayAndroid_HandleGPlayServiceError: !isUserResolvableError: isGooglePlayServicesAvailable: errorCode: " + errorCode);
                            GPlayAndroid_ShowErrorDialog(errorCode);
                        }
                        else
                        {
                            Debug.LogError("Unable to connect to Google Play Services");
							MenuGUIController.instance.acceptWindow.Show("Error", "Unable to connect to Google Play Services. " + result.code, null,null);
                        }
                    }
                }
            }
        }

    }


    /// <summary>
    /// Shows the error dialog.
    /// </summary>
    static void GPlayAndroid_ShowErrorDialog(int errorCode)
    {
        // The dialog is built inside runOnUiThread because Android views must be created on the UI
        // thread. The outer Java references are disposed when this block ends, possibly before the
        // runnable runs, so the runnable fetches its own.
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // The UI thread must be attached to the JNI environment before AndroidJavaObject
                // calls; a result of 0 means it is attached.
                var attachResult = AndroidJNI.AttachCurrentThread();
                Debug.Log("GPlayAndroid_displayDialogOnUIThread: attachResult: " + attachResult);

                if (attachResult == 0)
                {
                    Debug.Log("GPlayAndroid_displayDialogOnUIThread: errorCode: " + errorCode);

                    // Request code handed to getErrorDialog along with the error code.
                    int DIALOG_REQUEST_CODE = 1001;

                    using (var unityPlayer2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    using (var unityActivity = unityPlayer2.GetStatic<AndroidJavaObject>("currentActivity"))
                    using (var gooleApiAvailability = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability"))
                    using (var googleApiAvailabilityInstance = gooleApiAvailability.CallStatic<AndroidJavaObject>("getInstance"))
                    {
                        var dialog = googleApiAvailabilityInstance.Call<AndroidJavaObject>("getErrorDialog", unityActivity, errorCode, DIALOG_REQUEST_CODE);
                        dialog.Call("show");

                        Debug.Log("GPlayAndroid_displayDialogOnUIThread: DONE CALLING DIALOG SHOW!!");
                    }
                }
                Debug.Log("GPlayAndroid_displayDialogOnUIThread: returning.");
            }));
        }


    }

    /// <summary>
    /// One-shot handler. On success it starts listening for purchases and then checks what the
    /// inventory already owns.
    /// </summary>
    void GPlayAndroid_HandleActionRetrieveProducsFinished(BillingResult result)
    {
        Debug.Log(this + " GPlayAndroid_HandleActionRetrieveProducsFinished '" + result.Response + "'");

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= GPlayAndroid_HandleActionRetrieveProducsFinished;

        if (result.IsSuccess)
        {
            AndroidInAppPurchaseManager.ActionProductPurchased += GPlayAndroidTransactionComplete;
            GPlayAndroid_CheckPurchases();
        }
        else
        {
            GPlayAndroid_GenericPlayStoreConnectFailedNotification(result.Message, result.Response);
        }

    }

    void GPlayAndroid_GenericPlayStoreConnectFailedNotification(string message, int errorCode)
    {
        Debug.LogError("Store update failed (error: " + message + " code: " + errorCode + ")");

        // Show store connection error notification / instructions.

        MenuGUIController.instance.acceptWindow.Show("Play Store Error", message, null, null);
    }

    /// <summary>
    /// Only the remove-ads product is checked against the store inventory. Ownership found there
    /// calls AdsRemoved but does not set removeAdsInApp.purchased or its psave key.
    /// </summary>
    public void GPlayAndroid_CheckPurchases()
    {
        Debug.Log("GPlayAndroid_CheckPurchases");

        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(removeAdsInApp.purchaseId))
        {
            Debug.Log("GPlayAndroid_CheckPurchases: adRemoveInApp: PURCHASED");
            AdsRemoved();
        }
        else
        {
            Debug.Log("GPlayAndroid_CheckPurchases: adRemoveInApp: not purchased");
        }
    }

    void GPlayAndroid_RetrieveProductsStandard()
    {
        Debug.Log("FInAppStore Android, retrieving inventory | GooglePlayConnection.State = " + GooglePlayConnection.State);
        // Removing before adding leaves a single handler, so repeated retrievals call it only once
        // per result.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= GPlayAndroid_HandleActionRetrieveProducsFinished;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += GPlayAndroid_HandleActionRetrieveProducsFinished;
        AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
    }

    /// <summary>
    /// Success is judged by the inventory, not by the result flag, before the matching product is
    /// flagged as owned.
    /// </summary>
    void GPlayAndroidTransactionComplete(BillingResult res)
    {
        bool purchaseSucceeded = AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(res.Purchase.SKU);

        Debug.Log("GPlayAndroidTransactionComplete: success: " + purchaseSucceeded + " SKU: " + res.Purchase.SKU);

        if (purchaseSucceeded)
        {
            PurchaseInAppWithIdentifier(res.Purchase.SKU);
        }

        if (inAppUpdate != null)
            inAppUpdate();
    }
    #endregion
    #endregion

    #region Ads


    /// <summary>
    /// One-shot: it removes itself after resizing the layout for the banner.
    /// </summary>
    void BannerLoaded()
    {
        if (Debug.isDebugBuild)
            Debug.Log("GameController Banner Loaded");
        ToggleBannerMode(true);
        FAdsManager.instance.loadBannerDelegate -= BannerLoaded;
    }

    /// <summary>
    /// Restores the full-height layout, hides the cAd and sets noAds, so UpdateBanner and
    /// AdLevelReset return early from then on.
    /// </summary>
    public void AdsRemoved()
    {
        ToggleBannerMode(false);
        if (cAdController)
        {
            cAdController.ToggleCAd(false);
        }
        noAds = true;
        if (FAdsManager.instance)
            FAdsManager.instance.loadBannerDelegate -= BannerLoaded;
    }

    public void UpdateBanner()
    {
        Debug.Log("UpdateBanner");

        if (noAds)
            return;

        if (FAdsManager.instance != null)
        {
            if (!FAdsManager.instance.BannerDisplayed())
            {
                FAdsManager.instance.LoadBanner(BannerLoadResult);
            }
        }
    }

    /// <summary>
    /// Raised at the end of each AddLife, even when the count was already at the maximum.
    /// </summary>
    public Action onAddLife;

    [SerializeField]
    public bool bannerMode;

    /// <summary>
    /// Editor-only override in pixels, used when greater than 0 instead of the device banner
    /// height.
    /// </summary>
    public int debugBannerHeight = -1;
    public CAdBannerController cAdController;

    /// <summary>
    /// With a cAdController, banner space is always reserved and the cAd fills it when the banner
    /// failed to load. Without one, space is reserved only when a banner loaded.
    /// </summary>
    void BannerLoadResult(bool loaded)
    {
        Debug.Log("GameController BannerLoadResult(" + loaded + ")");
        if (cAdController)
        {
            cAdController.ToggleCAd(!loaded);
            ToggleBannerMode(true);
        }
        else
        {
            ToggleBannerMode(loaded);
        }
    }

    [ContextMenu("ToggleBannerModeTrue")]
    void ToggleBannerModeTrue()
    {
        ToggleBannerMode(true);
    }
    [ContextMenu("ToggleBannerModeFalse")]
    void ToggleBannerModeFalse()
    {
        ToggleBannerMode(false);
    }
    /// <summary>
    /// Height is passed as a fraction of the screen. For example, a 100 px banner on a 1920 px
    /// screen gives 100/1920 ≈ 0.052. Outside the editor override, turning it on needs
    /// FDeviceSetup.instance.
    /// </summary>
    public void ToggleBannerMode(bool on)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("ToggleBannerMode(" + on + ")");
        }

        if (on == false)
        {
            for (int i = 0; i < toResizeGUI.Length; i++)
            {
                toResizeGUI[i].ResizeRootForAdsScreenNormalized(0);
            }
        }
        else
        {
            for (int i = 0; i < toResizeGUI.Length; i++)
            {
                float dv = 0;
                if (debugBannerHeight > 0 && Application.isEditor)
                {
                    dv = (float)debugBannerHeight / Screen.height;
                }
                else
                {
                    dv = (float)FDeviceSetup.instance.actualDevice.bannerHeight / Screen.height;
                }

                toResizeGUI[i].ResizeRootForAdsScreenNormalized(dv);
                if (Debug.isDebugBuild)
                {
                    Debug.Log("ToggleBannerMode(" + on + ")  dv= " + dv + " Screen.height = " + Screen.height + " Screen.width= " + Screen.width + " FDeviceSetup.instance.actualDevice.bannerHeight =" + FDeviceSetup.instance.actualDevice.bannerHeight);
                }
            }
        }
        bannerMode = on;
    }
    #endregion

    /// <summary>
    /// Unlocks first so that a lerp locked by an earlier call cannot swallow this change. The value
    /// is persisted under InF_TS, which Awake reads back.
    /// </summary>
    public void SetInFlightTimeScale(float timeScale)
    {
        inFlightTimeScale = timeScale;
        PlayerPrefs.SetFloat("InF_TS", inFlightTimeScale);
        UnlockTimeScale();
        LerpTimeScale(timeScale);
    }

    /// <summary>
    /// Applied by LoadMainMenu after unpausing.
    /// </summary>
    public float mainMenuTimeScale = 1f;

    public float inFlightTimeScale = 1f;
    public float timeScaleLerpSpeed = 1f;

    /// <summary>
    /// Sets the global AudioListener volume and persists it under MainVol.
    /// </summary>
    public void SetMainVolume(float volume)
    {
        wantedMainVolume = volume;
        AudioListener.volume = volume;
        PlayerPrefs.SetFloat("MainVol", volume);
    }
    /// <summary>
    /// Needs FMusicController.instance to exist when called, including from Start.
    /// </summary>
    public void SetMusicVolume(float volume)
    {
        wantedMusicVolume = volume;
        PlayerPrefs.SetFloat("MusVol", volume);
        FMainAudioController.SetVolume(FAudioLayer.Music, wantedMusicVolume);
        FMusicController.instance.ChangeVolume(volume);   
    }

    /// <summary>
    /// Not serialized, so inspector values cannot override them; Start loads the saved values.
    /// </summary>
    [NonSerialized]
    public float wantedMainVolume = 1;
    [NonSerialized]
    public float wantedMusicVolume = 1;

    [NonSerialized]
    public float wantedAccelSensibility = 1;

    /// <summary>
    /// Leaving performance mode turns fxPro back on whatever the device's toggleFxPro says, and the
    /// choice is persisted under PerfMode for the next Awake.
    /// </summary>
    public void TogglePerformanceMode(bool on)
    {
        fxPro.enabled = !on;
        int perfModeSetting = 0;
        if (on == true)
            perfModeSetting = 1;
        performanceMode = on;
        PlayerPrefs.SetInt("PerfMode", perfModeSetting);
    }


    public TrajectoryDrawer generalTrajectoryDrawer;

    public GameObject[] menuObjects;

    /// <summary>
    /// Raised after each iOS and Android transaction callback, successful or not.
    /// </summary>
    public static Action inAppUpdate;

    void OnDestroy()
    {
        if (instance == this)
            instance = null;

        MainController.onActualPlayerKilled -= PlayerKilled;
        MainController.onActualPlayerReset -= PlayerReset;

        if (FAdsManager.instance != null)
        {
            FAdsManager.instance.loadBannerDelegate -= BannerLoaded;
        }
    }

    /// <summary>
    /// Restores trajectory and volume settings, starts the Play Games connection, then optionally
    /// loads the start level.
    /// </summary>
    void Start()
    {
        Debug.Log("GameController Start");

        // With no TrajDraw key, the field's initial value is used.
        if (PlayerPrefs.HasKey("TrajDraw"))
        {
            drawTrajectory = PlayerPrefs.GetInt("TrajDraw") == 1;
        }
        ToggleMainTrajectoryDraw(drawTrajectory);


        if (PlayerPrefs.HasKey("MainVol"))
        {
            wantedMainVolume = PlayerPrefs.GetFloat("MainVol");
        }
        if (PlayerPrefs.HasKey("MusVol"))
        {
            wantedMusicVolume = PlayerPrefs.GetFloat("MusVol");
        }
        // These calls apply the values and also write them back to PlayerPrefs.
        SetMainVolume(wantedMainVolume);
        SetMusicVolume(wantedMusicVolume);

        GC_Initialize();

        if (loadLevelOnStart)
            LoadGolfLevel(startFromLevel);

        Debug.Log("GameController Start END");
    }

    // Received when a player has been reset, on level launch
    void PlayerReset()
    {
        // Time scale is eased back to 1 on every reset, unless a lock is in force.
        if (GameGUIController.instance != null)
        {
            GameGUIController.instance.UpdateLifes(playerLifes);
        }
        LerpTimeScale(1f);
    }

    #region Load level

    /// <summary>
    /// Deactivates the launcher and destroys any loaded golf or darts level.
    /// </summary>
    public void ResetGameLevel()
    {
        knightLaunchController.gameObject.SetActive(false);
        UnloadCurrentLevel();

    }
    public void LoadMainMenu()
    {
        ResetGameLevel();
        // Back in the menu no course session runs; Resume or New starts one again.
        inGolfSession = false;

        menuMusicPlaylist.Play();

        TogglePause(false);
        // Set after the unpause because TogglePause(false) restores prevTimeScale, which is the
        // static default 0 if no pause has happened.
        Time.timeScale = mainMenuTimeScale;

        MainController.gameCamera.enabled = false;

        MenuGUIController.instance.ShowFirstPanel();


        GameGUIController.instance.ToggleGameGUI(false);
        GameGUIController.instance.ToggleDartsGUI(false);

        if (fxPro)
            fxPro.DOFParams.AutoFocus = true;

        ToggleMenuObjects(true);

        grabber.enabled = true;

    }

    /// <summary>
    /// DontRequireReceiver means nothing errors if no component on the camera handles
    /// DOFTargetUpdateTR.
    /// </summary>
    public void MainMenuCameraPosition()
    {
        MainController.gameCamera.transform.position = mainMenuCameraPosition.position;
        MainController.gameCamera.transform.rotation = mainMenuCameraPosition.rotation;

        MainController.gameCamera.gameObject.SendMessage("DOFTargetUpdateTR", mainMenuDOFTarget, SendMessageOptions.DontRequireReceiver);
    }

    public void ToggleMenuObjects(bool active)
    {
        if (menuObjects != null)
        {
            for (int i = 0; i < menuObjects.Length; i++)
            {
                menuObjects[i].SetActive(active);
            }
        }
    }
    #endregion

    #region Lifes
    /// <summary>
    /// Lowered by PlayerKilled and raised by AddLife. Resume and new-session paths set it from the
    /// course.
    /// </summary>
    public int playerLifes = 3;
    public int defaultPlayerLifes = 3;
    /// <summary>
    /// Only AddLife clamps to this; resume and new-session paths copy their values without a limit.
    /// </summary>
    public int maxPlayerLifes = 5;
    // Lifes
    public void ResetPlaySession()
    {
        // Lives go back to defaultPlayerLifes, and the session totals go to zero.
        ResetPlayerLifes();
        totalSessionScore = 0;
        levelReached = 0;
        launchTimeTook = 0;
        lifesLost = 0;
        totalParDiff = 0;
    }
    public void ResetPlayerLifes()
    {
        playerLifes = defaultPlayerLifes;
        lifesLost = 0;
    }
    #endregion

    public void SaveLevelCompleted()
    {


    }
    /// <summary>
    /// Fired for every completed level, whether or not a golf session is running.
    /// </summary>
    public static event levelCompletedEvent OnLevelCompleted;
    public delegate void levelCompletedEvent();

    /// <summary>
    /// Stores the id under LCL_ in every mode, but adds to the course only during a golf session
    /// that has a course.
    /// </summary>
    public void LevelCompleted(int id, float score, float elTime, int parDiff)
    {
        PlayerPrefs.SetInt("LCL_", id);

        if (inGolfSession && currentGolfCourse != null)
        {
            currentGolfCourse.LevelCompleted(id, score, elTime, parDiff);
        }

        if (OnLevelCompleted != null)
            OnLevelCompleted();
    }

    #region Golf Sessions
    /// <summary>
    /// Does nothing unless the saved status is 1. For example, lastLevel 4 in a nine-level course
    /// loads index 5, while lastLevel 8 gives 9, which equals Length, so the course is ended.
    /// </summary>
    public void ResumeGolfCourse(int courseId = 0)
    {
        Debug.Log("Resume Golf Course");
        SetGolfCourse(courseId);
        currentGolfCourse.Load();
        currentGolfCourse.LoadCourseSave();

        if (currentGolfCourse.sessionStatus == 1)
        {
            inGolfSession = true;
            playerLifes = currentGolfCourse.currentLifes;
            int levelToResume = currentGolfCourse.lastLevel;
            levelToResume++;
            if (levelToResume < currentGolfCourse.levels.Length)
            {
                LoadGolfLevel(levelToResume);
            }
            else
            {
                // Every level was played but the course was left before its end: it ends now.
                Debug.Log("Error with session to restore level " + levelToResume);
                GolfSessionComplete();
            }
        }
    }
    /// <summary>
    /// The id must be a valid index into golfCourses; the course's saved state is read immediately.
    /// </summary>
    public void SetGolfCourse(int id)
    {
        currentGofCourseId = id;
        currentGolfCourse = golfCourses[id];
        currentGolfCourse.Load();
        currentGolfCourse.LoadCourseSave();
    }

    /// <summary>
    /// Clamped after the increment: with a maximum of 5, lives at 5 go to 6 and then back to 5. The
    /// GUI is updated only when a course is set.
    /// </summary>
    public void AddLife()
    {
        playerLifes++;
        if (playerLifes > maxPlayerLifes)
        {
            playerLifes = maxPlayerLifes;
        }
        if (currentGolfCourse != null)
        {
            currentGolfCourse.currentLifes = playerLifes;
            if (GameGUIController.instance != null)
            {
                GameGUIController.instance.UpdateLifes(playerLifes);
            }
        }

        if (onAddLife != null)
            onAddLife();
    }

    /// <summary>
    /// Lives can drop below 0 on repeated kills; anything at or below 0 triggers game over, but
    /// only when a course is set.
    /// </summary>
    public void PlayerKilled()
    {
        if (!godMode)
            playerLifes--;
        if (currentGolfCourse != null)
        {
            currentGolfCourse.currentLifes = playerLifes;
        }
        if (GameGUIController.instance != null)
        {
            GameGUIController.instance.UpdateLifes(playerLifes);
        }
        if (playerLifes <= 0)
        {
            if (currentGolfCourse != null)
            {
                if (MainController.actualGolfLevel != null)
                {
                    MainController.actualGolfLevel.GameOver();
                } 
                if (GameGUIController.instance != null)
                {
                    GameGUIController.instance.ShowGui(false);
                }
            }
        }
    }
    /// <summary>
    /// An incomplete course earns no bonus, and status 0 stops ResumeGolfCourse from resuming it,
    /// though the best score can still be raised.
    /// </summary>
    public void GolfSessionGameOver()
    {
        inGolfSession = false;
        currentGolfCourse.ComputeCompletitionBonus(false);
        currentGolfCourse.SaveSession(0);
        GameGUIController.instance.golfCourseEndPanel.ShowPanel(false);
    }
    /// <summary>
    /// Leaves inGolfSession set; LoadMainMenu is what clears it.
    /// </summary>
    public void GolfSessionComplete()
    {
        currentGolfCourse.ComputeCompletitionBonus(true);
        currentGolfCourse.SaveSession(0);
        GameGUIController.instance.golfCourseEndPanel.ShowPanel(true);
    }
    /// <summary>
    /// SetGolfCourse first loads the old save, and ClearCourseSave then wipes it except for the
    /// best score. Lives come from the course's own default, not the controller's.
    /// </summary>
    public void NewGolfSession(int courseId = 0)
    {
        ResetGameLevel();
        ResetPlaySession();
        inGolfSession = true;
        currentGofCourseId = courseId;
        SetGolfCourse(currentGofCourseId);
        currentGolfCourse.ClearCourseSave();
        playerLifes = currentGolfCourse.defaultPlayerLifes;
        currentGolfCourse.currentLifes = playerLifes;
        GameGUIController.instance.SetLives(playerLifes);
        LoadGolfLevel(0);
    }

    /// <summary>
    /// For example, with nine levels, moving past index 8 gives 9, which ends the session or
    /// returns to the menu; the index then goes back to 0.
    /// </summary>
    public void NextGolfLevel()
    {
        currentLevel++;
        if (currentLevel >= currentGolfCourse.levels.Length)
        {
            if (inGolfSession)
            {
                GolfSessionComplete();
            }
            else
            {
                LoadMainMenu();
            }
            currentLevel = 0;
        }
        else
        {
            LoadGolfLevel(currentLevel);
        }
    }

    #endregion

    /// <summary>
    /// Destroy is delayed until after the current update loop, so the old level still exists while
    /// the caller instantiates the next one in the same frame.
    /// </summary>
    public void UnloadCurrentLevel()
    {
        // Destroy current golf level
        if (MainController.actualGolfLevel != null)
        {
            Destroy(MainController.actualGolfLevel.gameObject);
        }
        // Destroy current darts level
        if (MainController.actualDartsLevel != null)
        {
            Destroy(MainController.actualDartsLevel.gameObject);
        }

    }
    /// <summary>
    /// The order matters: menu objects hidden, old level destroyed, lives reset when no session
    /// runs, then the prefab from Resources/GameLevels is created and started. An error is logged
    /// if it has no GameLevel.
    /// </summary>
    public void LoadGolfLevel(int id)
    {
        knightLaunchController.gameObject.SetActive(true);

        ToggleMenuObjects(false);

        UnloadCurrentLevel();

        Resources.UnloadUnusedAssets();

        if (inGolfSession == false)
        {
            ResetPlayerLifes();
            GameGUIController.instance.SetLives(playerLifes);
        }

        currentLevelInfo = currentGolfCourse.levels[id];
        currentLevel = id;

        GameObject levelObject = Instantiate(Resources.Load("GameLevels/" + currentLevelInfo.levelRes)) as GameObject;
        GameLevel levelMode = levelObject.GetComponent<GameLevel>();

        if (levelMode == null)
        {
            Debug.LogError("Level not loaded !!!");
        }

        // The save key and name are set before StartLevel so that the level sees them when it
        // starts.
        levelMode.saveString = currentLevelInfo.saveName;
        levelMode.levelName = currentLevelInfo.name;
					                
        MainController.gameCamera.enabled = true;

        tmpSafeSurfaceSpawnPosition = null;
        currentSafeSurfaceSpawnPosition = null;
        lastSpawnableSurface = null;

        grabber.enabled = false;

        // Persists the level id under the course's _lstlvl key before the level itself starts.
        currentGolfCourse.StartLevel(id);

        levelMode.StartLevel();
        currentGameType = GameType.Golf;
    }


    /// <summary>
    /// Unlike golf, this neither enables the launcher nor the game camera, and it does not start
    /// the level. It moves the camera to the darts position and stores the id under LastDartsLevel.
    /// </summary>
    public void LoadDartsLevel(int id)
    {

        ToggleMenuObjects(false);

        UnloadCurrentLevel();


        currentLevelInfo = darts_levelInfos[id];

        GameObject levelObject = Instantiate(Resources.Load("GameLevels/" + darts_levelInfos[id].levelRes)) as GameObject;
        DartsGameMode levelMode = levelObject.GetComponent<DartsGameMode>();

        if (levelMode == null)
        {
            Debug.LogError("Level not loaded !!!");
        }


        levelMode.saveString = currentLevelInfo.saveName;


        MainController.gameCamera.transform.position = dartsCameraPosition.position;
        MainController.gameCamera.transform.rotation = dartsCameraPosition.rotation;

        tmpSafeSurfaceSpawnPosition = null;
        currentSafeSurfaceSpawnPosition = null;
        lastSpawnableSurface = null;
        Resources.UnloadUnusedAssets();

        grabber.enabled = false;
        currentLevel = id;
        PlayerPrefs.SetInt("LastDartsLevel", id);
        currentGameType = GameType.Darts;
    }


    /// <summary>
    /// Follows the same steps as darts, using the DartsGameMode component and the Darts game type,
    /// and stores the id under LastKnightTossLevel.
    /// </summary>
    public void LoadKnightTossLevel(int id)
    {

        ToggleMenuObjects(false);

        UnloadCurrentLevel();


        currentLevelInfo = knightToss_levelInfos[id];

        GameObject levelObject = Instantiate(Resources.Load("GameLevels/" + knightToss_levelInfos[id].levelRes)) as GameObject;
        DartsGameMode levelMode = levelObject.GetComponent<DartsGameMode>();

        if (levelMode == null)
        {
            Debug.LogError("Level not loaded !!!");
        }

        levelMode.saveString = currentLevelInfo.saveName;


        MainController.gameCamera.transform.position = knightToss_CameraPosition.position;
        MainController.gameCamera.transform.rotation = knightToss_CameraPosition.rotation;

        tmpSafeSurfaceSpawnPosition = null;
        currentSafeSurfaceSpawnPosition = null;
        lastSpawnableSurface = null;
        Resources.UnloadUnusedAssets();

        grabber.enabled = false;
        currentLevel = id;
        PlayerPrefs.SetInt("LastKnightTossLevel", id);
        currentGameType = GameType.Darts;
    }

    public bool drawTrajectory = true;
    /// <summary>
    /// Persists the choice under TrajDraw as 1 or 0 so that Start can restore it.
    /// </summary>
    public void ToggleMainTrajectoryDraw(bool on)
    {
        drawTrajectory = on;
        if (on)
            PlayerPrefs.SetInt("TrajDraw", 1);
        else
            PlayerPrefs.SetInt("TrajDraw", 0);

        if (generalTrajectoryDrawer)
        {
            generalTrajectoryDrawer.ToggleTrajectoryDrawing(drawTrajectory);
        }
    }

    /// <summary>
    /// True while LerpTimeScale_CO runs; it keeps a second coroutine from starting.
    /// </summary>
    bool lerpingTime;
    /// <summary>
    /// Read every frame by the running coroutine, so changing it retargets a lerp already in
    /// progress.
    /// </summary>
    float tgtTimeScale;

    /// <summary>
    /// While true, LerpTimeScale ignores calls; only UnlockTimeScale clears it, since
    /// ForceTimeScale leaves it as it is.
    /// </summary>
    bool tsLock;
    float tsLerpM = 1;

    public void UnlockTimeScale()
    {
        tsLock = false;
    }

    /// <summary>
    /// The speed and lock are stored before the same-target check, so a repeated target still
    /// updates them. A new target while a lerp runs only changes tgtTimeScale, and the running
    /// coroutine follows it.
    /// </summary>
    public void LerpTimeScale(float tgtTS, bool lockScale = false, float lerpMultiplier = 1)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("LerpTimeScale(" + tgtTS + ")");
        }
        if (tsLock)
            return;

        tsLerpM = lerpMultiplier;
        tsLock = lockScale;

        if (tgtTS == tgtTimeScale)
        {
            if (Time.timeScale == tgtTS)
                return;
            if (lerpingTime)
                return;
        }

        tgtTimeScale = tgtTS;

        // Started by name, so ForceTimeScale can stop it by name.
        if (!lerpingTime)
            StartCoroutine("LerpTimeScale_CO", tgtTimeScale);
    }

    /// <summary>
    /// Steps with unscaled time, because scaled time would shrink as the scale nears 0. For
    /// example, speed 1 and multiplier 2 at 30 fps move about 0.067 per frame, so going from 1 to
    /// 0.2 takes about 12 frames. MoveTowards lands exactly on the target, which ends the loop.
    /// </summary>
    IEnumerator LerpTimeScale_CO(float tgtTS)
    {
        if (lerpingTime)
            yield break;
        lerpingTime = true;
        while (Time.timeScale != tgtTimeScale)
        {
            // A pause holds the lerp; it goes on from the restored scale once the game resumes.
            if (!gamePaused)
                Time.timeScale = Mathf.MoveTowards(Time.timeScale, tgtTimeScale, Time.unscaledDeltaTime * timeScaleLerpSpeed * tsLerpM);
            yield return null;
        }
        lerpingTime = false;
    }

    /// <summary>
    /// Jumps straight to the scale and stops any running lerp by name, but leaves tsLock as it was.
    /// </summary>
    public void ForceTimeScale(float ts)
    {
        Time.timeScale = ts;
        tgtTimeScale = ts;
        tsLerpM = 1;

        if (lerpingTime)
            StopCoroutine("LerpTimeScale_CO");

        lerpingTime = false;
    }


    /// <summary>
    /// Clamped at 0: at level 0 the index becomes -1, then 0, and level 0 is reloaded.
    /// </summary>
    public void PreviousLevel()
    {
        currentLevel--;

        if (currentLevel <= 0)
        {
            currentLevel = 0;
        }

        LoadGolfLevel(currentLevel);
    }

    #region Game Center & Google Play Game Services

    public static bool socialPlatformLoggedIn;
    public FAchievement[] generalAchievements { get { return gplay_generalAchievements; } }

    /// <summary>
    /// Subscribes before Connect so that the first result is not missed.
    /// </summary>
    void GC_Initialize()
    {

        GooglePlayConnection.ActionConnectionResultReceived += GPlay_OnAndroidNativeAuth;


        GooglePlayConnection.Instance.Connect();
    }

    /// <summary>
    /// One-shot handler; after the first result, connection state changes keep the login flag
    /// current.
    /// </summary>
    void GPlay_OnAndroidNativeAuth(GooglePlayConnectionResult result)
    {
        Debug.Log("GPlay_OnAndroidNativeAuth: result: " + result.code);

        GooglePlayConnection.ActionConnectionResultReceived -= GPlay_OnAndroidNativeAuth;

        GooglePlayConnection.ActionConnectionStateChanged += OnConnectionStateChanged;

        SocialPlatformLogin(result.IsSuccess);


        GPlayAndroid_HandleGPlayServiceError(result);

    }

    void OnConnectionStateChanged(GPConnectionState result)
    {
        Debug.Log(this + " GPConnectionState == " + result);

        SocialPlatformLogin(result == GPConnectionState.STATE_CONNECTED);

    }
    void GC_OnAuthFinished(ISN_Result res)
    {
        gameCenterAuthenticated = res.IsSucceeded;
        SocialPlatformLogin(gameCenterAuthenticated);
    }

    /// <summary>
    /// Static so platform callbacks can call it. On success it needs instance to load achievements
    /// and leaderboards.
    /// </summary>
    public static void SocialPlatformLogin(bool succeeded)
    {
        Debug.Log("Social PLatform login " + (succeeded ? "SUCEEDED" : "FAILED"));
        socialPlatformLoggedIn = succeeded;
        if (onSocialPlatformLogin != null)
            onSocialPlatformLogin(succeeded);
        if (succeeded)
        {
            instance.UpdateAchievements();
            instance.LoadLeaderboards();
            GooglePlayManager.Instance.LoadAchievements();
        }
    }

    public void UpdateAchievements()
    {
        if (generalAchievements != null)
        {
            for (int i = 0; i < generalAchievements.Length; i++)
            {
                generalAchievements[i].Setup();
            }
        }

    }


    /// <summary>
    /// Deletes every key, including purchase flags, the launch counter and all course saves.
    /// </summary>
    [ContextMenu("ClearPlayerPrefs")]
    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }
    public void LoadLeaderboards()
    {
        GooglePlayManager.Instance.LoadLeaderBoards();
    }
    #endregion

    #region Ad & Level

    /// <summary>
    /// Coroutine that shows an interstitial when one is due. LoadAds runs only when the interval
    /// has passed, because &amp;&amp; short-circuits. A 10-delay FInvoke fallback and the load
    /// callback race to call AdLoadResult, and the loop waits until one of them sets adLock.
    /// </summary>
    public IEnumerator AdLevelReset()
    {
        if (noAds)
            yield break;

        adLock = false;

        if (Time.realtimeSinceStartup > nextInterstitialTime && FAdsManager.instance.LoadAds(AdLoadResult))
        {
            MenuGUIController.instance.adsLoadingPanel.ShowPanel();
            FMonoTools.FInvoke(AdLoadResult, 10);
            while (!adLock)
                yield return null;
        }
        else
            yield break;

        yield return null;

        MenuGUIController.instance.adsLoadingPanel.HidePanel();
    }

    /// <summary>
    /// Real-time seconds between interstitials; the next one becomes due only after an ad has
    /// actually been shown.
    /// </summary>
    public float interstitialAdRate;
    float nextInterstitialTime;
    bool adLock;
    /// <summary>
    /// The first caller wins and later calls return. If no ad showed, the due time stays in the
    /// past, so the next AdLevelReset tries again.
    /// </summary>
    public void AdLoadResult()
    {
        if (adLock)
            return;

        adLock = true;

        if(FAdsManager.instance.ShowInterstitialAd(null))
        {
            nextInterstitialTime = Time.realtimeSinceStartup + interstitialAdRate;
        }
    }

    /// <summary>
    /// Setting 0 makes the next AdLevelReset eligible to show an ad at once.
    /// </summary>
    public void ResetInterstitialTime()
    {
        nextInterstitialTime = 0;
    }
    #endregion
}
