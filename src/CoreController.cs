/*
 * Runs one play session of a ball-throwing game as a state machine. Warmup builds the first
 * section and Go starts it; Update then moves through SECTION_TRANSITION_IN, STARTED and
 * SECTION_TRANSITION_OUT on timers held in nextStateTime. Each section is a prefab taken from the
 * challenge, from the level's forced list, or from a random pool that skips sections already used
 * in this level. It is instantiated under instanceCont, so Cleanup removes it together with its
 * balls and pickups. Throw spends RemainingBallCount, Update fires the scheduled machine-gun and
 * auto-fire shots, and score, section end, game over and continue are reported through
 * UnityEvents. Flags from the shared FeaturesController choose level lists, bonus pools, cannon
 * side and fire-mode rules.
 */
using OHM.Core;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.Sequencing;
using OHM.UnityToolkit.Transitions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CoreController : MonoBehaviour
{
	public class ChallengeEvent : UnityEvent<ChallengeDef>
	{
	}

	/// <summary>
	/// Carries the score amount, the transform that earned it and a bonus flag. The transform is
	/// null for the end-of-section ball bonus, and the flag is true for pickups and that bonus.
	/// </summary>
	public class ScoreEvent : UnityEvent<int, Transform, bool>
	{
	}

	public class WinCurrencyEvent : UnityEvent<int>
	{
	}

	[SerializeField]
	public CoreDef coreDef;

	[SerializeField]
	private Transform instanceCont;

	[SerializeField]
	private Transform throwOrigin;

	[SerializeField]
	private float delayPreSection;

	[SerializeField]
	private float delayPostSection;

	[SerializeField]
	private float delayPostSectionLast;

	[SerializeField]
	private Animator camAnimator;

	[SerializeField]
	public Camera cam;

	[SerializeField]
	private GameObject canonCont;

	[SerializeField]
	private FX endSectionFx;

	[SerializeField]
	private FX endLevelFx;

	[SerializeField]
	private FX shootFx;

	[SerializeField]
	private Transform fxShootCont;

	[SerializeField]
	private GameObject ballsInCrate;

	/// <summary>
	/// One object per ball; Update shows the first RemainingBallCount of them and hides the rest.
	/// </summary>
	[SerializeField]
	private GameObject[] ballList;

	[SerializeField]
	private GameObject rightChestDefault;

	[SerializeField]
	private GameObject extraBallsInCrate;

	[SerializeField]
	private GameObject[] extraBallList;

	[SerializeField]
	private FireMode fireMode;

	[Header("Right canon")]
	[SerializeField]
	private Transform defaultCanonPos;

	[SerializeField]
	private Transform rightCanonPos;

	[SerializeField]
	private Transform rightCanonthrowOrigin;

	[SerializeField]
	private Transform rightCanonExtraChest;

	[SerializeField]
	private GameObject rightChestRightCanon;

	/// <summary>
	/// Update toggles these by the same index as extraBallList.
	/// </summary>
	[SerializeField]
	private GameObject[] extraBallListRightCanon;

	public Canon CurrentCanon
	{
		get;
		private set;
	}

	public int CurrentSectionIdx
	{
		get;
		private set;
	}

	public bool IsLastSection
	{
		get
		{
			// Example: with 5 sections this is true only at index 4. The count comes from the
			// challenge when one is running, otherwise from the level def.
			return this.CurrentSectionIdx == this.GetLevelSectionCount() - 1;
		}
	}

	public bool LevelHasBonus
	{
		get
		{
			// levelIdx is zero-based, hence the +1. With bonusEveryXLevel 3, indices 2, 5 and 8
			// have a bonus. bonusEveryXLevel must be nonzero or the modulo throws.
			return this.BonusEnabled && (this.levelIdx + 1) % this.coreDef.bonusEveryXLevel == 0;
		}
	}

	public bool IsBonusSection
	{
		get
		{
			return this.LevelHasBonus && this.CurrentSectionIdx == this.GetLevelSectionCount() - 1;
		}
	}

	public bool BonusEnabled
	{
		get
		{
			return UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_BONUS, true);
		}
	}

	public int BonusSectionIdx
	{
		get
		{
			if (this.LevelHasBonus)
			{
				return this.GetLevelSectionCount() - 1;
			}
			return -1;
		}
	}

	public bool IsBossSection
	{
		get
		{
			return this.CurrentSectionIdx == this.BossSectionIdx;
		}
	}

	public int BossSectionIdx
	{
		get
		{
			// With a bonus the boss moves to the second-to-last slot. Example: with 5 sections the
			// boss is 3 and the bonus is 4; without a bonus the boss is 4.
			if (this.LevelHasBonus)
			{
				return this.GetLevelSectionCount() - 2;
			}
			return this.GetLevelSectionCount() - 1;
		}
	}

	public int MaxBallCount
	{
		get
		{
			if (this.CurrentSection != null)
			{
				return this.CurrentSection.ballCount;
			}
			return 0;
		}
	}

	/// <summary>
	/// Set from the section's ballCount, which is negative for sections with unlimited balls. Throw
	/// and Update check ballCount &lt; 0 and ballCount &gt; 0 to handle that case.
	/// </summary>
	public int RemainingBallCount
	{
		get;
		private set;
	}

	/// <summary>
	/// Each normal shot spends one of these to throw a second ball beside the main one.
	/// </summary>
	public int ExtraBallCount
	{
		get;
		private set;
	}

	/// <summary>
	/// Stamped when the last ball leaves. Update waits coreDef.lastBallDelay after it before
	/// calling game over, so the last ball can still score.
	/// </summary>
	public float lastBallThrowTime
	{
		get;
		private set;
	}

	public float sectionStartTime
	{
		get;
		private set;
	}

	/// <summary>
	/// -1 means no shot since ActivateSection or Continue. The section timeout in Update counts
	/// from this value.
	/// </summary>
	public float firstBallTime
	{
		get;
		private set;
	}

	public CoreController.GameState CurrentState
	{
		get;
		private set;
	}

	public int Score
	{
		get;
		private set;
	}

	public int LastBonusScore
	{
		get;
		private set;
	}

	public bool ContinueUsed
	{
		get;
		private set;
	}

	public bool NextIsExplosing
	{
		get;
		private set;
	}

	public int MachineGunBallCount
	{
		get;
		private set;
	}

	/// <summary>
	/// When set, ThrowBall instantiates this instead of coreDef.throwedObjPrefab.
	/// </summary>
	public ThrowedObject OverrideBall
	{
		get;
		set;
	}

	public bool ForceFireMode
	{
		get;
		set;
	}

	public int FireModeScore
	{
		get;
		set;
	}

	public bool FireModeReady
	{
		get
		{
			return this.FireModeScore >= this.CurrentFireModeDef.fireModeUnlockScore;
		}
	}

	public FireModeDef CurrentFireModeDef
	{
		get
		{
			if (UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_FIRE_HARDER, true))
			{
				return this.coreDef.fireModeHarder;
			}
			return this.coreDef.fireModeDefault;
		}
	}

	public bool OnFire
	{
		get
		{
			// Same condition Update passes to fireMode.SetOn each frame.
			return this.NextIsExplosing || this.MachineGunBallCount > 0 || this.ForceFireMode;
		}
	}

	public Section CurrentSection
	{
		get;
		private set;
	}

	/// <summary>
	/// Kept so ResetSection can rebuild the same section and CreateCurrentSection can record it in
	/// the level history.
	/// </summary>
	private Section currentSectionPrefab;

	public bool CheatInfiniteBalls
	{
		get;
		set;
	}

	/// <summary>
	/// Prefabs already used in the current level. DrawSection excludes them, and the list is
	/// cleared when section index 0 is built.
	/// </summary>
	private List<Section> levelPreviousSection = new List<Section>();

	/// <summary>
	/// Time at which Update leaves the current transition state.
	/// </summary>
	private float nextStateTime;

	private System.Random random;

	private int levelIdx;

	private LevelDef currentLevelDef;

	/// <summary>
	/// -1 after a pickup means Update fires nothing until the player shoots once through Throw,
	/// which sets the first real time.
	/// </summary>
	private float nextMachineGunBallTime;

	/// <summary>
	/// 0 means auto-fire is idle until a manual shot through FireAuto schedules the next one.
	/// </summary>
	private float nextAutofireTime;

	/// <summary>
	/// Scheduled shots in Update fire along this. FireMachineGun adds random spread to it, so it
	/// drifts until Aim sets it again.
	/// </summary>
	private Vector3 currentAimDir;

	public ChallengeDef CurrentChallenge
	{
		get;
		private set;
	}

	public ChallengesListDef CurrentChallengeList
	{
		get;
		private set;
	}

	[HideInInspector]
	public CoreController.ChallengeEvent onChallengeSucceed = new CoreController.ChallengeEvent();

	[HideInInspector]
	public CoreController.ScoreEvent onScore = new CoreController.ScoreEvent();

	[HideInInspector]
	public CoreController.WinCurrencyEvent onWinCurrency = new CoreController.WinCurrencyEvent();

	[HideInInspector]
	public UnityEvent onGameStarted;

	[HideInInspector]
	public UnityEvent onGameContinued;

	[HideInInspector]
	public UnityEvent onSectionEnded;

	[HideInInspector]
	public UnityEvent onSectionStarted;

	[HideInInspector]
	public UnityEvent onLevelStarted;

	[HideInInspector]
	public UnityEvent onGameOver;

	[HideInInspector]
	public UnityEvent onGameEnded;

	[HideInInspector]
	public UnityEvent onThrowBall;

	[HideInInspector]
	public UnityEvent onThrowExtraBall;

	public bool IsBigBossXLevel()
	{
		return (this.levelIdx + 1) % this.coreDef.bigBossEveryXLevel == 0;
	}

	public bool IsBigBoss()
	{
		return this.IsBossSection && this.IsBigBossXLevel();
	}

	public int GetLevelSectionCount()
	{
		// The challenge's section list wins over the level def. The constant is used only when
		// neither is set.
		if (this.CurrentChallenge != null)
		{
			return this.CurrentChallenge.sections.Count;
		}
		if (this.currentLevelDef != null)
		{
			return this.currentLevelDef.sectionCount;
		}
		return 10;
	}

	private List<LevelDef> GetLevelList()
	{
		if (UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_BONUS_CHEST, true))
		{
			return this.coreDef.bonusChestLevels;
		}
		return this.coreDef.defaultLevels;
	}

	public void Awake()
	{
		this.ForceFireMode = false;
		this.OverrideBall = null;
		this.random = new System.Random();
		this.CheatInfiniteBalls = false;
		this.FireModeScore = 0;
	}

	/// <summary>
	/// Returns to WARMUP at index 0 and destroys the section's objects. Score and ball counts are
	/// left as they are; Warmup resets those.
	/// </summary>
	public void Quit()
	{
		this.CurrentState = CoreController.GameState.WARMUP;
		this.CurrentSectionIdx = 0;
		this.CurrentSection = null;
		this.currentSectionPrefab = null;
		this.NextIsExplosing = false;
		this.MachineGunBallCount = 0;
		this.nextAutofireTime = 0f;
		this.Cleanup();
		this.InitCanonPos();
	}

	public void SetCurrentLevelIdx(int idx)
	{
		this.levelIdx = idx;
		List<LevelDef> levelList = this.GetLevelList();
		// Indices past the end reuse the last level. Example: with 20 levels, idx 25 plays level
		// def 19.
		if (idx >= levelList.Count)
		{
			this.currentLevelDef = levelList[levelList.Count - 1];
		}
		else
		{
			this.currentLevelDef = levelList[idx];
		}
	}

	private bool IsCanonVisible()
	{
		return true;
	}

	public void Warmup()
	{
		// Quit runs first so CurrentSectionIdx is 0 when CreateCurrentSection builds the section,
		// which also clears the level history. The section is built but not activated until Go.
		this.canonCont.gameObject.SetActive(this.IsCanonVisible());
		this.Quit();
		this.Score = 0;
		// With this feature, fire-mode progress carries over between games.
		if (!UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_FIRE_MODE_NO_RESET, true))
		{
			this.FireModeScore = 0;
		}
		this.RemainingBallCount = 0;
		this.ExtraBallCount = 0;
		this.ContinueUsed = false;
		this.NextIsExplosing = false;
		this.MachineGunBallCount = 0;
		this.nextAutofireTime = 0f;
		this.CreateCurrentSection();
		this.onLevelStarted.Invoke();
	}

	public void Go()
	{
		// Starts the pre-section timer; Update activates the section once it runs out.
		this.SectionStarted();
		this.onGameStarted.Invoke();
	}

	[ContextMenu("RESET LEVEL")]
	public void Restart()
	{
		this.Warmup();
		this.Go();
	}

	[ContextMenu("RESET SECTION")]
	public void ResetSection()
	{
		// RemainingBallCount is zeroed before CreateSection so its carry-over step adds nothing to
		// extra balls. The rebuilt prefab is not added to the level history again.
		this.RemainingBallCount = 0;
		this.ExtraBallCount = 0;
		this.MachineGunBallCount = 0;
		this.nextAutofireTime = 0f;
		this.Cleanup();
		this.CreateSection(this.currentSectionPrefab);
		this.SectionStarted();
	}

	/// <summary>
	/// Same reset as ResetSection but with any given prefab, which also becomes
	/// currentSectionPrefab.
	/// </summary>
	public void TestSection(Section section)
	{
		this.RemainingBallCount = 0;
		this.ExtraBallCount = 0;
		this.MachineGunBallCount = 0;
		this.nextAutofireTime = 0f;
		this.Cleanup();
		this.CreateSection(section);
		this.SectionStarted();
	}

	public void CreateCurrentSection()
	{
		if (this.CurrentSectionIdx == 0)
		{
			this.levelPreviousSection.Clear();
		}
		// Priority: challenge list, then the level's forced sections by index, then boss, then
		// bonus, then a random basic section. Boss and bonus indices differ whenever a bonus
		// exists, so their order does not hide either one.
		if (this.CurrentChallenge != null)
		{
			this.CreateSection(this.CurrentChallenge.sections[this.CurrentSectionIdx]);
		}
		else if (this.currentLevelDef.forcedSections.Count > this.CurrentSectionIdx)
		{
			this.CreateSection(this.currentLevelDef.forcedSections[this.CurrentSectionIdx]);
		}
		else if (this.IsBossSection)
		{
			this.CreateBossSection();
		}
		else if (this.IsBonusSection)
		{
			this.CreateBonusSection();
		}
		else
		{
			this.CreateBasicSection();
		}
		// Recorded after creation so the next DrawSection in this level skips it.
		this.levelPreviousSection.Add(this.currentSectionPrefab);
	}

	private Section DrawSection(List<SectionPoolElem> pool)
	{
		// Works on a copy so coreDef's pool lists are never changed by the filtering.
		List<SectionPoolElem> list = new List<SectionPoolElem>(pool);
		list.RemoveAll((SectionPoolElem elem) => this.levelPreviousSection.Contains(elem.element));
		return RandomPoolUtils.DrawElementFromPool<SectionPoolElem, Section>(this.random, list);
	}

	public void CreateBasicSection()
	{
		this.CreateSection(this.DrawSection(this.coreDef.basicSections));
	}

	public void CreateBossSection()
	{
		this.CreateSection(this.DrawSection(this.IsBigBoss() ? this.coreDef.bigBossSections : this.coreDef.bossSections));
	}

	public void CreateBonusSection()
	{
		// The Tinf pool is the default when no bonus flag is set. Bonus chest overrides the
		// others, and Tinf plus BInf together pick their combined pool.
		List<SectionPoolElem> pool = this.coreDef.bonus_Tinf_Sections;
		bool bonusChest = UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_BONUS_CHEST, true);
		bool bonusTinf = UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_BONUS_TINF, true);
		bool bonusBinf = UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_BONUS_BINF, true);
		if (bonusChest)
		{
			pool = this.coreDef.bonus_Chest_Sections;
		}
		else if (bonusTinf && bonusBinf)
		{
			pool = this.coreDef.bonus_Tinf_BInf_Sections;
		}
		else if (bonusTinf)
		{
			pool = this.coreDef.bonus_Tinf_Sections;
		}
		else if (bonusBinf)
		{
			pool = this.coreDef.bonus_BInf_Sections;
		}
		this.CreateSection(this.DrawSection(pool));
	}

	public void CreateSection(Section prefab)
	{
		this.currentSectionPrefab = prefab;
		// Balls left over from the previous section carry over as extra balls, before
		// RemainingBallCount is reset below; an unlimited section's negative count carries none.
		// On the first section both counts are already zero from Warmup.
		this.ExtraBallCount += Mathf.Max(0, this.RemainingBallCount);
		// Placed under instanceCont so Cleanup destroys it with everything else from the section.
		this.CurrentSection = PoolsManager.InstantiatePrefab<Section>(prefab, this.instanceCont, default(Vector3), default(Quaternion), false);
		this.CurrentSection.name = prefab.name;
		this.CurrentSection.gameObject.SetActive(true);
		// Setup receives the shared config before Warmup prepares the section; Activate comes
		// later, in ActivateSection.
		this.CurrentSection.Setup(this.coreDef);
		this.CurrentSection.Warmup();
		// Read after Warmup, so the section's ballCount is used as configured.
		this.RemainingBallCount = this.CurrentSection.ballCount;
		this.MachineGunBallCount = 0;
		this.nextAutofireTime = 0f;
		HitTarget[] targets = this.CurrentSection.GetComponentsInChildren<HitTarget>();
		for (int i = 0; i < targets.Length; i++)
		{
			HitTarget target = targets[i];
			// The closure copies the loop variable into target so that each listener reports its
			// own target. Listeners are added on every CreateSection, and Cleanup destroys the old
			// section, so they do not pile up on live targets.
			target.onDeath.AddListener(delegate
			{
				this.OnTargetDeath(target);
			});
		}
		this.TrySpawnBombPickup();
		this.TrySpawnMachineGun();
	}

	private void TrySpawnBombPickup()
	{
		// Challenge sections never get pickups.
		if (this.CurrentChallenge != null)
		{
			return;
		}
		float spawnChance = this.coreDef.bombBallSpawnChanceDefault;
		// With this feature the pickup is certain on the last section and never appears elsewhere.
		// NextDouble lies in [0,1), so 1 always passes and 0 never does.
		if (UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_FIRE_BALL_SLOW_CHANCE_100_BOSS, true))
		{
			if (this.IsLastSection)
			{
				spawnChance = 1f;
			}
			else
			{
				spawnChance = 0f;
			}
		}
		if (this.random.NextDouble() < spawnChance)
		{
			BombBallPickup bombPickup = PoolsManager.InstantiatePrefab<BombBallPickup>(this.coreDef.bombBallPickup, this.instanceCont, default(Vector3), default(Quaternion), false);
			bombPickup.gameObject.SetActive(true);
			bombPickup.onPickup.AddListener(delegate
			{
				this.OnPickupBomb(bombPickup);
			});
		}
	}

	private void TrySpawnMachineGun()
	{
		if (this.CurrentChallenge != null)
		{
			return;
		}
		float spawnChance = this.coreDef.bombBallSpawnChanceDefault;
		if (UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_MACHINE_GUN_CHANCE_100_BOSS, true))
		{
			if (this.IsLastSection)
			{
				spawnChance = 1f;
			}
			else
			{
				spawnChance = 0f;
			}
		}
		// Drawn separately from the bomb roll, so both pickups can appear in the same section.
		if (this.random.NextDouble() < spawnChance)
		{
			BombBallPickup machineGunPickup = PoolsManager.InstantiatePrefab<BombBallPickup>(this.coreDef.machineGunPickup, this.instanceCont, default(Vector3), default(Quaternion), false);
			machineGunPickup.gameObject.SetActive(true);
			machineGunPickup.onPickup.AddListener(delegate
			{
				this.OnPickupMachineGun(machineGunPickup);
			});
		}
	}

	private void IncScore(int inc, Transform obj, bool bonus)
	{
		// Every score change goes through here so listeners see each increment with its source.
		this.Score += inc;
		this.onScore.Invoke(inc, obj, bonus);
	}

	private void OnTargetDeath(HitTarget target)
	{
		this.IncScore(this.coreDef.targetScore, target.transform, false);
		this.FireModeScore += this.CurrentFireModeDef.fireModeTargetScore;
	}

	public void Cleanup()
	{
		// Destroy takes effect at the end of the frame, so these objects still exist for the rest
		// of the current frame.
		foreach (Transform child in this.instanceCont)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	private int GetScoreMultiplier()
	{
		// One-based level number in normal play, flat 1 in challenges. Example: levelIdx 4 gives
		// 5.
		if (this.CurrentChallenge == null)
		{
			return this.levelIdx + 1;
		}
		return 1;
	}

	private void OnPickupBomb(BombBallPickup pickup)
	{
		// Gives back a ball and makes the next normal shot explosive. Example: base 100, mul 20,
		// levelIdx 2 gives 100 + 20*3 = 160 points.
		this.RemainingBallCount++;
		this.NextIsExplosing = true;
		int inc = this.coreDef.pickupScoreBase + this.coreDef.pickupScoreLevelMul * this.GetScoreMultiplier();
		this.IncScore(inc, pickup.transform, true);
	}

	private void OnPickupMachineGun(BombBallPickup pickup)
	{
		int inc = this.coreDef.pickupScoreBase + this.coreDef.pickupScoreLevelMul * this.GetScoreMultiplier();
		this.IncScore(inc, pickup.transform, true);
		// Refills the burst instead of adding to it. The -1 waits for the player's next Throw
		// before Update starts firing automatically.
		this.MachineGunBallCount = this.coreDef.machineGunBallCount;
		this.nextMachineGunBallTime = -1f;
	}

	public void SectionEnded()
	{
		// Leaving STARTED stops Update's end, game-over and timer checks. The delay is
		// delayPostLevel on the last section, delayPostBoss when the section has a boss, otherwise
		// delayPostSection, plus the section's addPostDelay.
		this.CurrentSection.End();
		this.CurrentState = CoreController.GameState.SECTION_TRANSITION_OUT;
		float delay = (!this.IsLastSection) ? ((this.CurrentSection.Boss == null) ? this.coreDef.delayPostSection : this.coreDef.delayPostBoss) : this.coreDef.delayPostLevel;
		delay += this.CurrentSection.addPostDelay;
		this.nextStateTime = Time.time + delay;
		if (this.RemainingBallCount > 0)
		{
			// Example: 3 balls left, extraBallScoreLevelMul 10, levelIdx 1 gives 3*10*2 = 60.
			this.LastBonusScore = this.RemainingBallCount * this.coreDef.extraBallScoreLevelMul * this.GetScoreMultiplier();
			this.IncScore(this.LastBonusScore, null, true);
			this.FireModeScore += this.RemainingBallCount * this.CurrentFireModeDef.fireModeExtraBallScore;
			// Without the extra-ball feature, leftovers are zeroed so CreateSection carries none
			// over. With it, they become extra balls in the next section.
			if (!this.HasExtraBall())
			{
				this.RemainingBallCount = 0;
			}
		}
		else
		{
			this.LastBonusScore = 0;
		}
		this.WinCurrencies();
		this.onSectionEnded.Invoke();
		this.endSectionFx.PlayInstance(this.instanceCont, base.transform);
	}

	public void WinCurrencies()
	{
		// Currency is awarded only when a CurrencySpawner exists under this object; listeners hear
		// the count before the spawn.
		CurrencySpawner spawner = base.GetComponentInChildren<CurrencySpawner>();
		if (spawner != null)
		{
			this.onWinCurrency.Invoke(this.coreDef.winLevelCurrenciesCount);
			spawner.Spawn(this.coreDef, this.coreDef.winLevelCurrenciesCount);
		}
	}

	public void StartNextSection()
	{
		this.Cleanup();
		// Cleanup runs first in every branch. A finished challenge reports success and clears
		// CurrentChallenge; a finished level moves to LEVEL_TRANSITION and waits there for outside
		// code.
		if (this.IsLastSection && this.CurrentChallenge != null)
		{
			this.onChallengeSucceed.Invoke(this.CurrentChallenge);
			this.CurrentChallenge = null;
		}
		else if (this.IsLastSection)
		{
			this.CurrentState = CoreController.GameState.LEVEL_TRANSITION;
			this.onGameEnded.Invoke();
		}
		else
		{
			this.CurrentSectionIdx++;
			this.StartCurrentSection();
		}
	}

	private void StartCurrentSection()
	{
		this.CreateCurrentSection();
		this.SectionStarted();
	}

	private void SectionStarted()
	{
		// nextStateTime is read by Update to call ActivateSection.
		this.CurrentState = CoreController.GameState.SECTION_TRANSITION_IN;
		this.nextStateTime = Time.time + this.coreDef.delayPreSection;
		this.onSectionStarted.Invoke();
	}

	public void ActivateSection()
	{
		// Resets firstBallTime so the section timer waits for this section's first shot.
		this.CurrentState = CoreController.GameState.STARTED;
		this.CurrentSection.Activate();
		this.sectionStartTime = Time.time;
		this.firstBallTime = -1f;
	}

	public void Throw(Vector3 dir)
	{
		// Shots are accepted only while STARTED. A machine-gun burst takes priority and costs no
		// normal balls.
		if (this.CurrentState != CoreController.GameState.STARTED)
		{
			return;
		}
		if (this.MachineGunBallCount > 0)
		{
			this.FireMachineGun(dir);
			// The manual shot sets the schedule that Update then follows for the rest of the
			// burst.
			this.nextMachineGunBallTime = Time.time + this.coreDef.machingGunBallDelay;
		}
		else if (this.RemainingBallCount > 0 || this.CurrentSection.ballCount < 0)
		{
			if (this.CurrentSection.autoFire)
			{
				this.FireAuto(dir);
			}
			else
			{
				this.FireDefault(dir);
			}
		}
	}

	private void FireDefault(Vector3 dir)
	{
		// The explosive flag is passed as both the explosing and fire arguments, then cleared so
		// only one shot uses it.
		this.FireBall(dir, true, this.NextIsExplosing, this.NextIsExplosing);
		if (!this.CheatInfiniteBalls)
		{
			this.RemainingBallCount--;
		}
		// In unlimited sections the count is already at or below zero, so this is stamped on every
		// shot. Update's game-over check ignores those sections anyway.
		if (this.RemainingBallCount <= 0)
		{
			this.lastBallThrowTime = Time.time;
		}
		if (this.NextIsExplosing)
		{
			this.NextIsExplosing = false;
		}
	}

	private void FireAuto(Vector3 dir)
	{
		this.FireDefault(dir);
		// Auto-fire reuses the machine-gun delay. Update keeps firing along currentAimDir while
		// balls remain.
		this.nextAutofireTime = Time.time + this.coreDef.machingGunBallDelay;
	}

	private void FireBall(Vector3 dir, bool withExtra, bool explosing, bool fire)
	{
		// Rotates the aim by the Euler angles in ballDeltaRot. The extra ball is rotated again
		// from that result, and it copies the explosive state into both of its flags.
		Vector3 shotDir = Quaternion.Euler(this.coreDef.ballDeltaRot) * dir;
		this.ThrowBall(shotDir, false, explosing, fire);
		this.onThrowBall.Invoke();
		this.CurrentCanon.Shoot();
		this.SetCanonRotation(shotDir);
		UniqueInstance<CreativeAppController>.Instance.TryPlayReplacedFx(this.shootFx, this.fxShootCont, this.instanceCont);
		if (withExtra && this.ExtraBallCount > 0)
		{
			this.ExtraBallCount--;
			this.ThrowBall(Quaternion.Euler(this.coreDef.extraBallDeltaRot) * shotDir, true, explosing, explosing);
			this.onThrowExtraBall.Invoke();
		}
		// Compared against -1 so only the first shot after activation or Continue starts the
		// timer.
		if (this.firstBallTime == -1f)
		{
			this.firstBallTime = Time.time;
		}
	}

	private void ThrowBall(Vector3 dir, bool extra, bool explosing, bool fire)
	{
		// Spawned at the active cannon side's origin. The direction is normalized, so only
		// throwSpeed sets the launch speed.
		ThrowedObject throwedObject = PoolsManager.InstantiatePrefab<ThrowedObject>((this.OverrideBall == null) ? this.coreDef.throwedObjPrefab : this.OverrideBall, this.instanceCont, default(Vector3), default(Quaternion), false);
		throwedObject.transform.position = this.GetThrowOrigin().position;
		throwedObject.Setup(extra, explosing, fire);
		throwedObject.gameObject.SetActive(true);
		Vector3 force = dir.normalized * this.coreDef.throwSpeed;
		throwedObject.Throw(force);
	}

	public void Aim(Vector3 dir)
	{
		this.currentAimDir = dir;
	}

	private void FireMachineGun(Vector3 dir)
	{
		this.FireBall(dir, false, false, false);
		this.MachineGunBallCount--;
		this.nextMachineGunBallTime = Time.time + this.coreDef.machingGunBallDelay;
		// The spread is added to the stored aim, not just this shot, so it accumulates over the
		// burst. UnityEngine.Random is used here, not the System.Random field.
		this.currentAimDir += new Vector3(UnityEngine.Random.Range(this.coreDef.machingGunRandMin.x, this.coreDef.machingGunRandMax.x), UnityEngine.Random.Range(this.coreDef.machingGunRandMin.y, this.coreDef.machingGunRandMax.y));
	}

	private void GameOver()
	{
		// Fire-mode progress is lost on game over, even when FEAT_FIRE_MODE_NO_RESET keeps it
		// across Warmup.
		this.FireModeScore = 0;
		this.CurrentState = CoreController.GameState.GAME_OVER;
		this.onGameOver.Invoke();
	}

	public void Update()
	{
		// SectionEnded changes the state, so the STARTED block below is skipped that frame. A
		// cleared section with no balls left therefore does not also trigger game over.
		if (this.CurrentState == CoreController.GameState.STARTED && this.CurrentSection != null && this.CurrentSection.IsEnded())
		{
			this.SectionEnded();
		}
		if (this.CurrentState == CoreController.GameState.STARTED)
		{
			if (this.RemainingBallCount <= 0 && this.CurrentSection.ballCount > 0 && Time.time - this.lastBallThrowTime > this.coreDef.lastBallDelay)
			{
				this.GameOver();
			}
			// The timer applies only when durationMax is positive and a shot has been fired; the >
			// 0 test excludes the -1 marker.
			if (this.CurrentSection.durationMax > 0f && this.firstBallTime > 0f && Time.time - this.firstBallTime > this.CurrentSection.durationMax)
			{
				if (this.CurrentSection.winOnTimeout)
				{
					this.SectionEnded();
				}
				else
				{
					this.GameOver();
				}
			}
			if (this.MachineGunBallCount > 0 && this.nextMachineGunBallTime > 0f && this.nextMachineGunBallTime <= Time.time)
			{
				this.FireMachineGun(this.currentAimDir);
			}
			// Auto-fire continues only while balls remain or the section is unlimited, and only
			// after a manual shot set nextAutofireTime.
			if (this.CurrentSection.autoFire && this.nextAutofireTime > 0f && this.nextAutofireTime <= Time.time && (this.RemainingBallCount > 0 || this.CurrentSection.ballCount < 0))
			{
				this.FireAuto(this.currentAimDir);
			}
		}
		else if (this.CurrentState == CoreController.GameState.SECTION_TRANSITION_IN && Time.time >= this.nextStateTime)
		{
			this.ActivateSection();
		}
		else if (this.CurrentState == CoreController.GameState.SECTION_TRANSITION_OUT && Time.time >= this.nextStateTime)
		{
			this.StartNextSection();
		}
		// The presentation below is refreshed every frame in every state.
		this.camAnimator.SetBool("Warmup", this.CurrentState == CoreController.GameState.WARMUP);
		this.ballsInCrate.SetActive(this.RemainingBallCount > 0);
		this.extraBallsInCrate.SetActive(this.ExtraBallCount > 0);
		this.fireMode.SetOn(this.NextIsExplosing || this.MachineGunBallCount > 0 || this.ForceFireMode);
		for (int i = 0; i < this.ballList.Length; i++)
		{
			// Example: with 3 balls and 5 icons, icons 0 to 2 show and 3 to 4 hide.
			this.ballList[i].SetActive(this.RemainingBallCount > i);
		}
		for (int j = 0; j < this.extraBallList.Length; j++)
		{
			this.extraBallList[j].SetActive(this.ExtraBallCount > j);
			this.extraBallListRightCanon[j].SetActive(this.ExtraBallCount > j);
		}
	}

	public bool CanContinue()
	{
		// One continue per game, since Warmup resets ContinueUsed, and none during challenges.
		return this.CurrentState == CoreController.GameState.GAME_OVER && !this.ContinueUsed && this.CurrentChallenge == null;
	}

	public void Continue()
	{
		// Continue adds balls and goes straight back to STARTED without resetting
		// lastBallThrowTime. The new balls keep Update from calling game over again right away,
		// and a section timer starts again from the next shot.
		this.RemainingBallCount += this.coreDef.continueBallCount;
		this.firstBallTime = -1f;
		this.CurrentState = CoreController.GameState.STARTED;
		this.onGameContinued.Invoke();
		this.ContinueUsed = true;
	}

	public void TestNextExploding()
	{
		this.NextIsExplosing = true;
	}

	public void TestMachineGun()
	{
		this.MachineGunBallCount = this.coreDef.machineGunBallCount;
		this.nextMachineGunBallTime = -1f;
	}

	public void StartFireMode()
	{
		if (this.CurrentState != CoreController.GameState.STARTED)
		{
			return;
		}
		// When ready, the machine gun costs the stored score. Otherwise it is granted only if the
		// rewarded video callback reports completion, and FireModeScore is left untouched.
		if (this.FireModeReady)
		{
			this.TestMachineGun();
			this.FireModeScore = 0;
		}
		else
		{
			DalmevanSauce.ShowRewardedVideo(delegate(bool completed)
			{
				if (completed)
				{
					this.TestMachineGun();
				}
			});
		}
	}

	public bool IsRightCanon()
	{
		return UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_CANON_RIGHT, true);
	}

	public bool HasExtraBall()
	{
		return UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_EXTRA_BALLS, true);
	}

	public void SetCanonPrefab(Canon canonPrefab)
	{
		// Removes the old cannon before adding the new one. CurrentCanon must be set before any
		// shot, because FireBall calls Shoot and SetDir on it.
		foreach (Transform child in this.canonCont.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		this.CurrentCanon = PoolsManager.InstantiatePrefab<Canon>(canonPrefab, this.canonCont.transform, default(Vector3), default(Quaternion), false);
		this.CurrentCanon.gameObject.SetActive(true);
	}

	private void InitCanonPos()
	{
		// The right-side chest on the active layout shows only when the extra-ball feature is on;
		// the other layout's chest is hidden.
		if (this.IsRightCanon())
		{
			this.canonCont.transform.position = this.rightCanonPos.position;
			this.rightChestDefault.SetActive(false);
			this.rightChestRightCanon.SetActive(this.HasExtraBall());
		}
		else
		{
			this.canonCont.transform.position = this.defaultCanonPos.position;
			this.rightChestDefault.SetActive(this.HasExtraBall());
			this.rightChestRightCanon.SetActive(false);
		}
	}

	private void SetCanonRotation(Vector3 launchDir)
	{
		if (this.IsRightCanon())
		{
			// Subtracts the offset from the default to the right cannon position from the
			// direction before turning the cannon.
			launchDir -= this.rightCanonPos.position - this.defaultCanonPos.position;
		}
		this.CurrentCanon.SetDir(launchDir);
	}

	private Transform GetThrowOrigin()
	{
		if (this.IsRightCanon())
		{
			return this.rightCanonthrowOrigin;
		}
		return this.throwOrigin;
	}

	public void StartChallenge(ChallengesListDef challengeList, ChallengeDef challenge)
	{
		// The challenge is set before Warmup so the section count and CreateCurrentSection use the
		// challenge's section list.
		this.CurrentChallengeList = challengeList;
		this.CurrentChallenge = challenge;
		this.Warmup();
		this.Go();
	}

	public void ClearChallenge()
	{
		// Clears only the references; the scene and state are left as they are.
		this.CurrentChallengeList = null;
		this.CurrentChallenge = null;
	}

	/// <summary>
	/// LEVEL_TRANSITION is entered after a finished level and GAME_OVER when balls or time run out.
	/// Continue, Warmup or Quit leaves them.
	/// </summary>
	public enum GameState
	{
		WARMUP,
		STARTED,
		SECTION_TRANSITION_OUT,
		SECTION_TRANSITION_IN,
		LEVEL_TRANSITION,
		GAME_OVER
	}
}
