// The Main scene's golf side and its prefabs: the launch system (launch controller, three spoons, trajectory), the
// ogre's launch wiring, the golf HUD (launch buttons wired through EventTrigger entries, in-flight slider, skip, pause,
// hint, bird's-eye, level end, level fail and course end panels), the tutorial with its hints, and the prefabs the
// course data names: GameLevels/<levelRes> (intro spline, knights, finish, pickups, a camp fire with a bucket of water,
// a drum that lowers a gate, the ground with its respawn points, the deadly floor; its music and what a knight can hit
// come from ScenesAudio.cs) and Knights/<name>.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Msg = FGeneralObjMessage;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// These names serve twice: each one is registered as a Knights/&lt;name&gt; prefab, and
        /// the whole array becomes every golf level's knight roster. A name added here therefore
        /// gets its own prefab and also shows up in all levels.
        /// </summary>
        public static readonly string[] KnightNames = { "Galahad", "Percival", "Lancelot" };

        /// <summary>Per level: resource, par, time par (s), whether it starts the tutorial, its hint (title and text, or none).</summary>
        static readonly (string res, int par, float timePar, bool tutorial, string[] hint)[] golfLevels =
        {
            ("Golf_Castle_1", 2, 30f, true, new string[0]),
            ("Golf_Castle_2", 3, 45f, false, new[] { "Fire!", "A burning knight can't finish. Tip the bucket over the fire." }),
            ("Golf_Swamp_1", 3, 45f, false, new string[0]),
            ("Golf_Swamp_2", 4, 60f, false, new string[0]),
        };

        /// <summary>The tutorial's hints in the order its steps index them (title|text).</summary>
        static readonly string[] tutorialHints =
        {
            "Aim|Hold Left or Right to turn the spoon towards the crate.", "View|Press View to look along the spoon.",
            "Launch|Hold Launch to charge the power, release to throw.", "Steer|Tilt the phone to steer the knight in the air.",
            "Spoons|Press View again, then Spoon to try the other spoons.", "Well done|Land each knight at the flag in as few launches as you can.",
            "Time|The clock runs while the knight waits on the spoon.",
        };

        /// <summary>
        /// Each lambda captures its own loop variable, because foreach makes a fresh one on each
        /// pass. So every registered path builds its own level or knight rather than the last one
        /// in the list.
        /// </summary>
        static void RegisterGolfPrefabs()
        {
            // For example, "GameLevels/Golf_Castle_2" is built with par 3, a 45 s time par, no
            // tutorial, and the fire hint.
            foreach (var l in golfLevels) EngineHost.RegisterPrefab("GameLevels/" + l.res, () => BuildGolfLevel(l.res, l.par, l.timePar, l.tutorial, l.hint));
            foreach (string k in KnightNames) EngineHost.RegisterPrefab("Knights/" + k, () => BuildKnight(k));
        }

        // ---- Main scene ----

        /// <summary>The launch system, the ogre's part in it, the golf HUD and the tutorial.</summary>
        static void BuildGolf(GameController game, OgreTalkController ogreTalk, GameGUIController hud)
        {
            // The chained assignment stores one controller in both the game and the local
            // variable. Likewise, the trajectory drawer below is the same object for the launch
            // controller and the game's general drawer.
            var klc = game.knightLaunchController = Add<KnightLaunchController>("LaunchController", null);
            klc.launchSystemRoot = Make("LaunchSystem", klc.transform).transform;
            klc.trajectory = game.generalTrajectoryDrawer = Add<TrajectoryDrawer>("Trajectory", klc.transform, typeof(LineRenderer));
            // The three spoons differ only in their max power: 10000, 12000 and 14000. Spoon
            // leaves each one inactive, and the Spoon button's CycleSpoons is the only wiring that
            // chooses between them.
            klc.availableSpoons = new[] { Spoon(klc.launchSystemRoot, 1, 10000f), Spoon(klc.launchSystemRoot, 2, 12000f), Spoon(klc.launchSystemRoot, 3, 14000f) };
            klc.ogreLaunchTransform = Make("OgreLaunchSpot", klc.launchSystemRoot).transform;
            // The ogre's launch spot sits 1.5 to the side of and 1 behind the launch system root,
            // in its local space.
            klc.ogreLaunchTransform.localPosition = new Vector3(1.5f, 0f, -1f);

            // The ogre controller goes on the talk controller's GameObject, so both share one
            // object. The ogre and the launch controller hold references to each other.
            var ogre = klc.ogre = ogreTalk.gameObject.AddComponent<OgreController>();
            ogre.klc = klc;
            ogre.talkController = ogreTalk;
            // The HandHit trigger leads to the HandHit state, while HandHitAbort goes back to the
            // default state. Only HandHit carries an event, which calls a function named HandHit
            // halfway, at time 0.5.
            Animator anim = ogre.thisAnimator = ogreTalk.gameObject.AddComponent<Animator>();
            anim.triggerStates["HandHit"] = "HandHit";
            anim.triggerStates["HandHitAbort"] = anim.defaultState;
            anim.stateEvents["HandHit"] = new[] { new AnimationEvent { functionName = "HandHit", time = 0.5f } };
            game.grabber = Add<KnightGrabber>("Grabber", null);
            // The HUD is built last because its buttons call methods on the launch controller
            // created above.
            BuildGolfHUD(hud, klc);
        }

        /// <summary>A spoon (inactive until chosen): yaw root, arm swinging about its z from charge to discharge, the knight's seat.</summary>
        static SpoonController Spoon(Transform root, int n, float power)
        {
            // Each spoon gets the hierarchy Spoon_n > Yaw > Arm > Seat, with an AudioSource on the
            // root.
            var s = Add<SpoonController>("Spoon_" + n, root, typeof(AudioSource));
            s.spootYRotRoot = Make("Yaw", s.transform).transform;
            s.spoonRoot = Make("Arm", s.spootYRotRoot).transform;
            // One chained assignment sets both the arm's starting pose and its stored charge
            // rotation, so a new spoon begins exactly in its charge pose.
            s.spoonRoot.localRotation = s.spoonChargeRot = Quaternion.Euler(0f, 90f, 0f);
            s.dischargeZRot = 45f;
            s.spoonLaunchRotSpeed = 180f;
            s.launchTransform = Make("Seat", s.spoonRoot).transform;
            s.launchTransform.localPosition = new Vector3(0f, 1.5f, 0f);
            // The discharge position is the seat itself, so the knight is released from where it
            // sat.
            s.dischargePosTransform = s.launchTransform;
            s.maxPower = power;
            s.forceIncreaseSpeed = 0.5f;
            // Spoons start inactive; the launch controller holds all three and shows the chosen
            // one.
            s.gameObject.SetActive(false);
            return s;
        }

        /// <summary>
        /// This wraps a parameterless call in a new Entry for one event type and discards the event
        /// data. Each call adds a separate entry, so calling it twice for the same type makes both
        /// callbacks run.
        /// </summary>
        static void Listen(EventTrigger t, EventTriggerType id, UnityAction call)
        {
            var e = new EventTrigger.Entry { eventID = id };
            e.callback.AddListener(_ => call());
            t.triggers.Add(e);
        }
        /// <summary>A button pressed and released through EventTrigger entries (down/up), as the launch buttons were.</summary>
        static EventTrigger HoldButton(Transform parent, string name, UnityAction down, UnityAction up)
        {
            // The Image gives the trigger a raycast target; without a Graphic, UI pointer events
            // would not reach the EventTrigger.
            EventTrigger t = Ui<EventTrigger>(name, parent, typeof(Image));
            Listen(t, EventTriggerType.PointerDown, down);
            Listen(t, EventTriggerType.PointerUp, up);
            // The button's caption is its own name, such as "Left" or "Launch".
            Label(name, t.transform, name);
            return t;
        }

        /// <summary>
        /// This fills in the HUD's panels with their child labels and buttons, and wires each
        /// control to the HUD, launch controller, tutorial or panel method it drives.
        /// </summary>
        static void BuildGolfHUD(GameGUIController hud, KnightLaunchController klc)
        {
            Transform root = hud.rootPanel;
            hud.mainDisplayStartPosition = Group("MessageStart", root);
            hud.mainDisplayEndPos = Group("MessageEnd", root);
            // The message display and the fade image start hidden.
            hud.mainDisplay.gameObject.SetActive(false);
            hud.fadeImage = Ui<Image>("Fade", root);
            hud.fadeImage.gameObject.SetActive(false);
            hud.bubbleGUI.guiCamera = hud.guiCamera;
            // Skip calls KnightReset and is captioned "Next launch". Only its GameObject is kept
            // so the HUD can show and hide it, and it starts hidden.
            hud.skipButton = Button(root, "Skip", hud.KnightReset, "Next launch").gameObject;
            hud.skipButton.SetActive(false);
            var birdEye = hud.birdEyeGUI;
            birdEye.mainText = Label("BirdEyeText", birdEye.transform);

            var hint = hud.hintWindow;
            hint.title = Label("HintTitle", hint.transform);
            hint.text = Label("HintText", hint.transform);
            hint.hintImage = Ui<Image>("HintImage", hint.transform);
            Button(hint.transform, "CloseHint", hud.HideHintWindow, "OK");

            MainGameGUIPanel main = hud.mainGameGUIPanel;
            Transform m = main.transform;
            main.scoreDisplayRoot = Group("ScoreArea", m).gameObject;
            // Reparenting with worldPositionStays false keeps the bar's local layout inside its
            // new group.
            hud.scoreDisplayBar.transform.SetParent(main.scoreDisplayRoot.transform, false);
            main.knightLifesRoot = Group("LivesArea", m).gameObject;
            KnightLivesDisplay lives = hud.livesDisplay;
            lives.transform.SetParent(main.knightLifesRoot.transform, false);
            // This makes six life icons, Life1 to Life6. Each is an EasyTween over a Text reading
            // "knight", and each starts inactive.
            lives.knightsIcons = Enumerable.Range(1, 6).Select(i => { var t = Ui<EasyTween>("Life" + i, lives.transform, typeof(Text)); t.GetComponent<Text>().text = "knight"; t.gameObject.SetActive(false); return t; }).ToArray();
            lives.deathEffect = Add<ParticleSystem>("LifeLost", lives.transform);
            main.launchGUIRoot = Group("LaunchGUI", m).gameObject;
            // The nesting is LaunchGUI > LaunchPanel > PowerMeter. The power bar and the previous
            // launch's bar are moved into the meter.
            Transform launch = Group("LaunchPanel", main.launchGUIRoot.transform), meter = Group("PowerMeter", launch);
            hud.launchPanelTween = meter.gameObject.AddComponent<EasyTween>();
            // The meter's tween is marked OPEN at the start.
            hud.launchPanelTween.animationParts.ObjectState = UITween.AnimationParts.State.OPEN;
            hud.powerBar.transform.SetParent(meter, false);
            hud.prevLaunchBar.transform.SetParent(meter, false);
            Transform move = Group("MoveButtons", launch), charge = Group("LaunchArea", launch);
            // The tutorial is created before the launch buttons so its handlers can be added to
            // them as extra entries.
            var tut = Add<TutorialController>("Tutorial", root);
            // Each HoldButton entry is added first, so on PointerDown the launch controller's
            // handler is listed before the tutorial's handler added below.
            EventTrigger left = HoldButton(move, "Left", klc.LeftButtonDown, klc.LeftButtonUp), right = HoldButton(move, "Right", klc.RightButtonDown, klc.RightButtonUp);
            EventTrigger launchButton = HoldButton(charge, "Launch", klc.LaunchButtonDown, klc.LaunchButtonUp);
            // PointerExit is reported separately, so dragging a finger off Launch reaches
            // LaunchButtonExit and not only LaunchButtonUp.
            Listen(launchButton, EventTriggerType.PointerExit, klc.LaunchButtonExit);
            Listen(left, EventTriggerType.PointerDown, tut.LeftButtonEvent);
            Listen(right, EventTriggerType.PointerDown, tut.RightButtonEvent);
            Listen(launchButton, EventTriggerType.PointerDown, tut.LaunchButtonEvent);
            Listen(launchButton, EventTriggerType.PointerUp, tut.LaunchButtonUpEvent);
            // The View button both switches the launch view and tells the tutorial through
            // AimButtonEvent. The Spoon button has no tutorial listener.
            Button view = Button(launch, "View", klc.SwitchView);
            view.onClick.AddListener(tut.AimButtonEvent);
            Button spoon = Button(launch, "Spoon", klc.CycleSpoons);
            Button(launch, "BirdEye", main.TrackBirdEyeView, "Bird's eye");
            Button(m, "Pause", hud.PauseGame);

            var flight = main.inFlightGUI = Panel<InFlightGolfPanel>("InFlight", m);
            // The slow-motion slider runs from 0.1 to 1 and is stored in both the main panel and
            // the in-flight panel. Its value is set to 1 before the listener is added, so the
            // setup does not call UpdateTimeScale.
            main.inFlightTimeScale_Slider = flight.timeScaleSlider = Slider(flight.transform, "SlowMotion", 0.1f, 1f);
            flight.timeScaleSlider.value = 1f;
            flight.timeScaleSlider.onValueChanged.AddListener(flight.UpdateTimeScale);

            // The tutorial's overlay: arrows, check mark, the tilting phone and the clock; it reveals the HUD's groups as it goes.
            Transform o = tut.transform;
            // Each overlay is a panel of the given name parented to the tutorial's own transform.
            Image Overlay(string name) { return Panel<Image>(name, o); }
            tut.power_bar = hud.powerBar;
            tut.red_arrow = Overlay("ArrowLaunch");
            tut.red_arrow2 = Overlay("ArrowMove");
            tut.red_arrow3 = Overlay("ArrowView");
            tut.red_arrow4 = Overlay("ArrowSpoon");
            tut.check_mark = Overlay("CheckMark");
            tut.iphone = Overlay("Phone");
            tut.iphoneArrow1 = Overlay("PhoneArrowLeft");
            tut.iphoneArrow2 = Overlay("PhoneArrowRight");
            tut.crateArrow = Overlay("CrateArrow").gameObject;
            tut.clock_counter1 = Overlay("ClockUsed");
            tut.clock_counter2 = Overlay("ClockLeft");
            // The tutorial holds the move and launch groups and the View and Spoon buttons so it
            // can reveal them step by step.
            tut.bottom_left = move.gameObject;
            tut.bottom_corner = charge.gameObject;
            tut.viewButton = view.gameObject;
            tut.spoonButton = spoon.gameObject;
            // The launch control was built as an EventTrigger with an Image. A Button is added
            // here only so the tutorial can hold one.
            tut.launchButton = launchButton.gameObject.AddComponent<Button>();
            tut.mvButton_Left = left.GetComponent<Image>();
            tut.mvButton_Right = right.GetComponent<Image>();
            // Each entry splits at '|', so "Aim|Hold Left..." gives the title "Aim" and the text
            // after the bar. Any further '|' would cut the text short, because only h[1] is used.
            tut.hintWindows = tutorialHints.Select(h => h.Split('|')).Select(h => new HintWindowConstructor { title = h[0], text = h[1] }).ToArray();

            // The HUD's pause panel must actually be an FGUIPausePanel, or this cast throws.
            var pause = (FGUIPausePanel)hud.pausePanel;
            Button(pause.transform, "Resume", hud.UnPauseGame);
            pause.retryButton = Button(pause.transform, "Retry", pause.RetryButton).gameObject;
            // Menu hides the pause panel before asking the HUD to load the main menu.
            Button(pause.transform, "Menu", () => { pause.HidePanel(); hud.LoadMainMenu(); });

            LevelEndPanel end = hud.levelEndPanel;
            Transform e = end.transform;
            end.levelNameDisp = Label("LevelName", e);
            end.levelIdDisp = Label("LevelNumber", e);
            end.timeDisp = Label("Time", e);
            end.launchesDisp = Label("Launches", e);
            end.scoreDisp = Label("Score", e);
            end.finalScoreDisp = Label("FinalScore", e);
            end.sessionScoreDisplayArea = Group("SessionArea", e).gameObject;
            end.totalFinalScoreDisp = Label("SessionScore", end.sessionScoreDisplayArea.transform);
            end.localbestDisplay = Label("LocalBest", e);
            (end.globalScoresArea, end.globalBestUsernameDisplay, end.globalBestDisplay) = GlobalBest(e);
            // Only the Challenge button's GameObject is kept, so the end panel can toggle it.
            // Next, Menu and Scoreboard are wired and not stored.
            end.challengeButton = Button(e, "Challenge", end.ChallengeFriendButton).gameObject;
            Button(e, "Next", end.NextLevel);
            Button(e, "Menu", end.MainMenu);
            Button(e, "Scoreboard", end.ScoreboardButton);

            LevelFailPanel fail = hud.golfLevelFailPanel;
            Transform f = fail.transform;
            // The fail panel's title is fixed text and is not stored on the panel.
            Label("FailTitle", f, "Out of knights!");
            fail.localbestDisplay = Label("LocalBest", f);
            (fail.globalScoresArea, fail.globalBestUsernameDisplay, fail.globalBestDisplay) = GlobalBest(f);
            Button(f, "Retry", fail.RetryLevel);
            Button(f, "Menu", fail.MainMenu);
            Button(f, "Scoreboard", fail.ScoreboardButton);

            GolfCourseEndPanel course = hud.golfCourseEndPanel;
            Transform c = course.transform;
            course.mainTitle = Label("CourseEndTitle", c, "Course over");
            course.courseNameDisplay = Label("CourseName", c);
            // Both markers are kept as GameObjects, so the course-end panel can show either one.
            course.allTracksCompletedMarker = Label("AllHoles", c, "All holes completed!").gameObject;
            course.gameOverMarker = Label("GameOver", c, "Game over").gameObject;
            course.completitionBonusDisplay = Label("CompletionBonus", c);
            course.finalScoreDisplay = Label("FinalScore", c);
            course.localbestDisplay = Label("LocalBest", c);
            (course.globalScoresArea, course.globalBest_username, course.globalBest_score) = GlobalBest(c);
            Button(c, "Retry", course.RetryButton);
            Button(c, "Menu", course.MainMenuButton);
            Button(c, "Scoreboard", course.ScoreboardButton);
        }

        // ---- prefabs ----

        static Msg Message(GameObject target, string message) { return new Msg { tgtObj = target, tgtObj_name = "", message = message, ready = target != null }; }
        /// <summary>
        /// Messages() with no arguments gives an empty list, as used for the drum's reset messages.
        /// Message(null, ...) has no target and ready false; here it appears only in
        /// toTriggererMessages lists.
        /// </summary>
        static FGeneralObjMessageHandler Messages(params Msg[] messages) { return new FGeneralObjMessageHandler { messages = messages }; }
        static Transform Spot(string name, Transform parent, Vector3 position)
        {
            Transform t = Make(name, parent).transform;
            t.localPosition = position;
            return t;
        }
        /// <summary>
        /// Any extra component types go to Add, and the position is local to the parent.
        /// </summary>
        static T Place<T>(string name, Transform parent, Vector3 position, params Type[] more) where T : Component
        {
            T c = Add<T>(name, parent, more);
            c.transform.localPosition = position;
            return c;
        }
        /// <summary>
        /// The trigger is a cube of edge size. For example, size 4 for the finish gives a 4×4×4 box
        /// around its position.
        /// </summary>
        static T Zone<T>(string name, Transform parent, Vector3 position, float size) where T : Component
        {
            T c = Place<T>(name, parent, position, typeof(BoxCollider));
            BoxCollider box = c.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * size;
            return c;
        }
        /// <summary>
        /// A pickup is a 1-unit trigger cube that only "Player"-tagged objects trip. It scores once
        /// per level, disables itself, and sends ScoreTrigger to the knight that took it.
        /// </summary>
        static ScoreTrigger Pickup(Transform parent, string name, GameLevel.ScoreType type, float score, Vector3 position)
        {
            var p = Zone<ScoreTrigger>(name, parent, position, 1f);
            p.scoreType = type;
            p.score = score;
            p.triggerOncePerGameLevel = p.disableAfterTrigger = true;
            p.tagsMask = new[] { "Player" };
            p.sendTriggerGO = true;
            p.toTriggererMessages = Messages(Message(null, "ScoreTrigger"));
            return p;
        }

        /// <summary>A golf level laid out along +z from the launch spot to the flag at z = 40.</summary>
        static GameObject BuildGolfLevel(string res, int par, float timePar, bool tutorial, string[] hint)
        {
            // The level's root is created with no parent, and everything below hangs off its
            // transform.
            var level = Add<GameLevel>(res, null);
            Transform l = level.transform;
            level.golfMode = true;
            level.par = par;
            level.levelTimePar = timePar;
            level.levelTriggersTutorial = tutorial;
            level.knights = KnightNames;
            // A hint must be either empty or exactly two strings, title then text. An array of one
            // string would throw when hint[1] is read.
            level.hintWindows = hint.Length == 0 ? new HintWindowConstructor[0] : new[] { new HintWindowConstructor { title = hint[0], text = hint[1] } };
            level.startLaunchPosition = Spot("LaunchSpot", l, Vector3.zero);
            level.ogreRestPosition = Spot("OgreRest", l, new Vector3(-4f, 0f, -3f));
            // The flag at z 40 is the level's first step. The intro camera looks at it, and the
            // finish trigger below reuses its local position.
            level.firstLevelStep = Spot("Flag", l, new Vector3(0f, 0f, 40f));

            LevelMusic(l, "GolfTheme", true);
            Hittables(l);

            // The intro: a camera mover flying over the course along a spline to the launch spot; its end starts the game.
            level.introPathRoot = Make("Intro", l);
            var spline = Add<Spline>("IntroSpline", level.introPathRoot.transform);
            // The spline nodes are created in this order: high over the far end (0,15,50), across
            // to the side (15,10,20), and down to just behind the launch spot (0,3,-6).
            foreach (Vector3 p in new[] { new Vector3(0f, 15f, 50f), new Vector3(15f, 10f, 20f), new Vector3(0f, 3f, -6f) }) Spot("Node", spline.transform, p);
            var mover = level.introCameraSplineMover = Add<SSplineMover>("IntroCamera", level.introPathRoot.transform);
            mover.spline = spline;
            mover.speed = 0.5f;
            mover.rotTransform = mover.transform;
            mover.rotationTarget = level.firstLevelStep;
            mover.advancedCameraTargets = new SSplineMover.CustomSplineCameraTarget[0];
            level.cameraPathTransform = mover.transform;

            // The ground box is centred at y -0.5 and is 1 high, so its top lies at y 0. It spans
            // x -20 to 20 and z -10 to 50, and its collisions are counted only for "Player"-tagged
            // objects.
            var ground = Place<SpawnSurfaceController>("Ground", l, new Vector3(0f, -0.5f, 20f), typeof(BoxCollider));
            ground.GetComponent<BoxCollider>().size = new Vector3(40f, 1f, 60f);
            ground.useCollisionEnter = true;
            ground.tagsMask = new[] { "Player" };
            // The respawn points sit on the ground's top at z 10, 20 and 30, along the course's
            // centre line.
            ground.safeSpawnTransform = new[] { 10f, 20f, 30f }.Select(z => Spot("Spawn", l, new Vector3(0f, 0f, z))).ToArray();
            var floor = Zone<FTrigger>("Floor", l, new Vector3(0f, -10f, 20f), 100f);
            floor.tagsMask = new[] { "Player" };
            // A player in the deadly floor's trigger is sent FloorTrigger.
            floor.toTriggererMessages = Messages(Message(null, "FloorTrigger"));
            Zone<FinishTrigger>("Finish", l, level.firstLevelStep.localPosition, 4f);

            Pickup(l, "Apple", GameLevel.ScoreType.Apple, 50f, new Vector3(0f, 4f, 12f));
            Pickup(l, "Cheese", GameLevel.ScoreType.Cheese, 100f, new Vector3(0f, 5f, 16f));
            Pickup(l, "Bread", GameLevel.ScoreType.Bread, 30f, new Vector3(3f, 1f, 30f));

            // The camp fire sets a knight alight; the bucket above it, once hit, tips its water into the fire.
            var fire = Place<CampFire>("CampFire", l, new Vector3(-3f, 0f, 24f), typeof(AudioSource));
            fire.fireFX = Add<ParticleSystem>("Flames", fire.transform);
            // The fire zone sends Triggered to the fire itself and OnFire to whatever entered it,
            // since sendTriggererObject is on.
            var zone = Zone<FTrigger>("FireZone", fire.transform, Vector3.zero, 2f);
            zone.sendTriggererObject = true;
            zone.messages = Messages(Message(fire.gameObject, "Triggered"));
            zone.toTriggererMessages = Messages(Message(null, "OnFire"));
            fire.trigger = zone;
            // The bucket pivot is 4 above the fire; on Triggered it turns by z 120 at a ratio of
            // 3.
            var bucket = Place<CustomRotation>("BucketPivot", fire.transform, new Vector3(0f, 4f, 0f));
            bucket.objectTransform = bucket.transform;
            bucket.rotationDir = new Vector3(0f, 0f, 120f);
            bucket.rotRatio = 3f;
            // Only a "Player"-tagged hit on the bucket sends Triggered to the pivot.
            var hit = Zone<FTrigger>("Bucket", bucket.transform, Vector3.zero, 1f);
            hit.tagsMask = new[] { "Player" };
            hit.messages = Messages(Message(bucket.gameObject, "Triggered"));
            // The water is a child of the bucket trigger, placed 0.3 above it, so it turns with
            // the pivot.
            var water = Zone<WaterInfo>("Water", hit.transform, new Vector3(0f, 0.3f, 0f), 0.8f);
            water.centerTransform = water.swimHeightTransform = water.transform;

            // The drum bounces a knight up and scores once per level; it also lowers the gate.
            var gate = Place<CustomMove>("Gate", l, new Vector3(0f, 0f, 34f));
            gate.obj_to_move = gate.gameObject;
            gate.movement = new Vector3(0f, -3f, 0f);
            gate.speed = 2f;
            // The drum is a 1.5-unit cube at (2,0.5,20) that pushes with force 300 along its own
            // transform. It gives 75 points with assignScoreOncePerSession set and sends Triggered
            // to the gate.
            var drum = Zone<DrumTrigger>("Drum", l, new Vector3(2f, 0.5f, 20f), 1.5f);
            drum.forceDirectionTransform = drum.transform;
            drum.force = 300f;
            drum.score = 75f;
            drum.assignScoreOncePerSession = true;
            drum.onTriggerMessages = Messages(Message(gate.gameObject, "Triggered"));
            // Empty handlers give the reset message lists a value that sends nothing.
            drum.onPlayerResetMessages = Messages();
            drum.onGameLevelResetMessages = Messages();
            return level.gameObject;
        }

        /// <summary>A knight: controller, biped with its pelvis, rigidbody, capsule, sounds and the holders it looks up.</summary>
        static GameObject BuildKnight(string name)
        {
            var knight = Add<KnightController>(name, null, typeof(Animator), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Biped));
            // The "Player" tag is what the pickups, ground, deadly floor and bucket triggers
            // filter on.
            knight.gameObject.tag = "Player";
            knight.gameObject.layer = LayerMask.NameToLayer("Player");
            knight.thisAnimator = knight.GetComponent<Animator>();
            knight.thisRigidbody = knight.GetComponent<Rigidbody>();
            knight.thisRigidbody.mass = 10f;
            knight.bipedRagdoll = knight.GetComponent<Biped>();
            // The pelvis body part carries its own box collider and is the root of the ragdoll
            // chain.
            knight.bipedRagdoll.pelvis = Add<BodyPart>("Pelvis", knight.transform, typeof(BoxCollider));
            knight.ragdollChainRoot = knight.bipedRagdoll.pelvis.transform;
            knight.fireHolder = Make("FireHolder", knight.transform).transform;
            knight.deathEffectHolder = Make("DeathHolder", knight.transform).transform;
            // The speech bubble starts 2 units above the knight's origin.
            knight.bubbleOrigin = Spot("BubbleOrigin", knight.transform, new Vector3(0f, 2f, 0f));
            knight.getUpPhrases = new KnightController.Phrases { phrases = new[] { "Is that all, ogre?", "My armour!" } };
            knight.idlePhrases = new KnightController.Phrases { phrases = new[] { "Any time now...", "I'm ready!" } };
            // There is a camera setting only for the Flying state, at distance 5 and height 2.
            knight.cameraSettings = new[] { new KnightController.KnightCameraInfo { knightState = KnightController.KnightState.Flying, cameraDistance = 5f, cameraHeight = 2f } };
            var sound = Add<KnightSoundController>("Voice", knight.transform, typeof(AudioSource));
            sound.voice_source = sound.GetComponent<AudioSource>();
            sound.sound_source = Add<AudioSource>("Sfx", sound.transform);
            // The clip names come from the knight's name, so Galahad gets "GalahadYell" (1 s) and
            // "GalahadCharge" (1.2 s).
            sound.launchVoices = new[] { new AudioClip(name + "Yell", 1f), new AudioClip(name + "Charge", 1.2f) };
            sound.fallVoices = new AudioClip[0];
            sound.onFireClip = new AudioClip("Burning", 2f);
            sound.die_snd = new FSound { name = "Die", clip = new AudioClip("Die", 1f) };
            ImpactSounds(sound);
            return knight.gameObject;
        }
    }
}
