/*
 * Transaction units pairing a SavedDataTUType with a count, plus a serializable list of them. The
 * first constructor builds the type from a category and an id.
 */
using System;
using OHM.UnityToolkit.Inventory;
using UnityEngine;

[Serializable]
public class SavedDataTU : TransactionUnit<SavedDataTUType>
{
    public SavedDataTU(SavedDataTUCategory cat, string id, int count) : base (new SavedDataTUType(cat, id), count)
    {
    }

    public SavedDataTU(SavedDataTUType type, int count) :
        base(type, count)
    {
    }
}

[Serializable]
public class SavedDataTUList : TransactionUnitList<SavedDataTU>
{
}
