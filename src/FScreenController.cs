using UnityEngine;

/// <summary>
/// Values match Unity's SleepTimeout constants, because they are cast straight into
/// Screen.sleepTimeout.
/// </summary>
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
		bool flag = Screen.fullScreen;
		if (flag)
		{
			// Only the first call before a restore records the mode, so repeated calls keep the
			// original value.
			if (!lockSavedFullScreenMode)
			{
				lockSavedFullScreenMode = true;
				savedFullScreenMode = flag;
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
		int @int = Screen.sleepTimeout;
		// Only the first call before a restore records the timeout, so stacked custom timeouts
		// still restore the original setting.
		if (!lockSleepTimeout)
		{
			lockSleepTimeout = true;
			savedSleepTimeout = @int;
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
