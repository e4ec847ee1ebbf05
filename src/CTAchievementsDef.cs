/*
 * Asset type for the Create menu that ties the toolkit's achievements definition to
 * CTAchievementDef and CTAchievementType.
 */
using OHM.UnityToolkit.Achievements;
using UnityEngine;

[CreateAssetMenu(fileName = "Achievements", menuName = "ChambouleTout/New Achievements Def")]
public class CTAchievementsDef : AchievementsDef<CTAchievementDef, CTAchievementType>
{
	
}
