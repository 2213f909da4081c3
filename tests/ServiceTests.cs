/*
 * Exercises the menu's platform services through test doubles prepared in the Play.Start setup
 * callback. Google and Facebook sign-in results come from environment variables, owned purchases
 * from GoogleIAB.testInventory, and scheduled notifications are read from
 * EtceteraAndroid.scheduled. Restart runs start-up a second time in the same process. This lets
 * the tests check what persists, what is not granted again, and what is replaced.
 */
using System;
using Prime31;
using UnityEngine;
using Xunit;

public class ServiceTests {
	/// <summary>
	/// Clearing isInit makes the reloaded Menu scene initialize again, and the two frames let that
	/// start-up code run before the asserts.
	/// </summary>
	static void Restart() {
		Setting.isInit = false;
		Engine.LoadScene("Menu");
		Player.Frames(2);
	}

	[Fact]
	public void PlayGamesSignInGivesItsBonusOnceAndTheAccount() {
		Play.Start("Menu", () => Environment.SetEnvironmentVariable("FLICKSHOOT_GOOGLE", "g1|Gamer|"));

		Play.Do("wait 0.1");
		Assert.Equal("12,000", Play.Text("Header/Coins"));
		Assert.Equal("Gamer", Play.Text("Header/PlayerName"));
		Assert.Equal("Logout", Play.Text("Header/Login/Label"));
		Play.Do("Menu btnShowAchievements");
		Assert.Contains("[GPG] showAchievements", Play.Output);
		// After a second start-up the coins are still 12000, so the sign-in bonus is not granted
		// again.
		Restart();
		Assert.Equal(12000, Setting.lastCoins);
	}

	[Fact]
	public void FacebookSignInGivesItsBonusAndFailuresCloseTheLogin() {
		Play.Start("Menu", () => Environment.SetEnvironmentVariable("FLICKSHOOT_FACEBOOK", "f1|Face"));

		Play.Do("wait 0.1");
		Assert.Equal(7000, Setting.lastCoins);
		Assert.Equal("Face", Play.Text("Header/PlayerName"));
		// Only the Facebook variable is set here, so the Google sign-in is expected to fail.
		Assert.Contains("Google Login fail", Play.Output);
		Assert.True(Player.Find("UI/Login").animation.IsPlaying("popup_close"));

		// On the restart this value makes the Facebook sign-in fail, and the coins stay at the
		// 7000 from the first sign-in.
		Environment.SetEnvironmentVariable("FLICKSHOOT_FACEBOOK", "nobody");
		Restart();
		Assert.Contains("facebook login fail", Play.Output);
		Assert.Equal(7000, Setting.lastCoins);
	}

	[Fact]
	public void BillingPricesInventoryAndTheGetCoinsDialog() {
		Play.Start("Menu", () => {
			GoogleIAB.testInventory.Add(new GooglePurchase { productId = "dribbling" });
			GoogleIAB.testInventory.Add(new GooglePurchase { productId = "ticket5" });
		});

		Play.Do("wait 0.1");
		Assert.Equal("$2.99", Play.Text("PriceUpdater/Coin10K2"));
		// The owned dribbling purchase turns on dribbling_mode and stays in the inventory, while
		// ticket5 is removed from it.
		Assert.Equal(1, PlayerPrefs.GetInt("dribbling_mode"));
		Assert.Equal("dribbling", Assert.Single(GoogleIAB.testInventory).productId);
		Play.Do("Menu BtnGetCoins");
		Assert.True(Play.Active("Purchase/GetCoins"));
		Play.Do("key Escape");
		Assert.False(Play.Active("Purchase/GetCoins"));
	}

	[Fact]
	public void RateQuestionRewardedAdsAndNotifications() {
		// A stored RateQuest of 3 makes the rate question appear at start-up.
		Play.Start("Menu", () => PlayerPrefs.SetInt("RateQuest", 3));

		Assert.Equal(Localization.Get("rateText"), Play.Text("MessageBox/Popup/Text"));
		Play.Do("MessageBox Ok");
		Assert.Contains("[OpenURL] market://details?id=net.solnozo.flickshootusa", Play.Output);
		Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
		Play.Do("Menu AdVideoCallBack_10k", "Menu AdVideoCallBack_1Ticket");
		Assert.Equal("12,000", Play.Text("Header/Coins"));
		Assert.Equal("2", Play.Text("Header/Tickets"));
		Play.Do("push promo42");
		Assert.Contains("[Analytics] LogEvent category Push action Clicked label promo42", Play.Output);
		// The first id is kept so that, after Restart, the test can check that the old daily
		// notification is no longer scheduled.
		int first = Setting.firstPushId;
		Assert.Equal("daily", EtceteraAndroid.scheduled[first]);
		Assert.Equal("weekly", EtceteraAndroid.scheduled[Setting.secondPushId]);
		Restart();
		Assert.False(EtceteraAndroid.scheduled.ContainsKey(first));
	}
}
