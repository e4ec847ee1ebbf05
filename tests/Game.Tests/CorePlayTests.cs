// The core game played through the scene with taps and clicks: levels, sections, pickups, fire mode, game over, HUD.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using static CoreController.GameState;

namespace Game.Tests
{
	public abstract class CoreTest : SceneTest
	{
		/// <summary>
		/// The scene's core controller, which every core test below drives.
		/// </summary>
		protected CoreController Core { get { return Scene.Core; } }

		// A cohort, some levels up, then the core game warmed up again on seeded random draws.
		protected void Seed(string cohort = null, int levels = 0, int seed = 3)
		{
			// A cohort is set only when one is given; null keeps the default cohort.
			if (cohort != null)
				Scene.App.SetPlayerCohort(cohort);
			// Each DebugNextLevel call moves the player one level up, so levels = 2 or 4 reaches
			// the levels with boss, bonus and big-boss sections.
			for (int i = 0; i < levels; i++)
				Scene.App.DebugNextLevel();
			// Nothing drawn before the seed (pickups that wander at random) is left to draw after it.
			Core.Quit();
			Game.Frame();
			// Both Unity's global random and the core's private System.Random field "random" are
			// reseeded, so one seed fixes all draws made after the re-warm.
			UnityEngine.Random.InitState(seed);
			typeof(CoreController).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Core, new System.Random(seed));
			Scene.App.Quit();
			Game.Frame();
		}

		protected void Feature(string id, bool on)
		{
			// List.Find returns null for an unknown id, so a wrong feature id fails here with a
			// NullReferenceException; the cache is cleared after the default changes.
			Scene.FeaturesDef.features.Find(f => f.id == id).defaultOn = on;
			Scene.Features.ClearCache();
		}

		protected void Play()
		{
			Game.Click("Play");
			// One second after Play passes before any tap is made.
			Game.Wait(1f);
		}

		protected static bool Alive(HitTarget t)
		{
			// A target counts as alive only while it is not dead and still has hits left.
			return !t.Dead && t.RemainingHitCount > 0;
		}

		// The first target on screen still to knock (a name ending picks one).
		protected GameConsole.StageObject Target(string name = "", float notSince = 0f)
		{
			// Targets that are falling, dead or out of hits are skipped, as is any target tapped
			// less than notSince seconds ago; with 0.8 s, a target already shot is passed over
			// while the ball may still be on its way.
			return Game.StageObjects().FirstOrDefault(o => o.Kind == "target" && o.Name.EndsWith(name) && !o.Details.Contains("falling") && Alive(o.Object.GetComponent<HitTarget>())
				&& !(tapped.TryGetValue(o.Object, out float at) && Time.time - at < notSince));
		}

		/// <summary>
		/// Time of the last tap on each object, read by Target's notSince filter; xUnit makes a new
		/// instance per test, so it starts empty in every test.
		/// </summary>
		readonly Dictionary<GameObject, float> tapped = new Dictionary<GameObject, float>();

		protected void TapAt(GameConsole.StageObject o, float wait = 0.5f)
		{
			tapped[o.Object] = Time.time;
			Game.Tap(o.X, o.Y);
			Game.Wait(wait);
		}

		protected void TapSky(int count)
		{
			for (int i = 0; i < count; i++)
				Game.Tap(100, 1850);
		}

		// Taps the targets one after the other until done, as a player would.
		protected void PlayUntil(Func<bool> done)
		{
			// The loop is capped at 80 rounds, so a level that never reaches done ends in the
			// assertion below instead of hanging.
			for (int i = 0; i < 80 && !done(); i++)
			{
				// Autofire shoots again 0.12 s after a shot: quick taps aim each ball at another target.
				bool auto = Core.CurrentSection.autoFire;
				// Targets are only tapped while the state is STARTED; during transitions the loop
				// waits half a second instead.
				var t = Core.CurrentState == STARTED ? Target("", 0.8f) : null;
				if (t != null)
					TapAt(t, auto ? 0.1f : 0.5f);
				else
					Game.Wait(0.5f);
			}
			Assert.True(done());
		}

