// The rules the meta game rests on: skin unlocks, payment, challenge groups, the streak, features, achievement types.
using System;
using System.Collections.Generic;
using System.Globalization;
using OHM.UnityToolkit.Achievements;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test checks one meta rule through AppController, FeaturesController or the saved data,
	/// and some of them also check the log.
	/// </summary>
	public class MetaRulesTests : MetaTest
	{
		[Fact]
		public void SkinUnlockAndProgressFollowTheSkinsKind()
		{
			AppController app = Scene.App;
			// The ghost skin exists only in the test, and its unlock achievement id is undefined,
			// so it reports 0/0 and a log line.
			CanonSkinDef ghost = ScriptableObject.CreateInstance<CanonSkinDef>();
			ghost.name = "Canon_Ghost";
			ghost.unlockAchievementId = "ach_missing";
			// The state lambda formats a skin as IsSkinUnlocked followed by current/total from
			// GetSkinUnlockCompletionData, for example "False 0/30".
			Func<SkinBase, string> state = s => { app.GetSkinUnlockCompletionData(s, out int c, out int t); return app.IsSkinUnlocked(s) + " " + c + "/" + t; };
			List<CanonSkinDef> skins = Scene.MetaDef.canonSkins;
			Assert.StartsWith("True", state(skins[0]));
			Assert.Equal(new[] { "False 0/30", "False 0/1", "False 0/0" }, new[] { state(skins[1]), state(skins[2]), state(ghost) });
			Assert.True(Logged("Canon_Ghost is linked to undefined achievement id ach_missing"));

			// A saved progress of 12 on ach_balls_30 reads 12/30 and keeps that skin locked.
			// Buying Canon_Neon turns it into "True 1/1".
			Save.achievements.states.Add(new AchievementState { id = "ach_balls_30", progress = 12 });
			Save.purchasedSkins.AddRange(new[] { "Canon_Neon", "Canon_Ghost" });
			// A bought skin is unlocked even when its achievement is missing.
			Assert.Equal(new[] { "False 12/30", "True 1/1", "True 0/0" }, new[] { state(skins[1]), state(skins[2]), state(ghost) });
		}

		/// <summary>
		/// Canon_Neon costs 150 coins. At 149 the purchase fails and every coin stays; at 150 it
		/// takes all of them and records the skin.
		/// </summary>
		[Theory]
		[InlineData(149, false, 149)]
		[InlineData(150, true, 0)]
		public void ASkinIsPaidAllOrNothing(int coins, bool bought, int left)
		{
			Save.inventory.SetCount(SavedDataTUType.CURRENCY, coins);
			Assert.Equal(bought, Scene.App.PurchaseSkin(Scene.MetaDef.canonSkins[2]));
			Assert.Equal(left, Scene.App.GetCurrencies());
			Assert.Equal(bought, Save.purchasedSkins.Contains("Canon_Neon"));
		}

		[Fact]
		public void ChallengeGroupsUnlockByLevelAndStayUnseenUntilSelected()
		{
			AppController app = Scene.App;
			ChallengesListDef easy = Scene.MetaDef.challengeGroups[0], hard = Scene.MetaDef.challengeGroups[1];
			// The unseen flag is on by default but not in cohort C. Marking the still-locked hard
			// group as seen does not stick: once two NextLevel clicks unlock it, it counts as
			// unseen again.
			Assert.True(app.HasAnyChallengeGroupUnSeen());
			app.SetPlayerCohort("C");
			Assert.False(app.HasAnyChallengeGroupUnSeen());
			app.SetPlayerCohort(null);
			app.SetChallengeGroupSeen(hard);
			app.SetChallengeGroupSeen(easy);
			Assert.False(app.IsChallengeListUnlocked(hard) || app.WasChallengeGroupSeen(hard) || app.HasAnyChallengeGroupUnSeen());

			Debug("NextLevel");
			Debug("NextLevel");
			Assert.True(app.IsChallengeListUnlocked(hard) && app.HasAnyChallengeGroupUnSeen());
			// Opening the hard group on the challenges screen marks it seen.
			Click("Challenges", "Group:Challenges_Hard");
			Assert.False(app.HasAnyChallengeGroupUnSeen());
		}

		/// <summary>
		/// Last played today keeps 2, and yesterday grows 2 to 3. Two days ago restarts at 1, and
		/// an empty date (daysAgo -1) starts at 1. The ach_days_3 progress always matches
		/// daysInRow.
		/// </summary>
		[Theory]
		[InlineData(0, 2, 2)]
		[InlineData(1, 2, 3)]
		[InlineData(2, 2, 1)]
		[InlineData(-1, 0, 1)]
		public void TheStreakIsKeptGrownOrRestartedByTheDay(int daysAgo, int inRow, int expected)
		{
			// Dates are written as yyyy-MM-dd in the invariant culture, the same format that
			// lastDayPlayed is compared in.
			Func<int, string> day = ago => DateTime.Today.AddDays(-ago).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			Save.consecutiveDays.lastDayPlayed = daysAgo < 0 ? "" : day(daysAgo);
			Save.consecutiveDays.daysInRow = inRow;
			Click("Play");
			Assert.Equal(day(0), Save.consecutiveDays.lastDayPlayed);
			Assert.Equal(new[] { expected, expected }, new[] { Save.consecutiveDays.daysInRow, Progress("ach_days_3") });
		}

		[Fact]
		public void AFeatureTakesItsLastMatchingCohortAndIsCachedUntilTheCohortChanges()
		{
			// The Test feature is on by default. Cohort B has two entries (off, then on), and
			// cohort C has one (off).
			Scene.FeaturesDef.features.Add(new Feature { id = "Test", defaultOn = true, modifierCohort = new List<CohortDef>
				{ new CohortDef { cohort = "B", onModifier = false }, new CohortDef { cohort = "B", onModifier = true }, new CohortDef { cohort = "C", onModifier = false } } });
			FeaturesController features = Scene.Features;
			Assert.True(features.IsFeatureActive("Test"));
			// Writing the cohort straight to PlayerPrefs leaves the cached answer on, while
			// passing false reads afresh and sees C's off. SetPlayerCohort refreshes the cache: C
			// gives off, and B gives on, from the later of its two entries.
			PlayerPrefs.SetString("DalmevanSauce_Cohort", "C");
			Assert.True(features.IsFeatureActive("Test"));
			Assert.False(features.IsFeatureActive("Test", false));
			Scene.App.SetPlayerCohort("C");
			Assert.False(features.IsFeatureActive("Test"));
			Scene.App.SetPlayerCohort("B");
			Assert.True(features.IsFeatureActive("Test"));
		}

		// Easy has one challenge done; Hard (CHALLENGE_GLOBAL_2) none, and overwrites a type it shares.
		[Theory]
		[InlineData(CTAchievementType.CHALLENGE_GLOBAL_BEGIN, 1, false)]
		[InlineData(CTAchievementType.CHALLENGE_GLOBAL_END, 1, false)]
		[InlineData(CTAchievementType.CHALLENGE_GLOBAL_BEGIN - 1, 0, true)]
		[InlineData(CTAchievementType.CHALLENGE_GLOBAL_END + 1, 0, true)]
		[InlineData(CTAchievementType.CHALLENGE_GLOBAL_2, 0, false)]
		public void AGroupCountsUnderItsOwnTypeInsideTheChallengeRange(CTAchievementType type, int progress, bool rejected)
		{
			Fresh(s =>
			{
				s.MetaDef.challengeGroups[0].achievementType = type;
				s.AchievementsDef.achievements.Add(new CTAchievementDef { id = "ach_range", conditionType = type, targetCount = 2 });
				s.SavedData.SavedData.completedChallenges.Add("Challenge_Easy_1");
			});
			Assert.Equal(new[] { progress, 1 }, new[] { Progress("ach_range"), Progress("ach_challenges_2") });
			Assert.Equal(rejected, Logged("Challenges_Easy has an invalid achievement type"));
		}
	}
}
