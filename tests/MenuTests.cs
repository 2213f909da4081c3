/*
 * xUnit tests for the Menu scene, each started through Play.Start with chosen prefs. They check
 * the saved state shown at start, the tutorial question, back and quit handling, mode and store
 * flow, locked modes, ticket and mission launches, mission rewards, skips and renewal, settings
 * persistence and reset, the quit screen and the store ball's effects. Most tests run against the
 * default hosts on port 9, so no server answers them.
 */
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void StartUpWithNoServerShowsTheSavedState() {
		Play.Start("Menu", () => {
			PlayerPrefs.SetInt("Coins", 1234);
			PlayerPrefs.SetInt("Tickets", 3);
			PlayerPrefs.SetString("PlayerName", "Ali");
			PlayerPrefs.SetFloat("PlayerRank", 2);
		});

		Assert.True(Play.Active("Pages/Home"));
		for (int i = 1; i <= 5; i++) {
			Assert.Equal("Mission " + i, Play.Text("UIGrid/Item-" + i + "/title"));
			Assert.Equal(Setting.GetMissionText(i - 1), Play.Text("UIGrid/Item-" + i + "/text"));
		}
		Assert.Equal(Localization.Get("MissionScore").Replace("[X]", "500"), Play.Text("UIGrid/Item-1/text"));
		Assert.Equal("1,234", Play.Text("Header/Coins"));
		Assert.Equal("3", Play.Text("Header/Tickets"));
		Assert.Equal("Ali", Play.Text("Header/PlayerName"));
		Assert.Equal("2", Play.Text("Header/RankNo"));
		Assert.Contains("User Info Error", Play.Output);
		Assert.Equal(1, PlayerPrefs.GetInt("Run"));
	}

	[Fact]
	public void SingleAsksForTheTutorialFirstThenOpensTheGameModes() {
		Play.Start();

		Play.Do("Menu BtnSingle");
		Assert.Equal(Localization.Get("TConfirm"), Play.Text("MessageBox/Popup/Text"));
		Play.Do("MessageBox Cancel", "wait 1");
		Assert.True(Play.Active("Pages/GameModes"));
		Assert.False(Play.Active("Pages/Home"));

		Play.Do("Menu BtnBack", "Menu BtnSingle", "wait 1");
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Assert.True(Play.Active("Pages/GameModes"));
	}

	[Fact]
	public void BackLeavesEachPageAndHomeAsksToQuit() {
		Play.Start();

		// Store, Setting and Achievement each return to Home on Escape after 0.2; TopList is
		// opened through ChangePage.
		foreach (string page in new[] { "BtnStore", "BtnSetting", "BtnAchievement" }) {
			Play.Do("Menu " + page, "wait 0.2", "key Escape");
			Assert.True(Play.Active("Pages/Home"));
		}
		Play.Do("Menu ChangePage TopList", "key Escape");
		Assert.True(Play.Active("Pages/Home"));
		Play.Do("key Escape");
		// Escape on Home asks EConfirm, and Cancel does not quit.
		Assert.Equal(Localization.Get("EConfirm"), Play.Text("MessageBox/Popup/Text"));
		Play.Do("MessageBox Cancel");
		Assert.False(Engine.quit);

		// Once a quit URL is set, Escape ends in Adunion's ExitGame, whose stub calls
		// Application.Quit.
		Setting.quitGameUrl = "market://details?id=net.solnozo.flickshootusa";
		Play.Do("key Escape");
		Assert.Contains("[Adunion] ExitGame", Play.Output);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void AModeLeadsToTheStoreAndPlayLoadsTheGame() {
		// Tutorial 1 skips the tutorial question, so BtnSingle leads straight to the modes.
		Play.Start("Menu", () => PlayerPrefs.SetInt("Tutorial", 1));

		Play.Do("Menu BtnSingle", "wait 0.2", "Menu BtnGameModes GameModes/TimeAttack");
		Assert.True(Play.Active("Pages/Store"));
		Assert.Equal("Time Attack", Play.Text("Store/Mode"));
		Play.Do("Menu BtnPlay", "wait 0.05");
		// The loading bar is at 0.3 after 0.05, checked to three decimals, and Game is loaded by
		// 0.25, outside tutorial mode.
		Assert.Equal(0.3f, Player.Find("Menu/UI/Loading/Foreground").GetComponent<UISprite>().fillAmount, 3);
		Play.Do("wait 0.2");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.False(Player.Find("Game").GetComponent<GameScript>().tutorialMode);
	}

	[Fact]
	public void LockedModesStayLockedAndTutorialBonusAndMissionPlayLoadTheGame() {
		Play.Start("Menu", () => PlayerPrefs.SetInt("Tickets", 0));

		// With no tickets, Practice is refused with PurchaseFailed and neither the pref nor the
		// mode changes.
		Play.Do("Menu BtnGameModes GameModes/Practice", "wait 0.1");
		Assert.Equal(Localization.Get("PurchaseFailed"), Play.Text("MessageBox/Popup/Text"));
		Assert.Equal(0, PlayerPrefs.GetInt("practice_mode"));
		Assert.Equal(GameModes.None, Setting.currentMode);

		// btnBonus with no tickets shows a message, and its Ok opens the ticket window; with one
		// ticket set, btnBonus loads Game in Bonus mode.
		Play.Do("MessageBox Ok", "Menu btnBonus", "MessageBox Ok");
		Assert.True(Player.Find("Ticket").GetComponent<TicketWidow>().isWindowOpen);
		Setting.playerTicket = 1;
		Play.Do("Menu btnBonus", "wait 0.2");
		Assert.Equal(GameModes.Bonus, Setting.currentMode);
		Assert.Equal("Game", Application.loadedLevelName);

		Play.Start();
		// The second mission item starts Challange mode with mission id 1, one less than its
		// position.
		Play.Do("Menu GoToMission UIGrid/Item-2", "wait 0.2");
		Assert.Equal(GameModes.Challange, Setting.currentMode);
		Assert.Equal(1, Setting.directMissionID);
		Assert.Equal("Game", Application.loadedLevelName);

		Play.Start();
		// Help followed by Ok loads Game in tutorial mode with the tutorial UI shown.
		Play.Do("Menu BtnHelp", "MessageBox Ok", "wait 0.2");
		Assert.True(Player.Find("Game").GetComponent<GameScript>().tutorialMode);
		Assert.True(Play.Active("Game/UI/Tutorial"));
	}

	[Fact]
	public void MissionsAreRewardedSkippedAndRenewed() {
		Play.Start("Menu", () => {
			// Mission 0 is marked done, so Item-1 starts with its reward button.
			PlayerPrefs.SetInt("MissionDone0", 1);
			PlayerPrefs.SetInt("CurrentBall", 16);
			PlayerPrefs.SetInt("PlayerXP", 900);
			PlayerPrefs.SetInt("Coins", 500);
		});

		Assert.True(Play.Active("Item-1/button-reward"));
		Play.Do("Menu SkipOrReward UIGrid/Item-1", "wait 1.5");
		// The reward takes coins from 500 to 2500 and the rank to 2, and hides the finished item.
		Assert.Equal("2500", Play.Text("Header/Coins"));
		Assert.Equal("2", Play.Text("Header/RankNo"));
		Assert.False(Play.Active("UIGrid/Item-1"));

		Setting.lastCoins = 999;
		Play.Do("Menu SkipOrReward UIGrid/Item-2");
		// With 999 coins, a skip shows an Ok-only message with 1000 in green color tags.
		Assert.Contains("[00FF00]1000[-]", Play.Text("MessageBox/Popup/Text"));
		Assert.Equal(MessageBoxType.OnlyOk, MessageBox.messageType);

		Setting.lastCoins = 5000;
		// With 5000 coins, skipping items 2 to 5 spends 4 × 1000, leaving 1000. The list then
		// starts at mission 6 and the cup count reads 5.
		for (int i = 2; i <= 5; i++) Play.Do("Menu SkipOrReward UIGrid/Item-" + i, "MessageBox Ok");
		Assert.Equal(1000, Setting.lastCoins);
		Assert.Equal("Mission 6", Play.Text("UIGrid/Item-1/title"));
		Assert.Equal("5", Play.Text("CupsNew/Label"));
	}

	[Fact]
	public void SettingsAreKeptAndResetStartsAsNew() {
		Play.Start();

		// Sound and music are switched off and the language set to Turkish, so mission 1's title
		// becomes "Görev 1".
		Play.Do("Menu ToggleSound", "Menu ToggleMusic", "Setting/Language set_value Turkish", "wait 0.5");
		Assert.Equal("Görev 1", Play.Text("UIGrid/Item-1/title"));
		Play.Do("type Header/PlayerName Bob", "Menu PlayerNameChanged");
		// Reloading Menu in the same data folder shows that sound, music and the typed name were
		// saved.
		Engine.LoadScene("Menu");
		Assert.True(Play.Active("Setting/Sound/Off"));
		Assert.True(Play.Active("Setting/Music/Off"));
		Assert.Equal("Bob", Play.Text("Header/PlayerName"));

		// Reset with Ok turns sound back on, restores the name "Player" and sets Run to 1 again.
		Play.Do("Menu BtnReset", "MessageBox Ok", "wait 0.1");
		Assert.True(Play.Active("Setting/Sound/On"));
		Assert.Equal("Player", Play.Text("Header/PlayerName"));
		Assert.Equal(1, PlayerPrefs.GetInt("Run"));
	}

	[Fact]
	public void TheQuitScreenOpensAndCloses() {
		Play.Start();
		QuitScreen quit = Player.Find("QuitScreen").GetComponent<QuitScreen>();

		// Opening plays popup_open; No plays popup_close without quitting, and Yes quits.
		Play.Do("QuitScreen BtnOpen");
		Assert.True(quit.isWindowOpen && quit.animation.IsPlaying("popup_open"));
		Play.Do("QuitScreen QuitNo");
		Assert.True(!quit.isWindowOpen && quit.animation.IsPlaying("popup_close"));
		Assert.False(Engine.quit);
		Play.Do("QuitScreen QuitYes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TheStoreBallShowsItsEffect() {
		Play.Start();
		Effects ball = Player.Find("Menu/Scene/Ball").GetComponent<Effects>();

		// Trail2 shows the trail tinted (0.4, 0.25, 0, 0.6); Fire then shows and plays the fire
		// and hides the trail.
		Play.Do("Menu/Scene/Ball ChangeEffect Trail2");
		Assert.True(ball.trailObj.activeSelf);
		Assert.Equal(new Color(0.4f, 0.25f, 0, 0.6f), ball.trailObj.renderer.material.GetColor("_TintColor"));
		Play.Do("Menu/Scene/Ball ChangeEffect Fire");
		Assert.True(ball.fireObj.activeSelf && ball.fire.isPlaying && !ball.trailObj.activeSelf);
	}
}
