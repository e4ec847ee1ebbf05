/*
 * Main menu screen that copies app state into its widgets: the level and best-score counters, the
 * purchase buttons, the skin and challenge button gauges and badges, and the settings toggles.
 * Start subscribes to app controller events so that these buttons refresh whenever purchase, skin,
 * challenge or level state changes. Start also closes the settings panel. Show repeats the same
 * refreshes each time the menu opens and also sets the version text and ad displays. The toggles
 * read from and write straight to the shared AppSettings instance, and the consent button appears
 * only once an asynchronous callback enables it.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : UIMenu
{
	#region Inspector

	[SerializeField] private TextWrapper version;
	[SerializeField] private UIIncrementableCounter level;
	[SerializeField] private UIIncrementableCounter bestScore;
	[SerializeField] private GameObject noAds;
	[SerializeField] private GameObject restorePurchase;
	[SerializeField] private Toggle vibrationToggle;
	[SerializeField] private Toggle soundsToggle;
	[SerializeField] private GameObject gdprButton;
	[SerializeField] private Animator settingsMenuAnim;

	[SerializeField] private GameObject leaderboardButton;

	[Space]
	[SerializeField] private UISkinsSelection skinsSelection;
	[SerializeField] private Image skinButtonGauge;
	[SerializeField] private GameObject skinButtonNotif;

	[Space]
	[SerializeField] private UIChallengesList challenges;
	[SerializeField] private GameObject challengesButtons;
	[SerializeField] private Image challengesButtonGauge;
	[SerializeField] private GameObject challengesButtonNotif;
	[SerializeField] private GameObject challengeLock;
	[SerializeField] private UIIncrementableCounter challengeLockLvlCounter;
	
	#endregion
	
	public void Start()
	{
		// Stays hidden until GdprApplicabilityCallback reports that the consent rules apply.
		gdprButton.SetActive(false);
		
		appController.onIapUpdated.AddListener(UpdateIapButtons);
		appController.onNewSkinsListChanged.AddListener(UpdateSkinsButton);
		appController.onChallmengesSeenListChanged.AddListener(UpdateChallengesButton);
		// The succeeded challenge argument is dropped because the refresh recomputes every count
		// from the controller.
		appController.coreGame.onChallengeSucceed.AddListener(c => UpdateChallengesButton());
		appController.onLevelChanged.AddListener(OnLevelChanged);
		
		InitVibrate();
		InitSounds();
		
		// Closing here keeps settingsMenuOn and the animator's "visible" flag in agreement from
		// the first frame.
		ToggleMenu(false);
	}

	public override void Show ()
	{
		base.Show();
		
		if (version != null)
			version.text = VersionUtils.GetVersionData().GetVersionLongName();
		bestScore.Init(appController.GetBestScore());
		// The player level is stored zero-based, so a stored 0 is displayed as 1.
		level.Init(appController.GetPlayerLevel() + 1);
		DalmevanSauce.ShowCrossPromo();
		DalmevanSauce.ShowBanner();
		DalmevanSauce.ShowGDPRBanner ();
		// The callback can arrive after Show returns, and it only changes gdprButton.
		DalmevanSauce.RequestGdprApplicability(this.GdprApplicabilityCallback);
		UpdateIapButtons();

		leaderboardButton.gameObject.SetActive(appController.socialController.HasLeaderboard(LeaderboardAppId.DEFAULT));

		UpdateSkinsButton();
		UpdateChallengesButton();
	}
	
	public override void Hide()
	{
		base.Hide();
		
		DalmevanSauce.HideCrossPromo();
	}
	
	public void StartGame()
	{
		appController.Go();
	}

	public void Update ()
	{

	}

	private void OnLevelChanged ()
	{
		UpdateChallengesButton();
	}

	public void ShowLeaderboard()
	{
		appController.socialController.ShowLeaderboard(LeaderboardAppId.DEFAULT);
	}
	
	public void UpdateIapButtons()
	{
		// Both purchase buttons use the same rule: the store is ready and the player is not
		// premium.
		noAds.SetActive(appController.IapReady && !DalmevanSauce.IsPremium());
		if (restorePurchase != null)
			restorePurchase.SetActive(appController.IapReady && !DalmevanSauce.IsPremium());
	}

	public void OpenSkins()
	{
		AdsManagerInfo.Instance.AddInsertScreenAds(() =>
		{
		});
		skinsSelection.Show();
	}

	private void UpdateSkinsButton ()
	{
		skinButtonNotif.SetActive(appController.HasAnyNewSkin());
		// Unlocked over total as a float, e.g. 3 of 12 skins gives a 0.25 fill.
		skinButtonGauge.fillAmount = (float) appController.GetUnlockedSkinsCount () / appController.GetTotalSkinsCount ();
	}

	public void OpenChallengs() {
		if (appController.HasAnychallengeGroupUnlocked()) {
			challenges.Show();
		}
	}

	private void UpdateChallengesButton () {
		bool available = AppController.IsChallengesOn();
		challengesButtons.gameObject.SetActive(available);
		
		if (available) {
			var hasAny = appController.HasAnychallengeGroupUnlocked ();
			challengeLock.SetActive (!hasAny);
			// Uses the same plus-one offset as the level counter, so the lock shows the first
			// group's level as the player sees it.
			challengeLockLvlCounter.Init (appController.GetFirstChallengeGroupLevel () + 1);
			
			// The badge needs an unlocked group, so a locked button never shows it even when
			// groups are unseen.
			challengesButtonNotif.SetActive (hasAny && appController.HasAnyChallengeGroupUnSeen ());
			challengesButtonGauge.fillAmount = (float)appController.GetCompletedChallengesCount () / appController.GetTotalChallengesCount ();
		}
	}
	
	public void InitVibrate()
	{
		vibrationToggle.isOn = UniqueInstance<AppSettings>.Instance.VibrationsEnabled;
	}
	
	public void InitSounds()
	{
		soundsToggle.isOn = UniqueInstance<AppSettings>.Instance.AudioEnabled;
	}
	
	public void ToggleVibrate(bool on)
	{
		UniqueInstance<AppSettings>.Instance.VibrationsEnabled = on;
	}
	
	public void ToggleAudio(bool on)
	{
		UniqueInstance<AppSettings>.Instance.AudioEnabled = on;
	}

	public bool settingsMenuOn;
	/// <summary>
	/// The parameterless overload flips the current state, so a button can call it with no
	/// argument.
	/// </summary>
	public void ToggleMenu()
	{
		ToggleMenu(!settingsMenuOn);
	}
	
	public void ToggleMenu(bool on)
	{
		settingsMenuOn = on;
		
		// The "visible" bool must exist in the settingsMenuAnim controller.
		settingsMenuAnim.SetBool("visible", on);
	}

	private void GdprApplicabilityCallback (bool applicable)
	{
		gdprButton.SetActive(applicable);
	}
	
	public void ShowGdpr ()
	{
		DalmevanSauce.ShowGDPRSettings();
	}
}
