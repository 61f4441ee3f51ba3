using System;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts on a fresh engine, with its own PlayerPrefs folder.</summary>
    public abstract class TestBase : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected TestBase()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
            EngineHost.Reset();
            ResetStatics();
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }

        /// <summary>The game's and the plug-ins' static fields back to their initial values, as in a new process.</summary>
        static void ResetStatics()
        {
            foreach (Assembly a in new[] { typeof(GameController).Assembly, typeof(AndroidInAppPurchaseManager).Assembly })
                foreach (Type t in a.GetTypes())
                {
                    if (t.ContainsGenericParameters) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    t.TypeInitializer?.Invoke(null, null);
                }
        }

        /// <summary>Starts the program as the host does and runs until the menu is up.</summary>
        protected static void Boot()
        {
            Scenes.RegisterAll();
            EngineHost.LoadScene("Loader");
            EngineHost.Run(3f);
        }

        /// <summary>The program run again on the same PlayerPrefs folder.</summary>
        protected static void Reload()
        {
            EngineHost.Reset();
            ResetStatics();
            Boot();
        }

        /// <summary>Host commands, one a string (see README.md).</summary>
        protected static void Do(params string[] commands)
        {
            foreach (string c in commands) Program.Run(c.Split(' '));
        }

        protected static string Screen { get { return Screens.Describe(); } }

        /// <summary>A new object under parent, keeping its local placement.</summary>
        protected static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
