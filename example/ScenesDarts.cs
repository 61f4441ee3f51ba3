// The Main scene's darts and knight-toss side and their prefabs: the darts launch GUI and the darts end panel with its
// player line template, and the prefabs the darts and toss level data name: GameLevels/<levelRes> (DartsGameMode with
// its swipe launcher; for darts the board with its score rings, its dart holes and a spider running on a spline over
// it; for toss the grid, the water target, the life-up and a blade) and Darts/<name> (a dart: body, tip on a fixed
// joint, knight rider). Toss mode loads the golf knights (Knights/<name>). The board faces along x, darts fly along +x.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The board's rings: from and to the distance (m) from the bull in the board's plane (both ends out, so the
        /// bull starts below 0 for a hit dead centre), and the score.</summary>
        public static readonly float[,] DartRings = { { -1f, 0.05f, 50f }, { 0.05f, 0.15f, 25f }, { 0.15f, 0.3f, 10f }, { 0.3f, 0.5f, 5f } };
        public const int SpiderBonus = 15;

        static void RegisterDartsPrefabs()
        {
            EngineHost.RegisterPrefab("GameLevels/Darts_Tavern", () => BuildDartsLevel("Darts_Tavern", 4f));
            EngineHost.RegisterPrefab("GameLevels/Darts_Yard", () => BuildDartsLevel("Darts_Yard", 6f));
            EngineHost.RegisterPrefab("GameLevels/Toss_Moat", () => BuildTossLevel("Toss_Moat", 3, 1));
            EngineHost.RegisterPrefab("GameLevels/Toss_Tower", () => BuildTossLevel("Toss_Tower", 4, 5));
            EngineHost.RegisterPrefab("Darts/Dart", BuildDart);
        }

        // ---- Main scene ----

        /// <summary>The swipe hint the darts and toss modes show in the HUD, and the darts end panel.</summary>
        static void BuildDartsGUI(GameGUIController hud)
        {
            MainGameGUIPanel main = hud.mainGameGUIPanel;
            main.dartLaunchGUI = Group("DartLaunch", main.transform).gameObject;
            Label("SwipeHint", main.dartLaunchGUI.transform, "Swipe up to throw");
            main.dartLaunchGUI.SetActive(false);

            DartsEndPanel end = hud.dartsGameEndPanel;
            Transform e = end.transform;
            end.playerLinesRoot = Ui<RectTransform>("PlayerLines", e);
            var line = end.playerLinePrototype = Ui<DartsPlayerLIne>("PlayerLine", end.playerLinesRoot);
            line.playerNameDisp = Label("PlayerName", line.transform);
            line.playerScoreDisp = Label("PlayerScore", line.transform);
            line.gameObject.SetActive(false);
            end.winningPlayerColor = Color.yellow;
            end.basePlayerColor = Color.white;
            end.localBestDisplay = Label("LocalBest", e);
            (end.globalScoresArea, end.globalBestUsernameDisplay, end.globalBestDisplay) = GlobalBest(e);
            end.nextPlayerButton = Button(e, "NextPlayer", end.NextPlayer, "Next player").gameObject;
            end.retryButton = Button(e, "Retry", end.RetryGameMode).gameObject;
            end.challengeButton = Button(e, "Challenge", end.ChallengeFriendButton).gameObject;
            Button(e, "Menu", end.MainMenu, "Main menu");
            Button(e, "Scoreboard", end.ScoreboardButton);
        }

        // ---- prefabs ----

        static Transform CameraSpot(string name, Transform parent, Vector3 position, float yaw)
        {
            Transform t = Spot(name, parent, position);
            t.localRotation = Quaternion.Euler(0f, yaw, 0f);
            return t;
        }

        /// <summary>The game mode and what both modes share: music, camera spots, the swipe launcher aiming along the launch spot's z.</summary>
        static DartsGameMode GameMode(string res, Vector3 launch, Quaternion aim, float minForce, float maxForce)
        {
            var mode = Add<DartsGameMode>(res, null);
            mode.playlistManager = LevelMusic(mode.transform, "DartsTheme", false);
            var launcher = mode.dartLauncher = Place<FSwipeLauncher>("Launcher", mode.transform, launch);
            launcher.launchTransform = Make("LaunchSpot", launcher.transform).transform;
            launcher.launchTransform.localRotation = aim;
            launcher.minLaunchForce = minForce;
            launcher.maxLaunchForce = maxForce;
            mode.dartHoles = new SimplePool();
            return mode;
        }

        /// <summary>A darts level: the launcher at the origin, the board at x = distance, 1.6 m up.</summary>
        static GameObject BuildDartsLevel(string res, float distance)
        {
            DartsGameMode mode = GameMode(res, new Vector3(0f, 1.6f, 0f), Quaternion.Euler(0f, 90f, 0f), 300f, 800f);
            Transform l = mode.transform;
            mode.dartPrefabs = new[] { "Dart" };
            mode.dartsPerPlayer = 3;
            mode.launchCameraPosition = CameraSpot("LaunchCamera", l, new Vector3(-1.5f, 1.7f, 0f), 90f);
            mode.targetCameraPosition = CameraSpot("TargetCamera", l, new Vector3(distance - 1.5f, 1.6f, 0f), 90f);

            var board = Place<DartsTarget>("Board", l, new Vector3(distance, 1.6f, 0f), typeof(BoxCollider), typeof(HittableObject));
            board.GetComponent<BoxCollider>().size = new Vector3(0.05f, 1f, 1f);
            board.GetComponent<HittableObject>().type = HittableObjectType.Wood;
            board.center = mode.dofTarget = board.transform;
            board.scoreAreas = new DartsTarget.DartScoreRingInfo[DartRings.GetLength(0)];
            for (int i = 0; i < board.scoreAreas.Length; i++)
                board.scoreAreas[i] = new DartsTarget.DartScoreRingInfo { startDist = DartRings[i, 0], endDist = DartRings[i, 1], score = DartRings[i, 2] };
            mode.dartHoles.root = Make("DartHoles", l).transform;
            mode.dartHoles.prototype = Add<SimplePoolObject>("DartHole", mode.dartHoles.root);

            // The spider walks a loop over the board's face; a dart that touches it scores its bonus and kills it.
            var path = Place<Spline>("SpiderPath", l, new Vector3(distance - 0.05f, 1.6f, 0f));
            path.closed = true;
            foreach (Vector3 p in new[] { new Vector3(0f, 0.4f, 0f), new Vector3(0f, 0f, 0.4f), new Vector3(0f, -0.4f, 0f), new Vector3(0f, 0f, -0.4f) }) Spot("Node", path.transform, p);
            var spider = Place<Spider_Darts>("Spider", l, path.transform.localPosition, typeof(SSplineMover), typeof(BoxCollider));
            spider.GetComponent<BoxCollider>().isTrigger = true;
            spider.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
            spider.score = SpiderBonus;
            spider.dartsGameMode = mode;
            spider.scorePosOffset = new Vector3(0f, 0.2f, 0f);
            var mover = spider.splineMover = spider.GetComponent<SSplineMover>();
            mover.spline = path;
            mover.speed = 0.05f;
            mover.wrapMode = WrapMode.Loop;
            mover.autoStart = true;
            mover.rotTransform = spider.transform;
            mover.advancedCameraTargets = new SSplineMover.CustomSplineCameraTarget[0];
            spider.startSplineParam = 0.001f;
            spider.dieEffect = Add<ParticleSystem>("SpiderSplat", l);
            spider.dieEffect.gameObject.SetActive(false);
            return mode.gameObject;
        }

        /// <summary>A toss level: the launcher at the origin throws knights along +z onto a grid of 2 m cells starting 6 m
        /// out, columns wide and 3 rows deep; the water target starts in the middle cell of the first row.</summary>
        static GameObject BuildTossLevel(string res, int columns, int lifeEvery)
        {
            DartsGameMode mode = GameMode(res, Vector3.zero, Quaternion.Euler(-35f, 0f, 0f), 3000f, 9000f);
            Transform l = mode.transform;
            mode.knightTossMode = true;
            mode.dartLauncher.setLaunchedObjectAsCameraTarget = true;
            // One knight a toss, reset for the next, so the host's name finds the one in flight.
            mode.tossModeKnightsPrefabs = new[] { KnightNames[0] };
            mode.dartsPerPlayer = 1;
            mode.tossModeLifeEvery = lifeEvery;
            mode.launchCameraPosition = CameraSpot("LaunchCamera", l, new Vector3(0f, 2f, -4f), 0f);
            mode.targetCameraPosition = CameraSpot("TargetCamera", l, new Vector3(0f, 6f, 2f), 0f);

            var grid = mode.gridController = Place<GridObjectPlacer>("Grid", l, new Vector3(-columns, 0f, 6f));
            grid.cellSize = 2f;
            grid.mainGridRect = new Rect(0f, 0f, columns * grid.cellSize, 3 * grid.cellSize);
            mode.tossMode_targetStartCellId = columns / 2;
            mode.lifeUpCells = new[] { 0, columns - 1, 2 * columns, 3 * columns - 1 };

            // The water target: a pool that takes in a knight (its InWater) and scores the toss.
            mode.tossModeTargetGroup = Make("Target", l);
            var water = Zone<FTrigger>("Water", mode.tossModeTargetGroup.transform, Vector3.zero, 1.8f);
            water.tagsMask = new[] { "Player" };
            water.sendTriggerGO = true;
            water.toTriggererMessages = Messages(Message(null, "InWater"));
            var info = water.gameObject.AddComponent<WaterInfo>();
            info.centerTransform = info.swimHeightTransform = water.transform;
            info.minDistFromCenter = 0.5f;
            mode.dofTarget = water.transform;

            var life = Zone<LifeTrigger>("LifeUp", l, Vector3.zero, 1.5f);
            life.tagsMask = new[] { "Player" };
            life.triggerOncePerGameLevel = life.disableAfterTrigger = true;
            mode.tossMode_lifeUp_protoype = life.gameObject;
            life.gameObject.SetActive(false);

            var blade = Zone<FTrigger>("Blade", l, new Vector3(0f, 4f, 4f), 1f);
            blade.tagsMask = new[] { "Player" };
            blade.toTriggererMessages = Messages(Message(null, "BladeHit"));
            return mode.gameObject;
        }

        /// <summary>A dart: its body, the tip ahead on a fixed joint (the tip's place scores), and a knight riding it.</summary>
        static GameObject BuildDart()
        {
            var dart = Add<FDart>("Dart", null, typeof(Rigidbody), typeof(CapsuleCollider));
            dart.thisRigidbody = dart.GetComponent<Rigidbody>();
            dart.rigidbody_mass = dart.thisRigidbody.mass = 0.1f;
            dart.rigidbody_drag = 0.05f;
            dart.rigidbody_angularDrag = 0.5f;
            dart.rigidbody_tip_mass = 0.05f;
            dart.liftForce = 0.5f;
            var tip = Place<Rigidbody>("Tip", dart.transform, new Vector3(0f, 0f, 0.15f), typeof(FixedJoint));
            dart.tipTransform = tip.transform;
            dart.tipJoint = tip.GetComponent<FixedJoint>();
            dart.tipJoint.connectedBody = dart.thisRigidbody;
            dart.knightHolder = Spot("Saddle", dart.transform, new Vector3(0f, 0.08f, -0.05f));
            var rider = dart.knight = Place<DartKnightController>("Rider", dart.transform, dart.knightHolder.localPosition, typeof(Animator), typeof(Rigidbody));
            rider.thisAnimator = rider.GetComponent<Animator>();
            rider.GetComponent<Rigidbody>().isKinematic = true;
            dart.updateKnightPosition = true;
            return dart.gameObject;
        }
    }
}
