using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Recorder : MonoBehaviour
    {
        public static List<string> log = new List<string>();
        public Recorder other;
        public GameObject child;
        void Awake() { log.Add(name + ".Awake"); }
        void OnEnable() { log.Add(name + ".OnEnable"); }
        void Start() { log.Add(name + ".Start"); }
        void Update() { log.Add(name + ".Update"); }
        void OnDisable() { log.Add(name + ".OnDisable"); }
        void OnDestroy() { log.Add(name + ".OnDestroy"); }
        /// <summary>
        /// Private and without arguments, so it is reached only through Invoke by name; it logs the
        /// scaled Time.time.
        /// </summary>
        void Ping() { log.Add(name + ".Ping@" + Time.time.ToString("0.00")); }
        /// <summary>
        /// Logs the scaled time at which it resumed after the wait.
        /// </summary>
        public IEnumerator Waits(float seconds) { yield return new WaitForSeconds(seconds); log.Add(name + ".Waited@" + Time.time.ToString("0.00")); }
    }

    /// <summary>The engine stand-in's rules that the game's logic rests on.</summary>
    public class EngineTests : TestBase
    {
        public EngineTests() { Recorder.log.Clear(); }

        [Fact]
        public void MessagesComeInUnityOrder()
        {
            var go = new GameObject("A", typeof(Recorder));
            EngineHost.Step();
            go.SetActive(false);
            go.SetActive(true);
            Object.Destroy(go);
            EngineHost.Step();
            // Destroy is deferred: the object still gets its Update in the next Step, then
            // OnDisable and OnDestroy.
            Assert.Equal(new[] { "A.Awake", "A.OnEnable", "A.Start", "A.Update", "A.OnDisable", "A.OnEnable", "A.Update", "A.OnDisable", "A.OnDestroy" }, Recorder.log);
        }

        [Fact]
        public void InactiveObjectsWakeWhenActivated()
        {
            var parent = new GameObject("P");
            parent.SetActive(false);
            var child = new GameObject("C");
            child.transform.SetParent(parent.transform);
            child.AddComponent<Recorder>();
            EngineHost.Step();
            // A component under an inactive parent gets no Awake, even after a step.
            Assert.Empty(Recorder.log);
            parent.SetActive(true);
            // Activating the parent wakes the component at once, without a step.
            Assert.Equal(new[] { "C.Awake", "C.OnEnable" }, Recorder.log);
        }

        [Fact]
        public void InvokeAndCoroutinesRunOnScaledTime()
        {
            var r = new GameObject("R", typeof(Recorder)).GetComponent<Recorder>();
            // Drops the Awake and OnEnable logged when the object was created.
            Recorder.log.Clear();
            Time.timeScale = 0.5f;
            r.Invoke("Ping", 0.5f);
            r.StartCoroutine(r.Waits(0.25f));
            // At time scale 0.5, 0.9 s of real time is 0.45 s scaled: the 0.25 s wait has ended,
            // but the 0.5 s Invoke has not.
            EngineHost.Run(0.9f);
            Assert.DoesNotContain(Recorder.log, l => l.StartsWith("R.Ping"));
            Assert.Contains("R.Waited@0.25", Recorder.log);
            // Another 0.2 s real brings scaled time to 0.55, past 0.5, so Ping runs.
            EngineHost.Run(0.2f);
            Assert.Contains("R.Ping@0.50", Recorder.log);
            // With time frozen, the second Invoke never comes due, so the log still holds only the
            // first Ping.
            Time.timeScale = 0f;
            r.Invoke("Ping", 0.1f);
            EngineHost.Run(1f);
            Assert.Single(Recorder.log, l => l.StartsWith("R.Ping"));
        }

        [Fact]
        public void DestroyedObjectsCompareEqualToNull()
        {
            var go = new GameObject("D", typeof(Recorder));
            Recorder r = go.GetComponent<Recorder>();
            Object.Destroy(go);
            // The object is still non-null until the next Step ends the frame.
            Assert.True(go != null);
            EngineHost.Step();
            Assert.True(go == null);
            Assert.True(r == null);
            // The bool conversion is also false for a destroyed object, and Find no longer returns
            // it.
            Assert.False(r);
            Assert.Null(GameObject.Find("D"));
        }

        [Fact]
        public void InstantiateRemapsReferencesInsideTheCopy()
        {
            var outside = new GameObject("Outside", typeof(Recorder)).GetComponent<Recorder>();
            var root = new GameObject("Root", typeof(Recorder));
            var child = new GameObject("Child", typeof(Recorder));
            child.transform.SetParent(root.transform);
            child.transform.localPosition = new Vector3(1, 2, 3);
            Recorder rr = root.GetComponent<Recorder>();
            rr.other = child.GetComponent<Recorder>();
            rr.child = child;
            child.GetComponent<Recorder>().other = outside;

            // Instantiating a component copies its whole object with its children and returns the
            // copy's matching component.
            var copy = (Recorder)Object.Instantiate(rr, new Vector3(10, 0, 0), Quaternion.identity);

            Assert.Equal("Root(Clone)", copy.name);
            // References into the copied hierarchy point at the copies, while the reference to
            // Outside, which lies outside it, is kept as is.
            Assert.NotSame(rr.other, copy.other);
            Assert.Same(copy.transform.GetChild(0).gameObject, copy.child);
            Assert.Same(copy.child.GetComponent<Recorder>(), copy.other);
            Assert.Same(outside, copy.other.other);
            // The child's local position (1, 2, 3) under a root placed at (10, 0, 0) gives (11, 2,
            // 3).
            Assert.Equal(new Vector3(11, 2, 3), copy.other.transform.position);
        }
    }
}
