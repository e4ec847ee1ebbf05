/*
 * Turns game, save and streak events into values for the toolkit's achievement base class.
 * Progress is read from and saved to the app controller's saved data. ListenToEvents subscribes
 * the handlers, then calls the value-based handlers once. That first call makes best score, level,
 * streak and challenge achievements match the save before any event arrives. Counter achievements
 * such as balls thrown or games played are instead raised by one on each event.
 */
using UnityEngine;
using OHM.UnityToolkit.Achievements;

public class CTAchievementsController : AchievementsControllerBase
	<
		CTAchievementsDef,
		CTAchievementDef,
		CTAchievementType
	>
{

	[SerializeField] AppController appController;
	[SerializeField] ConsecutiveDaysOfPlayController daysOfPlayController;

	protected override AchievementsData GetAchievementsData() => appController.savedDataController.SavedData.achievements;
	protected override void SaveAchievementsData() => appController.savedDataController.SaveData();

	protected override void ListenToEvents()
	{
		appController.coreGame.onSectionStarted.AddListener(OnSectionStarted);
		appController.coreGame.onSectionEnded.AddListener(OnSectionEnded);
		appController.coreGame.onGameOver.AddListener(OnGameOver);
		appController.coreGame.onThrowBall.AddListener(OnThrowBall);
		appController.coreGame.onThrowExtraBall.AddListener(OnThrowExtraBall);
		appController.coreGame.onGameContinued.AddListener(OnGameContinued);
		appController.coreGame.onChallengeSucceed.AddListener(OnChallengedCompleted);
		appController.onLevelChanged.AddListener(OnLevelChanged);
		appController.onBestScoreChanged.AddListener(OnBestScoreChanged);

		// The streak controller gets the saved streak record before the listener and the seeding
		// call below read it.
		daysOfPlayController.Data = appController.savedDataController.SavedData.consecutiveDays;
		daysOfPlayController.onConsecutivesDaysUpdated.AddListener(OnConsecutivesDaysUpdated);

		OnConsecutivesDaysUpdated();
		OnBestScoreChanged();
		OnLevelChanged();
		// Null is fine here because the handler ignores its argument and recounts every challenge.
		OnChallengedCompleted(null);
	}

	/// <summary>
	/// Recounts everything from scratch on each call. For example, groups with 3 and 2 done
	/// challenges set 3 and 2 on their own types and 5 on the total. A group whose type lies
	/// outside CHALLENGE_GLOBAL_BEGIN..END is logged and not set, but its done challenges still add
	/// to the total.
	/// </summary>
	private void OnChallengedCompleted(ChallengeDef def)
	{
		int cTotal = 0;
		foreach(var group in appController.metaDef.challengeGroups)
		{
			int cGroup = 0;
			foreach(var challenge in group.challenges)
			{
				if(appController.WasChallengeDone(challenge))
				{
					++ cTotal;
					++ cGroup;
				}
			}

			var val = (int)group.achievementType;
			if(val >= (int)CTAchievementType.CHALLENGE_GLOBAL_BEGIN && val <= (int)CTAchievementType.CHALLENGE_GLOBAL_END)
			{
				SetType(group.achievementType, cGroup);
			}
			else
			{
				Debug.LogErrorFormat("ChallengesListDef {0} has an invalid achievement type {1}", group.name, group.achievementType.ToString());
			}
		}

		SetType(CTAchievementType.CHALLENGE_COUNT_TOTAL, cTotal);
	}

	private void OnConsecutivesDaysUpdated()
	{
		SetType(CTAchievementType.CONSECUTIVE_DAYS_OF_PLAY, daysOfPlayController.GetCurrentDaysInRow());
	}

	void OnGameContinued()
	{
		IncrementType(CTAchievementType.SECOND_CHANCES_USED, 1);
	}

	void OnBestScoreChanged()
	{
		SetType(CTAchievementType.BEST_SCORE, appController.GetBestScore());
	}

	void OnLevelChanged()
	{
        // The reported level is one above GetPlayerLevel, so level 0 gives BEST_LEVEL 1.
        SetType(CTAchievementType.BEST_LEVEL, appController.GetPlayerLevel() + 1);
	}

	void OnThrowExtraBall()
	{
		IncrementType(CTAchievementType.TOTAL_EXTRA_BALLS_LAUNCHED, 1);
	}

    void OnThrowBall()
    {
        IncrementType(CTAchievementType.TOTAL_BALLS_LAUNCHED, 1);
    }

    void OnSectionStarted()
    {
        // Only the first section of a run re-reads the streak, so later sections leave it alone.
        if(appController.coreGame.CurrentSectionIdx == 0)
        {
            // A reset replaces the saved data, so the streak is handed on again from the save.
            daysOfPlayController.Data = appController.savedDataController.SavedData.consecutiveDays;
            daysOfPlayController.RefreshNow();
        }
    }

    void OnGameOver()
    {
        IncrementType(CTAchievementType.TOTAL_GAME_COUNT, 1);
    }

    void OnSectionEnded()
    {
        // Finishing the last section also adds to TOTAL_GAME_COUNT, as a game over does.
        if(appController.coreGame.IsLastSection)
        {
            IncrementType(CTAchievementType.TOTAL_GAME_COUNT, 1);
        }
    }
}
