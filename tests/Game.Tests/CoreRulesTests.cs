// The rules the core game rests on: section layout, scores, carry-over, continues, bursts, explosions, bosses, draws.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static CoreController.GameState;

namespace Game.Tests
{
	/// <summary>
	/// Each test drives Core through the helpers this class inherits, then checks the state, score
	/// or layout that the core rules leave behind.
	/// </summary>
	public class CoreRulesTests : CoreTest
	{
		/// <summary>
		/// Each row gives a level index and whether the bonus feature is on. It then gives the
		/// expected section count, the boss section index, the bonus section index (-1 when there
		/// is none) and whether the level is a big-boss level. Level 2 with the bonus on has 3
		/// sections, with the boss at 1 and the bonus at 2. With the bonus off, the boss moves to 2
		/// and the bonus index is -1.
		/// </summary>
		[Theory]
		[InlineData(0, true, 3, 2, -1, false)]
		[InlineData(2, true, 3, 1, 2, false)]
		[InlineData(2, false, 3, 2, -1, false)]
		[InlineData(4, true, 4, 3, -1, true)]
		[InlineData(14, true, 3, 1, 2, true)]
		public void LevelsSetTheSectionCountAndWhereBossAndBonusStand(int level, bool bonus, int count, int boss, int bonusIdx, bool bigBoss)
		{
			Feature(FeaturesController.FEAT_BONUS, bonus);
			Core.SetCurrentLevelIdx(level);
			// The four values are compared as one tuple, so a failing row shows every expected and
			// actual value together.
			Assert.Equal((count, boss, bonusIdx, bigBoss), (Core.GetLevelSectionCount(), Core.BossSectionIdx, Core.BonusSectionIdx, Core.IsBigBossXLevel()));
		}

		/// <summary>
		/// The levels value goes to Seed and scales each expected score by levels + 1. With 3, a
		/// pickup is worth 10 + 5 * 4 = 30 and each kept ball is worth 2 * 4 = 8.
		/// </summary>
		[Theory]
		[InlineData(0)]
		[InlineData(3)]
		public void PickupsAndKeptBallsScoreByTheLevel(int levels)
		{
			// A spawn chance of 1 makes sure a bomb ball pickup is on the stage for the lookup
			// below.
			Scene.CoreDef.bombBallSpawnChanceDefault = 1f;
			Seed(null, levels);
			Play();
			int score = Core.Score;
			// Invoking onPickup directly scores the pickup without needing a throw to hit it.
			Scene.Stage.GetComponentInChildren<BombBallPickup>().onPickup.Invoke();
			Assert.Equal(10 + 5 * (levels + 1), Core.Score - score);
			// The balls still in hand before the section is cleared are what the kept-ball bonus
			// is computed from.
			int balls = Core.RemainingBallCount;
			ClearSection();
			Assert.Equal(balls * 2 * (levels + 1), Core.LastBonusScore);
		}

		[Fact]
		public void AChallengeScoresKeptBallsOnceOverAndNeverContinues()
		{
			Scene.CoreDef.bombBallSpawnChanceDefault = 1f;
			Seed(null, 3);
			ChallengesListDef list = Scene.MetaDef.challengeGroups[0];
			Scene.App.TryStartChallenge(list, list.challenges[0]);
			WaitState(STARTED);
			// Even with the spawn chance at 1, no bomb ball pickup is on the stage while a
			// challenge runs.
			Assert.Null(Scene.Stage.GetComponentInChildren<BombBallPickup>());
			ClearSection();
			// The bonus is 8 * 2 with no level factor, although Seed was given 3 as in the scaling
			// test.
			Assert.Equal(8 * 2, Core.LastBonusScore);
			WaitState(STARTED);
			// Eight throws at the sky end the run, and a challenge's game over refuses a continue.
			TapSky(8);
			WaitState(GAME_OVER);
			Assert.False(Core.CanContinue());
		}

		/// <summary>
		/// With one ball thrown before clearing, the default cohort carries 7 extra balls into the
		/// next section. Cohort C carries none, and neither does an unlimited first section. In
		/// every row the next section starts with exactly its own ballCount.
		/// </summary>
		[Theory]
		[InlineData(null, 7, false)]
		[InlineData("C", 0, false)]
		[InlineData(null, 0, true)]
		public void KeptBallsCarryOverOnlyWithTheFeature(string cohort, int extra, bool unlimitedFirst)
		{
			// Putting Bonus_Unlimited as the first forced section of level 0 makes the cleared
			// section an unlimited one.
			if (unlimitedFirst)
				Scene.CoreDef.defaultLevels[0].forcedSections[0] = Scene.Sections["Bonus_Unlimited"];
			Seed(cohort);
			Play();
			TapSky(1);
			ClearSection();
			WaitState(STARTED);
			Assert.Equal(extra, Core.ExtraBallCount);
			Assert.Equal(Core.CurrentSection.ballCount, Core.RemainingBallCount);
		}

		[Fact]
		public void AContinueIsAllowedOnceARun()
		{
			Seed();
			Play();
			// The first game over allows a continue. After continuing, three more throws end the
			// run, and that second game over allows none. Restart begins a new run, which gets the
			// right back.
			TapSky(8);
			WaitState(GAME_OVER);
			Assert.True(Core.CanContinue());
			Core.Continue();
			TapSky(3);
			WaitState(GAME_OVER);
			Assert.False(Core.CanContinue());
			Scene.App.Restart();
			WaitState(STARTED);
			TapSky(8);
			WaitState(GAME_OVER);
			Assert.True(Core.CanContinue());
		}

