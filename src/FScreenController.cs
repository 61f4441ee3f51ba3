/*
 * Saves the screen's full-screen and sleep-timeout settings on the first change and puts them back
 * on restore.
 */
using UnityEngine;

public static class FScreenController
{
	public enum SleepTimeout
	{
		NeverSleep = -1,
		SystemSetting = -2
	}

	private static bool savedFullScreenMode;

	private static bool lockSavedFullScreenMode;

	private static int savedSleepTimeout;

	private static bool lockSleepTimeout;

	public static void SetWindowedMode()
	{
		bool fullScreen = Screen.fullScreen;
		if (fullScreen)
		{
			// The lock keeps the first saved value, so repeated calls cannot overwrite the
			// original with an already changed one.
			if (!lockSavedFullScreenMode)
			{
				lockSavedFullScreenMode = true;
				savedFullScreenMode = fullScreen;
			}
			Screen.fullScreen = false;
		}
	}

	public static void RestoreFullScreenMode()
	{
		if (lockSavedFullScreenMode)
		{
			lockSavedFullScreenMode = false;
			Screen.fullScreen = savedFullScreenMode;
		}
	}

	public static void SetCustomSleepTimeout(SleepTimeout newSleepTimeout)
	{
		int currentSleepTimeout = Screen.sleepTimeout;
		// Example: with the system setting (-2) saved, two calls with NeverSleep still restore -2.
		if (!lockSleepTimeout)
		{
			lockSleepTimeout = true;
			savedSleepTimeout = currentSleepTimeout;
		}
		Screen.sleepTimeout = (int)newSleepTimeout;
	}

	public static void RestoreSleepTimeout()
	{
		if (lockSleepTimeout)
		{
			lockSleepTimeout = false;
			Screen.sleepTimeout = savedSleepTimeout;
		}
	}
}
