/*
 * Decides whether a named feature is on for the current player. A feature is looked up by id in
 * the FeaturesDef asset. It starts from its default value, and the player's cohort, as reported by
 * DalmevanSauce, may change it. IsFeatureActive keeps each answer in a per-id cache until
 * ClearCache empties it. The string constants are the ids that callers pass in.
 */
using System.Collections.Generic;
using OHM.UnityToolkit;
using UnityEngine;

public class FeaturesController : UniqueInstance<FeaturesController> {
	[SerializeField]
	public FeaturesDef def;
	
	public static readonly string FEAT_FIRE_MODE_BUTTON = "Fire_Mode_Button";
	public static readonly string FEAT_FIRE_MODE_NO_RESET = "Fire_Mode_No_Reset";
	public static readonly string FEAT_FIRE_HARDER = "Fire_Mode_Harder";
	public static readonly string FEAT_EXTRA_BALLS = "Extra_Balls";
	public static readonly string FEAT_LEVEL_DONE_TO_MAIN = "Level_Done_To_Main";
	public static readonly string START_MINI_TUTO = "Start_Mini_Tuto";
	public static readonly string FEAT_CHALLENGES = "Challenges";
	public static readonly string FEAT_BONUS = "Bonus";
	public static readonly string FEAT_BONUS_TINF = "Bonus_Tinf";
	public static readonly string FEAT_BONUS_BINF = "Bonus_Binf";
	public static readonly string FEAT_FIRE_BALL_SLOW_CHANCE_100_BOSS = "FireballSlowChance_100_Boss";
	public static readonly string FEAT_MACHINE_GUN_CHANCE_100_BOSS = "MachineGunChance_100_Boss";
	public static readonly string FEAT_CANON_RIGHT = "Canon_Right";
	public static readonly string FEAT_BONUS_CHEST = "Bonus_Chest";
	public static readonly string FEAT_CURRENCIES = "Currencies";
	public static readonly string FEAT_CURRENCIES_DOUBLE = "Currencies_Double";
	public static readonly string FEAT_SKINS_PURCHASE = "Skins_Purchase";
	public static readonly string FEAT_LESS_SKINS = "Less_Skins";
	
	/// <summary>
	/// Holds the answer for each id already asked with caching on, including false for ids that are
	/// not in the asset.
	/// </summary>
	private Dictionary<string, bool> features = new Dictionary<string, bool>();
	
	/// <summary>
	/// Call this after the cohort or the def changes, or earlier answers stay in use.
	/// </summary>
	public void ClearCache () {
		features.Clear();
	}
	
	/// <summary>
	/// With useCache false, the cache is neither read nor written, so the answer always comes fresh
	/// from the def.
	/// </summary>
	public bool IsFeatureActive (string id, bool useCache = true) {
		if (useCache) {
			bool? value = GetCachedValue(id);
			if (value.HasValue) {
				return value.Value;
			}
		}
		
		bool ret = CheckFeatureActiveInternal(id);
				
		if (useCache) {
			CacheValue(id, ret);
		}
		
		return ret;
	}
	
	protected bool? GetCachedValue (string id) {
		if (features.ContainsKey(id)) {
			return features[id];
		} else {
			return null;
		}
	}
	
	protected void CacheValue (string id, bool value) {
		features[id] = value;
	}
	
	/// <summary>
	/// If several features share an id, Find returns the first one. An unknown id returns false.
	/// </summary>
	protected bool CheckFeatureActiveInternal (string id) {
		Feature f = def.features.Find(x => (x.id == id));
		if (f == null)
			return false;
		
		bool isActive = f.defaultOn;		
		// Every matching cohort entry overwrites the result, so the last match in the list wins.
		// For example, defaultOn true followed by two matching entries, false then true, gives
		// true.
		foreach (CohortDef cd in f.modifierCohort) {
			if (CohortIs(cd.cohort)) {
				isActive = cd.onModifier;
			}
		}
		
		return isActive;
	}
	
	protected static bool CohortIs (string value) {
		return DalmevanSauce.GetPlayerCohort() == value;
	}
}
