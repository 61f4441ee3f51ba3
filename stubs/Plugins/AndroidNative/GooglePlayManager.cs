// Stand-in for Android Native's Google Play Games achievements and leaderboards (GooglePlayManager, GPAchievement, GPScore, GPLeaderBoard,
// the result types and enums). What the game submits is kept in memory and reported back: scores per leaderboard id (rank 1 is the highest
// submitted), achievements with their state and steps (those the host defines, as the Play Console did, known from the start). Everything
// needs a connected GooglePlayConnection, as the real service does; answers to loads and updates arrive on the next frame. Showing a
// leaderboard prints what was asked.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPAchievementType { TYPE_STANDARD, TYPE_INCREMENTAL }
public enum GPAchievementState { STATE_REVEALED, STATE_UNLOCKED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayerTemplate
{
	public GooglePlayerTemplate(string name) { this.name = name; }
	public string name;
}

public class GPAchievement
{
	public GPAchievement(GPAchievementType type, int totalSteps) { Type = type; TotalSteps = totalSteps; State = GPAchievementState.STATE_REVEALED; }
	public GPAchievementType Type { get; private set; }
	public GPAchievementState State { get; internal set; }
	public int CurrentSteps { get; internal set; }
	public int TotalSteps { get; private set; }
}

public class GPScore
{
	public GPScore(GooglePlayerTemplate player, long score) { Player = player; LongScore = score; }
	public GooglePlayerTemplate Player { get; private set; }
	public long LongScore { get; private set; }
}

public class GPLeaderBoard
{
	readonly List<GPScore> submitted = new List<GPScore>();

	internal void Submit(GooglePlayerTemplate player, long score) { submitted.Add(new GPScore(player, score)); }

	// Each player's best submitted score, highest first; rank 1 is the top score.
	public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		Dictionary<GooglePlayerTemplate, long> best = new Dictionary<GooglePlayerTemplate, long>();
		foreach (GPScore s in submitted)
			if (!best.ContainsKey(s.Player) || s.LongScore > best[s.Player]) best[s.Player] = s.LongScore;
		List<KeyValuePair<GooglePlayerTemplate, long>> ranked = new List<KeyValuePair<GooglePlayerTemplate, long>>(best);
		ranked.Sort((a, b) => b.Value.CompareTo(a.Value));
		if (rank < 1 || rank > ranked.Count) return null;
		return new GPScore(ranked[rank - 1].Key, ranked[rank - 1].Value);
	}
}

public class GooglePlayResult
{
	public GooglePlayResult(bool succeeded) { IsSucceeded = succeeded; }
	public bool IsSucceeded { get; private set; }
	public bool IsFailed { get { return !IsSucceeded; } }
}

public class GP_AchievementResult : GooglePlayResult
{
	public GP_AchievementResult(string achievementId, bool succeeded) : base(succeeded) { this.achievementId = achievementId; }
	public string achievementId;
}

public class GP_LeaderboardResult : GooglePlayResult
{
	public GP_LeaderboardResult(GPLeaderBoard leaderboard, bool succeeded) : base(succeeded) { Leaderboard = leaderboard; }
	public GPLeaderBoard Leaderboard { get; private set; }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;
	public static event Action<GP_AchievementResult> ActionAchievementUpdated;
	public static event Action<GP_LeaderboardResult> ActionScoresListLoaded;

	readonly Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	readonly Dictionary<string, GPLeaderBoard> leaderboards = new Dictionary<string, GPLeaderBoard>();
	GooglePlayerTemplate signedIn;

	static bool Connected { get { return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED; } }

	// The signed-in player (named after the local user account), or null while not connected.
	public GooglePlayerTemplate player
	{
		get
		{
			if (!Connected) return null;
			if (signedIn == null) signedIn = new GooglePlayerTemplate(Environment.UserName);
			return signedIn;
		}
	}

