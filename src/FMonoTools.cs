/*
 * Keeps one scene object that copies Unity's timing values into static fields each Update and
 * FixedUpdate, so other code can read them without its own MonoBehaviour. It also runs coroutines
 * and delayed actions for static callers. It can force garbage collection and unload unused assets
 * on a frame interval. The instance getter finds an existing object or creates one, whose Awake
 * then stores itself.
 */
using UnityEngine;
using System.Collections;

public class FMonoTools : MonoBehaviour
{
	public static bool use_constantGcCollect;
	public bool constantGcCollect;
	public float gcCollectEvery = 30;
	public static bool use_constantUnloadUnused;
	public bool constantUnloadUnused;
	public float unloadUnusedEvery = 45;
	public static float realDeltaTime;
	float prevTime;
	public float realD;
    public static float time;
    public static float realtimeSinceStartup;
    public static float deltaTime;
    public static float smoothDeltaTime;
    public static float superDeltaTime;
    public static float fixedTime;
    public static float fixedDeltaTime;
    public static float fixedRealtimeSinceStartup;
    public float unityD;
	
	private static FMonoTools _instance = null;
	public static FMonoTools instance
    {
		get
        {
			if (_instance == null)
            {
				FMonoTools mono = _instance = GameObject.FindObjectOfType<FMonoTools>();
				if (mono == null)
                {
					// The new object's Awake sets _instance as the component is added, so the
					// return below gets it even though this result is discarded.
					new GameObject("FMonoTools", typeof(HighlanderGameObject), typeof(FMonoTools));
				}
			}

			return _instance;
		}
	}

    public static Coroutine FStartCoroutine(IEnumerator co)
    {
        return instance.StartCoroutine(co);
    }

	public static void FStopCoroutine(Coroutine co)
    {
		instance.StopCoroutine(co);
	}

    public static void FInvoke(System.Action action, float time)
    {
        instance.StartCoroutine(instance.FInvokeCoroutine(action, time));
    }

    IEnumerator FInvokeCoroutine(System.Action action, float time)
    {
        // Waits in real time through FTools, so with time 2 the action runs about 2 s later even
        // when timeScale is 0.
        yield return StartCoroutine(FTools.FWaitForSeconds(time));
        action();
    }

	void Awake()
    {
		_instance = this;
		prevTime = Time.realtimeSinceStartup;
		// The static switches are copied only at Awake, so later changes to them do not reach an
		// existing instance.
		constantGcCollect = use_constantGcCollect;
		constantUnloadUnused = use_constantUnloadUnused;
	}

	void Update ()
	{
		realtimeSinceStartup = Time.realtimeSinceStartup;
		time = Time.time;
		realD = realtimeSinceStartup - prevTime;
		realDeltaTime = realD;
		deltaTime = Time.deltaTime;
		prevTime = realtimeSinceStartup;
		smoothDeltaTime = Time.smoothDeltaTime;
		// Averages the real, scaled and smoothed deltas: with 0.02, 0.02 and 0.017 the result is
		// about 0.019.
		superDeltaTime = (realDeltaTime + deltaTime + smoothDeltaTime) * 0.33333f;

		// frameCount is taken modulo a float. With 30, collection runs on every 30th frame,
		// including frame 0.
		if (constantGcCollect && Time.frameCount % gcCollectEvery == 0)
        {
			System.GC.Collect ();
		}

		if (constantUnloadUnused && Time.frameCount % unloadUnusedEvery == 0)
        {
			Resources.UnloadUnusedAssets ();
		}
	}

	void FixedUpdate()
    {
		fixedTime = Time.fixedTime;
		fixedDeltaTime = Time.fixedDeltaTime;
		fixedRealtimeSinceStartup = Time.realtimeSinceStartup;
	}
}
