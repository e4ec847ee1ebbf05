/*
 * Holds a level's section count and the sections forced into it.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using OHM.UnityToolkit.Save;

[System.Serializable]
public class LevelDef {
	public int sectionCount;
	public List<Section> forcedSections;
}
