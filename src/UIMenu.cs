using UnityEngine;

/// <summary>
/// Base of every menu and popup: shown and hidden by activating its object. OnSetup is called once
/// by the UIController before play, not from Awake, since several menus declare their own Awake.
/// </summary>
public class UIMenu : MonoBehaviour
{
	/// <summary>
	/// Set in the scene; subclasses read it from their Awake.
	/// </summary>
	[SerializeField]
	protected AppController appController;

	private static int showCount;

	/// <summary>
	/// Grows with each Show, so the back key reaches the last shown menu first.
	/// </summary>
	public int ShownOrder { get; private set; }

	public virtual void OnSetup()
	{
	}

	public virtual void Show()
	{
		ShownOrder = ++showCount;
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns true when the menu handled the back press; a plain menu leaves it to its caller.
	/// </summary>
	public virtual bool OnBack()
	{
		return false;
	}
}
