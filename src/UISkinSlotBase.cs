using UnityEngine;

/// <summary>
/// Common base of the skin slots of every skin type.
/// </summary>
public abstract class UISkinSlotBase : MonoBehaviour
{
}
