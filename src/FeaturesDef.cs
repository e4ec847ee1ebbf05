/*
 * Asset listing every configurable feature that FeaturesController looks up by id.
 */
using System.Collections.Generic;
using OHM.UnityToolkit.Save;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "FeaturesDef", menuName = "ChambouleTout/New Features Def")]
public class FeaturesDef : ScriptableObject {
	[ListDrawerSettings(ShowPaging = false)]
	public List<Feature> features;
}
