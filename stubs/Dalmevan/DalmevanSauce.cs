// Stand-in for the publisher SDK's entry point: ads shown at once, an unpaid store, cohorts, consent, cross-promotion and game events, all logged.
using System;
using System.Collections;
using System.Globalization;
using Dalmevan.Sauce.Internal.Analytics;
using Dalmevan.Sauce.Internal.CrossPromo.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

public static class DalmevanSauce
{
	private const string PrefsPremium = "DalmevanSauce.Premium";
	private const string PrefsCohort = "DalmevanSauce_Cohort";

	/// <summary>
	/// The regions of the EU, the EEA and the UK, where consent applies.
	/// </summary>
	private static readonly string[] GdprRegions = { "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK", "IS", "LI", "NO", "GB" };

	private static bool started;
	private static IPurchaseDelegate purchaseDelegate;
	private static Answers answers;

	/// <summary>
	/// The SDK's own object: what the real SDK asks its servers for is answered on the next frame.
	/// </summary>
	private class Answers : MonoBehaviour
	{
		public void Later(Action answer)
		{
			StartCoroutine(NextFrame(answer));
		}

		private IEnumerator NextFrame(Action answer)
		{
			yield return null;
			answer();
		}
	}

	/// <summary>
	/// Shown/hidden flags of the banner and the cross-promotion.
	/// </summary>
	public static bool BannerShown { get; private set; }
	public static bool CrossPromoShown { get; private set; }

	/// <summary>
	/// The values last given to SetInterstitialAdsDisplayConditions.
	/// </summary>
	public static int InterstitialFirstDelay { get; private set; }
	public static int InterstitialDelay { get; private set; }
	public static int InterstitialMinGames { get; private set; }

	static DalmevanSauce()
	{
		Host.Unloading += Reset;
	}

	private static void Reset()
	{
		started = false;
		purchaseDelegate = null;
		BannerShown = false;
		CrossPromoShown = false;
		InterstitialFirstDelay = 0;
		InterstitialDelay = 0;
		InterstitialMinGames = 0;
	}

	/// <summary>
	/// The SDK starts attribution once, at its first use.
	/// </summary>
	private static void Use()
	{
		if (started)
			return;
		started = true;
		TenjinWrapper.Connect();
	}

	private static void Log(string message)
	{
		Debug.Log("DalmevanSauce: " + message);
	}

	// Store

	public static void RegisterPurchaseDelegate(IPurchaseDelegate d)
	{
		Use();
		purchaseDelegate = d;
		Log("store ready");
		if (d != null)
			d.OnInitializeSuccess();
	}

	/// <summary>
	/// Nothing is paid here: every purchase is declined.
	/// </summary>
	public static void Purchase(string productId)
	{
		Use();
		Log("purchase " + productId + " declined");
		if (purchaseDelegate != null)
			purchaseDelegate.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
	}

	public static void RestorePurchases()
	{
		Use();
		Log("restore purchases: nothing owned");
	}

	public static bool IsPremium()
	{
		Use();
		return PlayerPrefs.GetInt(PrefsPremium, 0) == 1;
	}

	public static void EnablePremium()
	{
		Use();
		PlayerPrefs.SetInt(PrefsPremium, 1);
		Log("premium enabled");
	}

	// Ads

	public static void SetInterstitialAdsDisplayConditions(int firstDelay, int delay, int minGames)
	{
		Use();
		InterstitialFirstDelay = firstDelay;
		InterstitialDelay = delay;
		InterstitialMinGames = minGames;
	}

	public static bool IsRewardedVideoAvailable()
	{
		Use();
		return true;
	}

	/// <summary>
	/// The video counts as watched to the end at once.
	/// </summary>
	public static void ShowRewardedVideo(Action<bool> callback)
	{
		Use();
		Log("rewarded video shown");
		if (callback != null)
			callback(true);
	}

	public static void ShowInterstitial(Action callback)
	{
		Use();
		Log("interstitial shown");
		if (callback != null)
			callback();
	}

	public static void ShowBanner()
	{
		Use();
		BannerShown = true;
		Log("banner shown");
	}

	public static void HideBanner()
	{
		Use();
		BannerShown = false;
		Log("banner hidden");
	}

	public static void ShowCrossPromo()
	{
		Use();
		CrossPromoShown = true;
		Log("cross promo shown, games installed: " + SerializerUtils.GamesInstalled() + ", videos cached: " + SerializerUtils.VideosFromCache());
	}

	public static void HideCrossPromo()
	{
		Use();
		CrossPromoShown = false;
		Log("cross promo hidden");
	}

	// A/B tests

	/// <summary>
	/// Null when the player has no cohort.
	/// </summary>
	public static string GetPlayerCohort()
	{
		Use();
		return PlayerPrefs.HasKey(PrefsCohort) ? PlayerPrefs.GetString(PrefsCohort) : null;
	}

	/// <summary>
	/// The cohorts of the running A/B tests: none here.
	/// </summary>
	public static string[] GetAbTests()
	{
		Use();
		return new string[0];
	}

	// Consent

	/// <summary>
	/// Consent applies when the device's region is in the EU, the EEA or the UK.
	/// </summary>
	public static void RequestGdprApplicability(Action<bool> callback)
	{
		Use();
		if (answers == null)
			answers = new GameObject("DalmevanSauce").AddComponent<Answers>();
		bool applies = Array.IndexOf(GdprRegions, RegionInfo.CurrentRegion.TwoLetterISORegionName) >= 0;
		if (callback != null)
			answers.Later(() => callback(applies));
	}

	public static void ShowGDPRBanner()
	{
		Use();
		Log("GDPR banner shown");
	}

	public static void ShowGDPRSettings()
	{
		Use();
		Log("GDPR settings shown");
	}

	// Game events

	public static void OnGameStarted()
	{
		Use();
		Log("game started");
	}

	public static void OnGameFinished(bool levelComplete, int score)
	{
		Use();
		Log("game finished, level complete " + levelComplete + ", score " + score);
	}
}
