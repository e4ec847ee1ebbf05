/*
 * Serializable container for the save state: achievements, chosen cannon and ambiance skins,
 * bought skins, challenge progress, settings flags, tutorial flags, consecutive-days data and the
 * inventory. The lists and the inventory start non-null, and vibration and audio default to on, so
 * a new instance is a usable blank save.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Achievements;
using OHM.UnityToolkit.Inventory;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SavedData
{
    [SerializeField]
    public AchievementsData achievements;

    [SerializeField]
    public string canonSkin;

    [SerializeField]
    public string ambianceSkin;

    /// <summary>
    /// Unity serializes public fields even without the attribute.
    /// </summary>
    public List<string> purchasedSkins = new List<string>();

    [SerializeField]
    public List<string> completedChallenges = new List<string>();

    [SerializeField]
    public List<string> seenChallengesGroup = new List<string>();

    [SerializeField]
    public bool vibrationEnabled = true;

    [SerializeField]
    public bool audioEnabled = true;

    [SerializeField]
    public bool fireModeTutoSeen = false;

    [SerializeField]
    public bool machineGunTutoSeen = false;

    [SerializeField]
    public ConsecutiveDaysOfPlayData consecutiveDays;

    [SerializeField]
    public SavedDataInventory inventory = new SavedDataInventory();
}
