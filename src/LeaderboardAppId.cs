/// <summary>
/// The game's leaderboards, mapped to platform ids by LeaderboardConf.
/// </summary>
public enum LeaderboardAppId
{
	DEFAULT = 0
}
