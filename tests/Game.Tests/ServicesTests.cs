// The services' jobs on their stand-ins: store, ads, the native ad bridge, server switches, analytics, attribution, cross-promotion, leaderboard.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dalmevan.Sauce.Internal.Analytics;
using Dalmevan.Sauce.Internal.CrossPromo;
using Dalmevan.Sauce.Internal.CrossPromo.Models;
using Dalmevan.Sauce.Internal.CrossPromo.Utils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using State = CoreController.GameState;

namespace Game.Tests
{
	/// <summary>
	/// Holds the helpers shared by the services tests: driving play, reading what was sent to the
	/// phone, faking the phone's replies and serving the switch request over loopback.
	/// </summary>
	public abstract class ServicesTestBase : SceneTest
	{
		/// <summary>
		/// Startup command to the phone; the tests expect it to be the only message sent at start.
		/// </summary>
		protected const string Init = "{\"cmd\":\"1\",\"exit\":\"0\"}";

		static ServicesTestBase()
		{
			// The server's switches are statics: back to their start for the next test.
			Host.Unloading += () => Const.adShow = Const.permanent_banner = Const.forceToExit = Const.autoVedio = false;
		}

		protected State State { get { return Scene.Core.CurrentState; } }

		/// <summary>
		/// Game.Click returns an empty string when the click went through, so any other return
		/// fails the test.
		/// </summary>
		protected void Click(string button)
		{
			Assert.Equal("", Game.Click(button));
		}

		/// <summary>Taps the lowest standing target every half second until done.</summary>
		protected void PlayUntil(Func<bool> done)
		{
			// Capped at 200 rounds of 0.5 s, which is 100 s of game time; if done() is still false
			// afterwards, the final assert fails.
			for (int i = 0; i < 200 && !done(); i++)
			{
				// Picks standing targets only, those without "down" in their details, and taps the
				// one with the smallest Y.
				var t = Game.StageObjects().Where(o => o.Kind == "target" && !o.Details.Contains("down")).OrderBy(o => o.Y).FirstOrDefault();
				if (t != null)
					Game.Tap(t.X, t.Y);
				Game.Wait(0.5f);
			}
			Assert.True(done());
		}

		/// <summary>Throws the balls at the empty sky until the run is lost.</summary>
		protected void Lose()
		{
			// At most 200 rounds of 0.3 s, which is 60 s of game time. It taps only while a run is
			// STARTED and otherwise just waits through the menus.
			for (int i = 0; i < 200 && State != State.GAME_OVER; i++)
			{
				if (State == State.STARTED)
					Game.Tap(540, 1900);
				Game.Wait(0.3f);
			}
			Assert.Equal(State.GAME_OVER, State);
		}

		/// <summary>What the game sent to the phone.</summary>
		protected static string[] Sent()
		{
			// Filters the activity's recorded calls down to receiveUnityMessage and keeps each
			// call's first argument, in call order.
			return AndroidJavaObject.CurrentActivity.Calls.Where(c => c.method == "receiveUnityMessage").Select(c => (string)c.args[0]).ToArray();
		}

		/// <summary>The phone answers through the listener the game gave it.</summary>
		protected static void Reply(string message)
		{
			AndroidJavaObject.CurrentActivity.Listener.Invoke("sendToUnity", new object[] { message });
		}

		/// <summary>Restarts the game against a loopback server that answers its switch request; returns what was posted.</summary>
		protected string ServeSwitches(int status, string body, bool switchesBefore = false)
		{
			// Binding to port 0 lets the system pick a free port; the listener is stopped right
			// away so HttpListener can take that port.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string host = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			using (var http = new HttpListener())
			using (var go = new ManualResetEventSlim())
			{
				http.Prefixes.Add(host);
				http.Start();
				// Takes exactly one request and records its path plus "?" plus the posted body. It
				// then holds the response until go is set, waiting up to 20 s, so the test can
				// seed the switches first.
				Task<string> served = Task.Run(() =>
				{
					HttpListenerContext c = http.GetContext();
					string posted = c.Request.Url.AbsolutePath + "?" + new StreamReader(c.Request.InputStream).ReadToEnd();
					go.Wait(20000);
					c.Response.StatusCode = status;
					byte[] b = Encoding.UTF8.GetBytes(body);
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
					return posted;
				});
				// Points the game at the loopback host; the finally block clears it so later tests
				// do not inherit it.
				Environment.SetEnvironmentVariable("HTTP_HOST_OVERRIDE", host);
				try
				{
					Restart();
					// Set after Restart and before go releases the reply, so the reply's handling
					// starts from these values. The chained assignment gives all three the same
					// value.
					Const.permanent_banner = Const.forceToExit = Const.autoVedio = switchesBefore;
					go.Set();
					// Fails the test if the server got no request within 20 s.
					Assert.True(served.Wait(20000));
					var clock = Stopwatch.StartNew();
					// Runs frames until "checkInit" appears twice in the log or 20 s pass, which
					// gives the game time to handle the reply.
					while (Host.Log.Count(l => l.Contains("checkInit")) < 2 && clock.Elapsed.TotalSeconds < 20)
					{
						Game.Frame();
						Thread.Sleep(5);
					}
				}
				finally
				{
					Environment.SetEnvironmentVariable("HTTP_HOST_OVERRIDE", null);
				}
				return served.Result;
			}
		}

