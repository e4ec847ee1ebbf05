using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu flow: sets up every menu once, then switches menus on the game's events. It subscribes in
/// Awake, so the Quit in AppController.Start already shows the main menu.
/// </summary>
public class UIController : MonoBehaviour
{
	[SerializeField]
	private AppController appController;
	[SerializeField]
	private UIMainMenu mainMenu;
	[SerializeField]
	private UICoreGame coreGame;
	[SerializeField]
	private UIGameOver gameOver;

	private List<UIMenu> menus;

	private void Awake()
	{
		// Menus are found under this object, inactive ones included since most start hidden; the
		// three named ones are added if they sit elsewhere.
		menus = new List<UIMenu>(GetComponentsInChildren<UIMenu>(true));
		foreach (UIMenu menu in new UIMenu[] { mainMenu, coreGame, gameOver })
		{
			if (!menus.Contains(menu))
				menus.Add(menu);
		}

		// The HUD shows as a level's first section starts, before the HUD's own listener spawns the
		// level's pop-ups (showing it clears its pop-ups).
		appController.coreGame.onSectionStarted.AddListener(OnSectionStarted);
		foreach (UIMenu menu in menus)
			menu.OnSetup();

		appController.onGameExited.AddListener(OnGameExited);
		appController.coreGame.onGameOver.AddListener(OnGameOver);
		appController.coreGame.onGameContinued.AddListener(OnGameContinued);
	}

	private void Update()
	{
		// The back key goes to the shown menus, the last shown first, until one handles it.
		if (!Input.GetKeyDown(KeyCode.Escape))
			return;
		List<UIMenu> shown = menus.FindAll(menu => menu.gameObject.activeInHierarchy);
		shown.Sort((a, b) => b.ShownOrder.CompareTo(a.ShownOrder));
		foreach (UIMenu menu in shown)
		{
			if (menu.OnBack())
				break;
		}
	}

	private void OnGameExited()
	{
		ShowOnly(mainMenu);
	}

	private void OnSectionStarted()
	{
		if (appController.coreGame.CurrentSectionIdx == 0)
			ShowOnly(coreGame);
	}

	private void OnGameOver()
	{
		gameOver.Show();
	}

	private void OnGameContinued()
	{
		gameOver.Hide();
	}

	/// <summary>
	/// Hides every other menu still shown, then shows the given one.
	/// </summary>
	private void ShowOnly(UIMenu shown)
	{
		foreach (UIMenu menu in menus)
		{
			if (menu != shown && menu.gameObject.activeSelf)
				menu.Hide();
		}
		shown.Show();
	}
}
