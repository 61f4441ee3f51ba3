using System;
using System.IO;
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
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
