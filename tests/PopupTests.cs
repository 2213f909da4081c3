/*
 * xUnit tests of the network ad popup against local Servers. Start points the Menu at a server's
 * hosts, optionally reusing a data folder, and waits for the popup. The tests check image
 * rotation, click reporting and closing, a failed image, the wait interval between showings, and
 * an ad answer with status false.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PopupTests {
	static Servers servers;

	/// <summary>
	/// The data folder is swapped inside the before action, since Play.Start first sets a new
	/// temporary one; with can name another Servers instance whose hosts are used instead.
	/// </summary>
	static void Start(string data = null, Servers with = null) {
		servers ??= Servers.Start();
		Play.Start("Menu", () => { if (data != null) Environment.SetEnvironmentVariable("FLICKSHOOT_DATA", data); }, (with ?? servers).Hosts);
		Play.Do("wait 0.5");
	}

	static string Big() { return Player.Find("Container/Big").renderer.material.mainTexture.name; }
	static bool Mouse() { return Player.Find("Menu/UI/Camera").GetComponent<UICamera>().useMouse; }
	static UITexture Icon() { return Player.Find("Menu/UI/NetworkIcon").GetComponent<UITexture>(); }

	[Fact]
	public void ThePopupOpensMovesReportsClicksAndCloses() {
		Start();
		// While the popup is open the UI camera's mouse input is off.
		Assert.Equal("big1.png", Big());
		Assert.False(Mouse());
		Play.Do("wait 5");
		Assert.Equal("big2.png", Big());
		Play.Do("tap Container/Icon0");
		Assert.Equal("big1.png", Big());
		Play.Do("tap Container/Big", "tap Container/Install", "wait 0.1");
		// Tapping the big image and Install each report a click for campaign "1", giving 2, and
		// the store link is opened.
		Assert.Equal(2, servers.Clicks["1"]);
		Assert.Contains("[OpenURL] market://details?id=com.example.one", Play.Output);
		Play.Do("tap Container/Close", "wait 0.1");
		// Close starts shrinking the container, and by 0.5 it is hidden and mouse input is back.
		Assert.True(Player.Find("NetworkPopup/Container").transform.localScale.x < 1);
		Play.Do("wait 0.4");
		Assert.False(Play.Active("NetworkPopup/Container"));
		Assert.True(Mouse());
	}

	[Fact]
	public void AFailedImageIsNeitherShownNorSavedAndTheNextIconReplacesTheOld() {
		Servers failing = Servers.Start();
		// The first ad's image now points at a file the server does not have.
		failing.Ads["data"][0]["image"] = "http://ads.example/images/missing.png";
		string data = Directory.CreateTempSubdirectory().FullName, icon = data + "/networkIcon.png";
		// A 200-byte icon already in the data folder shows whether a failed load overwrote it.
		File.WriteAllBytes(icon, new byte[200]);
		Start(data, failing);
		Play.Do("Menu/UI/NetworkIcon OnClick", "wait 0.5");
		failing.Stop();
		Assert.False(Play.Active("NetworkPopup/Container"));
		Assert.DoesNotContain("NetworkPopupAlreadyOpen", Play.Output);
		// The popup stays closed and the old icon is kept when the image fails.
		Assert.Equal(200, File.ReadAllBytes(icon).Length);
		Start(data);
		// A later start on the working server replaces the icon with the server's icon1.png bytes.
		Assert.Equal(File.ReadAllBytes(AppContext.BaseDirectory + "images/icon1.png"), File.ReadAllBytes(icon));
	}

	[Fact]
	public void InsideTheIntervalOnlyTheIconOpensIt() {
		Start();
		string data = Application.persistentDataPath;
		// A second start on the same data folder falls inside the wait interval, so the popup only
		// logs NetworkPopupShouldWait. The saved icon is still shown and opens the popup when
		// clicked.
		Start(data);
		Assert.Contains("NetworkPopupShouldWait", Play.Output);
		Assert.False(Play.Active("NetworkPopup/Container"));
		Assert.True(Icon().enabled);
		Assert.NotNull(Icon().mainTexture);
		Play.Do("Menu/UI/NetworkIcon OnClick", "wait 0.5");
		Assert.True(Play.Active("NetworkPopup/Container"));
		Assert.Equal("big1.png", Big());
	}

	[Fact]
	public void StatusFalseHidesTheIconAndDeletesIt() {
		Start();
		string icon = Application.persistentDataPath + "/networkIcon.png";
		Assert.True(File.Exists(icon));
		// The server answers status false for a bundle that is not in its list, which hides the
		// icon and deletes its file.
		Player.Find("NetworkPopup").GetComponent<NetworkPopup_Controller>().bundle = "com.example.unknown";
		Play.Do("NetworkPopup CheckAd", "wait 0.5");
		Assert.False(Icon().enabled);
		Assert.False(File.Exists(icon));
	}
}
