// The host's scene data: what Unity's scene and prefab files held for the game's two scenes. Main is split by part:
// this file (the scene's systems and the helpers), ScenesMenu.cs (the menu GUI), ScenesGame.cs (GameController's
// course and level data, the in-game GUI, the treadmill knight and the ogre), ScenesGolf.cs, ScenesDarts.cs and
// ScenesAudio.cs (the audio objects and the sounds of the levels and knights) and ScenesServices.cs (device setup, ads,
// achievements, developer tools).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            LayerMask.SetLayerName(8, "Player");
            EngineHost.RegisterScene("Loader", BuildLoader);
            EngineHost.RegisterScene("Main", BuildMain);
            RegisterGolfPrefabs();
            RegisterDartsPrefabs();
        }

        /// <summary>A new object under parent with the components named, in order.</summary>
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }
        static T Add<T>(string name, Transform parent, params Type[] more) where T : Component
        {
            return Make(name, parent, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
        }
        /// <summary>A GUI object (with a RectTransform).</summary>
        static T Ui<T>(string name, Transform parent, params Type[] more) where T : Component
        {
            return Add<T>(name, parent, new[] { typeof(RectTransform) }.Concat(more).ToArray());
        }
        /// <summary>A GUI panel, hidden unless shown is set.</summary>
        static T Panel<T>(string name, Transform parent, bool shown = false) where T : Component
        {
            T panel = Ui<T>(name, parent);
            panel.gameObject.SetActive(shown);
            return panel;
        }
        static Transform Group(string name, Transform parent) { return Ui<RectTransform>(name, parent); }
        /// <summary>An end or course panel's "GlobalBest" group with its TopPlayer and TopScore labels.</summary>
        static (GameObject area, Text player, Text score) GlobalBest(Transform parent)
        {
            Transform g = Group("GlobalBest", parent);
            return (g.gameObject, Label("TopPlayer", g), Label("TopScore", g));
        }
        static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Ui<Text>(name, parent);
            t.text = text;
            return t;
        }
        /// <summary>A button whose click calls onClick, with a text child of the same name showing label (else the name).</summary>
        static Button Button(Transform parent, string name, UnityAction onClick, string label = null)
        {
            Button b = Ui<Button>(name, parent, typeof(Image), typeof(FUGUIButtonSound));
            b.onClick.AddListener(onClick);
            Label(name, b.transform, label ?? name);
            return b;
        }
        static Text LabelOf(Button b) { return b.GetComponentInChildren<Text>(true); }
        static Slider Slider(Transform parent, string name, float min, float max)
        {
            Slider s = Ui<Slider>(name, parent);
            s.minValue = min;
            s.maxValue = max;
            return s;
        }
        static Toggle Toggle(Transform parent, string name) { return Ui<Toggle>(name, parent); }

        public static void BuildLoader()
        {
            var loader = Make("Loader", null, typeof(LoaderSceneController)).GetComponent<LoaderSceneController>();
            loader.sceneToLoad = "Main";
            loader.waitTime = 1f;
        }

        /// <summary>The single game scene. Objects wake in the order made, so those that others look up in Awake come first.</summary>
        public static void BuildMain()
        {
            Make("EventSystem", null, typeof(EventSystem));
            Add<FMonoTools>("MonoTools", null);
            Add<FCoroutiner>("Coroutiner", null);
            Add<FUnityLogCallbackController>("LogCallback", null);
            BuildSceneEffects();
            var db = Add<FGameDB>("GameDB", null);
            // Fetches only when GAMEDATA_SERVER_URL points FGameDB at the data server stand-in; the platform is DeviceSetup's.
            db.fetchDataAtStart = Environment.GetEnvironmentVariable("GAMEDATA_SERVER_URL") != null;
            db.GameIdentifier = "knights";
            db.GamePlatform = FGameDB.Platform.Android;
            db.defaultGameInfo = Resources.Load<TextAsset>("GameData/default_gameinfo");
            db.defaultAdInfo = Resources.Load<TextAsset>("GameData/default_adinfo");
            db.defaultNewsInfo = Resources.Load<TextAsset>("GameData/default_newsinfo");

            var camera = Add<GameCameraController>("MainCamera", null, typeof(Camera), typeof(FxPro), typeof(AudioListener));
            camera.gameObject.tag = "MainCamera";
            camera.thisCamera = camera.GetComponent<Camera>();
            camera.layerInfos = new GameCameraController.LayerClipInfo[0];
            FxPro fxPro = camera.GetComponent<FxPro>();

            BuildDeviceSetup(fxPro);
            Add<AccellerometerController>("Accelerometer", null);
            BuildAds();
            FGameModePlaylistManager menuMusic = BuildAudio();
            HumanEngine treadmill = BuildTreadmill(menuMusic.musicController);
            GameController game = BuildGameController(camera, fxPro, menuMusic, treadmill);
            OgreTalkController ogre = BuildOgre();
            MenuGUIController menu = BuildMenuGUI(treadmill, menuMusic);
            GameGUIController hud = BuildGameGUI(camera.thisCamera);
            BuildGolf(game, ogre, hud);
            BuildDartsGUI(hud);
            game.toResizeGUI = new GUIController[] { menu, hud };
            BuildServices(game, menu, hud, camera.thisCamera, fxPro);
            Add<FPerfWatchDog>("PerfWatchDog", null);
        }

        static void BuildSceneEffects()
        {
            var effects = Add<SceneEffectsController>("SceneEffects", null);
            ParticleSystem Effect(string name) { var p = Add<ParticleSystem>(name, effects.transform); p.gameObject.SetActive(false); return p; }
            effects.deathEffect_1 = Effect("DeathEffect");
            effects.dartDeathEffect_1 = Effect("DartDeathEffect");
            effects.onFireEffect = Effect("OnFire");
            effects.waterSplash = Effect("WaterSplash");
            effects.waterStaySplash = Effect("WaterStaySplash");
            effects.soupSplash = Effect("SoupSplash");
            effects.soupStaySplash = Effect("SoupStaySplash");
        }
    }
}
