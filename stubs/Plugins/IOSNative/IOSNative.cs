// Stand-in for iOS Native's result and Game Center types that the game's (unsubscribed) iOS handlers use: ISN_Result, IOSStoreKitResult,
// GK_LeaderboardResult, GK_Leaderboard, GK_Score, GK_Player, GK_AchievementProgressResult, GK_AchievementTemplate, GameCenterManager.
// Only the members those handlers read; nothing creates or raises these on this platform.
using System;

public class ISN_Result
{
	public bool IsSucceeded { get; private set; }
	public bool IsFailed { get { return !IsSucceeded; } }
}

public class IOSStoreKitResult : ISN_Result
{
	public string ProductIdentifier { get; private set; }
}

public enum GK_TimeSpan { ALL_TIME }
public enum GK_CollectionType { GLOBAL }

public class GK_Player
{
	public string Alias { get; private set; }
}

public class GK_Score
{
	public GK_Player Player { get; private set; }
	public long LongScore { get; private set; }
}

public class GK_Leaderboard
{
	public GK_Score GetScore(int rank, GK_TimeSpan timeSpan, GK_CollectionType collection) { return null; }
}

public class GK_LeaderboardResult : ISN_Result
{
	public GK_Leaderboard Leaderboard { get; private set; }
}

public class GK_AchievementTemplate
{
	public string Id { get; private set; }
	public float Progress { get; private set; }
}

public class GK_AchievementProgressResult : ISN_Result
{
	public GK_AchievementTemplate Achievement { get; private set; }
}

public static class GameCenterManager
{
#pragma warning disable 67
	public static event Action<GK_LeaderboardResult> OnScoresListLoaded;
#pragma warning restore 67
}
