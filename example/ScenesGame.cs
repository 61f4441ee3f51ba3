// The Main scene's game side: GameController with its course and level data (the paid course and the ad removal
// through real-looking in-app ids), the in-game GUI with its HUD panels, the treadmill knight of the menu and the ogre.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using InApp = GameController.InAppInfo;
using Level = GameController.LevelInfo;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Course2InApp is the Ogre Swamp course's purchaseId and RemoveAdsInApp the ad removal's;
        /// both are the ids the store is asked for.
        /// </summary>
        public const string Course2InApp = "com.example.knights.course2", RemoveAdsInApp = "com.example.knights.removeads";

        /// <summary>
        /// The level's image shares its resource name, and each level gets its own empty InApp.
        /// With no saveName the level is open, with an empty save name and scoreboard id. With a
        /// saveName it is locked unless its id is 0, and its Android scoreboard id is the prefix
        /// plus the save name: Lvl("Castle Moat", 1, "Golf_Castle_2", "GC1_L2") is locked, with an
        /// id ending "_GC1_L2".
        /// </summary>
        static Level Lvl(string name, int id, string res, string saveName = null)
        {
            return new Level
            {
                name = name, id = id, levelRes = res, imageRes = res, saveName = saveName ?? "", noLock = saveName == null || id == 0, inApp = new InApp(),
                androidScoreboardId = saveName == null ? "" : "CgkI4Kn1qYkQEAIQ_" + saveName,
            };
        }
        /// <summary>
        /// Image and scoreboard ids count courses from 1. Course id 0 gives imageRes "Course1", iOS
        /// scoreboard "knights.course1", and the Android prefix with "1" appended.
        /// </summary>
        static GameController.GolfCourseInfo Course(int id, string name, string description, string save, InApp inApp, params Level[] levels)
        {
            return new GameController.GolfCourseInfo
            {
                id = id, name = name, description = description, imageRes = "Course" + (id + 1), saveSuffix = save, inApp = inApp, levels = levels,
                androidScoreboardId = "CgkI4Kn1qYkQEAIQ0" + (id + 1), iosScoreboardId = "knights.course" + (id + 1),
            };
        }

        /// <summary>
        /// Gathers the courses, levels, purchases, camera spots and menu objects into one
        /// GameController. BuildMain calls it after the camera, FxPro, menu music and treadmill
        /// exist, since it keeps references to each.
        /// </summary>
        static GameController BuildGameController(GameCameraController camera, FxPro fxPro, FGameModePlaylistManager menuMusic, HumanEngine treadmill)
        {
            var game = Add<GameController>("GameController", null);
            // Course 0 is free (an empty InApp); course 1 carries the course purchase. In each
            // course only the level with id 0 starts unlocked.
            game.golfCourses = new[]
            {
                Course(0, "Castle Green", "Two gentle holes around the castle walls.", "GC1", new InApp(),
                    Lvl("Castle Gate", 0, "Golf_Castle_1", "GC1_L1"), Lvl("Castle Moat", 1, "Golf_Castle_2", "GC1_L2")),
                Course(1, "Ogre Swamp", "Two holes through the ogre's swamp: water, soup and sharks.", "GC2",
                    new InApp { purchaseId = Course2InApp, name = "Ogre Swamp", description = "Unlock the Ogre Swamp golf course.", psave = "IAP_course2" },
                    Lvl("Swamp Edge", 0, "Golf_Swamp_1", "GC2_L1"), Lvl("Shark Pond", 1, "Golf_Swamp_2", "GC2_L2")),
            };
            // The array is assigned, not copied, so levelInfos and the first course's levels are
            // the same array.
            game.levelInfos = game.golfCourses[0].levels;
            // Lvl marks these id-1 levels locked; the loop below sets noLock on every darts and
            // toss level.
            game.darts_levelInfos = new[] { Lvl("Tavern Board", 0, "Darts_Tavern", "DT_L1"), Lvl("Castle Yard", 1, "Darts_Yard", "DT_L2") };
            game.knightToss_levelInfos = new[] { Lvl("Moat Toss", 0, "Toss_Moat", "KT_L1"), Lvl("Tower Toss", 1, "Toss_Tower", "KT_L2") };
            // Darts and toss levels are all open; their save names key the best scores and name the scoreboards.
            foreach (Level l in game.darts_levelInfos.Concat(game.knightToss_levelInfos)) l.noLock = true;
            // The ad removal is a purchase like the paid course, with its own save key.
            game.removeAdsInApp = new InApp { purchaseId = RemoveAdsInApp, name = "Remove Ads", description = "No more ads between levels.", psave = "IAP_noads" };
            game.fxPro = fxPro;
            game.menuMusicPlaylist = menuMusic;
            // One camera is both the render-path target and the only entry of allCameras; the two
            // fields share one array.
            game.renderPathTargetCameras = game.allCameras = new[] { camera.thisCamera };
            // The camera spots are root objects. Only the menu spot is moved; the darts and toss
            // spots stay at the origin.
            game.mainMenuCameraPosition = Make("MenuCameraSpot", null).transform;
            game.mainMenuCameraPosition.position = new Vector3(0f, 1.6f, -4f);
            // The menu's focus target is the treadmill, which is also the only menu object below.
            game.mainMenuDOFTarget = treadmill.transform;
            game.dartsCameraPosition = Make("DartsCameraSpot", null).transform;
            game.knightToss_CameraPosition = Make("TossCameraSpot", null).transform;
            game.menuObjects = new[] { treadmill.gameObject };
            game.interstitialAdRate = 180f;
            return game;
        }

        /// <summary>The menu's treadmill: a knight runs on it and powers the music; a click knocks the knight down.</summary>
        static HumanEngine BuildTreadmill(FMusicController music)
        {
            // With its BoxCollider, the treadmill can be reached by the host's click command,
            // which falls back to an active object with a Collider and that exact name.
            var treadmill = Add<HumanEngine>("Treadmill", null, typeof(BoxCollider), typeof(Animation), typeof(AudioSource));
            treadmill.thisAnimation = treadmill.GetComponent<Animation>();
            treadmill.mainAudioSource = treadmill.GetComponent<AudioSource>();
            treadmill.hitAudioSource = Add<AudioSource>("TreadmillHit", treadmill.transform);
            treadmill.musicController = music;
            treadmill.knightPosition = Make("KnightSpot", treadmill.transform).transform;
            // The roller turns about its x axis at rotSpeed 180, with no limit, and is the
            // treadmill's only rotator.
            var roller = Add<FObjectRotator>("Roller", treadmill.transform);
            roller.rotAxis = Vector3.right;
            roller.rotSpeed = 180f;
            roller.limitBehaviour = FObjectRotator.FRotLimitBehaviour.NoLimits;
            treadmill.rotators = new[] { roller };
            treadmill.toDisableOnPowerOutputBelow03 = new GameObject[0];

            // The knight is made at the scene root, not under the treadmill, which reaches it only
            // through its knight field.
            var knight = treadmill.knight = Add<KnightController>("TreadmillKnight", null, typeof(Animator), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Biped));
            // The ragdoll has one BodyPart, the pelvis, which is both the Biped's pelvis and the
            // root of the ragdoll chain.
            var pelvis = Add<BodyPart>("Pelvis", knight.transform, typeof(BoxCollider));
            knight.bipedRagdoll = knight.GetComponent<Biped>();
            knight.bipedRagdoll.pelvis = pelvis;
            knight.ragdollChainRoot = pelvis.transform;
            // Each phrase list holds a single line, so the same one is used every time.
            knight.getUpPhrases = new KnightController.Phrases { phrases = new[] { "Ouch!" } };
            knight.idlePhrases = new KnightController.Phrases { phrases = new[] { "Keep running..." } };
            knight.cameraSettings = new KnightController.KnightCameraInfo[0];
            return treadmill;
        }

        /// <summary>
        /// The ogre's mumbles have their own child with an AudioSource. OgreSounds takes that
        /// source as the first of its pool and adds a second.
        /// </summary>
        static OgreTalkController BuildOgre()
        {
            var ogre = Add<OgreTalkController>("Ogre", null, typeof(AudioSource));
            var mumbles = ogre.ogreRandomSounds = Add<FAmbientSoundController>("OgreMumbles", ogre.transform, typeof(AudioSource));
            OgreSounds(mumbles);
            return ogre;
        }

        /// <summary>The in-game GUI: score pop-ups, bars and the HUD panels, all hidden in the menu.</summary>
        static GameGUIController BuildGameGUI(Camera guiCamera)
        {
            // The canvas is 1280 by 720, and every HUD element hangs under GameRoot, the root
            // panel.
            var hud = Ui<GameGUIController>("GameGUI", null, typeof(Canvas));
            var canvas = (RectTransform)hud.transform;
            canvas.sizeDelta = new Vector2(1280, 720);
            Transform root = hud.rootPanel = Ui<RectTransform>("GameRoot", canvas);
            hud.mainGUITransform = canvas;
            hud.guiCamera = guiCamera;
            hud.mainDisplay = Label("MainMessage", root);
            hud.scoreDisplayBar = Label("ScoreBar", root);
            Transform center = Group("ScreenCenter", root), chains = Group("ChainSpot", root);
            // Each pop-up gets a Text and points at the score bar, the screen-centre group and the
            // chain group. These are made above so that they exist when the pop-ups are built.
            GuiScoreDynamic Popup(string name)
            {
                var p = Ui<GuiScoreDynamic>(name, root, typeof(Text));
                p.text = p.GetComponent<Text>();
                p.endPosTarget = hud.scoreDisplayBar.transform;
                p.centerOfScreenTarget = center;
                p.chainHolder = chains;
                return p;
            }
            hud.centralScoreDisplay = Popup("ScorePopup");
            hud.chainScoreDisplay = Popup("ChainPopup");
            hud.prevLaunchBar = Ui<RectTransform>("PrevLaunchBar", root);
            hud.powerBar = Ui<Image>("PowerBar", root);
            hud.timeIndicatorGreen = Ui<Image>("TimeLeft", root);
            hud.timeIndicatorRed = Ui<Image>("TimeUsed", root);
            hud.livesDisplay = Ui<KnightLivesDisplay>("Lives", root);
            // Panel hides each of these. BuildDartsGUI fills mainGameGUIPanel and
            // dartsGameEndPanel later, so this method must run first, as it does in BuildMain.
            hud.hintWindow = Panel<HintWindow>("Hint", root);
            hud.mainGameGUIPanel = Panel<MainGameGUIPanel>("GameHUD", root);
            hud.pausePanel = Panel<FGUIPausePanel>("Pause", root);
            hud.dartsGameGUIPanel = Panel<FUGUIBasePanel>("DartsHUD", root);
            hud.dartsGameEndPanel = Panel<DartsEndPanel>("DartsEnd", root);
            hud.golfCourseEndPanel = Panel<GolfCourseEndPanel>("CourseEnd", root);
            hud.golfLevelFailPanel = Panel<LevelFailPanel>("LevelFail", root);
            hud.levelEndPanel = Panel<LevelEndPanel>("LevelEnd", root);
            hud.birdEyeGUI = Panel<BirdEyeGUI>("BirdEye", root);
            hud.bubbleGUI = Panel<BubbleGUI>("Bubble", root);
            // The bubble's text is a child label of the hidden bubble panel, so it shows only with
            // the panel.
            hud.bubbleGUI.bubbleText = Label("BubbleText", hud.bubbleGUI.transform);
            return hud;
        }
    }
}
