/*
 * Runs the main menu scene. Awake performs startup work guarded by the static Setting.isInit flag,
 * covering analytics, sign-in, ad preload and notification scheduling, and then Init restores the
 * page, the mission list and the character's look. ChangePage hides the shared panels and shows
 * the ones for a MenuPages value, and BtnBack walks back through currentPage, gotoModes and any
 * open dialogs. Player data goes to the server through GetUserInfo and comes back through
 * WaitForUserInfo, which writes into Setting and redraws labels with RefreshUserInfo. Game starts
 * pass through LoadLevel, whose progress Update shows on the loading bar.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Prime31;
using OldPrime31;

public class MenuScript : MonoBehaviour {
	public GameObject ball, stadium, player, container;
	public UICamera menuCamera;
	public UILabel playerName;
	public UISprite playerRank, playerRankBar;
	public UILabel playerRankNo;
	public Material playerPhoto;
	public UITexture playerPhotoTexture;
	public GameObject infoWaiting, rateGift;
	public UILabel coinsLabel, ticketsLabel;
	public StoreScript storeScript;
	public Achievement achievementScript;
	public TopListScript toplistScript;
	public UILabel gameModeLabel, multiStatus, roomListLabel, friendListLabel;
	public PurchaseScript purchaseScript;
	public TicketWidow ticketScript;
	public SalesWindow salesWindowScript;
	public QuitScreen quitScreen;
	public UITexture quitImage;
	public UILabel bonusTickeLabel;
	public GameObject backButton, background, playerMenu, homePage, gameModes, multiPage, missions, toplistPage, settingPage, storePage, storeButtons, roomList, roomItem, roomPanel, roomArena, roomCam, friendList, friendItem, friendPanel, friendArena, friendCam, loading, storeNew, cupsNew, blockLock, allstarLock;
	public UILabel blockLabel, allstarLabel;
	public UILabel fbConnect;
	public UILabel tournamentLevel;
	public UIPopupList languageList;
	public GameObject musicButton, soundButton;
	public MenuFooter menuFooter;
	public GameObject login;
	public SoundManager soundManager;
	/// <summary>
	/// Page last made current by ChangePage, which BtnBack dispatches on. ChangePage skips its
	/// click sound while this is MenuPages.None.
	/// </summary>
	[HideInInspector]
	public MenuPages currentPage;
	
	/// <summary>
	/// Name of the scene being loaded. It is non-empty only after LoadLevel, which also sets loaded
	/// in the same call, so Update can read loaded.progress whenever this is set.
	/// </summary>
	private string loadLevel = string.Empty;
	/// <summary>
	/// True when the store was opened from Home before a mode was picked. Picking a mode then plays
	/// at once, Back from the store returns Home, and Back from the modes page returns to the
	/// store. Showing Home clears it, and so does opening the modes page from Home.
	/// </summary>
	private bool gotoModes = false;
	
	public MultiPlayerMenu multiMenu;
	public MultiPlayer multiPlayer;
	
	public GameObject header;
	
	/// <summary>
	/// Async scene load started by LoadLevel; Update copies its progress into the loading bar every
	/// frame.
	/// </summary>
	private AsyncOperation loaded;
	
	/// <summary>
	/// Both flags are read and then cleared by GoogleLogin, which uses them to decide whether to
	/// open achievements or leaderboards after sign-in.
	/// </summary>
	private bool fromTopList = false;
	private bool fromAchievements = false;
	
	public GoogleAnalyticsV3 googleAnalytics;
	
	/// <summary>
	/// Animates the popup closed only while its Popup child has a non-zero scale, so an already
	/// closed popup is not animated again.
	/// </summary>
	public void CloseLogin() {
		if(login.transform.Find("Popup").localScale != Vector3.zero) login.animation.Play("popup_close");
	}
	
	private void Awake() {
		// Resets the global time scale to normal, which WaitForSeconds in SinglePlayer depends on.
		Time.timeScale = 1.0f;
		Application.targetFrameRate = 60;
		Screen.orientation = ScreenOrientation.Portrait;
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		soundManager.PlayMusic(0.7f);
		
		// A saved language wins; the device's system language name is the fallback when none was
		// stored.
		languageList.value = UserPrefs.GetString("Language", Application.systemLanguage.ToString());
		
		// The block runs once per process because Setting.isInit stays set across scene reloads.
		// WaitForReset clears it, so a data reset repeats this setup.
		if(!Setting.isInit) {
			Setting.Init();
			googleAnalytics.StartSession();
			
			FacebookCombo.init();
			
			registerForPushNotifications();
			
			PlayGameServices.init("YOUR_PLAY_GAMES_CLIENT_ID", true, true, true);
			
			// An interstitial is preloaded only while the no_ads pref is 0 and none is already
			// waiting.
			if(UserPrefs.GetInt("no_ads", 0) == 0 && !AdMob.isInterstitalReady()) {
				AdMob.requestInterstital(Setting.admob_android_inter_ad, Setting.admob_ios_inter_ad);
			}
			
			RateControl();
			
			// Explicit sign-in is used only when neither session is active, and only on runs 1–3
			// or when the run count modulo 3 is 1. For example, run 4 (4 % 3 = 1) and run 7
			// prompt, while runs 5 and 6 try silent sign-in.
			if(!PlayGameServices.isSignedIn() && !FacebookCombo.isSessionValid()) {
				if(UserPrefs.GetInt("Run", 1) < 4 || UserPrefs.GetInt("Run", 1) % 3 == 1) {
					PlayGameServices.authenticate();
				}
				else PlayGameServices.attemptSilentAuthentication();
			}
			else PlayGameServices.attemptSilentAuthentication();
			
			// The two previously scheduled notifications are cancelled by their stored ids first.
			// Then a daily one and a weekly one are scheduled from the server-supplied times, and
			// the new ids are kept so the next startup can cancel them in turn.
			if(Setting.firstPushId != 0) EtceteraAndroid.cancelNotification(Setting.firstPushId);
			if(Setting.secondPushId != 0) EtceteraAndroid.cancelNotification(Setting.secondPushId);
			Setting.firstPushId = EtceteraAndroid.scheduleNotification((long)Setting.firstPushTime, "Flick Shoot UK", Localization.Get("pushMessage"), Localization.Get("pushMessage"), "daily");
			Setting.secondPushId = EtceteraAndroid.scheduleNotification((long)Setting.secondPushTime, "Flick Shoot UK", Localization.Get("pushMessage"), Localization.Get("pushMessage"), "weekly");
		}
		
		googleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("Main Menu"));
		
		// Hides any banner that was showing, then builds the menu state in Init.
		Setting.HideAdMob();
		Init();
	}
	
	/// <summary>
	/// Syncs the login button text and the Loged pref with the live Facebook or Play Games session.
	/// It then refreshes price labels from any IAP prices already cached.
	/// </summary>
	private void Start () {
		if(FacebookCombo.isSessionValid() || PlayGameServices.isSignedIn()) {
			fbConnect.text = Localization.Get("logout");
			UserPrefs.SetInt("Loged", 1);
		}
		else {
			fbConnect.text = Localization.Get("btnLogin");
			UserPrefs.SetInt("Loged", 0);
		}
		GameObject.Find("PriceUpdater").GetComponent<PriceUpdater>().updatePrice();
	}
	
	void Update () {
		// Escape is also what the Android back key reports in Unity, so hardware back is routed
		// into BtnBack.
		if(Input.GetKeyUp(KeyCode.Escape)) BtnBack();
		
		// loaded is assigned in the same LoadLevel call that sets loadLevel, so the progress read
		// is valid here.
		if(loadLevel != string.Empty) {
			loading.transform.Find("Foreground").GetComponent<UISprite>().fillAmount = loaded.progress;
		}
	}
	
	#region Push Notification
	/// <summary>
	/// Android only. When GCM registration succeeds, the handler posts the player id, token,
	/// language and platform to the push server.
	/// </summary>
	private void registerForPushNotifications() {
		if(Application.platform != RuntimePlatform.Android) return;
		
		GoogleCloudMessagingManager.registrationSucceededEvent += (obj) => {
			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("player_id", Setting.playerId);
			wwwForm.AddField("token", obj);
			wwwForm.AddField("package_name", "net.solnozo.flickshootusa");
			wwwForm.AddField("version", 100);
			wwwForm.AddField("lang", UserPrefs.GetString("Language"));
			wwwForm.AddField("os", Application.platform.ToString());
			
			WWW reg = new WWW("http://api.flickshoot.example/push.php", wwwForm);
			StartCoroutine(PushRegister(reg));
		};
		
		GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
	}
	
	/// <summary>
	/// Only waits for the registration request to finish; the reply is never read.
	/// </summary>
	private IEnumerator PushRegister(WWW www) {
		yield return www;
	}
	
	public void pushNotificationReceived(string jsonData) {
	}
	
	#endregion
	
	private void Init () {
		// Volumes and toggle sprites are set from prefs before ChangePage below can play its click
		// sound.
		OnSoundChange();
		OnMusicChange();

		// A MultiPlayer object found here was left over from an earlier multiplayer session. The
		// menu then goes Home and drops that connection instead of reopening the stored page.
		GameObject multiPlayer = GameObject.Find("MultiPlayer");
		if(multiPlayer != null) {
			Setting.currentPage = MenuPages.Home;
			ChangePage(Setting.currentPage);
			multiPlayer.GetComponent<MultiPlayer>().Disconnect();
		}
		else if(Setting.menuFromMission) {
			ChangePage(MenuPages.Achievement);
			Setting.menuFromMission = false;
		}
		else ChangePage(Setting.currentPage);
		
		// The bonus marker on a login button is hidden once that login bonus has been paid.
		if(Setting.loginBonusFacebook == 1) login.transform.Find("Popup/facebook-button/Sprite").gameObject.SetActive(false);
		if(Setting.loginBonusGoogle == 1) login.transform.Find("Popup/google-button/Sprite").gameObject.SetActive(false);
		
		if(UserPrefs.GetInt("store_rating", 0) == 1) menuFooter.HideRateGift();

		GetUserInfo();
		RefreshUserInfo(false);
		
		// The first skinned mesh under player must have at least four materials. They take, in
		// order, the boot texture, the shorts (short_ plus the jersey index), the jersey texture
		// and the skin texture from the current store choices.
		SkinnedMeshRenderer charRenderer = player.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
		charRenderer.renderer.materials[0].SetTexture("_MainTex", Resources.Load(Setting.storeCrampon[Setting.currentCrampon].texture) as Texture);
		charRenderer.renderer.materials[1].SetTexture("_MainTex", Resources.Load("Texture/jerseys/short_" + Setting.currentJersey) as Texture);
		charRenderer.renderer.materials[2].SetTexture("_MainTex", Resources.Load(Setting.storeJersey[Setting.currentJersey].texture) as Texture);
		charRenderer.renderer.materials[3].SetTexture("_MainTex", Resources.Load(Setting.storeSkin[Setting.currentSkin].texture) as Texture);
		
		FillMissions();
	}
	
	/// <summary>
	/// Refreshes the five mission slots and the badge that counts missions still waiting for their
	/// reward.
	/// </summary>
	private void FillMissions() {
		int num = 0;
		// Counts active missions whose reward has not been given yet.
		for(int i=0; i<5; i++) {
			num = Setting.activeMissions[i].hasRewardGiven == 0 ? num + 1 : num;
		}
		// When all five rewards are paid, Setting.GetNewForCompleteds replaces them, and the badge
		// then shows 5.
		if(num == 0) {
			Setting.GetNewForCompleteds();
			num = 5;
		}
		
		// The reward, and also the skip price, rises by 1000 for every 5 missions overall, using
		// integer division. For example, with levelCycle 1 and missionIndex 12: 12 / 5 = 2, plus 1
		// is 3, times 1000 gives 3000.
		int cost = (((Setting.missionIndex + (Setting.levelCycle-1) * Mission.MissionList.Length) / 5) + 1) * 1000;
		for(int i=0; i<5; i++) {
			Transform t = missions.transform.Find("Scroll View/UIGrid/Item-" + (i+1));
			
			// The shown number counts across cycles. Slot i is missionIndex + i + 1 plus one full
			// MissionList length for each completed cycle.
			t.Find("title").GetComponent<UILabel>().text = Localization.Get("btnMissons") + " " + (Setting.missionIndex + i + 1 + (Setting.levelCycle-1) * Mission.MissionList.Length).ToString();
			t.Find("text").GetComponent<UILabel>().text = Setting.GetMissionText(i);
			
			t.gameObject.SetActive(true);
			
			// A slot has three states. Done and paid hides the item. Done but unpaid shows only
			// the reward button. Not done shows play and skip.
			if(Setting.activeMissions[i].hasDone == 1) {
				t.Find("cup").GetComponent<UISprite>().color = Color.yellow;
				
				if(Setting.activeMissions[i].hasRewardGiven == 1) t.gameObject.SetActive(false);
				else {
					t.Find("button-play").gameObject.SetActive(false);
					t.Find("button-skip").gameObject.SetActive(false);
					t.Find("button-reward").gameObject.SetActive(true);
				}
			}
			else {
				t.Find("cup").GetComponent<UISprite>().color = Color.white;
				t.Find("button-play").gameObject.SetActive(true);
				t.Find("button-skip").gameObject.SetActive(true);
				t.Find("button-reward").gameObject.SetActive(false);
			}
			
			t.Find("xp").GetComponent<UILabel>().text = "+ 200 XP";
			t.Find("mp").GetComponent<UILabel>().text = cost.ToString() + " MP";
		}
		
		// Lays the grid out again after the items above were shown or hidden.
		missions.transform.Find("Scroll View/UIGrid").GetComponent<UIGrid>().Reposition();
		cupsNew.transform.Find("Label").GetComponent<UILabel>().text = num.ToString();
		cupsNew.SetActive(true);
	}
	
	/// <summary>
	/// The OK handler is attached after Show, so a Yes answer leads to the rating flow in
	/// purchaseScript.
	/// </summary>
	private void displayRatingPopup() {
		MessageBox.Show(Localization.Get("rateText"), MessageBoxType.YesNo, AlertType.Question);
		MessageBox.messageOk += delegate {
			purchaseScript.BtnRate();
		};
	}
	
	/// <summary>
	/// Handles both the reward button and the skip button of a mission slot. It tells them apart by
	/// whether the mission is done.
	/// </summary>
	public void SkipOrReward(UnityEngine.Object o) {
		// The index comes from the object's name. For example, "Item-3" splits to "3", giving
		// index 2.
		int mIndex = int.Parse(o.name.Split('-')[1]) - 1;
		int missionCost = (((Setting.missionIndex + (Setting.levelCycle-1) * Mission.MissionList.Length) / 5) + 1) * 1000;
		
		// Reward path. The mission is marked paid and saved before coins are added.
		if(Setting.activeMissions[mIndex].hasDone == 1) {
			Setting.activeMissions[mIndex].hasRewardGiven = 1;
			Setting.SaveData();
			int xpBoost = 1;
			// Balls 16, 17, 24 and 26 double the coin reward, so a 3000 reward pays 6000.
			if(Setting.currentBall == 16 || Setting.currentBall == 17 || Setting.currentBall == 24 || Setting.currentBall == 26) xpBoost = 2;
			Setting.lastCoins += missionCost * xpBoost;
			
			missions.transform.Find("Scroll View/particle").particleSystem.Play();
			// Counts the label up from the old balance to the new one.
			StartCoroutine(CountCoins(Setting.lastCoins - missionCost * xpBoost, Setting.lastCoins, 1.0f));
			
			soundManager.PlayCoinSound(1.0f);
			
			// Balls 18, 19, 24 and 26 double the XP to 400; others give 200.
			if(Setting.currentBall == 18 || Setting.currentBall == 19 || Setting.currentBall == 24 || Setting.currentBall == 26) Setting.playerXP += 400;
			else Setting.playerXP += 200;
			// Rank r needs r × 1000 total XP, and at most one rank is gained per call. For
			// example, rank 3 with 2900 + 200 = 3100 ≥ 3000 becomes rank 4, and the bar fills to 1
			// and then resets to 0.
			int playerNeedXP = Setting.playerRank * 1000;
			if(Setting.playerXP >= playerNeedXP) {
				Setting.playerRank += 1;
				playerRankNo.text = Setting.playerRank.ToString("0");
				playerRank.transform.particleSystem.Play();
				soundManager.PlayOneShot(soundManager.levelUpSound);
				
				StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, 1.0f, 0.5f));
			}
			else {
				// Bar fraction is the XP earned inside the current rank. For example, rank 3 with
				// 2400 XP gives (2400 − 2000) / 1000 = 0.4.
				float val = (Setting.playerXP - (Setting.playerRank - 1) * 1000) * 1.0f / 1000.0f;
				StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, val, 0.5f));
			}
			
			// Analytics are sent only for every tenth overall mission number.
			if((Setting.missionIndex + mIndex + 1) % 10 == 0) {
				googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Missions").SetEventAction("Get Reward").SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1)).SetEventLabel(missionCost.ToString()));
			}
			
			FillMissions();
		}
		else {
			// Skip path. The player must hold at least the reward amount in coins, which is the
			// skip price.
			if(Setting.lastCoins < missionCost) {
				MessageBox.Show(Localization.Get("skipNotEnough").Replace("[X]", "[00FF00]" + missionCost.ToString() + "[-]"), MessageBoxType.OnlyOk, AlertType.Coin);
			}
			else {
				MessageBox.Show(Localization.Get("skipMission").Replace("[X]", "[00FF00]" + missionCost.ToString() + "[-]"), MessageBoxType.YesNo, AlertType.Coin);
				
				// The OK handler completes the mission, charges the price and pays a flat 200 XP
				// with no ball bonus, then applies the same rank-up rule as the reward path.
				MessageBox.messageOk += delegate {
					Setting.CompleteMission(mIndex);
					
					Setting.lastCoins -= missionCost;
					coinsLabel.text = String.Format("{0:n0}", Setting.lastCoins);
					
					Setting.activeMissions[mIndex].hasRewardGiven = 1;
					Setting.SaveData();
					
					Setting.playerXP += 200;
					int playerNeedXP = Setting.playerRank * 1000;
					if(Setting.playerXP >= playerNeedXP) {
						Setting.playerRank += 1;
						
						soundManager.PlayOneShot(soundManager.levelUpSound);
						playerRankNo.text = Setting.playerRank.ToString("0");
						playerRank.transform.particleSystem.Play();
						
						StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, 1.0f, 0.5f));
					}
					else {
						float val = (Setting.playerXP - (Setting.playerRank - 1) * 1000) * 1.0f / 1000.0f;
						StartCoroutine(FillTheBar(playerRankBar, playerRankBar.fillAmount, val, 0.5f));
					}
					
					if((Setting.missionIndex + mIndex + 1) % 10 == 0) {
						googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Missions").SetEventAction("Skip").SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1)).SetEventValue( ((Setting.missionIndex / 5)+1) * Setting.levelCycle * 1000 ));
					}
					
					FillMissions();
				};
			}
		}
	}
	
	/// <summary>
	/// Steps the label by about one 60th of the difference per frame, so time 1.0 takes roughly 60
	/// frames. For example, 1000 to 4000 steps by 50. The final assignment fixes any overshoot.
	/// Labels during the count have no thousands separators.
	/// </summary>
	private IEnumerator CountCoins(int from, int to, float time) {
		TweenScale.Begin(coinsLabel.gameObject, 0.5f, Vector3.one * 1.5f);
		
		int step = to - from;
		int count = from;
		int dif = (int) (step / (time * 60));
		while(count < to) {
			count += dif;
			coinsLabel.text = count.ToString();
			yield return new WaitForEndOfFrame();
		}
		
		coinsLabel.text = to.ToString();
		TweenScale.Begin(coinsLabel.gameObject, 0.5f, Vector3.one);
	}
	
	/// <summary>
	/// Spreads the change over 60 × time frames. For example, time 0.5 gives 30 frames, and 0.4 to
	/// 1.0 moves by 0.02 per frame.
	/// </summary>
	public IEnumerator FillTheBar(UISprite bar, float from, float to, float time) {
		int step = (int) (60 * time);
		bar.fillAmount = from;
		float inc = (to - from) / step * 1.0f;
		for(int i=0; i<step; i++) {
			bar.fillAmount += inc;
			yield return new WaitForEndOfFrame();
		}
		
		// A fill to exactly 1 means a rank-up, so the bar is emptied one frame later for the new
		// rank.
		if(to == 1.0f) {
			yield return new WaitForEndOfFrame();
			bar.fillAmount = 0.0f;
		}
	}
	
	/// <summary>
	/// Starts a bonus game, which needs at least one ticket. Without one, OK on the notice opens
	/// the ticket window.
	/// </summary>
	public void btnBonus() {
		Debug.Log("+++ MenuScript.BtnBonus()");

		// Full-screen ad request made before the ticket check, so it happens even when no game
		// starts.
		Adunion4Unity.Instance.ShowFullScreenAd("17");
		
		if(Setting.playerTicket < 1) {
			MessageBox.Show(Localization.Get("noTicket"), MessageBoxType.OnlyOk, AlertType.Question);
			
			MessageBox.messageOk += delegate {
				GameObject.Find("Ticket").GetComponent<TicketWidow>().BtnOpenTicket();
			};
		}
		else {
			Setting.replayMode = false;
			Setting.multiMode = false;
			
			// Applies the current store selections before the game scene loads.
			storeScript.ChangeStadium(true);
			storeScript.ChangeJersey(true);
			storeScript.ChangeBall(true);
			
			Setting.directMission = false;
			Setting.directMissionID = -1;
			Setting.currentMode = GameModes.Bonus;
			
			LoadLevel("Game");
		}
	}
	
	/// <summary>
	/// Plays the mission in the clicked slot. directMissionID carries the slot index into the game
	/// scene, unlike btnBonus and BtnPlay, which set it to −1.
	/// </summary>
	public void GoToMission(UnityEngine.Object o) {
		int mIndex = int.Parse(o.name.Split('-')[1]) - 1;
		GameModes mode = Setting.activeMissions[mIndex].mode;
		
		Setting.currentMode = mode;
		
		Setting.replayMode = false;
		Setting.multiMode = false;
		
		storeScript.ChangeStadium(true);
		storeScript.ChangeJersey(true);
		storeScript.ChangeBall(true);
		
		Setting.directMission = true;
		Setting.directMissionID = mIndex;
		
		if((Setting.missionIndex + mIndex + 1) % 10 == 0) {
			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Missions").SetEventAction("Play").SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1)));
		}
		
		LoadLevel("Game");
	}
	
	public void PlayerNameChanged() {
		// Removes '|', the same character WaitForUserInfo splits server replies on, before the
		// name is stored and sent.
		Setting.playerName = playerName.text.Replace("|", string.Empty);
		UserPrefs.SetString("PlayerName", Setting.playerName);
		
		GetUserInfo();
	}
	
	/// <summary>
	/// Counts menu startups in RateQuest while the game is unrated, and shows the rating prompt
	/// when the count is 3, 7, 10, 20, 35 or 50.
	/// </summary>
	private void RateControl() {
		if(UserPrefs.GetInt("Rated", 0) == 0) {
			int quest = UserPrefs.GetInt("RateQuest", 0);
			
			if(quest == 3 || quest == 7 || quest == 10 || quest == 20 || quest == 35 || quest == 50 ) {
				displayRatingPopup();
			}
			else if(quest > 75) {
				UserPrefs.SetInt("RateQuest", 0);
			}
			
			
			UserPrefs.SetInt("RateQuest", quest + 1);
		}
	}
	
	public void btnGoogleLogin() {
		Debug.Log("+++ MenuScript.btnGoogleLogin()");
	}
	
	/// <summary>
	/// Play Games sign-in success handler. The first success pays a 10000-coin bonus once, tracked
	/// by loginBonusGoogle. Name and avatar are then taken from the Play Games profile and sent to
	/// the server.
	/// </summary>
	private void GoogleLogin(string param) {
		Debug.Log("Google Login success " + param);
		
		UserPrefs.SetInt("Loged", 1);
		
		fbConnect.text = Localization.Get("logout");
		
		if(Setting.loginBonusGoogle == 0) {
			Setting.lastCoins += 10000;
			Setting.loginBonusGoogle = 1;
			login.transform.Find("Popup/google-button/Sprite").gameObject.SetActive(false);

			purchaseScript.ButtonFree();
		}

		Setting.playerName = PlayGameServices.getLocalPlayerInfo().name;
		
		// An empty avatar URL keeps the previous one.
		if(!string.IsNullOrEmpty(PlayGameServices.getLocalPlayerInfo().avatarUrl)) {
			Setting.avatar_url = PlayGameServices.getLocalPlayerInfo().avatarUrl;
		}
		
		GetUserInfo();
		CloseLogin();
		
		if(fromAchievements) PlayGameServices.showAchievements();
		else if(fromTopList) PlayGameServices.showLeaderboards();
		
		fromAchievements = false;
		fromTopList = false;
		
		// Signing in while the local clock hour is 2 unlocks achievement 3.
		int hour = System.DateTime.Now.Hour;
		if(hour == 2) {
			Setting.UnlockAchievement(3);
		}
	}
	
	private void GoogleLoginFailed(string error) {
		Debug.Log("Google Login fail " + error);
		
		CloseLogin();
	}
	
	/// <summary>
	/// Subscriptions are made here and removed in OnDisable, so handlers do not stay on the static
	/// events after this menu is disabled.
	/// </summary>
	void OnEnable() {
		GoogleIABManager.billingSupportedEvent += billingSupported;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		
		GPGManager.authenticationSucceededEvent += GoogleLogin;
		GPGManager.authenticationFailedEvent += GoogleLoginFailed;
		
		GoogleCloudMessagingManager.notificationReceivedEvent += OpenFromNotification;
		
		FacebookManager.sessionOpenedEvent += FacebookLogin;
		FacebookManager.loginFailedEvent += FacebookLoginFailed;
	}
	
	void OnDisable() {
		GoogleIABManager.billingSupportedEvent -= billingSupported;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		
		GPGManager.authenticationSucceededEvent -= GoogleLogin;
		GPGManager.authenticationFailedEvent -= GoogleLoginFailed;

		GoogleCloudMessagingManager.notificationReceivedEvent -= OpenFromNotification;

		FacebookManager.sessionOpenedEvent -= FacebookLogin;
		FacebookManager.loginFailedEvent -= FacebookLoginFailed;
	}

	void billingNotSupportedEvent(string error) {
		Debug.Log("billingNotSupportedEvent: " + error);
	}
	
	/// <summary>
	/// Restores purchases. Products with ids starting "ticket" or "mp" are consumed so they can be
	/// bought again. Any other product except "starterpack" is completed through purchaseScript.
	/// </summary>
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {	
		Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		
		List<string> consumeSkus = new List<string>();
		
		for(int i=0; i<purchases.Count; i++) {
			if(purchases[i].productId.StartsWith("ticket") || purchases[i].productId.StartsWith("mp")) consumeSkus.Add(purchases[i].productId);
			else if(purchases[i].productId != "starterpack") {
				purchaseScript.CompletePurchase(true, purchases[i].productId, true);
			}
		}
		
		// All consumable ids collected above are consumed in one call; the list may be empty.
		GoogleIAB.consumeProducts(consumeSkus.ToArray());
	}
	
	void queryInventoryFailedEvent(string error) {
		Debug.Log("queryInventoryFailedEvent: " + error);
	}
	
	/// <summary>
	/// Once billing works, product data is requested. Each product's price is stored by id,
	/// IAPReady is set, and the price labels are redrawn.
	/// </summary>
	void billingSupported() {
		Debug.Log("billing supported");
		GoogleIAB.enableLogging(true);

		IAP.requestProductData(purchaseScript.IAPids, purchaseScript.IAPids, (productList) => {
			Setting.IAPReady = true;
			foreach(IAPProduct product in productList) {
				Setting.iapPrices[product.productId] = product.price;
			}
			GameObject.Find("PriceUpdater").GetComponent<PriceUpdater>().updatePrice();
		});
	}
	
	#region  Push Notification
	/// <summary>
	/// Logs a push click to analytics with the notification's extra data as the label.
	/// </summary>
	private void OpenFromNotification(string extraData) {	// from GCM
		Debug.Log("Will log notification click");
		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Push").SetEventAction("Clicked").SetEventLabel(extraData));
	}
#endregion
	
	private void LikeControl() {
		// Asks for a like at most once. It needs a Facebook session and a run count above 3, and
		// Liked is set whatever the answer.
		if(UserPrefs.GetInt("Liked", 0) == 0 && UserPrefs.GetInt("Run", 0) > 3 && FacebookCombo.isSessionValid()) {
			MessageBox.Show(Localization.Get("FBMsgLike").Replace("[X]", "250"), MessageBoxType.OkCancel, AlertType.Info);
			
			MessageBox.messageOk += delegate {
				purchaseScript.BtnLike();
			};
			
			UserPrefs.SetInt("Liked", 1);
		}
	}
	
	public void BtnFBLogin() {
		Debug.Log("+++ MenuScript.BtnFBLogin()");
	}
	
	public void btnLogin() {
		Debug.Log("+++ MenuScript.btnLogin()");
	}
	
	/// <summary>
	/// Facebook login success handler. The first success pays a 5000-coin bonus once, tracked by
	/// loginBonusFacebook.
	/// </summary>
	public void FacebookLogin() {
		CloseLogin();
		Debug.Log("facebook login success");
		
		UserPrefs.SetInt("Loged", 1);
		
		if(Setting.loginBonusFacebook == 0) {
			Setting.lastCoins += 5000;
			Setting.loginBonusFacebook = 1;
			login.transform.Find("Popup/facebook-button/Sprite").gameObject.SetActive(false);
		}
		
		// The profile request sets the name and a 256×256 avatar URL built from the profile id,
		// then resends user info. An error or null result leaves everything unchanged.
		Prime31.Facebook.instance.getMe( (string error, FacebookMeResult result) => {
			if(error != null || result == null) return;
			
			Setting.playerName = result.name;
			Setting.avatar_url = "http://graph.facebook.com/" + result.id + "/picture?width=256&height=256";
			GetUserInfo();
			purchaseScript.ButtonFree();
		});
		
		fbConnect.text = Localization.Get("logout");
	}
	
	/// <summary>
	/// Still resends user info after a failed login, so labels and the photo are redrawn from
	/// current state.
	/// </summary>
	private void FacebookLoginFailed(Prime31.P31Error obj) {
		Debug.Log("facebook login fail");
		
		CloseLogin();
		
		GetUserInfo();
	}
	
	#region Requests With Hashtable
	/// <summary>
	/// Posts the player's profile and balance to the server with cmd "info"; WaitForUserInfo
	/// handles the reply.
	/// </summary>
	public void GetUserInfo() {
		WWWForm wwwForm = new WWWForm();
		// The check code is the MD5 of a fixed key joined with the player id, so it changes
		// whenever playerId changes.
		wwwForm.AddField("secure_code", Security.Md5Sum("YOUR_SECURE_KEY" + Setting.playerId));
		wwwForm.AddField("player_id", Setting.playerId);
		wwwForm.AddField("version", 100);
		wwwForm.AddField("lang", UserPrefs.GetString("Language"));
		wwwForm.AddField("platform", Application.platform.ToString());
		wwwForm.AddField("cmd", "info");
		wwwForm.AddField("avatar_url", Setting.avatar_url);
		// Without a Facebook session a fixed token is sent. google_id is added only while signed
		// in to Play Games.
		if(FacebookCombo.isSessionValid()) wwwForm.AddField("fb_token", FacebookCombo.getAccessToken());
		else wwwForm.AddField("fb_token", "test");
		if(PlayGameServices.isSignedIn()) wwwForm.AddField("google_id", PlayGameServices.getLocalPlayerInfo().playerId);
		wwwForm.AddField("name", Setting.playerName);
		wwwForm.AddField("level", Setting.playerRank);
		wwwForm.AddField("coin", Setting.lastCoins);
		
		WWW info = new WWW("http://api.flickshoot.example/userNew.php", wwwForm);
		StartCoroutine(WaitForUserInfo(info));
	}
	
	/// <summary>
	/// Shows the waiting indicator and sets the skin-based default photo before the reply arrives.
	/// </summary>
	private IEnumerator WaitForUserInfo(WWW www) {
		infoWaiting.SetActive(true);
		
		Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
		
		playerPhoto.mainTexture = Setting.playerPhoto;
		playerPhotoTexture.mainTexture = Setting.playerPhoto;
		
		yield return www;
		
		if(www.error == null) {	
			// An empty reply changes nothing except hiding the indicator at the end.
			if(www.text != string.Empty) {
				char[] seperator = new char[] { '|' };
				// The reply must hold at least three '|'-separated JSON parts: user info, update
				// info and settings. Indexes 1 and 2 are read without a length check.
				string[] results = www.text.Split(seperator);
				
				object user_info = OldPrime31.Json.jsonDecode(results[0]);
				object updateInfo = OldPrime31.Json.jsonDecode(results[1]);
				object settings = OldPrime31.Json.jsonDecode(results[2]);
				
				if(user_info is Hashtable) {
					// An "error" key in user info shows the error text in place of the coin count,
					// and the page is not refreshed.
					if(((Hashtable)user_info).ContainsKey("error")) {
						coinsLabel.text = Localization.Get("Error");
					}
					else {
						Setting.playerId = (string)((Hashtable)user_info)["playerId"];
						Setting.playerFB = (string)((Hashtable)user_info)["facebook_id"];
						Setting.playerName = (string)((Hashtable)user_info)["name"];
						Setting.avatar_url = (string)((Hashtable)user_info)["avatar_url"];
						
						Setting.country = (string)((Hashtable)user_info)["country"];
						
						UserPrefs.SetString("PlayerId", Setting.playerId);
						UserPrefs.SetFloat("PlayerRank", Setting.playerRank);
						UserPrefs.SetString("PlayerName", Setting.playerName);
						
						// Renames the player on an already open multiplayer connection so others
						// see the new name.
						if(multiPlayer != null && multiPlayer.Connection.isConnected()) multiPlayer.SetName(Setting.playerName);
						
						bool resetData = false;
						
						Hashtable ui = (Hashtable)updateInfo;
						
						// An update offer is shown once per session. While it is shown, gifts and
						// settings in this reply are skipped.
						bool isUpdate = (string)ui["update"] == "true" ? true : false;
						if(isUpdate && Setting.updateMessageShown == false) {
							string message = (string)ui["message"];
							
							MessageBox.Show(message, MessageBoxType.OkCancel, AlertType.Question);
							
							MessageBox.messageOk += delegate {
								Application.OpenURL("market://details?id=net.solnozo.flickshootusa");
							};
							
							Setting.updateMessageShown = true;
						}
						else if(resetData) {
							LoadLevel("Menu");
						}
						else {
							// "daily" and "free" are ticket gifts sent as strings. When both are
							// present, the free gift is shown and added only after the daily
							// notice is confirmed.
							int dailyGift = 0, freeGift = 0;
							if(((Hashtable)user_info).ContainsKey("daily")) dailyGift = int.Parse(((Hashtable)user_info)["daily"] as string);
							if(((Hashtable)user_info).ContainsKey("free")) freeGift = int.Parse(((Hashtable)user_info)["free"] as string);
							
							if(dailyGift > 0) {
								Setting.playerTicket += dailyGift;
								MessageBox.Show(Localization.Get("DailyGift").Replace("[X]", dailyGift.ToString()), MessageBoxType.OnlyOk, AlertType.Question);
								
								MessageBox.messageOk += delegate {
									if(freeGift > 0) {
										MessageBox.Show(Localization.Get("FreeGift").Replace("[X]", freeGift.ToString()), MessageBoxType.OnlyOk, AlertType.Question);
										Setting.playerTicket += freeGift;
									}
								};
							}
							else if(freeGift > 0) {
								MessageBox.Show(Localization.Get("FreeGift").Replace("[X]", freeGift.ToString()), MessageBoxType.OnlyOk, AlertType.Question);
								Setting.playerTicket += freeGift;
							}
							
							Hashtable ad_settings = (Hashtable)settings;
							
							// Server settings control ad display, push times, the end-game ad, the
							// rate gift and the quit image. Every key here must be present, or the
							// lookup fails.
							Setting.is_admob_enabled = int.Parse(ad_settings["is_admob_enabled"].ToString());
							Setting.admob_show_frequency = int.Parse(ad_settings["admob_show_frequency"].ToString());
							
							Setting.firstPushTime = int.Parse(ad_settings["firstPushTime"].ToString());
							Setting.secondPushTime = int.Parse(ad_settings["secondPushTime"].ToString());

							Setting.isEndGameAdEnabled = (int.Parse(ad_settings["endGameAdEnabled"].ToString()) == 1) ? true : false;
							Setting.EndGameAdImageUrl = ad_settings["endGameAdImageUrl"].ToString();
							Setting.EndGameAdTargetUrl = ad_settings["endGameAdTargetUrl"].ToString();

							bool isRateGiftEnabled = (int.Parse(ad_settings["isRateGiftEnabled"].ToString()) == 1) ? true : false;
							if(!isRateGiftEnabled) menuFooter.HideRateGift();
							
							// The end-game ad image is downloaded only when enabled.
							// DownloadEndGameAd sets it to null on failure.
							if(Setting.isEndGameAdEnabled) {
								WWW adWWW = new WWW(Setting.EndGameAdImageUrl);
								StartCoroutine(DownloadEndGameAd(adWWW));
							}
							
							string quitImage = ad_settings["quitGameImage"].ToString();
							string quitImageUrl = ad_settings["quitGameUrl"].ToString();
							// An empty quit image name clears quitGameUrl. BtnBack then shows its
							// own quit prompt instead of the exit call.
							if(quitImage != string.Empty) {
								Setting.quitGameUrl = quitImageUrl;
								WWW quitImagewww = new WWW(quitImage);
								StartCoroutine(DownloadQuitGameImage(quitImagewww));
							}
							else {
								Setting.quitGameUrl = string.Empty;
							}
						}
						
						// true makes RefreshUserInfo load the country flag and the avatar now that
						// both came from the server.
						RefreshUserInfo(true);
					}
				}
				else {
					coinsLabel.text = Localization.Get("Error");
					RefreshUserInfo(false);
					Debug.Log("User Info Error : " + www.text);
				}
			}
		}
		else {
			RefreshUserInfo(false);
			Debug.Log("User Info Error : " + www.error);
		}
		
		infoWaiting.SetActive(false);
	}
	
	#endregion
	
	/// <summary>
	/// Redraws coins, tickets, name and rank in the menu and in the multiplayer profile from
	/// Setting.
	/// </summary>
	public void RefreshUserInfo(bool getPhoto) {
		coinsLabel.text = String.Format("{0:n0}", Setting.lastCoins);
		ticketsLabel.text = Setting.playerTicket.ToString();
		bonusTickeLabel.text = Setting.playerTicket.ToString();
		
		// The stored name wins over Setting.playerName, so a name the player typed is shown even
		// if Setting differs.
		playerName.text = UserPrefs.GetString("PlayerName", Setting.playerName);
		playerRankNo.text = Setting.playerRank.ToString();
		
		multiMenu.searchingMenu.transform.Find("Header/CoinLabel").GetComponent<UILabel>().text = String.Format("{0:n0}", Setting.lastCoins);
		// Example: rank 5 with 4300 XP gives (4300 − 4000) / 1000 = 0.3. The bar animates up from
		// 0.
		float val = (Setting.playerXP - (Setting.playerRank - 1) * 1000) * 1.0f / 1000.0f;
		StartCoroutine(FillTheBar(playerRankBar, 0.0f, val, 0.5f));
		
		multiMenu.playerProfile.transform.Find("PlayerName").GetComponent<UILabel>().text = Setting.playerName;
		multiMenu.playerProfile.transform.Find("LevelStar/LevelNo").GetComponent<UILabel>().text = Setting.playerRank.ToString();
		multiMenu.playerProfile.transform.Find("XpBar").GetComponent<UISprite>().fillAmount = val;
		
		if(getPhoto) {
			// The flag texture is loaded from Resources by country code. A missing file gives
			// null, which still replaces the flag.
			Texture t = Resources.Load("flags/" + Setting.country) as Texture;
			multiMenu.playerProfile.transform.Find("Flag").GetComponent<UITexture>().mainTexture = t;
			Setting.playerFlag = t;
			
			// With no avatar URL the skin silhouette is used. Otherwise the picture is downloaded,
			// and DownloadProfilePicture falls back to the silhouette on error.
			if(Setting.avatar_url == string.Empty) {
				Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
				playerPhoto.mainTexture = Setting.playerPhoto;
				playerPhotoTexture.mainTexture = Setting.playerPhoto;
			}
			else {
				WWW www = new WWW(Setting.avatar_url);
				StartCoroutine(DownloadProfilePicture(www));
			}
		}
		else {
			Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
			playerPhoto.mainTexture = Setting.playerPhoto;
			playerPhotoTexture.mainTexture = Setting.playerPhoto;
		}
	}
	
	private IEnumerator WaitFlag(WWW wwwFlag) {
		yield return wwwFlag;
		// The downloaded flag is applied only when there is no error and a texture exists.
		if(wwwFlag.error == null && wwwFlag.texture != null) {
			multiMenu.playerProfile.transform.Find("Flag").GetComponent<UITexture>().mainTexture = wwwFlag.texture;
			Setting.playerFlag = wwwFlag.texture;
		}
	}
	
	private IEnumerator DownloadProfilePicture(WWW www) {
		yield return www;
		
		if(www.error == null) {
			Setting.playerPhoto = www.texture;
			playerPhoto.mainTexture = Setting.playerPhoto;
			playerPhotoTexture.mainTexture = Setting.playerPhoto;
		}
		else {
			Setting.playerPhoto = Resources.Load("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
			playerPhoto.mainTexture = Setting.playerPhoto;
			playerPhotoTexture.mainTexture = Setting.playerPhoto;
		}
	}
	
	private IEnumerator DownloadQuitGameImage(WWW www) {
		yield return www;
		// On error the quit image keeps its current texture.
		if(www.error == null) quitImage.mainTexture = www.texture;
	}
	
	private IEnumerator DownloadEndGameAd(WWW www) {
		yield return www;
		
		if(www.error == null) {
			Setting.EndGameAdImage = www.texture;
		}
		else {
			Setting.EndGameAdImage = null;
		}
	}
	
	/// <summary>
	/// Starts loading a scene in the background and shows the loading page. Update then shows its
	/// progress.
	/// </summary>
	public void LoadLevel(string newLevel) {
		loadLevel = newLevel;
		
		// Disabling the NGUI input camera stops menu buttons from reacting while the scene loads.
		menuCamera.enabled = false;
		
		ChangePage(MenuPages.Loading);
		
		loaded = Application.LoadLevelAsync(loadLevel);
	}
	
	/// <summary>
	/// Hides the shared panels, sets the music and ambiance mix, and then shows only what newPage
	/// needs.
	/// </summary>
	public void ChangePage(MenuPages newPage) {
		homePage.SetActive(false);
		gameModes.SetActive(false);
		storeScript.Reset();
		storePage.SetActive(false);
		storeButtons.SetActive(false);
		loading.SetActive(false);
		backButton.SetActive(false);
		background.SetActive(false);
		infoWaiting.SetActive(false);

		// The store swaps the mix: quiet music with louder ambiance. Every other page uses full
		// music and faint ambiance.
		if(newPage == MenuPages.Store) {
			soundManager.PlayMusic(0.1f);
			soundManager.PlayAmbiance(0.75f);
		}
		else {
			soundManager.PlayMusic(1.0f);
			soundManager.PlayAmbiance(0.1f);
		}

		if(newPage == MenuPages.Home) {
			background.SetActive(true);
			Setting.multiMode = false;
			menuFooter.Show(newPage);
			homePage.SetActive(true);
			
			gotoModes = false;
		}
		// SinglePlayer is started by name so BtnBack can stop it with
		// StopCoroutine("SinglePlayer"). It runs at once up to its first yield and sets
		// currentPage itself.
		if(newPage == MenuPages.GameModes) {
			if(currentPage == MenuPages.Home) gotoModes = false;
			
			StartCoroutine("SinglePlayer");
		}
		if(newPage == MenuPages.MultiPlayer) {
			background.SetActive(true);
			
			backButton.SetActive(true);
			
			multiMenu.OpenRooms();
		}
		if(newPage == MenuPages.Tournament) {
			background.SetActive(true);
			
			backButton.SetActive(true);
			
			// Enters the tournament with argument 0 and replaces the header with the tournament
			// UI.
			multiPlayer.EnterTournament(0);
			TournamentUI.Show();
			header.SetActive(false);
			menuFooter.Show(MenuPages.Tournament);
		}
		if(newPage == MenuPages.Setting) {
			settingPage.animation.Play("popup_open");
			menuFooter.Show(newPage);
		}
		if(newPage == MenuPages.Store) {
			// A store opened straight from Home sets gotoModes, so choosing a mode later plays at
			// once instead of returning here.
			if(currentPage == MenuPages.Home) gotoModes = true;
			
			backButton.SetActive(true);
			storePage.SetActive(true);
			
			background.SetActive(false);
			
			// The mode label is blank when no mode has been chosen yet.
			if(Setting.currentMode != GameModes.None) {
				gameModeLabel.text = Localization.Get(Setting.currentMode.ToString());
			}
			else gameModeLabel.text = string.Empty;
			
			// Reapplies every saved store choice to the preview model.
			storeScript.ChangeStadium(true);
			storeScript.ChangeBall(true);
			storeScript.ChangeSkin(true);
			storeScript.ChangeJersey(true);
			storeScript.ChangeCrampon(true);
			
			if(newPage == MenuPages.Store) {
				storeButtons.SetActive(true);
				menuFooter.Show(newPage);
				storeScript.ChangeView(StoreViews.Store);
			}
		}
		
		if(newPage == MenuPages.Achievement) {
			menuFooter.Show(newPage);
			missions.animation.Play("popup_open");
		}
		
		if(newPage == MenuPages.Replays) {
			backButton.SetActive(true);
		}
		if(newPage == MenuPages.TopList) {
			backButton.SetActive(true);
			toplistPage.SetActive(true);
		}
		if(newPage == MenuPages.Loading) {
			// The player menu is hidden only for loading; no other page here turns it back on.
			playerMenu.SetActive(false);
			loading.SetActive(true);
			menuFooter.Show(newPage);
		}
		
		// Click sound for every change except the first page and page changes in multiplayer.
		if(currentPage != MenuPages.None && !Setting.multiMode) {
			soundManager.PlayOneShot(soundManager.beepSound);
		}
		
		if(currentPage == MenuPages.Home && newPage == MenuPages.GameModes) { }
		else {
			currentPage = newPage;
		}
	}
	
	/// <summary>
	/// Closes the missions popup with its animation and returns Home.
	/// </summary>
	public void CloseMissions() {
		missions.animation.Play("popup_close");
		ChangePage(MenuPages.Home);
	}
	
	private bool singleButtonPressed = false;
	
	/// <summary>
	/// Opens the game modes page. singleButtonPressed blocks BtnBack and BtnSetting for 0.1 s after
	/// a press, before the preview scene is rearranged.
	/// </summary>
	public IEnumerator SinglePlayer() {
		singleButtonPressed = true;
		
		if(currentPage == MenuPages.Home) {
		}
		
		currentPage = MenuPages.GameModes;
		menuFooter.Show(MenuPages.GameModes);
		// Modes bought earlier lose their lock sprites. Those still locked go to the purchase flow
		// in BtnGameModes.
		if(UserPrefs.GetInt("practice_mode", 0) == 1) {
			gameModes.transform.Find("Practice/Lock").gameObject.SetActive(false);
			gameModes.transform.Find("Practice/Sprite").gameObject.SetActive(false);
		}
		if(UserPrefs.GetInt("dribbling_mode", 0) == 1) {
			gameModes.transform.Find("Dribbling/Lock").gameObject.SetActive(false);
			gameModes.transform.Find("Dribbling/Sprite").gameObject.SetActive(false);
		}
		
		backButton.SetActive(true);
		gameModes.SetActive(true);
		background.SetActive(true);

		yield return new WaitForSeconds(0.1f);
		singleButtonPressed = false;
		
		// The tournament level is shown only once it is above 0.
		if(UserPrefs.GetInt("TournamentLevel", 0) > 0) tournamentLevel.text = UserPrefs.GetInt("TournamentLevel", 0).ToString();
		else tournamentLevel.text = string.Empty;
		
		ball.animation.enabled = false;
		stadium.SetActive(false);
		container.SetActive(false);
		
		// Moves the player and ball to fixed preview spots, with the stadium and container hidden.
		player.transform.position = new Vector3(1.654424f, 0.0125f, 0.4757463f);
		ball.transform.position = new Vector3(0.8584835f, 0.6570168f, 0.4740155f);
	}
	
	/// <summary>
	/// True as soon as any stadium, jersey or ball store item has opened set to 1; skins and boots
	/// are not checked.
	/// </summary>
	private bool StoreNews() {
		foreach(StoreItem i in Setting.storeStadium) {
			if(i.opened == 1) {
				return true;
			}
		}
		foreach(StoreItem i in Setting.storeJersey) {
			if(i.opened == 1) {
				return true;
			}
		}
		foreach(StoreItem i in Setting.storeBall) {
			if(i.opened == 1) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Switches the localization language, then rebuilds the mission texts 0.25 s later through
	/// Invoke.
	/// </summary>
	private void RefreshLang() {
		Localization.language = UserPrefs.GetString("Language", Application.systemLanguage.ToString());
		Invoke("FillMissions", 0.25f);
	}
	
	private void OnSoundChange() {
		// A missing pref counts as on, which is its value 1.
		int val = UserPrefs.GetInt("SoundOn", 1);
		if(val == 1) {
			soundButton.transform.Find("On").gameObject.SetActive(true);
			soundButton.transform.Find("Off").gameObject.SetActive(false);
			
			soundManager.soundsVolume = 1f;
		}
		else {
			soundButton.transform.Find("Off").gameObject.SetActive(true);
			soundButton.transform.Find("On").gameObject.SetActive(false);
			
			soundManager.soundsVolume = 0.0f;
		}
	}
	
	private void OnMusicChange() {
		int val = UserPrefs.GetInt("MusicOn", 1);
		if(val == 1) {
			musicButton.transform.Find("On").gameObject.SetActive(true);
			musicButton.transform.Find("Off").gameObject.SetActive(false);
			
			soundManager.musicVolume = 1.0f;
		}
		else {
			musicButton.transform.Find("Off").gameObject.SetActive(true);
			musicButton.transform.Find("On").gameObject.SetActive(false);
			
			soundManager.musicVolume = 0.0f;
		}
	}
	
	public void ToggleSound() {
		// Flips the stored 1/0 value, with a missing pref read as on, and reapplies it.
		int val = UserPrefs.GetInt("SoundOn", 1) == 1 ? 0 : 1;
		UserPrefs.SetInt("SoundOn", val);
		OnSoundChange();
	}
	
	public void ToggleMusic() {
		int val = UserPrefs.GetInt("MusicOn", 1) == 1 ? 0 : 1;
		UserPrefs.SetInt("MusicOn", val);
		OnMusicChange();
	}
	
	public void ToggleLang() {
		// UIPopupList.current is the popup whose selection raised this callback.
		UserPrefs.SetString("Language", UIPopupList.current.value);
		RefreshLang();
	}

	/// <summary>
	/// After confirmation, WaitForReset deletes all local prefs and reloads this scene. Clearing
	/// isInit there makes Awake repeat the startup setup.
	/// </summary>
	public void BtnReset() {
		MessageBox.Show(Localization.Get("ResetConfirm"), MessageBoxType.YesNo, AlertType.Warning);
		
		MessageBox.messageOk += WaitForReset;
	}
	
	private void WaitForReset() {
		MessageBox.Dismiss();
		
		PlayerPrefs.DeleteAll();
		
		Setting.isInit = false;
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// Asks the server to reset the player with cmd "reset". The reply goes through the same
	/// WaitForUserInfo handling as an info request.
	/// </summary>
	private void ResetAllData() {
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("secure_code", Security.Md5Sum("YOUR_SECURE_KEY" + Setting.playerId));
		wwwForm.AddField("player_id", Setting.playerId);
		wwwForm.AddField("cmd", "reset");
		
		WWW info = new WWW("http://api.flickshoot.example/userNew.php", wwwForm);
		StartCoroutine(WaitForUserInfo(info));
	}
	
	/// <summary>
	/// Resolves Back in priority order: an open message box, then the quit screen, the sales,
	/// ticket and purchase windows, and last the current page.
	/// </summary>
	public void BtnBack() {
		// Ignored during the SinglePlayer press guard and while loading.
		if(singleButtonPressed || menuFooter.currentPage == MenuPages.Loading) {
			return;
		}
		
		StopCoroutine("SinglePlayer");
		
		// A Wait box cannot be dismissed. OnlyOk boxes are confirmed and OnlyCancel boxes
		// cancelled, so their handlers run; any other box is dismissed.
		if(MessageBox.messageType != MessageBoxType.None) {
			if(MessageBox.messageType == MessageBoxType.Wait) {
				return;
			}
			else if(MessageBox.messageType == MessageBoxType.OnlyOk) {
				MessageBox.Ok();
			}
			else if(MessageBox.messageType == MessageBoxType.OnlyCancel) {
				MessageBox.Cancel();
			}
			else {
				MessageBox.Dismiss();
			}
		}
		else if(quitScreen.isWindowOpen) {
			// Back while the quit screen is open quits the app.
			Application.Quit();
		}
		else if(salesWindowScript.isWindowOpen) {
			salesWindowScript.BtnCloseTicket();
		}
		else if(ticketScript.isWindowOpen) {
			ticketScript.BtnCloseTicket();
		}
		else if(purchaseScript.dialogState) {
			purchaseScript.DialogClose();
		}
		else if(currentPage == MenuPages.Home) {
			// When a quit image URL is set, the ad SDK's exit flow is used. Otherwise a yes/no
			// prompt quits on Yes.
			if(Setting.quitGameUrl != string.Empty) {
				Debug.Log("+++ MenuScript.BtnBack()");
				Adunion4Unity.Instance.ExitGame();
			}
			else {
				MessageBox.Show("EConfirm", MessageBoxType.YesNo, AlertType.Question);
				MessageBox.messageOk += delegate {
					Application.Quit();
				};
			}
		}
		else if(currentPage == MenuPages.Store) {
			// Inside the store, Back first leaves a sub-view. From the main store view it goes
			// Home when the store was opened from Home, and otherwise back to the modes page.
			if(storeScript.currentView != StoreViews.Store) {
				storeScript.GotoBack();
			}
			else {
				if(gotoModes) ChangePage(MenuPages.Home);
				else ChangePage(MenuPages.GameModes);
			}
		}
		else if(currentPage == MenuPages.Achievement) {
			missions.animation.Play("popup_close");
			
			ChangePage(MenuPages.Home);
		}
		else if(currentPage == MenuPages.TopList) {
			toplistScript.StopAllCoroutines();
			ChangePage(MenuPages.Home);
		}
		else if(currentPage == MenuPages.GameModes) {
			// From the modes page, Back returns to the store if the store came first, and
			// otherwise goes Home.
			if(gotoModes) ChangePage(MenuPages.Store);
			else ChangePage(MenuPages.Home);
		}
		else if(currentPage == MenuPages.Setting) {
			settingPage.animation.Play("popup_close");
			
			ChangePage(MenuPages.Home);
		}
		else if(Setting.multiMode) {
			// A tournament is left only while its UI is open. Back then hides the UI, exits the
			// tournament, restores the header and returns to the store.
			if(connectForTournament) {
				if(TournamentUI.isTournamentOpen) {
					TournamentUI.Hide();
					multiPlayer.ExitTournament();
					header.SetActive(true);
					ChangePage(MenuPages.Store);
				}
			}
			else {
				// From the rooms, friends or history list, Back closes multiplayer and returns to
				// the store. From search it returns to the room list and stops the search.
				if(multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.none || multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.friends || multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.history) {
					multiMenu.CloseAllMulti();
					
					ChangePage(MenuPages.Store);
				}
				else if(multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.search) {
					multiMenu.OpenRooms();
					multiPlayer.Escape();
				}
			}
		}
	}
	
	/// <summary>
	/// In multiplayer, Play opens the tournament or the room list. In single player it opens the
	/// modes page until a mode is chosen, and then loads the game.
	/// </summary>
	public void BtnPlay() {
		Debug.Log("+++ MenuScript.BtnPlay()");

		Adunion4Unity.Instance.ShowFullScreenAd("15");

		if(Setting.multiMode) {
			if(connectForTournament) {
				storeScript.ChangeStadium(true);
				storeScript.ChangeJersey(true);
				storeScript.ChangeBall(true);
				storeScript.ChangeCrampon(true);
				
				ChangePage(MenuPages.Tournament);
			}
			else {
				ChangePage(MenuPages.MultiPlayer);
				
				storeScript.ChangeStadium(true);
				storeScript.ChangeJersey(true);
				storeScript.ChangeBall(true);
				storeScript.ChangeCrampon(true);
				
				// Rooms are requested after the page is shown.
				multiPlayer.GetRoomList();
			}
		}
		else {
			if(Setting.currentMode == GameModes.None) ChangePage(MenuPages.GameModes);
			else {
				Setting.replayMode = false;
				Debug.Log("+++ MenuScript.BtnPlay()01");
				Setting.multiMode = false;
				
				storeScript.ChangeStadium(true);
				storeScript.ChangeJersey(true);
				storeScript.ChangeBall(true);
				storeScript.ChangeCrampon(true);
				
				Setting.directMission = false;
				Setting.directMissionID = -1;
				
				LoadLevel("Game");
			}
		}
	}
	
	/// <summary>
	/// Starts the game in tutorial form: no mode, no mission, and the Tutorial pref set to 0.
	/// </summary>
	public void TutorialPlay() {
		Setting.replayMode = false;
		Setting.multiMode = false;
		Setting.currentMode = GameModes.None;
		
		Setting.directMission = false;
		Setting.directMissionID = -1;
		
		UserPrefs.SetInt("Tutorial", 0);
		
		soundManager.PlayOneShot(soundManager.beepSound);
		
		LoadLevel("Game");
	}
	
	public void BtnSingle() {
		// With the Tutorial pref at 0, the player is asked first. Declining stores 1, so this
		// button goes straight to the modes page after that.
		if(UserPrefs.GetInt("Tutorial", 0) == 0) {
			MessageBox.Show("TConfirm", MessageBoxType.YesNo, AlertType.Question);
			MessageBox.messageOk += TutorialPlay;
			MessageBox.messageCancel += delegate {
				UserPrefs.SetInt("Tutorial", 1);
				ChangePage(MenuPages.GameModes);
			};
		}
		else ChangePage(MenuPages.GameModes);
	}
	
	/// <summary>
	/// Both buttons share Connect; connectForTournament decides later whether Play and Back treat
	/// the session as a tournament.
	/// </summary>
	public void BtnMulti() {
		connectForTournament = false;
		Connect(true);
	}
	
	public void BtnTournament() {
		Debug.Log("+++ MenuScript.BtnTournament()");

		connectForTournament = true;
		Connect(true);
	}
	
	public void BtnAchievement() {
		ChangePage(MenuPages.Achievement);
	}
	
	private void BtnStore() {
		Debug.Log("+++ MenuScript.BtnStore()");
		ChangePage(MenuPages.Store);
	}
	
	public void BtnSetting() {
		if(singleButtonPressed) {
			return;
		}
		ChangePage(MenuPages.Setting);
	}
	
	private void BtnReplay() {
		ChangePage(MenuPages.Replays);
	}
	
	private void BtnRate() {
		GameObject.Find("Purchase").GetComponent<PurchaseScript>().BtnRate();
	}
	
	private void ReturnRate() {
		Application.OpenURL("market://details?id=net.solnozo.flickshootusa");
		UserPrefs.SetInt("Rated", 1);
		purchaseScript.currentProduct = "rate";
	}
	
	public void btnShowAchievements() {
		Debug.Log("+++ MenuScript.btnShowAchievements()");
		PlayGameServices.showAchievements();
	}
	
	private void BtnHelp() {
		MessageBox.Show("HConfirm", MessageBoxType.YesNo, AlertType.Question);
		MessageBox.messageOk += TutorialPlay;
	}
	
	public void BtnGetCoins() {
		Debug.Log("+++ MenuScript.BtnGetCoin(）");

		soundManager.PlayOneShot(soundManager.beepSound);
		purchaseScript.DialogOpen();
	}
	
	private bool connectForTournament = false;
	
	/// <summary>
	/// true connects to multiplayer, and false leaves it and disconnects.
	/// </summary>
	private void Connect(bool state) {
		if(state) {
			// Finds or instantiates the MultiPlayer object and names it so that Init and later
			// calls can find it with GameObject.Find. It then wires the menu panels into it and
			// clears its listed flags.
			GameObject mObj = GameObject.Find("MultiPlayer");
			if(mObj == null) {
				mObj = Instantiate(Resources.Load("MultiPlayer")) as GameObject;
				mObj.name = "MultiPlayer";
			}
			multiPlayer = mObj.GetComponent<MultiPlayer>();
			multiPlayer.menuScript = GetComponent<MenuScript>();
			multiPlayer.roomPanel = roomPanel;
			multiPlayer.roomItem = roomItem;
			multiPlayer.friendPanel = friendPanel;
			multiPlayer.friendItem = friendItem;
			multiPlayer.roomsListed = false;
			multiPlayer.friendsListed = false;
			
			multiMenu.multiPlayer = multiPlayer;
			multiPlayer.multiMenu = multiMenu;
			
			// Without a live connection, a started connect shows a cancelable wait box and retries
			// through ReConnect after 10 s. A failed start disconnects and reports an error.
			if(multiPlayer.Connection == null || (multiPlayer.Connection != null && !multiPlayer.Connection.isConnected())) {
				if(multiPlayer.Connect()) {
					MessageBox.Show("MPWaitForLogin", MessageBoxType.OnlyCancel, AlertType.Info);
					MessageBox.messageCancel += delegate {
						multiPlayer.Disconnect();
					};
					
					Invoke("ReConnect", 10.0f);
				}
				else {
					multiPlayer.Disconnect();
					MessageBox.Show("MPConnError", MessageBoxType.OnlyOk, AlertType.Warning);
				}
			}
			else {
				// An already open connection skips the wait and enters the multiplayer store at
				// once.
				Login();
			}
		}
		else {
			Setting.multiMode = false;
			multiPlayer.Disconnect();
		}
	}
	
	/// <summary>
	/// Timeout path: clears dialogs, drops the attempt and starts a new Connect, which schedules
	/// another retry.
	/// </summary>
	private void ReConnect() {
		MessageBox.DismissAll();
		multiPlayer.Disconnect();
		Connect(true);
	}
	
	/// <summary>
	/// Called once connected. It cancels the pending retry, opens the store, and sets multiMode
	/// after ChangePage so later Play and Back take the multiplayer branches.
	/// </summary>
	public void Login() {
		CancelInvoke("ReConnect");

		MessageBox.DismissAll();
		
		ChangePage(MenuPages.Store);
		
		stadium.SetActive(false);
		container.SetActive(false);
		
		Setting.multiMode = true;
		
		ball.animation.enabled = false;
		
		player.transform.position = new Vector3(1.654424f, 0.0125f, 0.4757463f);
		ball.transform.position = new Vector3(0.8584835f, 0.6570168f, 0.4740155f);
	}
	
	public void ServerMessage(string message) {
		if(message != string.Empty)
			MessageBox.Show(message, MessageBoxType.OnlyOk, AlertType.Info);
	}
	
	/// <summary>
	/// On a dropped connection, disconnects, hides the multiplayer and tournament UI, returns Home
	/// and shows a notice.
	/// </summary>
	public void ConError() {
		MessageBox.DismissAll();
		
		multiPlayer.Disconnect();
		
		Setting.multiMode = true;
		multiMenu.HideAll();
		TournamentUI.Hide();
		ChangePage(MenuPages.Home);
		
		MessageBox.Show("MPConnClosed", MessageBoxType.OnlyOk, AlertType.Warning);
	}
	
	public void MPError(string message) {
		Setting.multiMode = true;
		
		ChangePage(MenuPages.Home);
		
		multiMenu.HideAll();
		multiPlayer.Disconnect();
		
		// An empty server message falls back to the generic "MPError" text.
		if(message != string.Empty) MessageBox.Show(message, MessageBoxType.OnlyOk, AlertType.Warning);
		else MessageBox.Show("MPError", MessageBoxType.OnlyOk, AlertType.Warning);
	}
	
	/// <summary>
	/// Returns Home, disconnects, and offers to open the store page for an update.
	/// </summary>
	public void MPUpdate() {
		ChangePage(MenuPages.Home);
		
		multiPlayer.Disconnect();
		
		MessageBox.Show("MPUpdate", MessageBoxType.YesNo, AlertType.Warning);
		MessageBox.messageOk += delegate {
			Application.OpenURL("market://details?id=net.solnozo.flickshootusa");
		};
	}

	/// <summary>
	/// Sets the mode whose enum name matches the button's name. A button with no matching name
	/// leaves the mode unchanged.
	/// </summary>
	public void BtnGameModes (GameObject button) {
		if(button.name == GameModes.Challange.ToString()) {
			Setting.currentMode = GameModes.Challange;
		}
		else if(button.name == GameModes.Arcade.ToString()) {
			Setting.currentMode = GameModes.Arcade;
		}
		else if(button.name == GameModes.TimeAttack.ToString()) {
			Setting.currentMode = GameModes.TimeAttack;
		}
		else if(button.name == GameModes.NotMiss.ToString()) {
			Setting.currentMode = GameModes.NotMiss;
		}
		else if(button.name == GameModes.Dribbling.ToString()) {
			// Dribbling and Practice need their purchase pref set to 1. Otherwise the purchase
			// flow starts and the mode is not changed.
			if(UserPrefs.GetInt("dribbling_mode", 0) == 0) {
				purchaseScript.BuyDribblingMode();
				return;
			}
			Setting.currentMode = GameModes.Dribbling;
		}
		else if(button.name == GameModes.Practice.ToString()) {
			if(UserPrefs.GetInt("practice_mode", 0) == 0) {
				purchaseScript.BuyPracticeMode();
				return;
			}
			Setting.currentMode = GameModes.Practice;
		}
		
		// With gotoModes set, the store was already visited, so play starts now. Otherwise the
		// store opens once a mode exists.
		if(gotoModes) BtnPlay();
		else if(Setting.currentMode != GameModes.None) ChangePage(MenuPages.Store);
	}
	
	void OnGUI () {
	}
	
	/// <summary>
	/// Ad reward callbacks add coins or a ticket and redraw the labels without downloading a photo.
	/// </summary>
	public void AdVideoCallBack_10k () {
		Setting.lastCoins += 10000;
		this.RefreshUserInfo(false);
	}
	
	public void AdVideoCallBack_1Ticket() {
		Setting.playerTicket += 1;
		this.RefreshUserInfo(false);
	}
}
