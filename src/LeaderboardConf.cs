/// <summary>
/// Pairs a leaderboard app id with its platform id.
/// </summary>
[System.Serializable]
public class LeaderboardConf {
	public LeaderboardAppId appId;
	public string plateformId;
}
