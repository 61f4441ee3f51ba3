// The host program: it does Unity's part for the game's scripts. It registers the scenes and prefabs,
// starts the Loader scene, then reads one command a line from standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Scenes.RegisterAll();
            EngineHost.LoadScene("Loader");
            string scene = Application.loadedLevelName;
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0 || a[0].StartsWith("#")) continue;
                if (a[0] == "quit") break;
                try { Run(a); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine("bad arguments: " + line); }
                if (Application.loadedLevelName != scene) { scene = Application.loadedLevelName; Console.WriteLine("Scene loaded: " + scene); }
            }
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Whether g is called name, or is a copy of a prefab of that name (a level, a knight).</summary>
        static bool Named(GameObject g, string name) { return g.name == name || g.name == name + "(Clone)"; }
        /// <summary>The first active object of that name that has a T, if any.</summary>
        static T Find<T>(string name) where T : Component
        {
            return EngineHost.AllObjects().Where(g => Named(g, name) && g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
        /// <summary>The active object of that name; of several (the darts of a turn), the one in flight (its body not kinematic).</summary>
        static GameObject FindObject(string name)
        {
            var all = EngineHost.AllObjects().Where(g => Named(g, name) && g.activeInHierarchy).ToList();
            GameObject go = all.FirstOrDefault(g => g.GetComponent<Rigidbody>() is Rigidbody r && !r.isKinematic) ?? all.FirstOrDefault();
            if (go == null) Console.WriteLine("no active object " + name);
            return go;
        }

        /// <summary>What the physics would have done to a body that lands: go's rigidbodies, and those of its ragdoll copy, come to
        /// rest (at the point given).</summary>
        static void Stop(GameObject go, Vector3? at)
        {
            foreach (GameObject g in EngineHost.AllObjects())
            {
                MimicBiped ragdoll = g.transform.root.GetComponent<MimicBiped>();
                Rigidbody r = g.GetComponent<Rigidbody>();
                if (r == null || !g.transform.IsChildOf(go.transform) && (ragdoll == null || ragdoll.target == null || !ragdoll.target.transform.IsChildOf(go.transform))) continue;
                r.velocity = r.angularVelocity = Vector3.zero;
                if (at.HasValue) r.position = at.Value;
            }
        }

        public static void Run(string[] a)
        {
            switch (a[0])
            {
                case "wait": EngineHost.Run(F(a[1]), a.Length > 2 ? F(a[2]) : EngineHost.FrameTime); break;
                case "click":
                    Button b = EngineHost.AllObjects().Where(g => Named(g, a[1]) && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(x => x != null && x.interactable);
                    if (b == null)
                    {
                        GameObject clicked = EngineHost.AllObjects().FirstOrDefault(g => g.name == a[1] && g.activeInHierarchy && g.GetComponent<Collider>() != null);
                        if (clicked != null) EngineHost.Click(clicked); else Console.WriteLine("no active button " + a[1]);
                        break;
                    }
                    b.onClick.Invoke();
                    EngineHost.Step();
                    break;
                case "down":
                case "up":
                    GameObject p = FindObject(a[1]);
                    if (p == null) break;
                    if (!(a[0] == "down" ? PointerInput.Down(p) : PointerInput.Up(p))) Console.WriteLine("no pointer handler on " + a[1]);
                    EngineHost.Step();
                    break;
                case "set":
                    Slider slider = Find<Slider>(a[1]);
                    Toggle toggle = Find<Toggle>(a[1]);
                    if (slider != null) slider.value = F(a[2]);
                    else if (toggle != null) toggle.isOn = a[2] == "1" || a[2].ToLowerInvariant() == "true" || a[2] == "on";
                    else { Console.WriteLine("no active slider or toggle " + a[1]); break; }
                    EngineHost.Step();
                    break;
                case "touch": EngineHost.Tap(new Vector2(F(a[1]), F(a[2]))); EngineHost.RunInput(); break;
                case "swipe":
                    EngineHost.Swipe(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), a.Length > 5 ? F(a[5]) : 0.2f);
                    EngineHost.RunInput();
                    break;
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                    EngineHost.Step();
                    break;
                case "tilt": EngineHost.SetAcceleration(new Vector3(F(a[1]), F(a[2]), F(a[3]))); break;
                case "enter":
                case "exit":
                    GameObject first = FindObject(a[1]), second = FindObject(a[2]);
                    if (first == null || second == null) break;
                    if (a[0] == "exit") EngineHost.Exit(first, second);
                    else
                    {
                        // At a point, B is first put there, as the physics would have carried it (a dart onto the board).
                        Vector3? at = a.Length > 5 ? new Vector3(F(a[3]), F(a[4]), F(a[5])) : (Vector3?)null;
                        if (at.HasValue) second.transform.position = at.Value;
                        EngineHost.Enter(first, second, at);
                    }
                    EngineHost.Step();
                    break;
                case "stop":
                    GameObject body = FindObject(a[1]);
                    if (body != null) Stop(body, a.Length > 4 ? new Vector3(F(a[2]), F(a[3]), F(a[4])) : (Vector3?)null);
                    EngineHost.Step();
                    break;
                case "screen": Console.Write(Screens.Describe()); break;
                default: Console.WriteLine("unknown command " + a[0]); break;
            }
        }
    }
}
