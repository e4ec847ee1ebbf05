/*
 * Base skin asset with an unlock achievement id, purchase cost, thumbnail and feature id.
 * featureOnly also loads values stored under the two names given in FormerlySerializedAs.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class SkinBase : ScriptableObject
{
    [Space]
    public string unlockAchievementId;
    public int purchaseCost;

    [Space]
    public Sprite thumbnail;

    [Space]
    [FormerlySerializedAs("limitedToFeature")]
    [FormerlySerializedAs("abCohortOnly")]
    public string featureOnly;
}
