using UnityEngine;

/// <summary>
/// The on-screen switch that opens the debug panel, hidden while forceUnlockHideToggle is set.
/// </summary>
public class UIDebugToggle : MonoBehaviour
{
	[HideInInspector]
	public bool forceUnlockHideToggle;

	[SerializeField]
	private GameObject toggle;

	private void Update()
	{
		toggle.SetActive(!forceUnlockHideToggle);
	}
}
