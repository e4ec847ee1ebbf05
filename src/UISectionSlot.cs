using UnityEngine;

/// <summary>
/// One slot of the HUD's level progress: done before the current section, current, or to come.
/// </summary>
public class UISectionSlot : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	public void Refresh(int slotIdx, int currentIdx)
	{
		// A slot to come has both bools off.
		animator.SetBool("Done", slotIdx < currentIdx);
		animator.SetBool("Current", slotIdx == currentIdx);
	}
}
