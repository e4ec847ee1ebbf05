/*
 * Drives the end-of-level panel. Setup reads the pending currency and score from appController,
 * then shows either a challenge title or a level-up counter, and decides whether the panel closes
 * by itself. The panel auto-closes only when the currency can't be doubled, and only the level
 * path acts on that by starting DelayClose. DelayClose waits, shows an interstitial, and in its
 * callback applies the currency, destroys the panel and quits or restarts. Continue and
 * DoubleDurrency are button entry points that also go through appController callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using OHM.UnityToolkit;
using OHM.UnityToolkit.UI;
using UnityEngine;
using OHM.UnityToolkit.Localization;
using System;

public class UILevelCleared : MonoBehaviour
{
	[SerializeField]
	private AppController appController;

	[SerializeField]
	private TextWrapper challengeName;
	[SerializeField]
	private UIIncrementableCounter scoreCounter;
	[SerializeField]
	private UIIncrementableCounter newLevelCounter;

	[SerializeField]
	private float duration;

	// Double curency logic

	[SerializeField]
	private GameObject doubleCurrencyButton;
	[SerializeField]
	private UIIncrementableCounter currencyWon;
	[SerializeField]
	private Animator animator;

	public void Setup() {

		if (currencyWon != null) {
			currencyWon.Init(0); 
			currencyWon.SetTargetValue(appController.PendingCurrency);
		}

        bool canDoubleCurrency = appController.CanDoublePendingCurrency();

        if (doubleCurrencyButton != null) {
			doubleCurrencyButton.SetActive (canDoubleCurrency);
		}

		// The same flag feeds the animator's AutoClose parameter and, on the level path only, the
		// DelayClose coroutine.
		bool autoClose = !canDoubleCurrency;

		if (animator) {
			animator.SetBool ("AutoClose", autoClose);
		}

		// A current challenge selects the challenge layout, whose overload takes no autoClose
		// flag, so no delayed close is started there.
		if (appController.coreGame.CurrentChallenge != null) {
			Setup (appController.coreGame.CurrentChallengeList, appController.coreGame.CurrentChallenge, appController.coreGame.Score);
		} else {
			Setup (appController.GetPlayerLevel () + 1, appController.coreGame.Score, autoClose);
		}
	}

	private void Setup(int newLevel, int score, bool autoClose) {
		SetupScore (score);
		newLevelCounter.gameObject.SetActive (true);
		challengeName.gameObject.SetActive (false);
		// The counter runs from one below the new level up to it. For example, player level 4
		// gives newLevel 5, and the counter goes from 4 to 5.
		newLevelCounter.Init (newLevel - 1);
		newLevelCounter.SetTargetValue (newLevel);

		if (autoClose) {
			StartCoroutine (DelayClose ());
		}
	}

	private void Setup(ChallengesListDef challengeGroup, ChallengeDef challenge, int score) {
		SetupScore (score);
		newLevelCounter.gameObject.SetActive (false);
		challengeName.gameObject.SetActive (true);
		// With no group, the text still begins with the separating space, giving " " followed by
		// the display name.
		challengeName.text = ((challengeGroup != null) ? LocalizationManager.Instance.Localize(challengeGroup.title) : string.Empty) + " " + challenge.displayName;
	}

	private void SetupScore(int score) {
		scoreCounter.gameObject.SetActive (true);
		scoreCounter.Init (0);
		scoreCounter.SetTargetValue (score);
	}

	private IEnumerator DelayClose() {
		yield return new WaitForSeconds (duration);

		// With the feature active, the interstitial callback quits the app; otherwise it restarts.
		// Both branches first apply the pending currency and destroy this panel.
		if (UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_LEVEL_DONE_TO_MAIN, true)) {
			DalmevanSauce.ShowInterstitial(() => {
				appController.ApplyPendingCurrency();
				Destroy(gameObject);
				appController.Quit();
			});
		} else {
			DalmevanSauce.ShowInterstitial(()=>{
				appController.ApplyPendingCurrency();
				Destroy(gameObject);
				appController.Restart();
			});
		}
	}

	public void Continue() {
		// Unlike DelayClose, this callback restarts without destroying the panel.
		DalmevanSauce.ShowInterstitial(()=>{
			appController.ApplyPendingCurrency();
			appController.Restart();
		});
	}

	public void DoubleDurrency() {
		// The callback ignores result and re-reads PendingCurrency and CanDoublePendingCurrency,
		// so the button hides once no more doubling is allowed.
		appController.DoublePendingCurrency (result => {

			if (currencyWon != null) {
				currencyWon.SetTargetValue(appController.PendingCurrency);
			}

			bool canDoubleCurrency = appController.CanDoublePendingCurrency();

			if (doubleCurrencyButton != null) {
				doubleCurrencyButton.SetActive (canDoubleCurrency);
			}
			
		});
	}
}
