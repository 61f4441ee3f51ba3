using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Relays engine log messages to every onLogCallback subscriber through one engine-level handler.
/// </summary>
public class FUnityLogCallbackController : MonoBehaviour {
	/// <summary>
	/// Number of registered callbacks
	/// </summary>
	private static int registeredCallbacks = 0;

	/// <summary>
	/// Delegate
	/// </summary>
	private static event Application.LogCallback logCallbackDelegates;

	/// <summary>
	/// Registers an instance of LogCallback.
	/// </summary>
	/// <value>The on log callback.</value>
	public static event Application.LogCallback onLogCallback
	{
		add
		{
			logCallbackDelegates += value;
			registeredCallbacks++;
			Debug.Log("~> <b>Registering Log Callback Delegate</b>, registered so far: " + registeredCallbacks);

			// The engine keeps a single log handler, so it is registered only for the first
			// subscriber.
			if(registeredCallbacks == 1) {
				Debug.Log ("~~> <b>Registering global callback handler</b>");
				Application.RegisterLogCallback(GlobalLogCallbackHandler);
			}
		}

		remove {
			logCallbackDelegates -= value;
			registeredCallbacks--;
			
			// The count is clamped at zero, and the engine handler is cleared once the last
			// subscriber leaves.
			if(registeredCallbacks <= 0) {
				registeredCallbacks = 0;
				Application.RegisterLogCallback(null);
				Debug.Log ("~~> <b>Deregistering global callback handler</b>, no more callbacks available");
			}
		}
	}

	/// <summary>
	/// Each instance that wakes up adds one more subscription and raises the count.
	/// </summary>
	void Awake() {
		// Ignore 'Unrecognized exceptions' since we handle it oursleves below
		onLogCallback += QuitOnUncaughtException;
	}

	/// <summary>
	/// Static handler
	/// </summary>
	/// <param name="condition"></param>
	/// <param name="stackTrace"></param>
	/// <param name="type"></param>
	static void GlobalLogCallbackHandler (string condition, string stackTrace, LogType type)
	{
		// Runs only while the engine handler is registered, which requires at least one
		// subscriber.
		logCallbackDelegates(condition,stackTrace, type);
	}

	/// <summary>
	/// Raises the uncaught exception event.
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <param name="stackTrace">Stack trace.</param>
	/// <param name="type">Type.</param>
	static void QuitOnUncaughtException (string condition, string stackTrace, LogType type)
	{
		// Check type of log
		if(type == LogType.Exception || type == LogType.Assert)
		{
			// If the stack trace does not contain 'UnityEngine.Debug:LogException'
			if(!stackTrace.Contains("UnityEngine.Debug:LogException")) {
				// Quit application
				Console.WriteLine ("Unity: FUnityLogCallbackController: Qutting on Unhandled exception!");
				// Only exceptions and asserts that were not logged through Debug.LogException end
				// the application.
				Application.Quit();
			} else {
				Console.WriteLine ("Unity: QuitOnUncaughtException: that was just a Debug.LogException, ignoring");
			}
			
			
		}  
	}
	
}
