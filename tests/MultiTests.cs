/*
 * xUnit tests of the multiplayer flow against a Servers instance that all tests in this class
 * share. Each one points the Menu's hosts at those servers, presses a button and then checks the
 * rooms list, server messages, leaving a match, the tournament, closed, refused and outdated
 * logins, no server, and a server that never answers.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class MultiTests {
	static Servers servers;

	/// <summary>
	/// The servers start only once, so Version and RefuseLogin are reset here because earlier tests
	/// change them; the 0.5 wait follows the button press.
	/// </summary>
	static MultiPlayer Connect(string button, string hosts = null) {
		servers ??= Servers.Start();
		servers.Version = 100;
		servers.RefuseLogin = null;
		Play.Start("Menu", null, hosts ?? servers.Hosts);
		Play.Do("Menu " + button, "wait 0.5");
		return Player.Find("MultiPlayer").GetComponent<MultiPlayer>();
	}

	static string Message() { return Play.Text("MessageBox/Popup/Text"); }

	[Fact]
	public void MultiLogsInListsTheRoomsAndLeavesTheMatch() {
		MultiPlayer multi = Connect("BtnMulti");

		Assert.True(Setting.multiMode && Play.Active("Pages/Store"));
		Play.Do("Menu BtnPlay", "wait 0.5");
		// Three rooms are listed, each showing the online count, which is 1 for this single
		// client.
		Assert.Equal(3, Player.Find("Rooms/Panel").transform.childCount);
		Assert.Equal("Arena (1)", Play.Text("Rooms/Panel/Item(Clone)/Label"));
		Play.Do("key Escape");
		Assert.True(Play.Active("Pages/Store") && !Play.Active("Pages/Multi/Rooms"));
		// "Player" is the name this client logs in under by default.
		servers.Message("Player", "Hello");
		Play.Do("wait 0.5");
		Assert.Equal("Hello", Message());

		// Leaving from the Game scene sends escape, returns to Home and closes the connection.
		Play.Do("MessageBox Ok", "Menu LoadLevel Game", "wait 0.5", "Game BtnMultiQuit", "wait 0.5");
		Assert.Contains("MultiPlayer: escaped", Play.Output);
		Assert.True(Play.Active("Pages/Home"));
		Assert.False(multi.Connection.isConnected());
	}

	[Fact]
	public void TheTournamentOpensAndBackLeavesIt() {
		Connect("BtnTournament");

		Play.Do("Menu BtnPlay", "wait 0.5");
		// The tournament panel hides the header; Escape brings both back and the server answers
		// "tour left".
		Assert.True(Play.Active("Tournament/Panel") && !Play.Active("UI/Header"));
		Play.Do("key Escape", "wait 0.5");
		Assert.True(!Play.Active("Tournament/Panel") && Play.Active("UI/Header") && Play.Active("Pages/Store"));
		Assert.Contains("MultiPlayer: tour left", Play.Output);
	}

	[Fact]
	public void ClosedRefusedOldAndNoServer() {
		Connect("BtnMulti");

		// A connection closed by the server gives MPConnClosed and returns to Home.
		servers.Close("Player");
		Play.Do("wait 0.5");
		Assert.Equal(Localization.Get("MPConnClosed"), Message());
		Assert.True(Play.Active("Pages/Home"));
		servers.RefuseLogin = "Server full";
		Play.Do("MessageBox Ok", "Menu BtnMulti", "wait 0.5");
		// A refused login shows the server's text as sent.
		Assert.Equal("Server full", Message());
		servers.RefuseLogin = null;
		// A server version of 101 is above the client's 100, so login gets MPUpdate.
		servers.Version = 101;
		Play.Do("MessageBox Ok", "Menu BtnMulti", "wait 0.5");
		Assert.Equal(Localization.Get("MPUpdate"), Message());

		// Default hosts point at port 9, so BtnMulti fails at once with MPConnError.
		Play.Start();
		Play.Do("Menu BtnMulti");
		Assert.Equal(Localization.Get("MPConnError"), Message());
	}

	[Fact]
	public void NoAnswerRetriesAfterTenSeconds() {
		// This listener accepts connections but never replies, so the login stays unanswered.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		MultiPlayer multi = Connect("BtnMulti", "api.flickshoot.example=127.0.0.1:9,ads.example=127.0.0.1:9,mp.flickshoot.example=127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);

		Connection first = multi.Connection;
		Assert.Equal(Localization.Get("MPWaitForLogin"), Message());
		// After 10 the client has made a new Connection and still shows the wait message; Cancel
		// leaves it disconnected.
		Play.Do("wait 10");
		Assert.NotSame(first, multi.Connection);
		Assert.Equal(Localization.Get("MPWaitForLogin"), Message());
		Play.Do("MessageBox Cancel");
		Assert.False(multi.Connection.isConnected());
		silent.Stop();
	}
}
