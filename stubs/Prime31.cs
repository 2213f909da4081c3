// Stand-in for Prime31's Android plugins (billing, Play Games, GCM, Facebook, Etcetera): events come a frame later; billing answers unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Prime31;

public class GooglePurchase { public string productId; }

public class GoogleSkuInfo { public string productId, price; }

public class IAPProduct { public string productId, price; }

public class GPGPlayerInfo { public string playerId = "", name = "", avatarUrl = ""; }

public class P31Error { public string message; }

public class FacebookMeResult { public string id, name; }


public static class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	internal static void Supported() => Engine.Later(() => billingSupportedEvent?.Invoke());
	internal static void Inventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) => Engine.Later(() => queryInventorySucceededEvent?.Invoke(p, s));
	internal static void Unpaid() => Engine.Later(() => purchaseFailedEvent?.Invoke("unpaid", 1));
}

public static class GoogleIAB {
	public static List<GooglePurchase> testInventory = new();
	public static void init(string publicKey) { Engine.Say("IAB init"); GoogleIABManager.Supported(); }
	public static void enableLogging(bool on) => Engine.Say("IAB enableLogging " + on);
	/// <summary>
	/// Answers from testInventory and catalogue.txt prices instead of querying Google Play.
	/// </summary>
	public static void queryInventory(string[] skus) {
		Engine.Say("IAB queryInventory " + string.Join(",", skus));
		var p = testInventory.Where(x => skus.Contains(x.productId)).ToList();
		GoogleIABManager.Inventory(p, p.Select(x => new GoogleSkuInfo { productId = x.productId, price = IAP.prices.GetValueOrDefault(x.productId) }).ToList());
	}
	/// <summary>
	/// Never starts a purchase: every request fails on the next Frame through purchaseFailedEvent,
	/// whereas Prime31's GoogleIAB opens the Google Play purchase flow.
	/// </summary>
	public static void purchaseProduct(string sku) { Engine.Say("IAB purchaseProduct " + sku); GoogleIABManager.Unpaid(); }
	public static void consumeProducts(string[] skus) { Engine.Say("IAB consumeProducts " + string.Join(",", skus)); testInventory.RemoveAll(x => skus.Contains(x.productId)); }
}

public static class IAP {
	public static void requestProductData(string[] iosIds, string[] skus, Action<List<IAPProduct>> done) {
		Engine.Say("IAP requestProductData");
		var l = skus.Where(prices.ContainsKey).Select(s => new IAPProduct { productId = s, price = prices[s] }).ToList();
		Engine.Later(() => done(l));
	}
	internal static Dictionary<string, string> prices = File.ReadAllLines(AppContext.BaseDirectory + "catalogue.txt").Select(l => l.Split('\t')).ToDictionary(a => a[0], a => a[1].Trim());
}

public static class GPGManager {
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	internal static void Auth(GPGPlayerInfo me) => Engine.Later(() => {
		if(me == null) authenticationFailedEvent?.Invoke("no account");
		else { PlayGameServices.me = me; authenticationSucceededEvent?.Invoke(me.playerId); }
	});
}

public static class PlayGameServices {
	internal static GPGPlayerInfo me = new();
	public static void init(string clientId, bool appState, bool fetchMetadata, bool pauseUnity) => Engine.Say("GPG init");
	public static bool isSignedIn() => me.playerId != "";
	public static void authenticate() { Engine.Say("GPG authenticate"); attemptSilentAuthentication(); }
	public static void attemptSilentAuthentication() {
		var s = Engine.Setting("FLICKSHOOT_GOOGLE");
		var a = (s + "||").Split('|');
		GPGManager.Auth(s == null ? null : new GPGPlayerInfo { playerId = a[0], name = a[1], avatarUrl = a[2] });
	}
	public static GPGPlayerInfo getLocalPlayerInfo() => me;
	/// <summary>
	/// Showing achievements or leaderboards and unlocking achievements only print a line here; the
	/// real plugin calls Play Games Services.
	/// </summary>
	public static void showAchievements() => Engine.Say("GPG showAchievements");
	public static void showLeaderboards() => Engine.Say("GPG showLeaderboards");
	public static void unlockAchievement(string achievementId, bool notify) => Engine.Say("GPG unlockAchievement " + achievementId);
}

public static class GoogleCloudMessagingManager {
	public static event Action<string> registrationSucceededEvent;
	public static event Action<string> notificationReceivedEvent;
	internal static void Registered(string t) => Engine.Later(() => registrationSucceededEvent?.Invoke(t));
	public static void Tapped(string data) => Engine.Later(() => notificationReceivedEvent?.Invoke(data));
}

public static class GoogleCloudMessaging {
	/// <summary>
	/// The token is the sender id joined to a random GUID, not one issued by Google's registration
	/// service.
	/// </summary>
	public static void register(string senderId) { Engine.Say("GCM register"); GoogleCloudMessagingManager.Registered(senderId + ":" + Guid.NewGuid()); }
}

public static class FacebookManager {
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	internal static void Open() => Engine.Later(() => {
		if (!Engine.Setting("FLICKSHOOT_FACEBOOK").Contains('|')) { loginFailedEvent?.Invoke(new P31Error { message = "no such user" }); return; }
		FacebookCombo.token = "fb" + Guid.NewGuid();
		sessionOpenedEvent?.Invoke();
	});
}

public static class FacebookCombo {
	internal static string token = "";
	public static void init() { Engine.Say("Facebook init"); if(Engine.Setting("FLICKSHOOT_FACEBOOK") != null) FacebookManager.Open(); }
	public static bool isSessionValid() => token != "";
	public static string getAccessToken() => token;
}

public class Facebook {
	public static Facebook instance = new();
	public void getMe(Action<string, FacebookMeResult> done) {
		Engine.Say("Facebook getMe");
		var a = (Engine.Setting("FLICKSHOOT_FACEBOOK") + "|").Split('|');
		var r = FacebookCombo.isSessionValid() ? new FacebookMeResult { id = a[0], name = a[1] } : null;
		Engine.Later(() => done(r == null ? "not logged in" : null, r));
	}
}

public static class EtceteraAndroid {
	public static Dictionary<int, string> scheduled = new();
	static int last;
	public static void cancelNotification(int id) { Engine.Say("Etcetera cancelNotification " + id); scheduled.Remove(id); }
	/// <summary>
	/// Only records extraData under a new id and prints it; no Android notification is posted.
	/// </summary>
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData) {
		scheduled[++last] = extraData;
		Engine.Say("Etcetera scheduleNotification " + last + " in " + secondsFromNow + "s " + extraData);
		return last;
	}
}
