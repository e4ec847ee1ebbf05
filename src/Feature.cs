/*
 * Serializable feature entry: an id, a default on/off state and a list of cohort definitions, laid
 * out for the Odin inspector.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[Serializable]
public class Feature
{
    [HorizontalGroup("Group 1")]
    [LabelWidth(15)]
    public string id;
    [HorizontalGroup("Group 1")]
    [LabelWidth(100)]
    public bool defaultOn;
    [HorizontalGroup("Table", MarginLeft = 20)]
    [TableList]
    public List<CohortDef> modifierCohort;
}
