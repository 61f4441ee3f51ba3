/*
 * Tracks one achievement's completion as a percentage from 0 to 100. The value comes from Google
 * Play when connected and from a PlayerPrefs float keyed by achievementId otherwise. Setup reads
 * the current state and subscribes to Google Play load and update events, whose handlers route the
 * fetched achievement through GPlayAndroid_CheckGPAchievementUnlock, which unlocks it once the
 * percentage reaches 99.9. ReportProgress turns meters into a percentage, sends increments or a
 * completion, and stores the best percentage locally.
 */
using System;
using UnityEngine;

[Serializable]
public class FAchievement
{
	public string name;

	public string description;

	public string achievementId;

	public bool gplay_incremental;

	public bool unlockAfterMeters;

	public float metersToUnlock;

	public bool completed;

	public float actualPercentage;

	public void Setup()
	{
		bool connected = false;
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			connected = true;
			// Removing before adding keeps a single subscription when Setup runs more than once.
			GooglePlayManager.ActionAchievementsLoaded -= GPlayAchUpdate;
			GooglePlayManager.ActionAchievementsLoaded += GPlayAchUpdate;
			GooglePlayManager.ActionAchievementUpdated -= GPlayHandleOnAchievementsProgress;
			GooglePlayManager.ActionAchievementUpdated += GPlayHandleOnAchievementsProgress;
			GPAchievement achievement = SA_Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
			if (achievement != null)
			{
				GPlayAndroid_CheckGPAchievementUnlock(achievement);
			}
			else
			{
				// An id unknown to Google Play falls back to the local value; PlayerPrefs.GetFloat
				// returns 0 for a key never saved.
				actualPercentage = PlayerPrefs.GetFloat(achievementId);
			}
		}
		if (!connected)
		{
			actualPercentage = PlayerPrefs.GetFloat(achievementId);
		}
		// Anything from 99.9 up counts as complete, so a float result just under 100 still
		// completes.
		completed = actualPercentage >= 99.9f;
	}

	private void GPlayAchUpdate(GooglePlayResult res)
	{
		// Unsubscribes on every load result, success or not, so this handler runs once per Setup.
		GooglePlayManager.ActionAchievementsLoaded -= GPlayAchUpdate;
		if (!res.IsSucceeded)
		{
			return;
		}
		GPAchievement achievement = SA_Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
		if (achievement != null)
		{
			GPlayAndroid_CheckGPAchievementUnlock(achievement);
		}
		else
		{
			Debug.LogError("Achievement " + name + " id: " + achievementId + " not found!");
			actualPercentage = PlayerPrefs.GetFloat(achievementId);
		}
		completed = actualPercentage >= 99.9f;
	}

	private void GPlayHandleOnAchievementsProgress(GP_AchievementResult result)
	{
		// It unsubscribes on this achievement's own update, so updates of others leave it listening.
		if (result.achievementId == achievementId)
			GooglePlayManager.ActionAchievementUpdated -= GPlayHandleOnAchievementsProgress;
		if (result.IsSucceeded && result.achievementId == achievementId)
		{
			GPAchievement achievement = SA_Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
			if (achievement != null)
			{
				GPlayAndroid_CheckGPAchievementUnlock(achievement);
			}
		}
		else if (result.IsFailed)
		{
			actualPercentage = PlayerPrefs.GetFloat(achievementId);
			completed = actualPercentage >= 100f;
		}
	}

	private void GPlayAndroid_CheckGPAchievementUnlock(GPAchievement ach)
	{
		if (ach.Type == GPAchievementType.TYPE_INCREMENTAL)
		{
			// Progress comes from the step counts, e.g. 30 of 50 steps gives 100 * 30 / 50 = 60;
			// standard achievements use the locally stored value instead.
			actualPercentage = 100f * ach.CurrentSteps / ach.TotalSteps;
			Debug.Log("FAchievement GPlayAndroid_CheckGPAchievementUnlock " + name + " (incremental) " + achievementId + " actualPerc = " + actualPercentage);
		}
		else
		{
			actualPercentage = PlayerPrefs.GetFloat(achievementId);
			Debug.Log("FAchievement GPlayAndroid_CheckGPAchievementUnlock " + name + " (standard) " + achievementId + " actualPerc = " + actualPercentage);
		}
		completed = actualPercentage >= 99.9f;
		// Unlocks on Google Play only when the local value says complete but the service does not,
		// so a completion held only in PlayerPrefs is pushed to the service.
		if (ach.State != GPAchievementState.STATE_UNLOCKED && completed)
		{
			Complete();
		}
	}

	private void GCAchUpdate(ISN_Result res)
	{
	}

	private void HandleOnAchievementsProgress(GK_AchievementProgressResult result)
	{
		if (result.IsSucceeded && result.Achievement.Id == achievementId)
		{
			// Game Center progress is already a percentage, so it is used as is.
			actualPercentage = result.Achievement.Progress;
			completed = result.Achievement.Progress >= 100f;
		}
		else if (result.IsFailed)
		{
			actualPercentage = PlayerPrefs.GetFloat(achievementId);
			completed = actualPercentage >= 100f;
		}
	}

	public void Complete()
	{
		Debug.Log("FAchievement: GPlay Android: COMPLETING name:" + name + " id: " + achievementId);
		SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementId);
		// Writing 100 locally makes a later offline Setup read the achievement as completed.
		PlayerPrefs.SetFloat(achievementId, 100f);
		completed = true;
	}

	public void ReportProgress(float meters)
	{
		// Clamping the meters to the target keeps the percentage between 0 and 100.
		meters = Mathf.Clamp(meters, 0f, metersToUnlock);
		float percentage = meters / metersToUnlock;
		percentage *= 100f;
		if (gplay_incremental)
		{
			Mathf.Clamp(percentage, 0f, 100f);
			float storedPercentage = PlayerPrefs.GetFloat(achievementId, 0f);
			// Only the gain over the stored value is sent, in whole percentage points:
			// metersToUnlock 500 and meters 250 give 50 percent, and with 30 stored, 50 - 30 = 20
			// steps are sent. A result of zero or less sends nothing.
			int increment = Mathf.RoundToInt(percentage) - Mathf.RoundToInt(storedPercentage);
			if (increment > 0)
			{
				Debug.Log("FAchievement: GPlay Android: INCREMENTING name:" + name + " id: " + achievementId + " by " + increment + " pts");
				SA_Singleton<GooglePlayManager>.Instance.IncrementAchievementById(achievementId, increment);
			}
		}
		else if (percentage >= 99.9f)
		{
			Complete();
		}
		// The stored percentage keeps the best run, so a shorter run neither lowers it nor resends steps.
		PlayerPrefs.SetFloat(achievementId, Mathf.Max(percentage, PlayerPrefs.GetFloat(achievementId, 0f)));
		if (percentage >= 99.9f)
		{
			completed = true;
		}
	}
}
