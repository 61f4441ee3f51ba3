// The engine stand-in's own handle for the host program (Unity has no such class): register scenes and prefabs,
// step frames on the simulated clock, feed input and report contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>One frame of simulated time: the host runs at a fixed 30 frames a second.</summary>
        public const float FrameTime = 1f / 30f;

        public static void RegisterScene(string name, Action build)
        {
            if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name);
            Engine.scenes[name] = build;
        }
        /// <summary>A prefab for Resources.Load(path): built once, on first load, outside the scene.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { Resources.RegisterPrefab(path, build); }
        /// <summary>Objects made inside the block are awoken together when it ends, as a scene's objects are.</summary>
        public static IDisposable Loading() { return Engine.Loading(); }
        public static void LoadScene(string name) { Application.LoadLevel(name); }

        public static void Step() { Engine.Frame(FrameTime); }
        /// <summary>Runs frames for that much game time; frames longer than FrameTime are slow frames, as a slow device has.</summary>
        public static void Run(float seconds, float frameTime = FrameTime)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / frameTime));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame(frameTime);
        }
        /// <summary>Steps frames until the queued input has been read.</summary>
        public static void RunInput() { while (Input.Busy && !Application.quitRequested) Step(); }
        public static IEnumerable<GameObject> AllObjects() { return Engine.LiveObjects(); }

        public static void Tap(Vector2 position) { Input.QueueTouches(new[] { new[] { Touch(position, Vector2.zero, TouchPhase.Began) }, new[] { Touch(position, Vector2.zero, TouchPhase.Ended) } }); }
        public static void Swipe(Vector2 from, Vector2 to, float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            var list = new List<Touch[]> { new[] { Touch(from, Vector2.zero, TouchPhase.Began) } };
            Vector2 last = from;
            for (int i = 1; i <= frames; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, i / (float)frames);
                list.Add(new[] { Touch(p, p - last, i == frames ? TouchPhase.Ended : TouchPhase.Moved) });
                last = p;
            }
            Input.QueueTouches(list);
        }
        static Touch Touch(Vector2 p, Vector2 delta, TouchPhase phase) { return new Touch { fingerId = 0, position = p, deltaPosition = delta, phase = phase }; }
        /// <summary>A mouse click on go's collider: a tap with go under the mouse (OnMouseDown, OnMouseOver, OnMouseUp).</summary>
        public static void Click(GameObject go) { Input.mouseOver = go; Tap(Vector2.zero); RunInput(); Input.mouseOver = null; }
        public static void PressKey(KeyCode key) { Input.PressKey(key); }
        public static void SetAcceleration(Vector3 value) { Input.acceleration = value; }

        /// <summary>Reports that b touches a: OnTriggerEnter or OnCollisionEnter on both, then Stay each fixed step.</summary>
        public static void Enter(GameObject a, GameObject b, Vector3? point = null) { Physics.Enter(a, b, point); }
        public static void Exit(GameObject a, GameObject b) { Physics.Exit(a, b); }

        /// <summary>Forgets every object, scene, prefab, input, the clock and the screen size and shader LOD a device set: a fresh start for tests.</summary>
        public static void Reset()
        {
            Engine.Reset(); Resources.Clear(); Input.Reset(); Physics.Reset(); Time.Reset(); Application.Reset(); Screen.Reset(); Shader.globalMaximumLOD = int.MaxValue;
        }
    }
}
