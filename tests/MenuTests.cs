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
}
