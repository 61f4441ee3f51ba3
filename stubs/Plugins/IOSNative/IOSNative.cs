// Stand-in for iOS Native's result and Game Center types that the game's (unsubscribed) iOS handlers name:
// ISN_Result, IOSStoreKitResult, GK_LeaderboardResult, GK_Leaderboard, GK_Score, GK_Player, GK_AchievementProgressResult, GameCenterManager.
// Plain data; nothing raises these on this platform.
using System;
using System.Collections.Generic;

public class ISN_Result
{
	public ISN_Result(bool succeeded) { IsSucceeded = succeeded; }
	public bool IsSucceeded { get; private set; }
	public bool IsFailed { get { return !IsSucceeded; } }
}

public class IOSStoreKitResult : ISN_Result
{
	public IOSStoreKitResult(string productIdentifier, bool succeeded) : base(succeeded) { ProductIdentifier = productIdentifier; }
	public string ProductIdentifier { get; private set; }
}

public enum GK_TimeSpan { ALL_TIME }
public enum GK_CollectionType { GLOBAL }

public class GK_Player
{
	public GK_Player(string alias) { Alias = alias; }
	public string Alias { get; private set; }
}

public class GK_Score
{
	public GK_Score(GK_Player player, long score, int rank, GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		Player = player; LongScore = score; Rank = rank; TimeSpan = timeSpan; Collection = collection;
	}
	public GK_Player Player { get; private set; }
	public long LongScore { get; private set; }
	public int Rank { get; private set; }
	public GK_TimeSpan TimeSpan { get; private set; }
	public GK_CollectionType Collection { get; private set; }
}

public class GK_Leaderboard
{
	public readonly List<GK_Score> Scores = new List<GK_Score>();
	public GK_Score GetScore(int rank, GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		return Scores.Find(s => s.Rank == rank && s.TimeSpan == timeSpan && s.Collection == collection);
	}
}

public class GK_LeaderboardResult : ISN_Result
{
	public GK_LeaderboardResult(GK_Leaderboard leaderboard, bool succeeded) : base(succeeded) { Leaderboard = leaderboard; }
	public GK_Leaderboard Leaderboard { get; private set; }
}

public class GK_AchievementTemplate
{
	public GK_AchievementTemplate(string id, float progress) { Id = id; Progress = progress; }
	public string Id { get; private set; }
	public float Progress { get; private set; }
}

public class GK_AchievementProgressResult : ISN_Result
{
	public GK_AchievementProgressResult(GK_AchievementTemplate achievement, bool succeeded) : base(succeeded) { Achievement = achievement; }
	public GK_AchievementTemplate Achievement { get; private set; }
}

public static class GameCenterManager
{
#pragma warning disable 67
	public static event Action<GK_LeaderboardResult> OnScoresListLoaded;
#pragma warning restore 67
}
