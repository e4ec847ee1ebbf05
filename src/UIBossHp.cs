using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss life gauge of the HUD.
/// </summary>
public class UIBossHp : MonoBehaviour
{
	[SerializeField]
	private Image fill;

	public void SetHp(int current, int max)
	{
		// Example: 3 of 12 hits left fills a quarter; a boss without life shows empty.
		fill.fillAmount = max > 0 ? Mathf.Clamp01((float)current / max) : 0f;
	}
}
