/*
 * Inventory item type identified by a category plus a string id, which defaults to empty. The
 * static instances are shared keys with empty ids for currency, default best score, no-ad and
 * player level.
 */
using System;
using OHM.UnityToolkit.Inventory;
using UnityEngine;

[Serializable]
public class SavedDataTUType : TUTypeStrId<SavedDataTUCategory>
{
    public SavedDataTUType(SavedDataTUCategory category, string id = "") : base(category, id)
    {
    }

    public static SavedDataTUType CURRENCY = new SavedDataTUType(SavedDataTUCategory.CURRENCY, string.Empty);
    public static SavedDataTUType BEST_SCORE_DEFAULT = new SavedDataTUType(SavedDataTUCategory.BEST_SCORE_DEFAULT, string.Empty);
    public static SavedDataTUType NO_AD = new SavedDataTUType(SavedDataTUCategory.NO_AD, string.Empty);
    /// <summary>
    /// This key uses the PLAYER_LEVEL category.
    /// </summary>
    public static SavedDataTUType LEVEL_IDX = new SavedDataTUType(SavedDataTUCategory.PLAYER_LEVEL, string.Empty);
}
