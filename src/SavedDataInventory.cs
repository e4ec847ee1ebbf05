/*
 * Serializable inventory keyed by SavedDataTUType, held in SavedData's inventory field.
 */
using System;
using OHM.UnityToolkit.Inventory;
using UnityEngine;

[Serializable]
public class SavedDataInventory : Inventory<SavedDataTUType>
{
}
