/*
 * Checks the menu's start-up against the fake servers built by Servers.Start, which are passed to
 * Play.Start through their Hosts. The player id, the daily and free gift popups, the ticket count,
 * the quit screen image and a push token all arrive from these servers. A raised Version brings an
 * update prompt. A mismatched Key leaves the player unregistered. An edited name is sent back to
 * the server.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ServerTests {
	/// <summary>
	/// Starts the servers with their defaults. Tests that change Version or Key set them between
	/// Servers.Start and Play.Start, before the menu first talks to the servers.
	/// </summary>
	static Servers Start() {
		Servers servers = Servers.Start();
		Play.Start("Menu", null, servers.Hosts);
		return servers;
	}

	[Fact]
	public void StartUpGetsTheUserInfoAndTheGiftsFromTheServer() {
		Servers servers = Start();

		Assert.Equal("p1", PlayerPrefs.GetString("PlayerId"));
		Assert.Equal("Daily gift: 1 free ticket!", Play.Text("MessageBox/Popup/Text"));
		// While the daily gift popup is open the header shows 2 tickets; confirming it brings up
		// the free gift, which takes the count to 3.
		Assert.Equal("2", Play.Text("Header/Tickets"));
		Play.Do("MessageBox Ok");
		Assert.Equal("Free gift: 1 ticket!", Play.Text("MessageBox/Popup/Text"));
		Assert.Equal(3, Setting.playerTicket);
		Assert.Equal("quit.png", Player.Find("QuitScreen/Image").GetComponent<UITexture>().mainTexture.name);
		Assert.StartsWith("YOUR_GCM_SENDER_ID:", servers.Tokens.Values.Single());
	}

	[Fact]
	public void AnOldVersionIsAskedToUpdate() {
		Servers servers = Servers.Start();
		servers.Version = 101;
		Play.Start("Menu", null, servers.Hosts);

		Assert.Equal("A new version is out. Update now?", Play.Text("MessageBox/Popup/Text"));
		Play.Do("MessageBox Ok");
		Assert.Contains("[OpenURL] market://details?id=net.solnozo.flickshootusa", Play.Output);
	}

	[Fact]
	public void AWrongSecureCodeShowsError() {
		Servers servers = Servers.Start();
		servers.Key = "ANOTHER_KEY";
		Play.Start("Menu", null, servers.Hosts);

		Assert.Equal("Error", Play.Text("Header/Coins"));
		// An empty PlayerId shows that no player was registered after the key check failed.
		Assert.Equal("", PlayerPrefs.GetString("PlayerId"));
	}

	[Fact]
	public void AnEditedNameReachesTheServer() {
		Servers servers = Start();

		// The wait gives the name change time to reach the server before servers.Players is read.
		Play.Do("type Header/PlayerName Bob|", "Menu PlayerNameChanged", "wait 0.1");
		Assert.Equal("Bob", servers.Players["p1"]);
		Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName"));
	}
}