		protected static string Switches()
		{
			// Joins the four switches in a fixed order; the expected strings in the tests depend
			// on this order.
			return string.Join(" ", Const.adShow, Const.permanent_banner, Const.forceToExit, Const.autoVedio);
		}
	}

	public class ServicesTests : ServicesTestBase
	{
		[Fact]
		public void PremiumIsNeverBoughtHereAndOnlyAGrantedPurchaseRemovesTheAds()
		{
			GameObject bannerBg = Host.AllGameObjects.First(g => g.name == "BannerDefault");
			PurchaseFailureReason? failed = null;
			Scene.App.onIapFailed.AddListener(r => failed = r);
			Click("Settings");
			Assert.True(Scene.App.IapReady);

			Click("NoAds");
			Assert.Equal(PurchaseFailureReason.PaymentDeclined, failed);
			Click("Restore");
			Assert.True(Logged("restore purchases: nothing owned"));
			Assert.False(DalmevanSauce.IsPremium());
			Assert.NotNull(Game.FindButton("NoAds"));
			Assert.NotNull(Game.FindButton("Restore"));

			Scene.App.OnPurchaseComplete(Scene.MetaDef.premiumIapId);
			Assert.True(DalmevanSauce.IsPremium());
			Assert.False(DalmevanSauce.BannerShown);
			Assert.Null(Game.FindButton("NoAds"));
			Assert.Null(Game.FindButton("Restore"));
			Assert.False(bannerBg.activeSelf);

			Scene.App.DisablePremium();
			Assert.False(DalmevanSauce.IsPremium());
			Assert.NotNull(Game.FindButton("NoAds"));
			Assert.True(bannerBg.activeSelf);

			Host.SetScreen(1080, 2340);
			Click("NoAds");
			Assert.False(bannerBg.activeSelf);
			Assert.True(Host.AllGameObjects.First(g => g.name == "BannerIphoneX").activeSelf);
		}

		/// <summary>
		/// A run is lost, continued and lost again, then a level is won and its currency doubled.
		/// The log must then hold two rewarded videos and two interstitials. The cross promo hides
		/// during play and returns with the main menu.
		/// </summary>
		[Fact]
		public void SdkAdsPayOutCallBackAndFollowTheMenus()
		{
			Assert.True(DalmevanSauce.BannerShown && DalmevanSauce.CrossPromoShown);
			MoPubNativeAdsToggler toggler = UnityEngine.Object.FindObjectOfType<MoPubNativeAdsToggler>();
			Assert.False(toggler.enabled);
			Assert.True(toggler.transform.GetChild(0).gameObject.activeSelf);

			Click("Play");
			Assert.False(DalmevanSauce.CrossPromoShown);
			Lose();
			Click("Continue");
			Assert.Equal(State.STARTED, State);
			Lose();
			Click("Quit");
			Assert.True(Scene.MainMenu.gameObject.activeSelf && DalmevanSauce.CrossPromoShown);

			Click("Play");
			PlayUntil(() => State == State.LEVEL_TRANSITION);
			Game.Wait(1f);
			int won = Scene.App.PendingCurrency;
			Click("Double");
			// Double must exactly double the pending currency, and Next banks that doubled amount.
			Assert.Equal(2 * won, Scene.App.PendingCurrency);
			Click("Next");
			Assert.Equal(2 * won, Scene.App.GetCurrencies());
			Assert.Equal(2, Host.Log.Count(l => l.Contains("rewarded video shown")));
			Assert.Equal(2, Host.Log.Count(l => l.Contains("interstitial shown")));
			Assert.True(Logged("GDPR banner shown"));
		}

