/*
 * Serializable achievement entry typed by CTAchievementType, with no members of its own.
 */
using OHM.UnityToolkit.Achievements;

[System.Serializable]
public class CTAchievementDef : AchievementDef<CTAchievementType>
{

}
