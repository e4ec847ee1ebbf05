/*
 * Binds the toolkit's generic save controller to SavedData, leaving initial data as constructed.
 */
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Achievements;

public class SavedDataController : SavedDataController<SavedData>
{
    protected override void FillInitialData(SavedData initialData)
    {
    }
}