		/// <summary>
		/// Every command is checked as it reaches the phone: Init alone at start, then four
		/// commands from the four actions, in order.
		/// </summary>
		[Fact]
		public void NativeBridgeSendsCommandsAndPaysThePhonesReply()
		{
			Assert.IsType<ExActivityListener>(AndroidJavaObject.CurrentActivity.Listener);
			Assert.Equal(new[] { Init }, Sent());
			Click("Skins");
			Scene.Ads.ShowBanner(null);
			Scene.Ads.HideBanner(null);
			Scene.Ads.sendID();
			Assert.Equal(new[] { Init, "{\"cmd\":\"7\"}", "{\"cmd\":\"10\"}", "{\"cmd\":\"11\"}", "{\"cmd\":\"12\"}" }, Sent());

			Click("CloseSkins");
			Click("Play");
			Game.Wait(1f);
			Click("Fire");
			// the phone shows the video and answers: the meter fills and the burst starts
			Assert.Equal("{\"cmd\":\"6\"}", Sent().Last());
			Assert.True(Logged("=============={\"cmd\":\"8\",\"flag\":\"1\"}"));
			Assert.Equal(Scene.CoreDef.machineGunBallCount, Scene.Core.MachineGunBallCount);

			// the back key cancels the quit pop-up shown last, then quits the app
			Click("Back");
			Game.Key("escape");
			Assert.False(Scene.ConfirmBack.gameObject.activeSelf);
			Assert.True(Scene.CoreGameMenu.gameObject.activeSelf);
			Assert.True(Game.Quit);
		}

		/// <summary>
		/// Restart runs the start again under the chosen culture. The finally block restores the
		/// culture and clears its cache so later tests see the old one.
		/// </summary>
		[Theory]
		[InlineData("de-DE", true)]
		[InlineData("en-US", false)]
		public void PrivacySettingsShowWhereConsentApplies(string culture, bool applies)
		{
			CultureInfo before = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo(culture);
				CultureInfo.CurrentCulture.ClearCachedData();
				Restart();
				Click("Settings");
				Assert.Equal(applies, Game.Click("Privacy") == "");
				Assert.Equal(applies, Logged("GDPR settings shown"));
			}
			finally
			{
				CultureInfo.CurrentCulture = before;
				before.ClearCachedData();
			}
		}

		[Fact]
		public void ServerSwitchesAreReadIntoConstAndInitIsSentOnce()
		{
			string reply = "{\"status\":\"1\",\"data\":{\"1002\":{\"status\":\"1\"},\"1011\":{\"status\":\"1\"},\"1014\":{\"status\":\"1\"}}}";

			// The reply is serialized again, so the body is a quoted JSON string. All four
			// switches end True, and Init is still sent only once.
			string posted = ServeSwitches(200, JsonConvert.SerializeObject(reply));

			Assert.Equal("/s/SwitchingState.aspx?gameid=1027&platid=1117&versionnumber=1100", posted);
			Assert.Equal("True True True True", Switches());
			Assert.Equal(new[] { Init }, Sent());
		}

		/// <summary>
		/// Plays a lost and continued run, a completed challenge and a failed challenge, picks a
		/// skin and wins a level. It then checks that each of these logged its design event.
		/// </summary>
		[Fact]
		public void AnalyticsEventsFollowLevelsSectionsChallengesAndSkins()
		{
			Click("Play");
			Lose();
			// Captured before Continue because the failed and continued events name this section.
			string failed = Scene.Core.CurrentSection.name;
			Click("Continue");
			Lose();
			Click("Quit");
			Click("Challenges");
			Click("Challenge:Easy 1");
			PlayUntil(() => Scene.MainMenu.gameObject.activeSelf);
			Click("Challenges");
			Click("Challenge:Easy 2");
			Lose();
			Click("Quit");
			Click("Skins");
			Click("Skin:Canon_Classic");
			Click("CloseSkins");
			Click("Play");
			PlayUntil(() => State == State.LEVEL_TRANSITION);

			foreach (string e in new[] { "Level:0:Started", "SectionStarted:Stack", "CanonSkinStartGame:Canon_Classic", "SectionSucceed:Stack", "Level:1:Won", "LevelUp:1",
				"SectionFailed:" + failed, "SectionFailedIndex:0", "Level:0:Failed", "SectionContinued:" + failed, "SectionContinuedIndex:0",
				"Challenge:Challenge_Easy_1:Started", "Challenge:Challenge_Easy_1:Completed", "Challenge:Challenge_Easy_2:Started", "Challenge:Challenge_Easy_2:Failed", "CanonSkinSelect:Canon_Classic" })
				Assert.True(Logged("design event " + e), e);
			Assert.True(Logged("DalmevanSauce: game started"));
			Assert.True(Logged("game finished, level complete True"));
			Assert.True(Logged("game finished, level complete False"));
		}