		// Knocks every target of the section down at once, where playing it would be long.
		protected void ClearSection()
		{
			// "Explode" is sent to each live HitTarget of the current section, and then one short
			// wait lets the section react.
			foreach (HitTarget t in Core.CurrentSection.GetComponentsInChildren<HitTarget>())
				if (!t.Dead)
					t.SendMessage("Explode", false);
			Game.Wait(0.1f);
		}

		protected void WaitState(CoreController.GameState state)
		{
			// The wait is capped at 600 frames, and the assertion reports the state that was
			// reached instead.
			for (int i = 0; i < 600 && Core.CurrentState != state; i++)
				Game.Frame();
			Assert.Equal(state, Core.CurrentState);
		}
	}

	public class CorePlayTests : CoreTest
	{
		[Fact]
		public void ALevelPlayedWithTapsClearsAndTheNextOneStarts()
		{
			Seed();
			Play();
			Transform barrel = Core.CurrentCanon.transform.Find("Barrel");
			Quaternion aim = barrel.rotation;
			TapAt(Target("Box1"));
			// One tap spends one of the level's 8 balls.
			Assert.Equal(7, Core.RemainingBallCount);
			Assert.NotEqual(aim, barrel.rotation);
			Assert.True(Core.CurrentCanon.GetComponent<Animator>().GetTrigger("Shoot"));
			Assert.Contains("<ScorePopup>", Game.Screen());

			var sections = new List<string> { Core.CurrentSection.name };
			// The listener records the name of each section that starts after the first one, which
			// is added by hand.
			Core.onSectionStarted.AddListener(() => sections.Add(Core.CurrentSection.name));
			PlayUntil(() => Core.CurrentState == SECTION_TRANSITION_OUT);
			Game.Wait(0.6f);
			Assert.Contains("coin Coin", Game.Screen());
			PlayUntil(() => Core.CurrentSectionIdx == 1);
			Assert.Contains("SectionSlot {Done}", Game.Screen());
			// The boss section is reached on section index 2, with its life gauge full.
			PlayUntil(() => Core.IsBossSection && Core.CurrentState == STARTED);
			Assert.Contains("BossLife: 100%", Game.Screen());
			PlayUntil(() => Scene.App.GetPlayerLevel() == 1);

			// The order must be exactly three sections: the fixed "Stack" first, a drawn section
			// other than "Stack", then "Boss".
			Assert.Equal(new[] { "Stack", sections[1], "Boss" }, sections);
			Assert.NotEqual("Stack", sections[1]);
			Assert.Equal(Core.Score, Scene.App.GetBestScore());
			Game.Wait(1f);
			string screen = Game.Screen();
			Assert.Contains("<LevelClearedCoins>", screen);
			Assert.Contains("Score: " + Core.Score, screen);
			// 15 coins are won for the level, and they show in the menu's counter after Next.
			Assert.Contains("CoinsWon: 15", screen);
			Assert.Contains("BossLife: 0%", screen);
			Game.Click("Next");
			Game.Wait(1f);
			screen = Game.Screen();
			Assert.True(Logged("interstitial shown"));
			Assert.Contains("Coins: 15", screen);
			Assert.Contains("Level: 2", screen);
			Assert.Contains("LevelNumber: 2", screen);
			Assert.Equal(STARTED, Core.CurrentState);
			Assert.Equal(0, Core.Score);
			NoExceptionLogged();
		}

		[Theory]
		[InlineData(2, null, "Boss", "Bonus_Timed")]
		[InlineData(2, "B", "Boss", "Bonus_TimedUnlimited")]
		[InlineData(2, "C", "Boss", "Bonus_Chest")]
		[InlineData(4, null, "BigBoss", null)]
		public void BossBonusAndBigBossSectionsComeAtTheirLevels(int levels, string cohort, string boss, string bonus)
		{
			// Cohort B or C changes the bonus section that follows the boss; 4 levels up brings
			// the big boss with no bonus.
			Seed(cohort, levels);
			AmbianceDef ambiance = Scene.Ambiance.LastAmbiance;
			Play();
			// The last HUD line containing "Slot" is the final slot of the level: a bonus slot
			// when a bonus follows the boss, otherwise the boss slot.
			Assert.Equal(bonus != null ? "BonusSlot" : "BossSlot", Game.Screen().Split('\n').Last(l => l.Contains("Slot")).Trim());
			while (!Core.IsBossSection)
			{
				ClearSection();
				WaitState(STARTED);
			}
			Assert.Equal(boss, Core.CurrentSection.name);
			Assert.Contains("<BossPopup>", Game.Screen());
			// Only the big boss switches to the ambiance's bossVariant; the plain boss keeps the
			// ambiance captured before Play.
			Assert.Equal(boss == "BigBoss" ? ambiance.bossVariant : ambiance, Scene.Ambiance.LastAmbiance);
			ClearSection();
			if (bonus != null)
			{
				WaitState(STARTED);
				Assert.Equal(bonus, Core.CurrentSection.name);
				Assert.True(Core.IsBonusSection);
				Assert.Contains("<BonusPopup>", Game.Screen());
			}
			Assert.True(Core.IsLastSection);
		}

		[Fact]
		public void PickupsGiveAnExplodingBallOrABurstAndScore()
		{
			// The bomb-ball chance is set before Seed, so the quit and re-warm inside Seed come
			// after the change.
			Scene.CoreDef.bombBallSpawnChanceDefault = 1f;
			Seed();
			Play();
			int balls = Core.RemainingBallCount, thrown = 0;
			var bonus = new List<int>();
			Core.onThrowBall.AddListener(() => thrown++);
			Core.onScore.AddListener((inc, t, b) => { if (b) bonus.Add(inc); });
			// Up to 8 taps on the bomb pickup, stopping as soon as the next ball is an exploding
			// one.
			for (int i = 0; i < 8 && !Core.NextIsExplosing; i++)
				TapAt(Game.StageObjects().First(o => o.Name == "BombPickup"), 0.3f);
			// Every tap throws a ball, and the pickup adds one back: with 8 balls and 2 throws, 7
			// remain.
			Assert.Equal(balls - thrown + 1, Core.RemainingBallCount);
			// Only scores flagged as bonus are collected; each pickup gives 15.
			Assert.Equal(new[] { 15 }, bonus);
			Assert.Contains("[Fire] {Fire}", Game.Screen());
			var box = Target("LeftTower/Box2");
			Rigidbody above = Core.CurrentSection.transform.Find("LeftTower/Box3").GetComponent<Rigidbody>();
			TapAt(box, 0.5f);
			Assert.False(Core.NextIsExplosing);
			// The exploding ball pushes the box above the hit box at more than 1 unit per second,
			// and no ball is left within 1 unit of the hit box.
			Assert.True(above.velocity.magnitude > 1f);
			Assert.DoesNotContain(Game.StageObjects(), o => o.Kind == "ball" && Vector3.Distance(o.Object.transform.position, box.Object.transform.position) < 1f);

			for (int i = 0; i < 8 && Core.MachineGunBallCount == 0; i++)
				TapAt(Game.StageObjects().First(o => o.Name == "MachineGunPickup"), 0.3f);
			Assert.Equal(5, Core.MachineGunBallCount);
			balls = Core.RemainingBallCount;
			thrown = 0;
			Game.Tap(540, 900);
			// The first burst ball is thrown at once on the tap, and the other four follow within
			// one second.
			Assert.Equal(1, thrown);
			Game.Wait(1f);
			Assert.Equal(5, thrown);
			// Burst balls don't lower the remaining ball count.
			Assert.Equal(balls, Core.RemainingBallCount);
			Assert.Equal(new[] { 15, 15 }, bonus);
		}

		[Fact]
		public void FireModeFillsFromDeathsAndKeptBallsAndTheButtonStartsTheBurst()
		{
			Seed();
			Play();
			PlayUntil(() => Core.CurrentSectionIdx == 1 && Core.CurrentState == STARTED);
			// Clearing the first section leaves a fire score of 8, shown as 80%, so a full meter
			// is 10; setting 10 makes the button Ready.
			Assert.Equal(8, Core.FireModeScore);
			Assert.Contains("FireGauge: 80%", Game.Screen());
			Core.FireModeScore = 10;
			Game.Frame();
			Assert.Contains("[Fire] {Ready}", Game.Screen());
			Assert.Contains("FireTuto", Game.Screen());
			Game.Click("Fire");
			Game.Frame();
			// The fire button empties the meter and gives a burst of 5 machine-gun balls.
			Assert.Equal(0, Core.FireModeScore);
			Assert.Equal(5, Core.MachineGunBallCount);
			string screen = Game.Screen();
			Assert.DoesNotContain("FireTuto", screen);
			Assert.Contains("MachineGunTuto", screen);
			int balls = Core.RemainingBallCount;
			// Score > 10 makes sure targets were hit before the burst runs out.
			PlayUntil(() => Core.MachineGunBallCount == 0 && Core.Score > 10);
			Assert.Equal(balls, Core.RemainingBallCount);
			Assert.DoesNotContain("MachineGunTuto", Game.Screen());
			Assert.True(Scene.App.WasMachineGunTutoSeen());

			int meter = Core.FireModeScore;
			// After the burst, the meter has refilled in part: neither empty nor full.
			Assert.InRange(meter, 1, 9);
			// short of a full meter, the burst is bought with the SDK's rewarded video
			Core.StartFireMode();
			Assert.True(Logged("rewarded video shown"));
			Assert.Equal(5, Core.MachineGunBallCount);
			// The rewarded video gives the burst without spending the partial meter.
			Assert.Equal(meter, Core.FireModeScore);
		}

		[Fact]
		public void KeptBallsBecomeExtraBallsThrownBesideEachShot()
		{
			Seed();
			Play();
			PlayUntil(() => Core.CurrentSectionIdx == 1 && Core.CurrentState == STARTED);
			// After the first section, 2 kept balls become extra balls, shown on the HUD.
			Assert.Equal(2, Core.ExtraBallCount);
			Assert.Contains("ExtraBalls: 2", Game.Screen());
			int balls = Core.RemainingBallCount;
			Game.Tap(540, 900);
			var thrown = Scene.Stage.GetComponentsInChildren<AmbianceBallMat>();
			// One tap throws the normal ball and one extra ball in that order; only the extra
			// count drops for the extra ball.
			Assert.Equal(new[] { false, true }, thrown.Select(b => b.extra));
			Assert.Equal(balls - 1, Core.RemainingBallCount);
			Assert.Equal(1, Core.ExtraBallCount);
			// The extra ball flies more than 3 degrees away from the main ball's direction.
			Assert.True(Vector3.Angle(thrown[0].GetComponent<Rigidbody>().velocity, thrown[1].GetComponent<Rigidbody>().velocity) > 3f);
		}

		[Fact]
		public void TimedAutofireAndUnlimitedSectionsPlayAsTheCoreSays()
		{
			Seed();
			Play();
			int thrown = 0;
			Core.onThrowBall.AddListener(() => thrown++);
			// TestSection loads the named section directly, so each section type can be checked in
			// turn within one game.
			Core.TestSection(Scene.Sections["Bonus_Unlimited"]);
			WaitState(STARTED);
			TapSky(20);
			Game.Wait(3f);
			// Twenty taps in the unlimited section leave the game running, with no ball limit
			// shown.
			Assert.Equal(STARTED, Core.CurrentState);
			Assert.Contains("Unlimited balls", Game.Screen());
			Assert.DoesNotContain("MaxBalls", Game.Screen());

			Core.TestSection(Scene.Sections["Autofire"]);
			WaitState(STARTED);
			thrown = 0;
			TapSky(1);
			Game.Wait(3f);
			// One tap in the autofire section keeps firing until all 12 balls are thrown and none
			// remain.
			Assert.Equal(12, thrown);
			Assert.Equal(0, Core.RemainingBallCount);

			Core.TestSection(Scene.Sections["Bonus_Timed"]);
			WaitState(STARTED);
			Assert.Contains("SectionTimer: \"10.0s\"", Game.Screen());
			TapSky(1);
			Game.Wait(4f);
			// The timer counts down from 10.0 s and shows 6.0 s after 4 s; the further 6.1 s (10.1
			// s in all) ends the bonus with a transition out.
			Assert.Contains("SectionTimer: \"6.0s\"", Game.Screen());
			Game.Wait(6.1f);
			Assert.Equal(SECTION_TRANSITION_OUT, Core.CurrentState);

			Core.TestSection(Scene.Sections["Timed"]);
			WaitState(STARTED);
			TapSky(1);
			Game.Wait(12.1f);
			// A plain timed section ends in game over once its time runs out, and Continue resumes
			// it.
			Assert.Equal(GAME_OVER, Core.CurrentState);
			Game.Click("Continue");
			Game.Wait(1f);
			Assert.Equal(STARTED, Core.CurrentState);
		}

		[Fact]
		public void OutOfBallsTheGameOverOffersAContinueOnceThenRetryAndQuit()
		{
			Seed();
			Play();
			TapSky(8);
			Game.Wait(2.4f);
			// 2.4 s after the 8th ball the game is still running; by 4.6 s the game over screen
			// shows.
			Assert.Equal(STARTED, Core.CurrentState);
			Game.Wait(0.2f);
			Game.Wait(2f);
			string screen = Game.Screen();
			Assert.Contains("[GameOver]", screen);
			Assert.Contains("Score: 0", screen);
			Assert.DoesNotContain("Best score!", screen);
			// The first game over offers Continue with a 3 s timer and no Retry.
			Assert.Contains("ContinueTimer: 3", screen);
			Assert.DoesNotContain("[Retry]", screen);
			Game.Click("Continue");
			Assert.True(Logged("rewarded video shown"));
			Assert.Equal(STARTED, Core.CurrentState);
			// A continue gives 3 balls.
			Assert.Equal(3, Core.RemainingBallCount);
			Game.Frame();
			Assert.False(Scene.GameOver.gameObject.activeSelf);

			TapSky(3);
			Game.Wait(2.7f);
			Assert.Contains("[Retry]", Game.Screen());
			// After the continue has been used, the next game over offers Retry but no Continue.
			Assert.DoesNotContain("[Continue]", Game.Screen());
			Game.Click("Retry");
			Game.Wait(1f);
			Assert.Equal(STARTED, Core.CurrentState);
			// Retry restarts with the full 8 balls, and the game over after it offers Continue
			// again.
			Assert.Equal(8, Core.RemainingBallCount);
			Assert.False(Scene.GameOver.gameObject.activeSelf);

			TapSky(8);
			Game.Wait(2.7f);
			Assert.Contains("[Continue]", Game.Screen());
			Game.Click("Quit");
			Assert.True(Logged("interstitial shown"));
			Assert.True(Scene.MainMenu.gameObject.activeSelf);
			Assert.False(Scene.GameOver.gameObject.activeSelf);
			Assert.Equal(WARMUP, Core.CurrentState);
		}

		[Fact]
		public void TheBackButtonAsksBeforeQuitting()
		{
			Seed();
			Play();
			Game.Click("Back");
			Assert.Contains("Quit this level?", Game.Screen());
			Game.Click("No");
			Assert.DoesNotContain("Quit this level?", Game.Screen());
			TapSky(1);
			// Answering No goes back to play: the next tap still throws a ball, 8 becomes 7.
			Assert.Equal(7, Core.RemainingBallCount);
			Game.Click("Back");
			Game.Click("Yes");
			Assert.True(Logged("interstitial shown"));
			Assert.True(Scene.MainMenu.gameObject.activeSelf);
			Assert.False(Scene.CoreGameMenu.gameObject.activeSelf);
			Assert.Equal(WARMUP, Core.CurrentState);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void WithoutTheDoubleOfferTheLevelClearedScreenClosesItself(bool toMainMenu)
		{
			// With the double offer off, the level-cleared screen closes itself within about 3 s;
			// the second feature picks the main menu or the next level.
			Feature(FeaturesController.FEAT_CURRENCIES_DOUBLE, false);
			Feature(FeaturesController.FEAT_LEVEL_DONE_TO_MAIN, toMainMenu);
			Seed();
			Play();
			while (Scene.App.GetPlayerLevel() == 0)
			{
				WaitState(STARTED);
				ClearSection();
			}
			Game.Wait(0.5f);
			Assert.Contains("<LevelClearedCoins>", Game.Screen());
			Assert.DoesNotContain("[Double]", Game.Screen());
			Game.Wait(2.5f);
			Assert.True(Logged("interstitial shown"));
			Assert.Equal(15, Scene.App.GetCurrencies());
			Assert.DoesNotContain("<LevelClearedCoins>", Game.Screen());
			Assert.Equal(toMainMenu, Scene.MainMenu.gameObject.activeSelf);
			// Going to the main menu leaves the core in WARMUP; staying puts it in
			// SECTION_TRANSITION_IN for the next level.
			Assert.Equal(toMainMenu ? WARMUP : SECTION_TRANSITION_IN, Core.CurrentState);
		}

		[Fact]
		public void TheHudShowsCountersHintsAndTheEndOfGameMask()
		{
			Seed();
			Play();
			string screen = Game.Screen();
			foreach (string part in new[] { "Level: 1", "NextLevel: 2", "Balls: 8", "MaxBalls: 8", "SectionSlot {Current}", "ShootTuto" })
				Assert.Contains(part, screen);
			TapSky(1);
			// The shoot hint hides on a tap and comes back after 3.1 s without one.
			Assert.DoesNotContain("ShootTuto", Game.Screen());
			Game.Wait(3.1f);
			Assert.Contains("ShootTuto", Game.Screen());
			TapSky(7);
			Game.Wait(1f);
			screen = Game.Screen();
			Assert.Contains("Out of balls!", screen);
			// After the last ball, the HUD shows "Out of balls!" with a 1.5 s end timer.
			Assert.Contains("EndGameTimer: \"1.5s\"", screen);
			RectTransform mask = (RectTransform)Scene.CoreGameMenu.transform.Find("EndGameMask");
			var veil = mask.GetComponent<InvertedMaskImage>();
			Assert.True(mask.gameObject.activeSelf);
			Assert.InRange(mask.sizeDelta.x, 650f, 750f);
			// The end mask's material draws where the stencil is NotEqual; over one second the
			// hole narrows from 650–750 to below 300 while the veil's alpha rises.
			Assert.Equal((int)UnityEngine.Rendering.CompareFunction.NotEqual, veil.materialForRendering.GetInt("_StencilComp"));
			float alpha = veil.color.a;
			Game.Wait(1f);
			Assert.True(mask.sizeDelta.x < 300f && veil.color.a > alpha);
		}

		[Fact]
		public void StageBehavioursRiseMoveBreakOpenAndDraw()
		{
			Scene.CoreDef.bombBallSpawnChanceDefault = 1f;
			Seed();
			Transform tower = Core.CurrentSection.transform.Find("LeftTower");
			// During warmup the tower starts more than 10 below the ground and has risen to 0
			// within 0.3 s.
			Assert.True(tower.position.y < -10f);
			Game.Wait(0.3f);
			Assert.Equal(0f, tower.position.y, 3);
			Play();
			Transform pickup = Game.StageObjects().First(o => o.Kind == "pickup").Object.transform;
			Vector3 at = pickup.position;
			Game.Wait(0.2f);
			Assert.NotEqual(at, pickup.position);

			ParticleSystem flames = Core.transform.Find("FireMode/Flames").GetComponent<ParticleSystem>();
			Core.TestNextExploding();
			Game.Frame();
			// Flames emit while the next ball is an exploding one and stop once it is thrown.
			Assert.True(flames.emission.enabled);
			TapSky(1);
			Assert.False(flames.emission.enabled);

			var sparks = Core.transform.Find("ExtraChest/Sparks").GetComponent<ParticlesTarget>();
			ParticleSystem ps = sparks.GetComponent<ParticleSystem>();
			var far = new Vector3(0f, 10f, 0f);
			// Two particles start at the same spot: after one frame, the one with 0.5 s of life
			// left has moved more than 0.03 towards the target, while the one with 3 s left has
			// not moved.
			ps.SetParticles(new[] { new ParticleSystem.Particle { position = far, remainingLifetime = 0.5f }, new ParticleSystem.Particle { position = far, remainingLifetime = 3f } }, 2);
			Game.Frame();
			var got = new ParticleSystem.Particle[2];
			ps.GetParticles(got);
			Assert.True(Vector3.Distance(got[0].position, sparks.target) < Vector3.Distance(far, sparks.target) - 0.03f);
			Assert.Equal(far, got[1].position);

			Core.TestSection(Scene.Sections["Moving"]);
			WaitState(STARTED);
			Transform mover = Core.CurrentSection.transform.Find("MovingGroup/Mover");
			float x = mover.localPosition.x;
			Game.Wait(1f);
			Assert.True(mover.localPosition.x > x + 0.5f);

			Core.TestSection(Scene.Sections["Glass"]);
			WaitState(STARTED);
			HitTarget tough = Core.CurrentSection.transform.Find("GlassWall/ToughGlass").GetComponent<HitTarget>();
			// Tough glass takes 2 hits: the first leaves 1 hit, the same mass and 3 broken pieces;
			// the second kills it, leaves 6 pieces and hides its mesh.
			Assert.Equal(2, tough.RemainingHitCount);
			float mass = tough.GetComponent<Rigidbody>().mass;
			TapAt(Target("ToughGlass"));
			Assert.Equal(1, tough.RemainingHitCount);
			Assert.Equal(mass, tough.GetComponent<Rigidbody>().mass);
			Assert.Equal(3, tough.GetComponentsInChildren<BrokenElem>().Length);
			TapAt(Game.StageObjects().First(o => o.Object == tough.gameObject), 1.5f);
			Assert.True(tough.Dead);
			Assert.Equal(6, tough.GetComponentsInChildren<BrokenElem>().Length);
			Assert.False(tough.GetComponent<MeshRenderer>().enabled);

			Core.TestSection(Scene.Sections["Bonus_Chest"]);
			WaitState(STARTED);
			Assert.Contains("(closed)", Game.Screen());
			ClearSection();
			// Clearing the chest section opens the chest.
			Assert.Contains("chest Chest at 540 763 (open)", Game.Screen());

			Core.TestSection(Scene.Sections["Pyramid"]);
			Transform barrel = Core.CurrentSection.transform.Find("Barrel");
			// The barrel's Randomizer keeps its def in a private field; the barrel must sit on one
			// of the def's positions and within 0.1° of one of its rotations.
			var def = (RandomDef)typeof(Randomizer).GetField("def", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(barrel.GetComponent<Randomizer>());
			Assert.Contains(barrel.position, def.possiblePositions);
			Assert.Contains(def.possibleRotations, r => Quaternion.Angle(Quaternion.Euler(r), barrel.rotation) < 0.1f);
		}

		[Fact]
		public void AmbianceMaterialsDressBallsCannonGroundHorizonAndSpecialParts()
		{
			Seed();
			Play();
			Game.Tap(540, 900);
			Game.Frame();
			AmbianceController amb = Scene.Ambiance;
			AmbianceDef def = amb.LastAmbiance;
			Material Mat(Component c) => c.GetComponent<Renderer>().sharedMaterial;
			// The ball, extra ball, cannon, ground, horizon and special parts all share the
			// ambiance controller's materials, whose colours come from the cannon skin or the
			// ambiance def.
			Assert.Same(amb.BallMat, Mat(Scene.Stage.GetComponentInChildren<AmbianceBallMat>()));
			Assert.Equal(Scene.App.CurrentCanonSkin.ballsColor, amb.BallMat.color);
			Assert.Same(amb.ExtraBallMat, Mat(Core.transform.Find("ExtraChest/ExtraBallsInCrate/Extra1")));
			Assert.All(Scene.CanonContainer.GetComponentsInChildren<AmbianceCanon>(), c => Assert.Same(amb.CanonMat, Mat(c)));
			Assert.Equal(Scene.App.CurrentCanonSkin.canonColor, amb.CanonMat.color);
			Assert.Same(amb.GroundMat, Mat(UnityEngine.Object.FindObjectOfType<AmbianceGround>()));
			Assert.Equal(def.groundColor, amb.GroundMat.color);
			Assert.Same(amb.HorizonMat, Mat(UnityEngine.Object.FindObjectOfType<AmbianceHorizon>()));
			Assert.Equal(def.horizonColor, amb.HorizonMat.color);
			Assert.Same(amb.GetSpecialMat("neon"), Mat(UnityEngine.Object.FindObjectOfType<AmbianceSpecialColor>()));
			Assert.Equal(def.specialColors[0].color, amb.GetSpecialMat("neon").color);
		}
	}
}
