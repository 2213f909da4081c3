// The scenes "Menu" and "Game" and the prefab "MultiPlayer", built in code as the Unity scenes wire them.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// Keys are the names used for scene loads and prefab lookups. Player loads Menu when no scene
	/// is named.
	/// </summary>
	public static void Register() {
		Engine.scenes["Menu"] = Menu;
		Engine.scenes["Game"] = Game;
		// The builder goes through Go, so it yields a root object named MultiPlayer, the name
		// GameScript.Awake looks for, and adds the MultiPlayer component.
		Engine.prefabs["MultiPlayer"] = () => Go("MultiPlayer", typeof(MultiPlayer));
	}

	// The object at that path (made with its parents when missing), with these components added.
	public static GameObject Go(string path, params Type[] types) {
		GameObject go = null;
		foreach (string name in path.Split('/')) {
			Transform parent = go?.transform;
			// The first segment searches only root objects. Later segments search only children of
			// the previous one, so equal names under different parents stay distinct.
			go = (parent == null ? Engine.objects.Where(o => o.transform.parent == null).Select(o => o.transform) : parent.Cast<Transform>()).FirstOrDefault(t => t.name == name)?.gameObject;
			// Missing segments are created and parented, so a later call with the same path
			// returns this same object.
			if (go == null) { go = new GameObject(name); go.transform.parent = parent; }
		}
		// The listed components are added on every call, whether the object was just made or
		// already existed.
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	// The component of that type at that path, added when missing.
	public static T C<T>(string path) where T : Component {
		GameObject go = Go(path);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// Like Go, but leaves the object inactive. Panels and popups that open later start this way.
	/// </summary>
	static GameObject Off(string path, params Type[] types) { GameObject go = Go(path, types); go.SetActive(false); return go; }

	/// <summary>
	/// Both scenes share this builder: three child AudioSources, and clips created with a name
	/// only.
	/// </summary>
	static void SoundManager() {
		SoundManager s = C<SoundManager>("SoundManager");
		s.sounds = C<AudioSource>("SoundManager/Sounds");
		s.music = C<AudioSource>("SoundManager/Music");
		s.ambiance = C<AudioSource>("SoundManager/Ambiance");
		s.beepSound = new AudioClip { name = "beep" };
		s.bonusSound = new AudioClip { name = "bonus" };
		s.levelUpSound = new AudioClip { name = "levelUp" };
		s.coinSound = new AudioClip { name = "coin" };
	}

	// A ball with its effects (Effects): the game's, or the store's (inStore).
	static Effects Ball(string path) {
		Effects ball = C<Effects>(path);
		// The MeshRenderer is added first so electricRenderer can be read from the new object.
		// Electric and Fire start inactive, while Trail stays active.
		ball.electricObj = Off(path + "/Electric", typeof(MeshRenderer));
		ball.electricRenderer = ball.electricObj.renderer;
		ball.fireObj = Off(path + "/Fire");
		ball.fire = C<ParticleSystem>(path + "/Fire");
		ball.trailObj = Go(path + "/Trail");
		ball.trailRenderer = C<TrailRenderer>(path + "/Trail");
		// 2x2 textures that are told apart by name.
		ball.electric = new Texture2D(2, 2) { name = "electric" };
		ball.stars = new Texture2D(2, 2) { name = "stars" };
		return ball;
	}

	/// <summary>
	/// Builds the menu scene's hierarchy and wires the references MenuScript and its helper scripts
	/// read. The paths here are the ones Player commands name, as in "tap Menu/UI/Pages/Store".
	/// </summary>
	static void Menu() {
		SoundManager();
		MenuScript m = C<MenuScript>("Menu");
		m.googleAnalytics = C<GoogleAnalyticsV3>("GAv3");
		// m.ball is made here with Animation and MeshRenderer. Ball then reuses the same object
		// and adds Effects to it.
		m.ball = Go("Menu/Scene/Ball", typeof(Animation), typeof(MeshRenderer));
		Ball("Menu/Scene/Ball").inStore = true;
		m.stadium = Go("Menu/Scene/Stadium", typeof(MeshRenderer));
		m.player = Go("Menu/Scene/Player");
		// Four materials, because StoreScript writes to indices 0 to 3 of this renderer.
		C<SkinnedMeshRenderer>("Menu/Scene/Player/Body").materials = new[] { new Material(), new Material(), new Material(), new Material() };
		m.container = Go("Menu/Scene/Container");
		m.menuCamera = C<UICamera>("Menu/UI/Camera");
		C<Camera>("Menu/UI/Camera");
		string header = "Menu/UI/Header/";
		m.header = Go("Menu/UI/Header");
		m.playerName = C<UILabel>(header + "PlayerName");
		m.playerRank = C<UISprite>(header + "Rank");
		C<ParticleSystem>(header + "Rank");
		m.playerRankBar = C<UISprite>(header + "RankBar");
		m.playerRankNo = C<UILabel>(header + "RankNo");
		m.playerPhoto = new Material();
		m.playerPhotoTexture = C<UITexture>(header + "Photo");
		m.infoWaiting = Go(header + "InfoWaiting");
		m.coinsLabel = C<UILabel>(header + "Coins");
		m.ticketsLabel = C<UILabel>(header + "Tickets");
		m.fbConnect = C<UILabel>(header + "Login/Label");
		string pages = "Menu/UI/Pages/";
		m.homePage = Go(pages + "Home");
		m.bonusTickeLabel = C<UILabel>(pages + "Home/Bonus/Tickets");
		m.gameModes = Off(pages + "GameModes");
		// One object per playable mode. Dribbling and Practice also get Lock and Sprite children.
		foreach (string mode in new[] { "Challange", "Arcade", "TimeAttack", "NotMiss", "Dribbling", "Practice" }) Go(pages + "GameModes/" + mode);
		foreach (string locked in new[] { "Dribbling", "Practice" }) { Go(pages + "GameModes/" + locked + "/Lock"); Go(pages + "GameModes/" + locked + "/Sprite"); }
		m.tournamentLevel = C<UILabel>(pages + "GameModes/TournamentLevel");
		m.blockLock = Go(pages + "GameModes/BlockLock");
		m.allstarLock = Go(pages + "GameModes/AllstarLock");
		m.blockLabel = C<UILabel>(pages + "GameModes/BlockLock/Label");
		m.allstarLabel = C<UILabel>(pages + "GameModes/AllstarLock/Label");
		m.missions = Go(pages + "Missions", typeof(Animation));
		C<UIGrid>(pages + "Missions/Scroll View/UIGrid");
		C<ParticleSystem>(pages + "Missions/Scroll View/particle");
		// Five mission rows, Item-1 to Item-5, matching Setting's five active missions. Each row
		// has four labels, a cup sprite and three buttons.
		for (int i = 1; i <= 5; i++) {
			string item = pages + "Missions/Scroll View/UIGrid/Item-" + i + "/";
			foreach (string l in new[] { "title", "text", "xp", "mp" }) C<UILabel>(item + l);
			C<UISprite>(item + "cup");
			foreach (string b in new[] { "button-play", "button-skip", "button-reward" }) Go(item + b);
		}
		m.cupsNew = Go("Menu/UI/Footer/CupsNew");
		C<UILabel>("Menu/UI/Footer/CupsNew/Label");
		m.menuFooter = C<MenuFooter>("Menu/UI/Footer");
		// The footer and the menu share one rate-gift object, so MenuFooter.HideRateGift hides the
		// object MenuScript holds.
		m.rateGift = m.menuFooter.rateGift = Go("Menu/UI/Footer/RateGift");
		m.storeNew = Go("Menu/UI/Footer/StoreNew");
		m.toplistPage = Off(pages + "TopList");
		m.toplistScript = C<TopListScript>(pages + "TopList");
		m.achievementScript = C<Achievement>(pages + "Missions");
		m.settingPage = Go(pages + "Setting", typeof(Animation));
		m.languageList = C<UIPopupList>(pages + "Setting/Language");
		// Points the language popup at the Menu object with the function name ToggleLang.
		m.languageList.eventReceiver = Go("Menu");
		m.languageList.functionName = "ToggleLang";
		m.musicButton = Go(pages + "Setting/Music");
		m.soundButton = Go(pages + "Setting/Sound");
		foreach (string b in new[] { "Music", "Sound" }) { Go(pages + "Setting/" + b + "/On"); Go(pages + "Setting/" + b + "/Off"); }
		m.storePage = Off(pages + "Store");
		m.gameModeLabel = C<UILabel>(pages + "Store/Mode");
		m.storeButtons = Off(pages + "Store/Buttons");
		StoreScript store = m.storeScript = C<StoreScript>(pages + "Store");
		// One view per StoreViews name in declaration order, so StoreScript.ChangeView can
		// activate views[(int)view].
		store.views = Enum.GetNames(typeof(StoreViews)).Select(v => Go(pages + "Store/Views/" + v)).ToArray();
		store.stadiumRenderer = m.stadium.renderer;
		store.ballRenderer = m.ball.renderer;
		store.playerRenderer = C<SkinnedMeshRenderer>("Menu/Scene/Player/Body");
		m.multiPage = Off(pages + "Multi");
		m.multiStatus = C<UILabel>(pages + "Multi/Status");
		m.roomList = Off(pages + "Multi/Rooms");
		m.roomListLabel = C<UILabel>(pages + "Multi/Rooms/Title");
		m.roomPanel = Go(pages + "Multi/Rooms/Panel", typeof(UIGrid));
		// An inactive template with a Label child, which is the shape MultiPlayer.ListRooms clones
		// and fills.
		m.roomItem = Off(pages + "Multi/Rooms/Item");
		C<UILabel>(pages + "Multi/Rooms/Item/Label");
		m.roomArena = Go(pages + "Multi/Rooms/Arena");
		m.roomCam = Go(pages + "Multi/Rooms/Camera");
		m.friendList = Off(pages + "Multi/Friends");
		m.friendListLabel = C<UILabel>(pages + "Multi/Friends/Title");
		m.friendPanel = Go(pages + "Multi/Friends/Panel", typeof(UIGrid));
		m.friendItem = Off(pages + "Multi/Friends/Item");
		m.friendArena = Go(pages + "Multi/Friends/Arena");
		m.friendCam = Go(pages + "Multi/Friends/Camera");
		MultiPlayerMenu multi = m.multiMenu = C<MultiPlayerMenu>(pages + "Multi");
		multi.rooms = m.roomList;
		multi.searchingMenu = Off(pages + "Multi/Searching");
		C<UILabel>(pages + "Multi/Searching/Header/CoinLabel");
		multi.playerProfile = Go(pages + "Multi/Profile");
		C<UILabel>(pages + "Multi/Profile/PlayerName");
		C<UILabel>(pages + "Multi/Profile/LevelStar/LevelNo");
		C<UISprite>(pages + "Multi/Profile/XpBar");
		C<UITexture>(pages + "Multi/Profile/Flag");
		// TournamentUI.Show and Hide toggle this panel, which starts hidden.
		C<TournamentUI>(pages + "Tournament").panel = Off(pages + "Tournament/Panel");
		m.backButton = Off("Menu/UI/Back");
		m.background = Go("Menu/UI/Background");
		m.playerMenu = Go("Menu/UI/PlayerMenu");
		m.loading = Off("Menu/UI/Loading");
		C<UISprite>("Menu/UI/Loading/Foreground");
		m.login = Go("Menu/UI/Login", typeof(Animation));
		Go("Menu/UI/Login/Popup/facebook-button/Sprite");
		Go("Menu/UI/Login/Popup/google-button/Sprite");
		// PurchaseScript gets the menu reference it refreshes after a purchase.
		PurchaseScript purchase = m.purchaseScript = C<PurchaseScript>("Purchase");
		purchase.menuScript = m;
		purchase.dialog = Off("Purchase/GetCoins");
		m.ticketScript = C<TicketWidow>("Ticket");
		m.salesWindowScript = C<SalesWindow>("Sales");
		m.quitScreen = C<QuitScreen>("QuitScreen");
		m.quitImage = C<UITexture>("QuitScreen/Image");
		// Each popup root gets an Animation for the popup_open and popup_close clips that
		// TicketWidow and SalesWindow play.
		foreach (string popup in new[] { "Ticket", "Sales", "QuitScreen" }) C<Animation>(popup);
		PriceUpdater prices = C<PriceUpdater>("PriceUpdater");
		prices.purchaseScript = purchase;
		// The names and the seven assignments below go by position (labels[0] is StarterPack,
		// labels[6] is RemoveAd), so keep both in step.
		string[] priceLabels = { "StarterPack", "Ruby20", "Coin10K1", "Coin10K2", "Ticket1", "Ticket5", "RemoveAd" };
		UILabel[] labels = priceLabels.Select(n => C<UILabel>("PriceUpdater/" + n)).ToArray();
		prices.starterPackPrice = labels[0]; prices.ruby20PackPrice = labels[1]; prices.coin10KPrice1 = labels[2]; prices.coin10KPrice2 = labels[3];
		prices.ticket1Price = labels[4]; prices.ticket5PricePackPrice = labels[5]; prices.removeAdPrice = labels[6];
		// Sits at the root named MessageBox because MessageBox finds itself with GameObject.Find
		// by that name. Popup starts hidden until Show opens it.
		MessageBox box = C<MessageBox>("MessageBox");
		box.popup = Off("MessageBox/Popup");
		box.textLabel = C<UILabel>("MessageBox/Popup/Text");
		box.okButton = Go("MessageBox/Popup/Ok");
		box.cancelButton = Go("MessageBox/Popup/Cancel");
		NetworkPopup();
	}

	static void NetworkPopup() {
		NetworkPopup_Controller p = C<NetworkPopup_Controller>("NetworkPopup");
		p.bundle = "net.solnozo.flickshootusa";
		p.popupCamera = C<Camera>("NetworkPopup/Camera");
		// An orthographic camera at z -10 facing the popup objects placed around the origin. It is
		// inactive from the start.
		p.popupCamera.orthographic = true;
		p.popupCamera.transform.position = new Vector3(0, 0, -10);
		p.popupCamera.gameObject.SetActive(false);
		p.popupContainer = Off("NetworkPopup/Container").transform;
		p.popupGO = p.popupContainer.gameObject;
		string c = "NetworkPopup/Container/";
		p.popupBg = Off(c + "Background");
		p.big = Off(c + "Big", typeof(MeshRenderer), typeof(BoxCollider));
		// Big gets a collider of 8 by 5 by 1 and is placed at (0, 2, 0).
		C<BoxCollider>(c + "Big").size = new Vector3(8, 5, 1);
		p.big.transform.position = new Vector3(0, 2, 0);
		p.close = Off(c + "Close", typeof(BoxCollider));
		p.close.transform.position = new Vector3(4, 5, 0);
		p.closeCollider = p.close.collider;
		p.installButton = Off(c + "Install", typeof(BoxCollider));
		p.installButton.transform.position = new Vector3(0, -1.5f, 0);
		p.outline = Off(c + "Outline");
		p.selected = Off(c + "Selected");
		p.icons = Enumerable.Range(0, 5).Select(i => Off(c + "Icon" + i, typeof(MeshRenderer), typeof(BoxCollider))).ToArray();
		// Five icons 1.6 apart in a row: x is -3.2, -1.6, 0, 1.6 and 3.2, all at y -3.5.
		for (int i = 0; i < 5; i++) p.icons[i].transform.position = new Vector3(-3.2f + i * 1.6f, -3.5f, 0);
		// The network icon sits in the menu UI, and its button message names buttonClicked.
		NetworkPopup_Icon icon = C<NetworkPopup_Icon>("Menu/UI/NetworkIcon");
		icon.uiTexture = C<UITexture>("Menu/UI/NetworkIcon");
		icon.spinner = Go("Menu/UI/NetworkIcon/Spinner");
		icon.spinnerTexture = C<UITexture>("Menu/UI/NetworkIcon/Spinner");
		icon.uiButtonMessage = C<UIButtonMessage>("Menu/UI/NetworkIcon");
		icon.uiButtonMessage.functionName = "buttonClicked";
	}

	/// <summary>
	/// Builds the game scene. No MultiPlayer object is made here, so GameScript picks one up only
	/// if it survived from the menu.
	/// </summary>
	static void Game() {
		SoundManager();
		GameScript g = C<GameScript>("Game");
		GameButton b = C<GameButton>("Game");
		b.gameScript = g;
		b.gameGuiObj = Go("Game/UI/Gui");
		// One pause object serves both GameButton and GameScript.MultiPause.
		b.gamePauseObj = g.pausePanel = Off("Game/UI/Pause");
		b.gameOverObj = Off("Game/UI/GameOver");
		b.multiOverObj = Off("Game/UI/MultiOver");
		b.gameLoadingObj = Off("Game/UI/Loading");
		C<UISprite>("Game/UI/Loading/Foreground");
		g.tutorialPanel = Off("Game/UI/Tutorial");
		g.tutorialLabel = C<UILabel>("Game/UI/Tutorial/Label");
		g.icons = Go("Game/UI/Gui/Icons").transform;
		// The bonus icons start hidden, and GameScript.ShowIcon finds them by name under icons.
		foreach (string icon in new[] { "BonusBall", "BonusTime" }) Off("Game/UI/Gui/Icons/" + icon);
		g.boardCamera = C<Camera>("GameBoard/Camera");
		// The game ball has the effects from Ball plus a BoxCollider, and is placed at (0, 0.1,
		// -8).
		Effects ball = Ball("Ball");
		C<BoxCollider>("Ball");
		ball.transform.position = new Vector3(0, 0.1f, -8);
		BonusScript bonus = C<BonusScript>("BonusArea/Bonus");
		bonus.gameScript = g;
		bonus.bonusType = GameBonus.ExtraBall;
		C<MeshRenderer>("BonusArea/Bonus").enabled = false;
		// The follow camera starts at (0, 1.5, -12) with a 45 degree field of view. CamStart
		// copies that position and CamTarget sits at (0, 1, 0).
		CamFollow cam = C<CamFollow>("MainCamera");
		C<Camera>("MainCamera").fieldOfView = 45;
		cam.transform.position = new Vector3(0, 1.5f, -12);
		cam.ball = ball.transform;
		cam.target = Go("CamTarget").transform;
		cam.target.position = new Vector3(0, 1, 0);
		cam.start = Go("CamStart").transform;
		cam.start.position = cam.transform.position;
		// GameButton gets the same camera transform and target that CamFollow uses.
		b.camContainer = cam.transform;
		b.camTarget = cam.target;
		C<CrowdScript>("Crowd").crowdsMaterial = new Material();
		C<FireScript>("Fire");
		C<ParticleSystem>("Fire");
		C<Renderer>("Fire");
		C<Light>("Fire");
	}
}
