/*
 * Wraps Unity's Social API for sign-in, achievements and leaderboards. On Start it picks the
 * Android or iOS conf by runtime platform and tries to authenticate. On other platforms no conf is
 * chosen, so every leaderboard lookup returns null. A successful sign-in starts an achievement
 * load, and achievement reports are sent only after that load completes. Leaderboards are looked
 * up by app id in the current conf to get the platform id used when reporting scores.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class SocialController : MonoBehaviour
{
    [SerializeField]
    private SocialPlatformConf androidConf;

    [SerializeField]
    private SocialPlatformConf iosConf;

    private SocialPlatformConf currentPlatformConf;

    /// <summary>
    /// Gates ReportAchievement; it is set only by LoadAchievementsCallback and cleared by Init.
    /// </summary>
    private bool achievementsLoaded = false;

    public bool IsAuthenticated
    {
        get { return Social.Active != null && Social.Active.localUser.authenticated; }
    }

    public UnityEvent OnAuthChanged = new UnityEvent();
    public UnityEvent OnAchievementsLoaded = new UnityEvent();

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        achievementsLoaded = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            currentPlatformConf = androidConf;
            InitPlayGames();
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            currentPlatformConf = iosConf;
        }
        // The result is ignored here; listeners learn of it through OnAuthChanged when a social
        // platform is active.
        Authenticate(success => { });
    }

    public void Authenticate(System.Action<bool> callback)
    {
        if (Social.Active != null)
        {
            // The internal callback runs first, so OnAuthChanged fires and the achievement load
            // starts before the caller's callback sees the result.
            Social.Active.Authenticate(Social.localUser, success => {
                AuthenticateCallback(success);
                callback.Invoke(success);
            });
        }
        else
        {
            // With no active platform, the caller gets false at once and OnAuthChanged is not
            // raised.
            callback.Invoke(false);
        }
    }

    private void AuthenticateCallback(bool success)
    {
        Debug.Log("Social auth result " + success);
        OnAuthChanged.Invoke();
        if (success)
            Social.Active.LoadAchievements(LoadAchievementsCallback);
    }

    public void Logout()
    {
    }

    private void LoadAchievementsCallback(IAchievement[] achievements)
    {
        // The returned array is not inspected; any completed load opens achievement reporting.
        achievementsLoaded = true;
        OnAchievementsLoaded.Invoke();
    }

    public bool HasLeaderboard(LeaderboardAppId id)
    {
        var conf = GetLeaderboardConf(id);
        // True only when the current conf lists the id with a non-empty platform id.
        return conf != null && !string.IsNullOrEmpty(conf.plateformId);
    }

    private LeaderboardConf GetLeaderboardConf(LeaderboardAppId id)
    {
        if (currentPlatformConf == null)
            return null;

        // Find returns the first match, so later entries with the same app id are ignored.
        var conf = currentPlatformConf.leaderboards.Find(lc => lc.appId == id);
        if(conf == null)
        {
            Debug.LogWarning("No leaderboard defined for id " + id + " in platform " + currentPlatformConf.name);
            return null;
        }
        return conf;
    }

    public void ShowLeaderboard(LeaderboardAppId leaderboardId)
    {
        var leaderboardConf = GetLeaderboardConf(leaderboardId);
        if(leaderboardConf == null || Social.Active == null)
        {
            Debug.LogWarning("ShowLeaderboard no conf, or no active social platform");
            return;
        }
        // The conf only gates the call; the general leaderboard view is opened without its
        // platform id.
        Social.Active.ShowLeaderboardUI();
    }

    public void ShowAllLeaderboards()
    {
        // Requires Social.Active to be set, since this call, like ShowAchievements, checks nothing
        // first.
        Social.Active.ShowLeaderboardUI();
    }

    public void ReportScoreToLeaderboard(int score, LeaderboardAppId leaderboardId)
    {
        var leaderboardConf = GetLeaderboardConf(leaderboardId);
        if (leaderboardConf == null || Social.Active == null)
            return;

        // The report result is discarded.
        Social.Active.ReportScore(score, leaderboardConf.plateformId, res => { });
    }

    public void ShowAchievements()
    {
        Social.Active.ShowAchievementsUI();
    }

    public void ReportAchievement(string achId, double progress)
    {
        if (Social.Active == null)
            return;
        // Reports made before achievements load are dropped, not queued.
        if (!achievementsLoaded)
            return;


        Social.Active.ReportProgress(achId, progress, res => {
            if (!res)
            {
                Debug.LogWarningFormat("Failed to report achievement ({0}) progress ({1})", achId, progress);
            }
        });
    }

    private void InitPlayGames()
    {
    }
}
