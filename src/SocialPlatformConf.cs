/*
 * Per-platform asset listing the leaderboard confs that SocialController searches by app id.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "social_conf", menuName = "OHM/Social/New SocialPlatformConf")]
public class SocialPlatformConf : ScriptableObject
{
    public List<LeaderboardConf> leaderboards;
}
