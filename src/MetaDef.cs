/*
 * Game-wide meta data in one asset: two canon skin lists, ambiance skins, challenge groups, the
 * premium purchase id, and the creative app settings.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "MetaDef", menuName = "ChambouleTout/New Meta Game Def")]
public class MetaDef : ScriptableObject {
	[TableList, Header("Skins")]
	public List<CanonSkinDef> canonSkins;

	[TableList]
	public List<CanonSkinDef> canonSkinsLess;

	[TableList]
	public List<AmbianceSkinDef> ambiancesSkins;
	
	[TableList, Header("Challenges")]
	public List<ChallengesListDef> challengeGroups;
	
	[Header("IAP")]	
	public string premiumIapId;

	[Header("Creative")]
	public CreativeAppDef creativeAppDef;
}