		[Fact]
		public void MachineGunAndAutofireShootAtTheirDelayFromTheNextThrow()
		{
			Seed();
			Play();
			// The count of onThrowBall events is read between waits to time each throw.
			int thrown = 0;
			Core.onThrowBall.AddListener(() => thrown++);
			// The machine gun is armed, but nothing leaves until the first tap. From then on, one
			// ball is thrown about every 0.05 s.
			Core.TestMachineGun();
			Game.Wait(0.5f);
			Assert.Equal(0, thrown);
			TapSky(1);
			Game.Wait(0.1f);
			Assert.Equal(1, thrown);
			Game.Wait(0.05f);
			Assert.Equal(2, thrown);
			Game.Wait(1f);
			// The burst stops after five throws and leaves 8 balls in hand.
			Assert.Equal((5, 8), (thrown, Core.RemainingBallCount));

			// Autofire also waits for a tap, then keeps throwing at the same pace until no ball is
			// left: 12 throws in all.
			Core.TestSection(Scene.Sections["Autofire"]);
			WaitState(STARTED);
			// The listener added above stays attached, so the counter is reset instead of a second
			// listener being added.
			thrown = 0;
			Game.Wait(0.5f);
			TapSky(1);
			Game.Wait(0.1f);
			Assert.Equal(1, thrown);
			Game.Wait(0.05f);
			Assert.Equal(2, thrown);
			Game.Wait(2f);
			Assert.Equal((12, 0), (thrown, Core.RemainingBallCount));
		}

		[Fact]
		public void AnExplosionPushesBodiesInRangeAndSetsOffABombOnce()
		{
			Seed();
			Play();
			Core.TestSection(Scene.Sections["Bombs"]);
			WaitState(STARTED);
			// The private explosionDef field is read from the thrown-object prefab by reflection,
			// so the test fires the same ExplosionDef that the prefab carries.
			var blast = (ExplosionDef)typeof(ThrowedObject).GetField("explosionDef", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Scene.CoreDef.throwedObjPrefab);
			Bomb bomb = Core.CurrentSection.GetComponentInChildren<Bomb>();
			Rigidbody[] bodies = Core.CurrentSection.GetComponentsInChildren<HitTarget>().Select(t => t.GetComponent<Rigidbody>()).ToArray();
			int deaths = 0;
			bomb.onDeath.AddListener(() => deaths++);
			// A blast at (0, 1, -6) reaches none of the targets, so every velocity stays zero.
			blast.ExplodeAt(new Vector3(0f, 1f, -6f), Scene.Stage);
			Assert.All(bodies, b => Assert.Equal(Vector3.zero, b.velocity));
			// The point sits one unit in front of the bomb along z. Two blasts there must push
			// every target away from it, which shows as a positive dot product of velocity and
			// offset.
			Vector3 at = bomb.transform.position + new Vector3(0f, 0f, -1f);
			blast.ExplodeAt(at, Scene.Stage);
			blast.ExplodeAt(at, Scene.Stage);
			Assert.All(bodies, b => Assert.True(Vector3.Dot(b.velocity, b.position - at) > 0f));
			// The bomb goes off between 0.1 s and 0.2 s after the blasts, and it dies only once
			// although it was caught by two.
			Game.Wait(0.1f);
			Assert.False(bomb.Dead);
			Game.Wait(0.1f);
			Assert.True(bomb.Dead);
			Game.Wait(0.5f);
			Assert.Equal(1, deaths);
		}

		[Fact]
		public void TheBossLivesOnItsTargetsHitsAndFallsWithThem()
		{
			Seed();
			Play();
			Core.TestSection(Scene.Sections["Boss"]);
			WaitState(STARTED);
			Boss boss = Core.CurrentSection.Boss;
			HitTarget[] t = boss.GetComponentsInChildren<HitTarget>();
			// Six hits on the first target take the boss from 7 life to 2 without killing that
			// target. Exploding the other two targets then defeats the boss. One frame later, the
			// core is in SECTION_TRANSITION_OUT and the first target is dead as well.
			Assert.Equal((7, 7), (boss.MaxLife, boss.CurrentLife));
			for (int i = 0; i < 6; i++)
				t[0].HandleHit(null);
			Assert.Equal((2, false, false), (boss.CurrentLife, boss.IsDefeated(), t[0].Dead));
			// SendMessage calls each target's Explode method by name, with false as its argument.
			t[1].SendMessage("Explode", false);
			t[2].SendMessage("Explode", false);
			Assert.True(boss.IsDefeated());
			Game.Frame();
			Assert.Equal(SECTION_TRANSITION_OUT, Core.CurrentState);
			Assert.True(t[0].Dead);
		}

		[Fact]
		public void ALevelNeverDrawsASectionTwice()
		{
			Seed(null, 4);
			// For 30 seeds, the core's private random is replaced and the app is quit, which
			// starts a fresh level. The current section and the next two are then collected, and
			// all three names must differ.
			for (int seed = 0; seed < 30; seed++)
			{
				typeof(CoreController).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Core, new System.Random(seed));
				Scene.App.Quit();
				// The empty strings hold the two slots that the loop below fills.
				var names = new[] { Core.CurrentSection.name, "", "" };
				for (int i = 1; i < 3; i++)
				{
					Core.StartNextSection();
					names[i] = Core.CurrentSection.name;
				}
				Assert.Equal(3, names.Distinct().Count());
			}
		}
	}
}