	// Stand-in only: an achievement the game's Play Console entry defines (revealed, no steps), as the real service lists it
	// from the start; the host defines the game's achievements.
	public void DefineAchievement(string id, GPAchievementType type, int totalSteps)
	{
		if (GetAchievement(id) == null) achievements[id] = new GPAchievement(type, totalSteps);
	}

	public GPAchievement GetAchievement(string id)
	{
		GPAchievement a;
		return id != null && achievements.TryGetValue(id, out a) ? a : null;
	}

	public void LoadAchievements()
	{
		Later(() => { if (ActionAchievementsLoaded != null) ActionAchievementsLoaded(new GooglePlayResult(Connected)); });
	}

	public void UnlockAchievementById(string id)
	{
		UpdateAchievement(id, a =>
		{
			if (a.Type == GPAchievementType.TYPE_INCREMENTAL) a.CurrentSteps = a.TotalSteps;
			a.State = GPAchievementState.STATE_UNLOCKED;
		}, GPAchievementType.TYPE_STANDARD, "unlock");
	}

	public void IncrementAchievementById(string id, int steps)
	{
		UpdateAchievement(id, a =>
		{
			if (a.Type != GPAchievementType.TYPE_INCREMENTAL) return;
			a.CurrentSteps = Math.Min(a.TotalSteps, a.CurrentSteps + Math.Max(0, steps));
			if (a.CurrentSteps >= a.TotalSteps) a.State = GPAchievementState.STATE_UNLOCKED;
		}, GPAchievementType.TYPE_INCREMENTAL, "increment by " + steps);
	}

	void UpdateAchievement(string id, Action<GPAchievement> change, GPAchievementType newType, string what)
	{
		bool ok = Connected && !string.IsNullOrEmpty(id);
		if (ok)
		{
			GPAchievement a = GetAchievement(id);
			if (a == null) achievements[id] = a = new GPAchievement(newType, newType == GPAchievementType.TYPE_INCREMENTAL ? 100 : 0); // incremental: in percent points, as the game increments
			change(a);
			Debug.Log("GooglePlayManager: achievement " + id + " " + what + " -> " + a.State + " steps " + a.CurrentSteps + "/" + a.TotalSteps);
		}
		else Debug.Log("GooglePlayManager: achievement " + id + " " + what + " failed: not connected");
		Later(() => { if (ActionAchievementUpdated != null) ActionAchievementUpdated(new GP_AchievementResult(id, ok)); });
	}

	public void LoadLeaderBoards()
	{
		Debug.Log("GooglePlayManager: LoadLeaderBoards (" + leaderboards.Count + " leaderboards with scores)");
	}

	GPLeaderBoard Board(string id)
	{
		GPLeaderBoard b;
		if (!leaderboards.TryGetValue(id, out b)) leaderboards[id] = b = new GPLeaderBoard();
		return b;
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		if (!Connected || string.IsNullOrEmpty(leaderboardId)) { Debug.Log("GooglePlayManager: SubmitScoreById(" + leaderboardId + ", " + score + ") failed: not connected"); return; }
		Board(leaderboardId).Submit(player, score);
		Debug.Log("GooglePlayManager: SubmitScoreById(" + leaderboardId + ", " + score + ")");
	}

	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		Later(() =>
		{
			bool ok = Connected && !string.IsNullOrEmpty(leaderboardId);
			GP_LeaderboardResult r = new GP_LeaderboardResult(ok ? Board(leaderboardId) : null, ok);
			if (ActionScoresListLoaded != null) ActionScoresListLoaded(r);
		});
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		GPScore top = string.IsNullOrEmpty(leaderboardId) ? null : Board(leaderboardId).GetScore(1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
		Debug.Log("GooglePlayManager: ShowLeaderBoardById(" + leaderboardId + ")" + (Connected ? "" : " while not connected")
			+ (top != null ? " top score " + top.LongScore + " by " + top.Player.name : " no scores"));
	}
}
