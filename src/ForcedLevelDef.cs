/*
 * Holds the sections that a level is forced to contain.
 */
using System.Collections.Generic;

[System.Serializable]
public class ForcedLevelDef {
	public List<Section> forcedSections;
}