		/// <summary>
		/// Only one connect is logged across a NoAds click and a Play. The purchase log must show
		/// the inner purchase JSON and the signature taken from the nested receipt.
		/// </summary>
		[Fact]
		public void AttributionConnectsOnceAndSendsPurchasesAndConsent()
		{
			Click("NoAds");
			Click("Play");
			Assert.Single(Host.Log, l => l.Contains("[Tenjin] connect"));

			string purchase = "{\"orderId\":\"GPA.1\",\"productId\":\"premium\"}";
			// Nests the purchase JSON and its signature inside Payload, and Payload inside the
			// receipt, each as a JSON-encoded string.
			string payload = JsonConvert.SerializeObject(new { json = purchase, signature = "c2ln", skuDetails = "{}" });
			string receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = "GPA.1", Payload = payload });
			TenjinWrapper.TrackTenjinPurchase(new Product("premium", "EUR", 2.5m, receipt, "GPA.1"));
			TenjinWrapper.SetConsent(true);
			TenjinWrapper.SetConsent(false);

			Assert.True(Logged("[Tenjin] transaction premium 1 x 2.5 EUR id null receipt " + purchase + " signature c2ln"));
			Assert.True(Logged("[Tenjin] opt in"));
			Assert.True(Logged("[Tenjin] opt out"));
		}

		/// <summary>
		/// Builds an asset that carries only an id and an Android bundle id.
		/// </summary>
		static AssetModel Asset(string id, string bundle)
		{
			return new AssetModel { id = id, game = new GameModel { bundle_id_android = bundle } };
		}

		/// <summary>
		/// Installed games are listed by bundle id. A cached video counts only if its PlayerPrefs
		/// entry parses as an asset, so b.mp4 (bad text) and c.mp4 (no entry) drop out and only v1
		/// and v4 remain.
		/// </summary>
		[Fact]
		public void CrossPromoListsInstalledGamesAndCachedVideosAndRaisesSubscribedEvents()
		{
			Assert.True(Logged("cross promo shown, games installed: , videos cached: "));
			DalmevanCrossPromo.Info.GamesInstalled.AddRange(new[] { Asset("v1", "com.a"), Asset("v2", "com.b") });

			Directory.CreateDirectory(CacheManager.CacheDirectory);
			foreach (var (file, text) in new[] { ("a.mp4", JsonUtility.ToJson(Asset("v1", "com.a"))), ("b.mp4", "not an asset"), ("c.mp4", null), ("d.mp4", JsonUtility.ToJson(Asset("v4", "com.d"))) })
			{
				// Each file only needs to exist; the asset data lives in PlayerPrefs under a key
				// made from the file's path.
				File.WriteAllText(CacheManager.CacheDirectory + file, "");
				if (text != null)
					PlayerPrefs.SetString(PlayerPrefsUtils.GetKey(CacheManager.CacheDirectory + file), text);
			}
			Scene.MainMenu.Show();
			Assert.True(Logged("cross promo shown, games installed: com.a,com.b, videos cached: v1,v4"));
			Assert.Null(PlayerPrefsUtils.GetAsset(PlayerPrefsUtils.GetKey(CacheManager.CacheDirectory + "b.mp4")));

			// Raising events with no subscriber must not throw. After one subscription, a single
			// raise runs the handler once.
			var events = new EventManager();
			int shown = 0;
			events.ShownEvent(null);
			events.ErrorEvent(null);
			events.shown += a => shown++;
			events.ShownEvent(null);
			Assert.Equal(1, shown);
		}

		/// <summary>
		/// Losing a run reports the score to leaderboard_best_score, and a Continue sets
		/// ach_continue_1 to 100. That achievement must be logged after the successful sign-in, and
		/// a won level updates the score again.
		/// </summary>
		[Fact]
		public void ScoresReachTheDefaultLeaderboardAndAchievementsReportOnceLoaded()
		{
			var social = (Local)Social.Active;
			Click("Play");
			PlayUntil(() => Scene.Core.Score > 0);
			Lose();
			Assert.Equal(Scene.Core.Score, social.Scores["leaderboard_best_score"]);
			Click("Continue");
			Assert.Equal(100.0, social.Progress["ach_continue_1"]);
			Assert.True(Host.Log.ToList().FindIndex(l => l.Contains("Social auth result True")) < Host.Log.ToList().FindIndex(l => l.Contains("achievement ach_continue_1")));
			Lose();
			Click("Quit");
			Click("Leaderboard");
			Assert.True(Logged("Social: leaderboard UI (1 kept)"));
			Click("Play");
			PlayUntil(() => State == State.LEVEL_TRANSITION);
			Assert.Equal(Scene.Core.Score, social.Scores["leaderboard_best_score"]);
		}
	}
}
