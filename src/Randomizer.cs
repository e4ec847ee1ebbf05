/*
 * On Awake, sets this object's rotation and then its position to random entries from the assigned
 * RandomDef. The same steps can be run from the component's context menu. Each step leaves the
 * transform unchanged when no def is assigned or its list is empty.
 */
using UnityEngine;

public class Randomizer : MonoBehaviour
{
    [SerializeField]
    private RandomDef def;

    private void Awake()
    {
        ApplyRandomAll();
    }

    [ContextMenu("RANDOM ROTATION")]
    private void ApplyRandomRotation()
    {
        if (def != null && def.possibleRotations.Length > 0)
        {
            // The int overload excludes Length, so any index from 0 to Length-1 can be picked.
            transform.rotation = Quaternion.Euler(def.possibleRotations[Random.Range(0, def.possibleRotations.Length)]);
        }
    }

    [ContextMenu("RANDOM POSITION")]
    private void ApplyRandomPosition()
    {
        if (def != null && def.possiblePositions.Length > 0)
        {
            transform.position = def.possiblePositions[Random.Range(0, def.possiblePositions.Length)];
        }
    }

    [ContextMenu("RANDOM ALL")]
    private void ApplyRandomAll()
    {
        ApplyRandomRotation();
        ApplyRandomPosition();
    }
}
