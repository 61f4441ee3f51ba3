/*
 * Checks that the Loader scene switches to Main only once its wait has passed in scaled time, and
 * never while the time scale is 0.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 1: the loader scene waits its waitTime of scaled time, then loads Main.</summary>
    public class LoaderTests : TestBase
    {
        [Fact]
        public void LoaderLoadsMainAfterWaitTime()
        {
            Scenes.RegisterAll();
            EngineHost.LoadScene("Loader");
            // Still on Loader after 0.9 seconds and on Main after 1.1, so the wait falls between
            // the two.
            EngineHost.Run(0.9f);
            Assert.Equal("Loader", Application.loadedLevelName);
            EngineHost.Run(0.2f);
            Assert.Equal("Main", Application.loadedLevelName);
        }

        [Fact]
        public void TimeScaleZeroStallsTheLoader()
        {
            Scenes.RegisterAll();
            EngineHost.LoadScene("Loader");
            // With scale 0, scaled time does not advance, so 3 seconds of running never reach the
            // wait.
            Time.timeScale = 0f;
            EngineHost.Run(3f);
            Assert.Equal("Loader", Application.loadedLevelName);
        }
    }
}
