/*
 * Content for the creative mode: ball prefabs, forced ball and target skins, sound clips and a
 * section pool. CreativeAppController treats the mode as available only when this asset is set on
 * the meta definition.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CreativeAppDef", menuName = "ChambouleTout/New Creative App Def")]
public class CreativeAppDef : ScriptableObject
{
    public List<ThrowedObject> ballsPrefabs;
    public List<ForcedBallSkin> ballSkins;
    public List<ForcedTargetSkin> targetsSkins;
    public List<AudioClip> sfxList;

	#region Levels content / Sections

	[Header("Sections")]
	[Header("DO NOT MANNUALY EDIT ")]
	[Header("Right click / refresh section")]
	public List<SectionPoolElem> creativesSection;

	#endregion
}
