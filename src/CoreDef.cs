/*
 * Holds the tuning for the core game: section counts, delays, pickups, machine gun, fire mode,
 * launch physics, scoring and currency rewards. It also holds the level lists and the pooled
 * section lists. Per the headers, the section lists are meant to be refreshed from the editor and
 * not edited by hand. GetAllSections flattens the pools into one list of sections.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "CoreGameDef", menuName = "ChambouleTout/New Core Game Def")]
public class CoreDef : ScriptableObject
{
	#region Editor or runtime tweaks

	public static readonly string SectionBaseDir = "Assets/Prefabs/Sections/";
	/// <summary>
	/// Static initializers run in source order, so SectionBaseDir must stay above these. If it were
	/// declared below, it would still be null here and this path would become just "Default".
	/// </summary>
	public static readonly string SectionDefaultDir = SectionBaseDir + "Default";
	public static readonly string SectionBossDir = SectionBaseDir + "Boss";
	public static readonly string SectionBigBossDir = SectionBaseDir + "BossHeads";
	public static readonly string SectionBonus_Tinf_Binf_Dir = SectionBaseDir + "Bonus_Tinf_Binf";
	public static readonly string SectionBonus_Tinf_Dir = SectionBaseDir + "Bonus_Tinf";
	public static readonly string SectionBonus_Binf_Dir = SectionBaseDir + "Bonus_Binf";
	public static readonly string SectionBonus_Chest = SectionBaseDir + "Bonus_Chest";
	
	[Space]
	public int levelSectionCount;
	public int bonusEveryXLevel;
	public int bigBossEveryXLevel;
	
	[Space]
	public float lastBallDelay;
	public float delayPreSection;
	public float delayPostSection;
	public float delayPostLevel;
	public float delayPostBoss;

	#endregion

	#region Rules

	[Space]
	public ThrowedObject throwedObjPrefab;

	[Space]
	public float bombBallSpawnChanceDefault;
	public BombBallPickup bombBallPickup;

	[Header("Machine gun")]
	public BombBallPickup machineGunPickup;

	/// <summary>
	/// Number of balls in one machine-gun burst and the delay in seconds between them.
	/// </summary>
	public int machineGunBallCount = 5;
	public float machingGunBallDelay = .1f;
	public Vector2 machingGunRandMin;
	public Vector2 machingGunRandMax;

	[Header("Fire Mode")]
	public int fireModeUnlockScore;
	public int fireModeExtraBallScore;
	public int fireModeTargetScore;
	public FireModeDef fireModeDefault;
	public FireModeDef fireModeHarder;

	[Header("Mass / Colors")]
	public float targetsMassModifier = 1f;

	[Header("Launch physic")]
	public float throwSpeed;
	public Vector3 ballDeltaRot;
	public Vector3 extraBallDeltaRot;

	[Header("Transitions")]
	public float groupEntryDuration = .25f;


	[Header("Continue")]
	public int continueBallCount;
	public float continueDuration;

	[Header("Scoring")]
	public int targetScore = 1;
	public int pickupScoreLevelMul = 1;
	public int pickupScoreBase = 1;
	public int extraBallScoreLevelMul = 1;

	[Header("Currencies")]
	public Currency currencyPrefab;
	public int winLevelCurrenciesCount;

	#endregion

	#region Levels content / Sections

	[ListDrawerSettings(ShowIndexLabels = true)]
	[Header("Levels")]
	[FormerlySerializedAs("oldLevels")]
	public List<LevelDef> defaultLevels;
	[ListDrawerSettings(ShowIndexLabels = true)]
	public List<LevelDef> bonusChestLevels;

	[PropertyOrder(2)]
	[TableList(IsReadOnly = true)]
	[Header("Sections")]
	[Header("DO NOT MANNUALY EDIT ")]
	[Header("Right click / refresh section")]
	public List<SectionPoolElem> basicSections;

	[PropertyOrder(3)]
	[TableList(IsReadOnly = true)]
	public List<SectionPoolElem> bossSections;

	[PropertyOrder(4)]
	[TableList(IsReadOnly = true)]
	public List<SectionPoolElem> bigBossSections;

	[PropertyOrder(5)]
	[TableList(IsReadOnly = true)]
	public List<SectionPoolElem> bonus_Tinf_BInf_Sections;

	[PropertyOrder(6)]
	[TableList(IsReadOnly = true)]
	public List<SectionPoolElem> bonus_Tinf_Sections;

	[PropertyOrder(7)]
	[TableList(IsReadOnly = true)]
	public List<SectionPoolElem> bonus_BInf_Sections;

	/// <summary>
	/// Shares order 7 with bonus_BInf_Sections and is shown without the read-only table.
	/// </summary>
	[PropertyOrder(7)]
	public List<SectionPoolElem> bonus_Chest_Sections;

	/// <summary>
	/// Joins six pools in declaration order and keeps only each element. For example, 3 basic and 1
	/// boss section give 4 sections with the basic ones first. bonus_Chest_Sections is not
	/// included. A null list makes Concat throw.
	/// </summary>
	public List<Section> GetAllSections()
	{
		return basicSections.Concat(bossSections)
			.Concat(bigBossSections)
			.Concat(bonus_Tinf_BInf_Sections)
			.Concat(bonus_Tinf_Sections)
			.Concat(bonus_BInf_Sections)
			.Select(sp => sp.element).ToList();

	}

	#endregion

}
