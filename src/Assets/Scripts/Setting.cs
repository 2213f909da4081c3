/*
 * Global game state held in static members. Many values are properties that read and write
 * UserPrefs under fixed keys with defaults, so they persist between runs, while plain fields last
 * only for the process. Init must run first: it counts runs, builds the five store catalogs and
 * loads the active missions with their saved flags. Missions then advance five at a time and are
 * saved slot by slot.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public static class Setting {

	public static bool isInit;

	public static string playerId { get { return UserPrefs.GetString("PlayerId"); } set { UserPrefs.SetString("PlayerId", value); } }
	/// <summary>
	/// Unset keys fall back to the given defaults: name Player, 2000 coins, 1 ticket.
	/// </summary>
	public static string playerName { get { return UserPrefs.GetString("PlayerName", "Player"); } set { UserPrefs.SetString("PlayerName", value); } }
	/// <summary>
	/// A null value is saved as an empty string.
	/// </summary>
	public static string avatar_url { get { return UserPrefs.GetString("AvatarUrl"); } set { UserPrefs.SetString("AvatarUrl", value ?? string.Empty); } }
	public static string playerFB, country = string.Empty;
	public static Texture playerPhoto, playerFlag, EndGameAdImage;

	public static int lastCoins { get { return UserPrefs.GetInt("Coins", 2000); } set { UserPrefs.SetInt("Coins", value); } }
	public static int playerTicket { get { return UserPrefs.GetInt("Tickets", 1); } set { UserPrefs.SetInt("Tickets", value); } }
	public static int playerXP { get { return UserPrefs.GetInt("PlayerXP"); } set { UserPrefs.SetInt("PlayerXP", value); } }
	/// <summary>
	/// Stored as a float and truncated to an int when read.
	/// </summary>
	public static int playerRank { get { return (int)UserPrefs.GetFloat("PlayerRank", 1); } set { UserPrefs.SetFloat("PlayerRank", value); } }

	/// <summary>
	/// Plain statics reset only when the process restarts. GameScript clears gameEnded, gamePaused,
	/// shootEnded and currentBonus each time a game loads.
	/// </summary>
	public static GameModes currentMode;
	public static MenuPages currentPage = MenuPages.Home;
	public static GameBonus currentBonus;
	public static bool multiMode, replayMode, directMission, menuFromMission, updateMessageShown;
	public static int directMissionID = -1;
	public static bool gameEnded, gamePaused, shootEnded;

	public static StoreItem[] storeStadium, storeBall, storeSkin, storeJersey, storeCrampon;
	/// <summary>
	/// Selected indexes into the store arrays, 0 by default. StoreScript reads them.
	/// </summary>
	public static int currentStadium { get { return UserPrefs.GetInt("CurrentStadium"); } set { UserPrefs.SetInt("CurrentStadium", value); } }
	public static int currentBall { get { return UserPrefs.GetInt("CurrentBall"); } set { UserPrefs.SetInt("CurrentBall", value); } }
	public static int currentSkin { get { return UserPrefs.GetInt("CurrentSkin"); } set { UserPrefs.SetInt("CurrentSkin", value); } }
	public static int currentJersey { get { return UserPrefs.GetInt("CurrentJersey"); } set { UserPrefs.SetInt("CurrentJersey", value); } }
	public static int currentCrampon { get { return UserPrefs.GetInt("CurrentCrampon"); } set { UserPrefs.SetInt("CurrentCrampon", value); } }

	/// <summary>
	/// Five slots, filled by Init and GetNewForCompleteds.
	/// </summary>
	public static Mission[] activeMissions = new Mission[5];
	public static int missionIndex { get { return UserPrefs.GetInt("MissionIndex"); } set { UserPrefs.SetInt("MissionIndex", value); } }
	public static int levelCycle { get { return UserPrefs.GetInt("LevelCycle", 1); } set { UserPrefs.SetInt("LevelCycle", value); } }

	public static int loginBonusFacebook { get { return UserPrefs.GetInt("LoginBonusFacebook"); } set { UserPrefs.SetInt("LoginBonusFacebook", value); } }
	public static int loginBonusGoogle { get { return UserPrefs.GetInt("LoginBonusGoogle"); } set { UserPrefs.SetInt("LoginBonusGoogle", value); } }
	public static int firstPushId { get { return UserPrefs.GetInt("FirstPushId"); } set { UserPrefs.SetInt("FirstPushId", value); } }
	public static int secondPushId { get { return UserPrefs.GetInt("SecondPushId"); } set { UserPrefs.SetInt("SecondPushId", value); } }
	public static int firstPushTime { get { return UserPrefs.GetInt("FirstPushTime", 86400); } set { UserPrefs.SetInt("FirstPushTime", value); } }
	public static int secondPushTime { get { return UserPrefs.GetInt("SecondPushTime", 604800); } set { UserPrefs.SetInt("SecondPushTime", value); } }

	public static string admob_android_inter_ad = "ca-app-pub-0000000000000000/0000000000";
	public static string admob_ios_inter_ad = "ca-app-pub-0000000000000000/0000000001";
	public static int is_admob_enabled = 1, admob_show_frequency = 1;
	public static bool isEndGameAdEnabled;
	public static string EndGameAdImageUrl = string.Empty, EndGameAdTargetUrl = string.Empty, quitGameUrl = string.Empty;

	public static bool IAPReady;
	public static Dictionary<string, string> iapPrices = new Dictionary<string, string>();

	public static void Init () {

		isInit = true;
		// Counts launches in the Run key.
		UserPrefs.SetInt("Run", UserPrefs.GetInt("Run", 0) + 1);

		storeStadium = Items("Texture/stadiums/stadium_", 5);
		// Item paths end in their index: ball_0 to ball_26.
		storeBall = Items("Texture/balls/ball_", 27);
		storeSkin = Items("Texture/skins/skin_", 5);
		storeJersey = Items("Texture/jerseys/jersey_", 5);
		storeCrampon = Items("Texture/crampons/crampon_", 5);

		for (int i = 0; i < 5; i++) {
			activeMissions[i] = ActiveMission(i);
			// Saved flags belong to the slot, not to a particular mission.
			activeMissions[i].hasDone = UserPrefs.GetInt("MissionDone" + i);
			activeMissions[i].hasRewardGiven = UserPrefs.GetInt("MissionReward" + i);
		}

	}

	private static Mission ActiveMission ( int index ) {
		// Slot index reads entry missionIndex + index, so missionIndex + 4 must stay inside
		// MissionList. The copy keeps progress off the shared template.
		Mission m = Mission.MissionList[missionIndex + index];
		return new Mission(m.mode, m.text, m.target);
	}

	private static StoreItem[] Items ( string path, int count ) {
		StoreItem[] items = new StoreItem[count];
		for (int i = 0; i < count; i++) items[i] = new StoreItem(path + i);
		return items;
	}

	public static void SaveData () {

		for (int i = 0; i < 5; i++) {
			UserPrefs.SetInt("MissionDone" + i, activeMissions[i].hasDone);
			UserPrefs.SetInt("MissionReward" + i, activeMissions[i].hasRewardGiven);
		}

	}

	public static string GetMissionText ( int index ) {
		// For a mission with target 500, the [X] in its localized text becomes 500.
		return Localization.Get(activeMissions[index].text).Replace("[X]", activeMissions[index].target.ToString());
	}

	public static void CompleteMission ( int index ) {
		activeMissions[index].hasDone = 1;
		// Saves all five slots, not just this one.
		SaveData();
	}

	public static void GetNewForCompleteds () {

		// With ten missions, 0 moves to 5, and 5 moves to 10, which wraps to 0 and raises
		// levelCycle.
		missionIndex += 5;
		if (missionIndex >= Mission.MissionList.Length) {
			missionIndex = 0;
			levelCycle += 1;
		}
		// Fresh copies start with both flags at 0, and SaveData writes those zeros over the old
		// slots.
		for (int i = 0; i < 5; i++) activeMissions[i] = ActiveMission(i);
		SaveData();

	}

	public static void UnlockAchievement ( int index ) {
		// Ids are achievement_ followed by the index.
		PlayGameServices.unlockAchievement("achievement_" + index, true);
	}

	public static void HideAdMob () {
		AdMob.destroyBanner();
	}
}
