// Progress, menus, coins, skins, achievements, challenges, ambiances, settings, cohorts and texts, played as a person would.
using System;
using System.Linq;
using Example;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Vibration;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Helpers to play and read the meta game.</summary>
	public abstract class MetaTest : SceneTest
	{
		/// <summary>
		/// This is the live saved data object, which tests write before acting and read afterwards.
		/// </summary>
		protected SavedData Save { get { return Scene.SavedData.SavedData; } }

		/// <summary>
		/// Clicks each name in turn and asserts it landed. The 0.1 s wait lets each screen react
		/// before the next click.
		/// </summary>
		protected void Click(params string[] names)
		{
			foreach (string n in names)
			{
				Assert.Equal("", Game.Click(n));
				Game.Wait(0.1f);
			}
		}

		/// <summary>
		/// Opens the debug panel, clicks the button, then closes the panel.
		/// </summary>
		protected void Debug(string button) { Click("Debug", button, "CloseDebug"); }

		/// <summary>
		/// Picks a cohort from the panel's Cohorts search list, then closes the search and the
		/// panel.
		/// </summary>
		protected void Cohort(string result) { Click("Debug", "Cohorts", "Result:" + result, "CloseSearch", "CloseDebug"); }

		/// <summary>
		/// An achievement with no saved state reads as 0 through FirstOrDefault.
		/// </summary>
		protected int Progress(string id) { return Save.achievements.states.Where(s => s.id == id).Select(s => s.progress).FirstOrDefault(); }

		/// <summary>A fresh program on the same save, its data edited before the first frame.</summary>
		protected void Fresh(Action<GameScene> edit)
		{
			// Host.Unload drops the running program. The edited scene is then wrapped in a new
			// GameConsole and given half a second to settle.
			Host.Unload();
			GameScene scene = SceneBuilder.Build();
			edit(scene);
			Game = new GameConsole(scene);
			Game.Wait(0.5f);
		}

		/// <summary>Taps the highest live target (a boss's struck-out parts aside) until done or game over.</summary>
		protected bool Play(Func<bool> done)
		{
			// Runs at most 300 rounds of one tap followed by a 0.4 s wait. A game over returns
			// false at once.
			for (int i = 0; i < 300 && !done(); i++)
			{
				if (Scene.Core.CurrentState == CoreController.GameState.GAME_OVER)
					return false;
				// A live target is kept unless it is inside a boss and has no hits left. The
				// highest one (largest Y) is tapped, and with none the round only waits.
				var t = Game.StageObjects().Where(o => o.Kind == "target" && !o.Object.GetComponent<HitTarget>().Dead
					&& (o.Object.GetComponent<HitTarget>().RemainingHitCount > 0 || o.Object.GetComponentInParent<Boss>() == null)).OrderByDescending(o => o.Y).FirstOrDefault();
				if (t != null)
					Game.Tap(t.X, t.Y);
				Game.Wait(0.4f);
			}
			return done();
		}

		protected bool PlayLevel()
		{
			// A win is judged by the player level rising above the value read here.
			int level = Scene.App.GetPlayerLevel();
			// Play is clicked only when the button is found, so its absence does not fail the
			// Click assertion.
			if (Game.FindButton("Play") != null)
				Click("Play");
			Game.Wait(1.5f);
			bool won = Play(() => Scene.App.GetPlayerLevel() > level);
			// The 3 s wait gives the end-of-level screens time to appear before the caller reads
			// or clicks them.
			Game.Wait(3f);
			return won;
		}

		// Throws at the empty sky until the balls run out.
		protected void Miss()
		{
			// Makes up to 40 taps at (540, 1800), half a second apart, and stops as soon as the
			// game is over.
			for (int i = 0; i < 40 && Scene.Core.CurrentState != CoreController.GameState.GAME_OVER; i++)
			{
				Game.Tap(540, 1800);
				Game.Wait(0.5f);
			}
		}
	}

	/// <summary>
	/// Each test plays the game through its buttons and then checks the screen text and the saved
	/// data, often across a Restart.
	/// </summary>
	public class ProgressTests : MetaTest
	{
		[Fact]
		public void ProgressSurvivesARestartAndResetClearsIt()
		{
			Assert.True(PlayLevel());
			// The won level, the fire mode tutorial, the Back then Yes exit and Sound off must all
			// survive the Restart below.
			Click("Next", "Fire", "Back", "Yes", "Settings");
			Game.SetToggle("Sound", false);
			int best = Scene.App.GetBestScore();

			Restart();
			string screen = Game.Screen();
			Assert.Contains("Level: 2", screen);
			Assert.Contains("BestScore: " + best, screen);
			// The 15 coins are the first level's reward, paid once Next is clicked.
			Assert.Contains("Coins: 15", screen);
			Assert.True(!Save.audioEnabled && Save.fireModeTutoSeen && Progress("ach_balls_30") > 0);
			Assert.Equal(1, Save.consecutiveDays.daysInRow);

			Debug("ResetData");
			screen = Game.Screen();
			Assert.Contains("Level: 1", screen);
			Assert.Contains("BestScore: 0", screen);
			Assert.Contains("Coins: 0", screen);
			// ResetData brings level, best score and coins back to start values, sets the audio
			// and tutorial flags back, and leaves no achievement state other than ach_level_4.
			Assert.True(Save.audioEnabled && !Save.fireModeTutoSeen && Save.achievements.states.All(s => s.id == "ach_level_4"));
			// The reset save gets the streak of the next play.
			Click("Play");
			Restart();
			Assert.Equal(1, Save.consecutiveDays.daysInRow);
		}

		[Fact]
		public void TheMainMenuShowsProgressAndItsButtons()
		{
			// At level 1 the challenges button shows locked with unlock level 2, and clicking it
			// opens nothing. One NextLevel removes the lock and marks the gauge new.
			Fresh(s => s.MetaDef.challengeGroups[0].minLevel = 1);
			string screen = Game.Screen();
			foreach (string line in new[] { "Level: 1", "BestScore: 0", "Version: \"v1.0 (1)\"", "SkinsGauge: 40%", "ChallengesGauge: 0%", "(locked)", "UnlockLevel: 2", "[Leaderboard]", "SettingsPanel (closed)" })
				Assert.Contains(line, screen);
			Assert.DoesNotContain("(new!)", screen);
			Click("Challenges");
			Assert.False(Scene.Challenges.gameObject.activeSelf);

			Debug("NextLevel");
			screen = Game.Screen();
			Assert.Contains("Level: 2", screen);
			Assert.DoesNotContain("(locked)", screen);
			Assert.Contains("ChallengesGauge: 0%\n    (new!)", screen);
			Click("Settings");
			Assert.Contains("(on) Sound", Game.Screen());
			// Opening Leaderboard from the settings leaves the panel closed and logs the
			// leaderboard UI request.
			Click("Settings", "Leaderboard");
			Assert.Contains("SettingsPanel (closed)", Game.Screen());
			Assert.True(Logged("leaderboard UI"));
		}

		[Fact]
		public void CoinsWaitOnTheLevelClearedScreenAndDoubleOnce()
		{
			Assert.True(PlayLevel());
			string screen = Game.Screen();
			// Coins won wait in PendingCurrency: 15 is shown but 0 is held. Double raises it to 30
			// and removes its button, and Next pays out the 30.
			Assert.Contains("CoinsWon: 15", screen);
			Assert.Contains("Coins: 0", screen);
			Assert.Equal(0, Scene.App.GetCurrencies());

			Click("Double");
			Assert.Equal(30, Scene.App.PendingCurrency);
			Assert.Null(Game.FindButton("Double"));
			Click("Next");
			Game.Wait(1f);
			Assert.Equal(30, Scene.App.GetCurrencies());
			Assert.Contains("Coins: 30", Game.Screen());
		}

		[Fact]
		public void SkinsAreChosenBoughtAndKept()
		{
			Click("Skins", "Skin:Canon_Gold");
			string screen = Game.Screen();
			// A locked achievement skin shows its localised caption and 0/30 progress, with no Buy
			// button. Canon_Neon's Buy fails while poor and leaves the panel open, and once rich
			// it costs 150.
			Assert.Contains("Caption: \"投掷30个球\"", screen);
			Assert.Contains("Progress: \"0/30\"", screen);
			Assert.DoesNotContain("[Buy]", screen);
			Click("CloseLocked", "Skin:Canon_Neon", "Buy");
			Assert.True(Scene.LockedSkin.gameObject.activeSelf);
			Debug("Rich");
			Click("Buy");
			Assert.False(Scene.LockedSkin.gameObject.activeSelf);
			Assert.Equal(100000 - 150, Scene.App.GetCurrencies());

			// Choosing Canon_Neon recolours the ball material to its ballsColor. Random clears the
			// forced ambiance and saves an empty name. Picking the park again and reopening Skins
			// keeps the ambiances tab on.
			Click("Skin:Canon_Neon", "AmbiancesTab", "Ambiance:Ambiance_Park");
			CanonSkinDef neon = Scene.MetaDef.canonSkins[2];
			Assert.Equal(neon.ballsColor, Scene.Ambiance.BallMat.color);
			Assert.Equal("Ambiance_Park", Scene.Ambiance.ForcedAmbianceSkin.name);
			Click("Ambiance:Random");
			Assert.Null(Scene.Ambiance.ForcedAmbianceSkin);
			Assert.Equal("", Save.ambianceSkin);
			Click("Ambiance:Ambiance_Park", "CloseSkins", "Skins");
			Assert.Contains("[AmbiancesTab] {On}", Game.Screen());

			Restart();
			// Restart keeps the chosen canon, the forced ambiance and the coins left after the
			// purchase.
			Assert.Equal("Canon_Neon", Scene.App.CurrentCanonSkin.name);
			Assert.Equal("Ambiance_Park", Scene.Ambiance.ForcedAmbianceSkin.name);
			Assert.Equal(100000 - 150, Scene.App.GetCurrencies());
		}

		[Fact]
		public void PlayFeedsAchievementsAndUnlocksTheirSkins()
		{
			// The done counter counts only ach_balls_30 completions, and extra counts extra-ball
			// throws. The run is lost twice around one continue, then levels are won until
			// Canon_Gold unlocks.
			int done = 0, levels = 0, extra = 0;
			Scene.Achievements.onAchievementDone.AddListener(a => done += a.id == "ach_balls_30" ? 1 : 0);
			Scene.Core.onThrowExtraBall.AddListener(() => extra++);
			CanonSkinDef gold = Scene.MetaDef.canonSkins[1];
			Click("Play");
			Miss();
			Click("Continue");
			Miss();
			Click("Quit");
			for (; !Scene.App.IsSkinUnlocked(gold); levels++)
			{
				Assert.True(PlayLevel());
				Click("Next");
			}
			Click("Back", "Yes");
			Assert.Equal(1, done);
			// The expected values are the counts seen in the test, capped with Math.Min at 10, 5,
			// 4 and 200. ach_balls_30 must read exactly 30, and it completed only once.
			Assert.Equal(new[] { 30, Math.Min(extra, 10), 1, Math.Min(levels + 2, 5), Math.Min(levels + 1, 4), Math.Min(Scene.App.GetBestScore(), 200), 1 },
				new[] { "ach_balls_30", "ach_extra_10", "ach_continue_1", "ach_games_5", "ach_level_4", "ach_score_200", "ach_days_3" }.Select(Progress));

			// The isNew check reads whether a button's New child is active. Both marks go once the
			// skins screen has been opened and closed.
			Func<string, bool> isNew = b => Game.FindButton(b).transform.Find("New").gameObject.activeSelf;
			Assert.True(isNew("Skins"));
			Click("Skins");
			Assert.True(isNew("Skin:Canon_Gold"));
			Click("CloseSkins", "Skins");
			Assert.False(isNew("Skin:Canon_Gold") || isNew("Skins"));
		}

		[Fact]
		public void AChallengeIsPlayedFromItsSlotAndSavedOnce()
		{
			ChallengeDef easy1 = Scene.MetaDef.challengeGroups[0].challenges[0];
			Assert.Contains("ChallengesGauge: 0%\n    (new!)", Game.Screen());
			Click("Challenges", "NextGroup");
			string screen = Game.Screen();
			Assert.Contains("[Challenge:Hard 1]", screen);
			Assert.Contains("UnlockLevel: 3", screen);
			Click("PrevGroup", "Challenge:Easy 1");
			Assert.Contains("section Stack (1/2)", Game.Screen());
			bool pickup = false;
			// The pickup flag records whether any pickup was on stage while a challenge was
			// current. The run counts as done once the main menu is active again.
			Assert.True(Play(() => { pickup |= Scene.Core.CurrentChallenge != null && Game.StageObjects().Any(o => o.Kind == "pickup"); return Scene.MainMenu.gameObject.activeSelf; }));
			Assert.False(pickup);
			// The success event is raised again by hand, yet the save holds easy1 only once and
			// both achievements stay at 1.
			Scene.Core.onChallengeSucceed.Invoke(easy1);
			Assert.Equal(new[] { easy1.name }, Save.completedChallenges);
			Assert.Equal(new[] { 1, 1 }, new[] { Progress("ach_challenges_2"), Progress("ach_easy_done") });
			screen = Game.Screen();
			Assert.Contains("ChallengesGauge: 25%", screen);
			Assert.DoesNotContain("(new!)", screen);

			Restart();
			Click("Challenges");
			screen = Game.Screen();
			Assert.Contains("Done: \"1/2\"", screen);
			Assert.Contains("[Challenge:Easy 1] {Done, Unlocked}", screen);
			Click("Challenge:Easy 2");
			Miss();
			// Easy 2 is lost by missing, and no Continue button is offered in a challenge.
			Assert.Null(Game.FindButton("Continue"));
		}

		[Fact]
		public void EachLevelGetsAnAmbianceThatRecoloursTheStage()
		{
			AmbianceController amb = Scene.Ambiance;
			AmbianceDef def = amb.LastAmbiance;
			Assert.Contains(def, Scene.MetaDef.ambiancesSkins[0].ambiancesList);
			// The third target's renderer shares TargetsMat[2], whose colour is the ambiance
			// gradient evaluated at 0.5.
			HitTarget box = Scene.Core.CurrentSection.GetComponentsInChildren<HitTarget>()[2];
			Renderer r = box.GetComponent<Renderer>();
			Assert.Same(amb.TargetsMat[2], r.sharedMaterial);
			Assert.Equal(def.targetsColorGradient.Evaluate(0.5f), r.sharedMaterial.color);
			// Each ambiance colour is compared, in matching order, with the material, light or
			// render setting it drives.
			Assert.Equal(new[] { def.glassTargetsColor, def.groundColor, def.wallColor, def.horizonColor, def.skyColor1, def.dirLightColor, def.ambiantColor, def.specialColors[0].color },
				new[] { amb.GlassTargetsMat.color, amb.GroundMat.color, amb.WallMat.color, amb.HorizonMat.color, amb.SkyMat.GetColor("_SkyColor1"), UnityEngine.Object.FindObjectOfType<Light>().color, RenderSettings.ambientLight, amb.GetSpecialMat("neon").color });
			Transform props = GameObject.Find("AmbianceSpawn").transform;
			// The newest child of AmbianceSpawn is the ambiance's Decor clone, and the last
			// AmbianceGround renders with the ground material.
			Assert.Equal("Decor_" + def.name + "(Clone)", props.GetChild(props.childCount - 1).name);
			Assert.Same(amb.GroundMat, props.GetComponentsInChildren<AmbianceGround>().Last().GetComponent<Renderer>().sharedMaterial);

			// After four NextLevel clicks, playing reaches a big boss, where the ambiance switches
			// to that level's bossVariant and the screen names it.
			for (int i = 0; i < 4; i++)
				Debug("NextLevel");
			Click("Play");
			AmbianceDef level = amb.LastAmbiance;
			Assert.True(Play(() => Scene.Core.IsBigBoss()));
			Assert.Same(level.bossVariant, amb.LastAmbiance);
			Assert.Contains("view: " + level.bossVariant.name, Game.Screen());
		}

		[Fact]
		public void SoundAndVibrationTogglesApplyAndComeBack()
		{
			Click("Settings");
			Game.SetToggle("Sound", false);
			Game.SetToggle("Vibration", false);
			AudioManager audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
			// Sound off disables both SFX and music, and the vibration toggle disables
			// VibrationManager. All three stay off after Restart, and the saved audio flag follows
			// Sound back on.
			Assert.False(audio.SFXEnabled || audio.MusicEnabled || VibrationManager.Enabled);

			Restart();
			audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
			Assert.False(audio.SFXEnabled || audio.MusicEnabled || VibrationManager.Enabled);
			Click("Settings");
			Assert.Contains("(off) Vibration\n  (off) Sound", Game.Screen());
			Game.SetToggle("Sound", true);
			Assert.True(audio.SFXEnabled && Save.audioEnabled);
		}

		[Fact]
		public void CohortsSwitchFeaturesOnTheScreen()
		{
			// Cohort B shows 2/4 skins unlocked, with Canon_Holiday listed. C hides Canon_Gold,
			// shows 1/2 and hides the Challenges button. D hides the coins, and NO COHORT brings
			// them back.
			Cohort("[OFF]B");
			Click("Skins");
			Assert.Contains("Unlocked: \"2/4\"", Game.Screen());
			Assert.NotNull(Game.FindButton("Skin:Canon_Holiday"));
			Click("CloseSkins");
			Cohort("[OFF]C");
			Click("Skins");
			string screen = Game.Screen();
			Assert.Null(Game.FindButton("Skin:Canon_Gold"));
			Assert.Contains("Unlocked: \"1/2\"", screen);
			Assert.DoesNotContain("[Challenges]", screen);
			Click("CloseSkins");
			Cohort("[OFF]D");
			Assert.DoesNotContain("Coins:", Game.Screen());
			Cohort("NO COHORT");
			Assert.Contains("Coins:", Game.Screen());
		}

		[Fact]
		public void TextsFollowTheLanguageAndFallBackToTheirKey()
		{
			// The hard group's title becomes a key with no text, so it is shown as the key itself.
			// Switching to English changes the easy group's title to its English text.
			Fresh(s => s.MetaDef.challengeGroups[1].title = "challenges_secret");
			Click("Challenges");
			Assert.Contains("GroupTitle: \"简单挑战\"", Game.Screen());
			Click("NextGroup");
			Assert.Contains("GroupTitle: \"challenges_secret\"", Game.Screen());
			Scene.Localization.SetLanguage(SystemLanguage.English);
			Click("PrevGroup");
			Assert.Contains("GroupTitle: \"Easy challenges\"", Game.Screen());
		}
	}
}
