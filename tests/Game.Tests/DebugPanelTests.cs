// The debug panel: its lists, search, toggles, background and info, and the app's debug actions on its buttons.
using System.Linq;
using OHM.UnityToolkit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Drives the debug panel through clicks, typing and toggles. Effects are read from scene
	/// objects, the screen text and the log.
	/// </summary>
	public class DebugPanelTests : SceneTest
	{
		/// <summary>
		/// Each test starts with the panel already open. The frame after the click lets the panel
		/// appear before anything in it is clicked.
		/// </summary>
		public DebugPanelTests()
		{
			Game.Click("Debug");
			Game.Frame();
		}

		// Opens a list, then clicks an entry (a frame between, as old entries go at the frame's end).
		void Pick(string list, string entry)
		{
			Game.Click(list);
			Game.Frame();
			// Game.Click returns an empty string when the click landed, so any other value fails
			// here.
			Assert.Equal("", Game.Click("Result:" + entry));
			Game.Frame();
		}

		string Results()
		{
			// Joins the Text of every child under SearchResults/Results with single spaces, so an
			// empty list gives an empty string.
			return string.Join(" ", Scene.SearchResults.transform.Find("Results").Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text));
		}

		[Fact]
		public void CreativeAndAmbianceAndSoundListsForceWhatIsPickedAndDefaultUndoes()
		{
			Pick("BallSkins", "Ball_Fire");
			Assert.Equal(new Color(1f, 0.4f, 0f), Scene.Ambiance.BallMat.color);
			Pick("BallPrefabs", "BigBall");
			Pick("TargetSkins", "Target_Wood");
			Assert.Equal("Wood", Scene.Ambiance.TargetsMat[0].mainTexture.name);
			Pick("Ambiances", "Space_Moon");
			Assert.Equal("Space_Moon", Scene.Ambiance.LastAmbiance.name);
			Assert.Equal("Canon_Neon", Scene.Ambiance.ForcedCanonSkin.name);
			Pick("ShootSounds", "Sfx_Pop");

			Game.Click("Play");
			Game.Wait(1f);
			// A tap in play throws a ball, so the stage then holds the forced BigBall and an FX
			// playing the forced Sfx_Pop clip.
			Game.Tap(540f, 1100f);
			Assert.Contains(Game.StageObjects(), o => o.Kind == "ball" && o.Name == "BigBall");
			Assert.Contains(Scene.Stage.GetComponentsInChildren<FX>(), f => f.soundFx.clip.name == "Sfx_Pop");

			// Only the ball skin, ball prefab and target skin lists are set back to DEFAULT, and
			// the asserts below check just those three.
			foreach (string list in new[] { "BallSkins", "BallPrefabs", "TargetSkins" })
				Pick(list, "DEFAULT");
			Assert.Null(Scene.Ambiance.ForcedBallSkin);
			Assert.Null(Scene.Core.OverrideBall);
			// The ?. lets the check pass instead of throwing when the default target material has
			// no texture.
			Assert.NotEqual("Wood", Scene.Ambiance.TargetsMat[0].mainTexture?.name);
			NoExceptionLogged();
		}

		[Fact]
		public void CohortsListSetsTheCohortAndListsTheFeaturesOthersAsOff()
		{
			Assert.False(Scene.Features.IsFeatureActive(FeaturesController.FEAT_FIRE_HARDER));
			// Picking B lists NO COHORT, a separator line, then [OFF]B, [OFF]C and [OFF]D. It also
			// sets the player cohort to B and turns FEAT_FIRE_HARDER on. NO COHORT sets the cohort
			// back to null and turns the feature off.
			Pick("Cohorts", "[OFF]B");
			Assert.Equal("NO COHORT ======================== [OFF]B [OFF]C [OFF]D", Results());
			Assert.Equal("B", DalmevanSauce.GetPlayerCohort());
			Assert.True(Scene.Features.IsFeatureActive(FeaturesController.FEAT_FIRE_HARDER));
			Assert.Contains("A/B Cohort : B", Game.Screen());

			Pick("Cohorts", "NO COHORT");
			Assert.Null(DalmevanSauce.GetPlayerCohort());
			Assert.False(Scene.Features.IsFeatureActive(FeaturesController.FEAT_FIRE_HARDER));
			// The \\ in the literal matches a backslash followed by n in the screen text, which is
			// how the empty cohort line ends.
			Assert.Contains("A/B Cohort : \\n", Game.Screen());
		}

		/// <summary>
		/// The search ignores case ("TiMeD" finds the Timed sections), and an empty text lists
		/// every section, with Pyramid listed twice. A text with no match gives an empty list,
		/// which leaves nothing to click.
		/// </summary>
		[Theory]
		[InlineData("boss", "Boss BigBoss")]
		[InlineData("TiMeD", "Timed Bonus_TimedUnlimited Bonus_Timed")]
		[InlineData("", "Pyramid Glass Bombs Moving Timed Autofire Stack Boss BigBoss Bonus_TimedUnlimited Bonus_Timed Bonus_Unlimited Pyramid")]
		[InlineData("zzz", "")]
		public void SectionSearchListsTheSectionsWhoseNameHasTheTextAndAResultTestsIt(string text, string expected)
		{
			Game.Type("SectionName", text);
			Game.Click("SearchSection");
			Game.Frame();
			Assert.Equal(expected, Results());
			if (expected == "")
				return;
			// The first result is clicked. A second later it must be the current section, with
			// targets on stage and its slot marked Current.
			string first = expected.Split(' ')[0];
			Game.Click("Result:" + first);
			Game.Wait(1f);
			Assert.Equal(first, Scene.Core.CurrentSection.name);
			Assert.Contains("target ", Game.Screen());
			Assert.Contains("SectionSlot {Current}", Game.Screen());
		}

		[Fact]
		public void TogglesShowOrHideTheirPartsAndSetTheCheats()
		{
			// Each toggle name is paired with the object it shows. The ?. lookups turn a missing
			// child into null, so Assert.NotNull reports it instead of a null reference error.
			var parts = new (string, GameObject)[] {
				("ShowUi", Scene.Ui.gameObject), ("ShowPopups", Scene.Popups.gameObject), ("ShowCanon", Scene.CanonContainer.gameObject),
				("ShowProgress", Scene.CoreGameMenu.transform.Find("TopBar/ProgressBar")?.gameObject), ("ShowBallCount", Scene.CoreGameMenu.transform.Find("BallCount")?.gameObject),
				("ShowChests", GameObject.Find("BallCrate")), ("ShowDebugSwitch", Scene.Debug.transform.parent.Find("DebugSwitch/Debug").gameObject) };
			foreach (var (name, part) in parts)
			{
				Assert.NotNull(part);
				Game.SetToggle(name, false);
				Game.Frame();
				// The toggle name is the assertion message, so a failure tells which part did not
				// change.
				Assert.False(part.activeSelf, name);
				Game.SetToggle(name, true);
				Game.Frame();
				Assert.True(part.activeSelf, name);
			}

			Game.SetToggle("ForceFireMode", true);
			Game.SetToggle("CanonCharge", true);
			Game.SetToggle("InfiniteBalls", true);
			Game.SetToggle("FingerTracking", true);
			// ForceFireMode and InfiniteBalls set their core flags, and CanonCharge sets the canon
			// Animator's Charging bool.
			Assert.True(Scene.Core.ForceFireMode && Scene.Core.CheatInfiniteBalls);
			Assert.True(Scene.Core.CurrentCanon.GetComponent<Animator>().GetBool("Charging"));
			// While pressed, the finger marker shows with anchorMin at (0.25, 0.25). It hides
			// again on release.
			Game.Press(270f, 480f);
			RectTransform finger = (RectTransform)Scene.Debug.transform.parent.Find("FingerTracking/Finger");
			Assert.True(finger.gameObject.activeSelf && finger.anchorMin == new Vector2(0.25f, 0.25f));
			Game.Release();
			Assert.False(finger.gameObject.activeSelf);
		}

		[Fact]
		public void BackgroundHexRecoloursAndHideBackgroundClearsToAColour()
		{
			Image swatch = Scene.Debug.transform.Find("BgSwatch").GetComponent<Image>();
			// A valid hex sets the camera background and the swatch to (1, 128/255, 0). The
			// unparsable "orange-ish" leaves both unchanged.
			Game.Type("BgColor", "#FF8000");
			Assert.True(Scene.Camera.backgroundColor == new Color(1f, 128f / 255f, 0f) && swatch.color == Scene.Camera.backgroundColor);
			Game.Type("BgColor", "orange-ish");
			Assert.True(Scene.Camera.backgroundColor == new Color(1f, 128f / 255f, 0f) && swatch.color == Scene.Camera.backgroundColor);

			// The bg value is the culling-mask bit of the BG layer. HideBackground clears that bit
			// and switches the camera to a plain colour clear, and turning the toggle off restores
			// both.
			int bg = 1 << LayerMask.NameToLayer("BG");
			Game.SetToggle("HideBackground", true);
			Assert.True((Scene.Camera.cullingMask & bg) == 0 && Scene.Camera.clearFlags == CameraClearFlags.Color);
			Game.SetToggle("HideBackground", false);
			Assert.True((Scene.Camera.cullingMask & bg) != 0 && Scene.Camera.clearFlags == CameraClearFlags.Skybox);
		}

		[Fact]
		public void InfoShowsVersionCohortAndArState()
		{
			// The info text starts with no cohort and AR off. Turning AR on and clicking Refresh
			// shows the emulated plane provider as tracked.
			Assert.Contains("Infos: \"Version : v1.0 (1) Android\\n A/B Cohort : \\n AR : off\"", Game.Screen());
			Game.SetToggle("AR", true);
			Game.Click("Refresh");
			Assert.Contains("AR : on - Provider : EMULATED_PLANE Tracking status TRACKED", Game.Screen());
		}

		[Fact]
		public void DebugActionsChangeCoinsLevelAchievementsAndData()
		{
			// Rich sets the coins to 100000 and Poor sets them to 0. TestRewarded leaves a best
			// score of 1 and logs its result.
			Game.Click("Rich");
			Assert.Equal(100000, Scene.App.GetCurrencies());
			Game.Click("Poor");
			Assert.Equal(0, Scene.App.GetCurrencies());
			Game.Click("TestRewarded");
			Assert.Equal(1, Scene.App.GetBestScore());
			Assert.True(Logged("Rewarded ad test result : True"));
			Game.Click("NextLevel");
			Game.Wait(0.2f);
			Assert.Contains("Level: 2", Game.Screen());
			int unlocked = Scene.App.GetUnlockedSkinsCount();
			Game.Click("UnlockAll");
			Assert.True(Scene.App.GetUnlockedSkinsCount() > unlocked);
			// Premium is granted by completing the premium purchase directly, and DisablePremium
			// then takes it away.
			Scene.App.OnPurchaseComplete(Scene.MetaDef.premiumIapId);
			Assert.True(DalmevanSauce.IsPremium());
			Game.Click("DisablePremium");
			Assert.False(DalmevanSauce.IsPremium());

			// Coins are raised again so that ResetData is seen to clear them. After Restart the
			// reset holds: no coins, and the unlocked skin count is the one read before UnlockAll.
			Game.Click("Rich");
			Game.Click("ResetData");
			Game.Wait(0.5f);
			Assert.Equal(0, Scene.App.GetCurrencies());
			Assert.Contains("Level: 1", Game.Screen());
			Restart();
			Assert.Equal(0, Scene.App.GetCurrencies());
			Assert.Equal(unlocked, Scene.App.GetUnlockedSkinsCount());
			NoExceptionLogged();
		}
	}
}
