// The rules under the services' jobs: the bridge's and the server's reply branches, the store's button states.
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	public class ServicesRulesTests : ServicesTestBase
	{
		/// <summary>
		/// Only cmd 8 or 9 with flag "1" pays, and each reply goes through twice, so a paid count
		/// of 1 shows the callback is dropped after it runs. An empty reply and text that is not
		/// JSON each log their own error, and no other row logs either one.
		/// </summary>
		[Theory]
		[InlineData("{\"cmd\":\"8\",\"flag\":\"1\"}", 1)]
		[InlineData("{\"cmd\":\"9\",\"flag\":\"1\"}", 1)]
		[InlineData("{\"cmd\":\"8\",\"flag\":\"0\"}", 0)]
		[InlineData("{\"cmd\":\"9\"}", 0)]
		[InlineData("{\"cmd\":\"6\",\"flag\":\"1\"}", 0)]
		[InlineData("{\"flag\":\"1\"}", 0)]
		[InlineData("", 0)]
		[InlineData("not json", 0)]
		public void OnlyASuccessReplyWithFlagOnePaysThePendingRewardAndOnlyOnce(string reply, int paid)
		{
			// Counts how many times the pending callback runs.
			int n = 0;
			// a banner command leaves its callback pending: the phone answers only videos and insert screens
			Scene.Ads.ShowBanner(() => n++);

			Reply(reply);
			Reply(reply);

			Assert.Equal(paid, n);
			Assert.Equal(reply == "", Logged("ReceiveJavaMessage erro " + reply));
			Assert.Equal(reply == "not json", Logged("[Exception] JsonReaderException"));
		}

		/// <summary>
		/// The pending callback is a single slot: HideBanner's callback overwrites ShowBanner's, so
		/// the one success reply runs only the hide callback.
		/// </summary>
		[Fact]
		public void ALaterAdRequestReplacesThePendingReward()
		{
			int shown = 0, hidden = 0;
			Scene.Ads.ShowBanner(() => shown++);
			Scene.Ads.HideBanner(() => hidden++);

			Reply("{\"cmd\":\"8\",\"flag\":\"1\"}");

			Assert.Equal(0, shown);
			Assert.Equal(1, hidden);
		}

		/// <summary>
		/// Each expected string lists adShow, permanent_banner, forceToExit and autoVedio in that
		/// order. adShow starts false after the static reset, and "before" seeds only the other
		/// three.
		/// </summary>
		[Theory]
		// all three switches off, adShow on
		[InlineData(200, "{\"status\":\"1\",\"data\":{\"1002\":{\"status\":\"0\"},\"1011\":{\"status\":\"0\"},\"1014\":{\"status\":\"0\"}}}", true, "True False False False")]
		// no data: the switches keep their values
		[InlineData(200, "{\"status\":\"1\"}", true, "True True True True")]
		// status off: nothing is read
		[InlineData(200, "{\"status\":\"0\",\"data\":{\"1002\":{\"status\":\"1\"}}}", false, "False False False False")]
		// a server error changes nothing
		[InlineData(500, null, true, "False True True True")]
		public void ServerRepliesSetTheSwitchesTheySendAndInitIsSentOnceEitherWay(int status, string reply, bool before, string after)
		{
			// A null reply becomes the body "down", which is not JSON. Any other reply is
			// serialized again, so the server sends a quoted JSON string that holds the object.
			ServeSwitches(status, reply == null ? "down" : JsonConvert.SerializeObject(reply), before);

			Assert.Equal(after, Switches());
			Assert.Equal(new[] { Init }, Sent());
			Assert.Equal(status != 200, Logged("500 Internal Server Error"));
		}

		/// <summary>
		/// The rows are: store not ready, so no buttons; premium granted, so no buttons; another
		/// product bought on a ready store, so buttons shown.
		/// </summary>
		[Theory]
		[InlineData(false, null, false)]
		[InlineData(true, "premium", false)]
		[InlineData(true, "com.example.coins", true)]
		public void StoreButtonsShowOnlyWhileTheStoreIsReadyAndThePlayerIsNotPremium(bool ready, string bought, bool shown)
		{
			if (!ready)
				Scene.App.OnInitializeFailure(InitializationFailureReason.PurchasingUnavailable);
			if (bought != null)
				Scene.App.OnPurchaseComplete(bought == "premium" ? Scene.MetaDef.premiumIapId : bought);
			// PurchasePremium logs "declined" in every row except the one where premium is already
			// owned.
			Scene.App.PurchasePremium();
			Click("Settings");

			Assert.Equal(shown, Game.FindButton("NoAds") != null);
			Assert.Equal(shown, Game.FindButton("Restore") != null);
			Assert.Equal(bought != "premium", Logged("declined"));
			Assert.Equal(bought != "premium", DalmevanSauce.BannerShown);
			Assert.Equal(bought != "premium", Host.AllGameObjects.First(g => g.name == "BannerDefault").activeSelf);
		}
	}
}
