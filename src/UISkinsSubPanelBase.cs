using UnityEngine;

/// <summary>
/// A tab of the skins selection, set up once with the app and refreshed when opened.
/// </summary>
public abstract class UISkinsSubPanelBase : MonoBehaviour
{
	public abstract void Setup(AppController app);

	public abstract void Refresh(AppController app);

	public abstract void OnShow();

	public abstract void OnHide();

	/// <summary>
	/// True when the tab holds something new to see.
	/// </summary>
	public abstract bool HasNotif(AppController app);
}
