using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Rendering.PostProcessing;
using VacuumShaders.CurvedWorld;

/// <summary>
/// What the engine's scene and prefab files hold, built by code: the scene objects (cameras, curved
/// world, Playfield, ocean, idle manager, shop assets, MenuManager with its pages and popups, loader)
/// and the prefabs the scripts load or reference ("Managers/...", "Game/Engine", "HUD", text
/// particles, enemies, ocean tile), every field set as the inspector would. Art is blank placeholders.
/// The menu camera is orthographic (size 5, so the menu world spans x -3.75..3.75, y -5..5 on a
/// 768x1024 screen); every menu, interface and HUD object lives in that space, nearer layers (lower z)
/// above: interface 0, pause button -0.5, pages -1, popups -2.
/// </summary>
public static class GameScene
{
	public const int cLAYER_COLLISION = 8;
	public const int cLAYER_SWIPE = 9;

	public static Camera MenuCamera;
	public static clMenuManager Menu;
	public static clPopupManager Popups;

	static readonly string[] cSOUNDS = { "ClickTap", "Collect", "NewHighscore", "Sink", "Skip", "UnlockChar", "TargetReached", "PerfectPrecision",
		"HyperThrow", "Throw1", "Throw2", "Throw3", "Upgrade", "SkipTap", "Swallow", "Bump", "BumpA", "BumpB", "BumpC", "BumpD", "Full", "Powerup" };

	/// <summary>Builds the scene and registers the prefabs; the loader's Awake makes the managers.</summary>
	public static void Build()
	{
		LayerMask.SetLayerName(cLAYER_COLLISION, "Collision");
		LayerMask.SetLayerName(cLAYER_SWIPE, "SwipeControl");

		EngineHost.BeginLoad();
		var shop = BuildPrefabs();

		// Cameras: the main one follows the ball, its volume carries the blur (depth of field).
		var mainCam = Obj<Camera>("MainCamera", null, V(0, 3, -7));
		var volume = Obj<PostProcessVolume>("PostProcessing", mainCam);
		volume.profile = new PostProcessProfile();
		volume.profile.AddSettings<DepthOfField>();
		var cam = mainCam.gameObject.AddComponent<clMainCamera>();
		cam.pCamera = mainCam;
		cam.postProcessingObject = volume.gameObject;
		cam.lerpValue = 5;
		cam.lerpWithDeltaTime = true;
		cam.playerBaseOffset = cam.playerOffset = V(0, 3, -7);

		MenuCamera = Obj<Camera>("MenuCamera", null, V(0, 0, -10));
		MenuCamera.orthographic = true;
		MenuCamera.orthographicSize = 5;
		MenuCamera.gameObject.AddComponent<clMenuCamera>();

		var bend = Obj<CurvedWorld_Controller>("CurvedWorld");
		bend.gameObject.AddComponent<clBendOverride>().bendController = bend;

		// Playfield and its folders, in clPlayfield.mGetParentFolder order.
		var field = Obj<clPlayfield>(clGameDefs.cPREFAB_PLAYFIELD_NAME);
		var f = field.pFolder = new clPlayfield.clTransform();
		f.pPlayers = Obj("Players", field).transform; f.pPlatforms = Obj("Platforms", field).transform;
		f.pItems = Obj("Items", field).transform; f.pBarriers = Obj("Barriers", field).transform;
		f.pHazards = Obj("Hazards", field).transform; f.pEnemies = Obj("Enemies", field).transform;
		f.pProps = Obj("Props", field).transform; f.pProjectiles = Obj("Projectiles", field).transform;
		f.pParticles = Obj("Particles", field).transform;

		// Ocean: a solid road tile (top at y 0, 400 wide, 10 long) with one mesh per tile type of the patterns (0..3).
		var tile = Obj<clOceanTile>("OceanTile");
		var ground = tile.gameObject.AddComponent<BoxCollider>();
		ground.size = V(400, 1, clOceanManager.cOCEAN_TILE_LENGTH);
		ground.center = V(0, -0.5f, 0);
		tile.meshObjects = new GameObject[4];
		for (int i = 0; i < 4; i++)
			tile.meshObjects[i] = Mesh("TileMesh" + i, tile, V(0, -0.05f, 0), V(400, 0.1f, clOceanManager.cOCEAN_TILE_LENGTH)).gameObject;
		EngineHost.MakePrefab(tile.gameObject);
		Obj<clOceanManager>("OceanManager").oceanTilePrefab = tile.gameObject;

		Obj<clIdleManager>("IdleManager");
		var assets = Obj<clShopAssets>("ShopAssets");
		assets.playerMaterials = shop;

		BuildMenus(shop);
		Obj<clLoader>("Loader");
		EngineHost.EndLoad();

		// The game manager is made by the loader from its prefab, so the scene's buttons that call its
		// NOTIFIABLE EVENTS are pointed at it once it exists.
		var gm = GameObject.Find(clGameDefs.cPREFAB_MANAGER_GAME_NAME);
		foreach (var b in gmButtons) b.target = gm;
	}

	static readonly List<clMenuTouchComponent> gmButtons = new List<clMenuTouchComponent>();

	/// <summary>MenuManager with its pages (index = menu index), the pause button and the popup pages.</summary>
	static void BuildMenus(Material[] shop)
	{
		gmButtons.Clear();
		Menu = Obj<clMenuManager>("MenuManager");
		Menu.pMenuCameraObject = MenuCamera;
		Menu.pages = new GameObject[8];
		GameObject mm = Menu.gameObject;
		Button("Pause", Menu, -3.1f, 3.6f, -0.5f, 1, 0.8f, "II", null, mm, "mEventBtPause");

		var p = Page(0, "MainMenu", clGameDefs.cAPP_NAME.ToUpperInvariant(), false);
		gmButtons.Add(Button("Play", p, 0, 1, 0, 3, 1, "PLAY", null, null, "mEventMainMenuBtPlay"));
		gmButtons.Add(Button("HowToPlay", p, 0, -0.5f, 0, 3, 0.8f, "HOW TO PLAY", null, null, "mEventBtTutorial"));
		Page(1, "Settings", "SETTINGS", true);
		p = Page(2, "Results", "RESULTS", false);
		gmButtons.Add(Button("PlayAgain", p, 0, 1, 0, 3, 1, "PLAY AGAIN", null, null, "mEventGameOverBtPlayAgain"));
		gmButtons.Add(Button("MainMenuButton", p, 0, -0.5f, 0, 3, 1, "MAIN MENU", null, null, "mEventGameOverBtMainMenu"));
		Page(3, "Tutorial", "HOW TO PLAY", true);
		p = Page(4, "Pause", "PAUSED", false);
		Sprite("PausePanel", p, 0, 0, 8, 10).gameObject.AddComponent<BoxCollider2D>();	// takes the touches meant for the idle screen
		Button("Resume", p, 0, 1, 0, 3, 1, "RESUME", null, mm, "mEventBtResume");

		p = Page(5, "Shop", "SHOP", true);
		var swipe = Obj<BoxCollider2D>("ShopCarousel", p, V(0, 0.5f, 0));
		swipe.size = new Vector2(7.5f, 3);
		swipe.gameObject.layer = cLAYER_SWIPE;
		var sc = swipe.gameObject.AddComponent<clSwipeControl>();
		sc.blockSize = new Vector2(1.5f, 1.5f);
		sc.blockSpacing = new Vector2(0.5f, 0);
		sc.poolActiveIndex = true;
		sc.blocks = new List<clSwipeControlBlock>();
		for (int i = 0; i < shop.Length; i++)
		{
			var mr = Mesh("ShopBall" + i, sc, V(0, 0, 0), V(1, 1, 1));
			mr.material = shop[i];
			sc.blocks.Add(mr.gameObject.AddComponent<clSwipeControlBlock>());
		}

		p = Page(7, "Map", "MAP", true);
		var map = p.gameObject.AddComponent<clSubMap>();
		map.areaCovers = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			var area = Sprite("Area" + (i + 1), p, -1.5f + 3 * (i % 2), 1.2f - 1.4f * (i / 2), 2.8f, 1.3f);
			map.areaCovers[i] = Text("Cover" + (i + 1), area, 0, 0, "AREA " + (i + 1) + " LOCKED").gameObject;
		}

		// Popups: 6 ball unlocked, 8 please wait, 16 run money, 17 offline earnings; buttons call the
		// popup manager's first-button event. Each button has its own place: a popup shown by another's
		// button must not take the same touch.
		Popups = Obj<clPopupManager>("Popups", Menu, V(0, 0, -2));
		Popups.popupPages = new GameObject[18];
		Menu.pPopupManager = Popups;
		GameObject pm = Popups.gameObject;
		var pop = Popup(6, "PopupUnlock", "NEW BALL UNLOCKED!");
		pop.gameObject.AddComponent<clPopupFunnyUnlock>().mrBall = Mesh("UnlockBall", pop, V(0, 0.5f, 0), V(1, 1, 1));
		Button("UnlockOK", pop, 0, -0.7f, 0, 3, 0.7f, "OK", null, pm, "mButton0");
		Popup(8, "PopupWait", "PLEASE WAIT...");
		pop = Popup(16, "PopupEndRun", "RUN EARNINGS");
		pop.gameObject.AddComponent<clPopupEndRun>().txtMoney = Text("RunMoney", pop, 0, 0.8f);
		Button("Collect", pop, 0, -1.5f, 0, 3, 0.7f, "COLLECT", null, pm, "mButton0");
		pop = Popup(17, "PopupOffline", "OFFLINE EARNINGS");
		pop.gameObject.AddComponent<clPopupOfflineEarnings>().txtMoney = Text("OfflineMoney", pop, 0, 0.8f);
		Button("CollectOffline", pop, 0, -2.3f, 0, 3, 0.7f, "COLLECT", null, pm, "mButton0");
	}

	/// <summary>Menu page "KEYPage" with its title; a page opened from the idle screen has a close
	/// button "KEYClose" (the same place on every page: one page shows at a time).</summary>
	static Transform Page(int index, string key, string title, bool close)
	{
		var g = Obj(key + "Page", Menu, V(0, 0, -1), false);
		Text(key + "Title", g, 0, 3.2f, title);
		if (close) Button(key + "Close", g, 3.1f, 2.6f, 0, 1, 0.8f, "X", null, Menu.gameObject, "mEventBtClose");
		return (Menu.pages[index] = g).transform;
	}

	static Transform Popup(int index, string name, string title)
	{
		var g = Obj(name, Popups, default, false);
		Sprite(name + "Panel", g, 0, 0, 6, 5.5f).gameObject.AddComponent<BoxCollider2D>();	// takes the touches meant for what it covers
		Text(name + "Title", g, 0, 2, title);
		return (Popups.popupPages[index] = g).transform;
	}

	/// <summary>The prefabs; returns the shop's ball materials (one per product).</summary>
	static Material[] BuildPrefabs()
	{
		var shop = new Material[clProfileManagerDefs.cPRODUCT_COUNT];
		for (int i = 0; i < shop.Length; i++) shop[i] = new Material { name = "Ball" + i, color = new Color(i / (float)shop.Length, 0.5f, 1 - i / (float)shop.Length) };

		// Managers, made by the loader.
		string mp = clGameDefs.cPREFAB_MANAGER_PATH;
		Prefab(mp + clGameDefs.cPREFAB_MANAGER_PROFILE_NAME, Obj<clProfileManager>("ProfileManager"));
		Prefab(mp + clGameDefs.cPREFAB_MANAGER_GAME_NAME, Obj<clGameManager>("GameManager"));
		var sound = Obj<clSoundManager>("SoundManager");
		sound.pSoundSource = sound.gameObject.AddComponent<AudioSource>();
		sound.pMusicSource = Obj<AudioSource>("Music", sound);
		sound.pMusicSource.clip = AudioClip.Create(clGameDefs.cMUSIC_NAME_GAME, 44100 * 60, 2, 44100, false);
		sound.pMusicSource.loop = true;
		sound.pSounds = new AudioClip[cSOUNDS.Length];
		for (int i = 0; i < cSOUNDS.Length; i++) sound.pSounds[i] = AudioClip.Create(cSOUNDS[i], 22050, 1, 44100, false);
		Prefab(mp + clGameDefs.cPREFAB_MANAGER_SOUND_NAME, sound);
		Prefab(mp + clGameDefs.cPREFAB_MANAGER_AD_NAME, Obj<clAdManager>("AdManager"));
		Prefab(mp + clGameDefs.cPREFAB_MANAGER_IAP_NAME, Obj<clIAPManager>("IAPManager"));
		Prefab(mp + clGameDefs.cPREFAB_MANAGER_NEWS_NAME, Obj<clNewsManager>("NewsManager"));

		// HUD: points and tokens entries; clHUD places them itself.
		var hud = Obj<clHUD>(clGameDefs.cPREFAB_HUD_NAME);
		hud.pPoints = new clHUD.clEntry { pValue = Obj<TextMesh>("Points", hud, V(-3.45f, 5.8f, 0)) };
		hud.pTokens = new clHUD.clEntry { pValue = Obj<TextMesh>("Tokens", hud, V(3f, 5.8f, 0)) };
		hud.pPoints.pTransform = hud.pPoints.pValue.transform;
		hud.pTokens.pTransform = hud.pTokens.pValue.transform;
		Prefab(clGameDefs.cPREFAB_HUD_NAME, hud);

		// Floating texts.
		foreach (string n in new[] { "SkipTap", "Full", "PowerBonus", "PrecisionFeedback", "NewBest" })
		{
			var tp = Obj<clTextParticle>("TextParticle" + n);
			tp.txtText = tp.gameObject.AddComponent<TextMeshPro>();
			tp.colorFader = tp.gameObject.AddComponent<clMenuColorFader>();
			tp.colorFader.texts = new[] { tp.txtText };
			Prefab("Particles/TextParticle" + n, tp);
		}

		Prefab(clGameDefs.cPREFAB_GAME_PATH + clGameDefs.cPREFAB_ENGINE_NAME, BuildEngine(shop));
		return shop;
	}

	/// <summary>"Game/Engine": the run's objects. The ball, shadow, hand and enemies are in the game
	/// world; the precision meter, interface and tutorial in the menu camera's space.</summary>
	static clEngine BuildEngine(Material[] shop)
	{
		var engine = Obj<clEngine>(clGameDefs.cPREFAB_ENGINE_NAME);
		engine.enemyFactory = Obj<clEnemyFactory>("EnemyFactory", engine);
		engine.enemyFactory.enemyPrefabs = new clEnemyBase[20];
		// The factory sizes every pool by the SIZE level but the coins' (type 0), which stays empty here:
		// clCoin.StartEnemy puts a coin at the world origin, where the ball starts.
		engine.enemyFactory.enemyTypeCacheCount = new int[20];
		for (int t = 0; t < 20; t++) engine.enemyFactory.enemyPrefabs[t] = Enemy(t);
		engine.maestro = Obj<clMaestro>("Maestro", engine);
		engine.enemyDispenser = Obj<clEnemyDispenser>(clGameDefs.cPREFAB_DISPENSER_NAME, engine);

		// The ball: rolls on the road (drag slows it once the thrust is over).
		var j = engine.jumper = Obj<clJumper>(clGameDefs.cPREFAB_PLAYER_NAME, engine, V(0, 0.35f, 0));
		j.rb = j.gameObject.AddComponent<Rigidbody>();
		j.rb.drag = 0.3f;
		j.rb.angularDrag = 0.05f;
		j.theCollider = j.gameObject.AddComponent<SphereCollider>();
		j.mrTheBall = j.gameObject.AddComponent<MeshRenderer>();
		j.mrTheBall.material = shop[0];
		j.shadowTransform = Sprite("Shadow", engine, 0, 0.08f, 1, 1).transform;
		j.parPowerThrow = Obj<ParticleSystem>("PowerThrowFX", j).gameObject;

		var pr = engine.precision = j.precision = Obj<clPrecision>("Precision", engine);
		pr.pcPivot = Pivot("PrecisionPivot", pr, V(-8, 0, 0), true);
		pr.srDescTab = Sprite("PrecisionTab", pr.pcPivot, 0, 0.3f, 3, 0.6f);
		pr.txtDesc = Obj<TextMesh>("PrecisionLabel", pr.pcPivot, V(0, 0.3f, 0));
		Sprite("PrecisionBar", pr.pcPivot, 0, -0.9f, 5.5f, 0.5f);
		pr.needleMin = V(-2.5f, -0.9f, 0);
		pr.needleMax = V(2.5f, -0.9f, 0);
		pr.trNeedle = Sprite("Needle", pr.pcPivot, -2.5f, -0.9f, 0.1f, 0.8f).transform;
		pr.tcInput = Button("Throw", pr.pcPivot, 0, -0.9f, 0, 7, 1.5f, null, "NTF_BTN_PRECISION_TOUCH_DOWN");
		pr.colorStage = new[] { new Color(1, 0.4f, 0.2f), new Color(0.2f, 0.6f, 1), new Color(0.3f, 0.9f, 0.3f) };

		engine.theInterface = BuildInterface(engine);

		// The hand holding the ball before the throw (its throw comes from animation events).
		var hand = Obj<clHandManager>("Hand", engine, V(0.6f, 0.3f, -0.8f));
		hand.rootAnimator = hand.gameObject.AddComponent<Animator>();
		hand.handPivot = Pivot("HandPivot", hand, V(3, 0, -3));
		hand.handAndArm = Mesh("HandAndArm", hand.handPivot, V(0, 0, 0), V(0.3f, 0.3f, 1)).transform;
		hand.subAnimator = Obj<Animator>("Fingers", hand.handAndArm, V(0, 0, 0.5f));

		// First-play tutorial: 0 tap to throw, 1 buy an upgrade, 2 steer.
		var tut = Obj<clTutorial>(clGameDefs.cPREFAB_TUTORIAL_NAME, engine);
		tut.stages = new[] { Obj("TutorialTap", tut), Obj("TutorialUpgrade", tut), Obj("TutorialSteer", tut) };
		tut.txtTap = Text("TapText", tut.stages[0], 0, -2.0f);
		tut.txtUpgrade = Text("UpgradeText", tut.stages[1], 2.0f, -2.2f);
		Text("SteerText", tut.stages[2], 0, -2.0f, "STEER LEFT AND RIGHT");
		return engine;
	}

	static clInterface BuildInterface(clEngine engine)
	{
		var ui = Obj<clInterface>("Interface", engine);
		ui.colorTabStrenght = new Color(1, 0.45f, 0.2f);
		ui.colorTabSpeed = new Color(0.2f, 0.6f, 1);
		ui.colorTabSkipping = new Color(0.3f, 0.85f, 0.3f);
		ui.colorTabOffline = new Color(0.8f, 0.4f, 1);
		ui.colorGreyButton = new Color(0.5f, 0.5f, 0.5f);
		ui.colorGaugeTargetReached = Color.yellow;

		// Top: money, best, objective, and the settings, shop and map buttons.
		var top = ui.pivotTop = Pivot("TopPivot", ui, V(0, 5, 0));
		ui.txtCurrency = Text("Currency", top, 0, 4.5f);
		ui.txtBest = Text("Best", top, -1.6f, 3.9f);
		ui.txtObjective = Text("Objective", top, 0, 3.3f);
		ui.tcSettingsButtons = new[] { Button("Settings", top, -3.1f, 4.5f, 0, 1, 0.8f, "SET", "NTF_BTN_SETTINGS"),
			Button("Shop", top, 3.1f, 4.5f, 0, 1, 0.8f, "SHOP", "NTF_BTN_SHOP"), Button("Map", top, 3.1f, 3.6f, 0, 1, 0.8f, "MAP", "NTF_BTN_MAP") };

		ui.pcMotivatorPivot = Pivot("MotivatorPivot", ui, V(8, 0, 0));
		ui.txtMotivator = Text("Motivator", ui.pcMotivatorPivot, 0, 2.2f);

		// Bottom: the active tab's title, level, description and upgrade button, and the four tabs.
		var bottom = ui.pivotBottom = Pivot("BottomPivot", ui, V(0, -5, 0));
		ui.srBaseBar = Sprite("BaseBar", bottom, 0, -3.2f, 7.5f, 1.6f);
		ui.txtTabTitle = Text("TabTitle", bottom, -2.0f, -2.7f);
		ui.txtTabLevel = Text("TabLevel", bottom, -2.0f, -3.2f);
		ui.txtTabDesc = Text("TabDesc", bottom, -1.6f, -3.7f);
		ui.tcBtnUpgrade = Button("Upgrade", bottom, 2.0f, -3.1f, 0, 3, 1, null, "NTF_BTN_UPGRADE");
		ui.srUpgradeButton = ui.tcBtnUpgrade.GetComponent<SpriteRenderer>();
		ui.txtTabUpgradeCost = Text("UpgradeCost", ui.tcBtnUpgrade, 0, 0);
		ui.icoUpgradeMoney = Sprite("IcoMoney", ui.tcBtnUpgrade, -1.2f, 0, 0.3f, 0.3f).gameObject;
		ui.icoUpgradeVideo = Sprite("IcoVideo", ui.tcBtnUpgrade, -1.2f, 0, 0.3f, 0.3f).gameObject;
		string[] tabs = { "TabSize", "TabPower", "TabHoarding", "TabOffline" }, labels = { "SIZE", "POWER", "HOARDING", "OFFLINE" };
		ui.tcTabButtons = new clMenuTouchComponent[4];
		ui.warningTabs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			ui.tcTabButtons[i] = Button(tabs[i], bottom, -2.8f + 1.85f * i, -4.5f, 0, 1.8f, 0.9f, labels[i], "NTF_ACTIVATE_TAB_" + i);
			ui.warningTabs[i] = Sprite(tabs[i] + "Warning", ui.tcTabButtons[i], 0.7f, 0.35f, 0.25f, 0.25f).gameObject;
		}

		// Progress during the flight: gauge against the objective, the best marker, money and count.
		var prog = ui.pivotProgress = Pivot("ProgressPivot", ui, V(0, 3, 0), true);
		ui.gaugeProgress = Sprite("Gauge", prog, 0, 4.2f, 6, 0.3f).gameObject.AddComponent<clMenuGauge>();
		ui.srGaugeSprite = Sprite("GaugeFill", ui.gaugeProgress, 0, 0, 1, 1);
		ui.gaugeProgress.fill = ui.srGaugeSprite.transform;
		ui.transformProgressMinPos = Obj("ProgressMin", prog, V(-3, 4.2f, 0)).transform;
		ui.transformProgressMaxPos = Obj("ProgressMax", prog, V(3, 4.2f, 0)).transform;
		ui.transformBestLocator = Sprite("BestLocator", prog, 0, 4.2f, 0.1f, 0.5f).transform;
		ui.txtProgressCurrent = Text("ProgressMoney", prog, -2.0f, 3.6f);
		ui.txtProgressObjectCount = Text("ProgressCount", prog, 2.4f, 3.6f);
		ui.icoFull = Sprite("IcoFull", prog, 2.4f, 3.6f, 0.5f, 0.5f).gameObject;

		ui.endRunPivot = Obj("EndRunPivot", ui, V(0, -2.3f, 0)).transform;
		ui.tcEndRun = Button("EndRun", ui.endRunPivot, 0, 0, 0, 3, 0.9f, "END RUN", "NTF_BTN_END_RUN");
		return ui;
	}

	/// <summary>Enemy prefab of factory type t: a pooled object on the Collision layer whose size grows
	/// with the SIZE level it needs; 0 the coin, boats (G, H) bob, clouds and aircraft (Q, R) fly, S is the
	/// power-up (mesh 0 speed, 1 jump).</summary>
	static clEnemyBase Enemy(int t)
	{
		int level = clEnemyDispenser.cENEMY_META[t].attachLevel;
		float s = t == clEnemyFactory.cENEMY_S ? 0.8f : level > clIdleManager.cMAX_LEVEL ? 8 : 0.35f + 0.08f * level;
		var g = Obj(t == 0 ? "Coin" : "Enemy" + (char)('A' + t - 1));
		g.layer = cLAYER_COLLISION;
		var rb = g.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.drag = rb.angularDrag = 1;
		g.AddComponent<BoxCollider>();
		clEnemyBase e;
		if (t == 0)
		{
			var coin = g.AddComponent<clCoin>();
			coin.theSprite = Sprite("CoinSprite", g, 0, 0, s, s);
			e = coin;
		}
		else
		{
			var a = g.AddComponent<clEnemy_A>();
			a.randomizeRotation = true;
			a.isAerial = t == clEnemyFactory.cENEMY_Q || t == clEnemyFactory.cENEMY_R;
			a.objectsToActivate = new GameObject[2];
			for (int m = 0; m < 2; m++)
			{
				var mesh = Mesh("Mesh" + m, g, V(0, 0, 0), V(s, s * (1 - 0.3f * m), s)).gameObject;
				mesh.SetActive(false);
				if (t == clEnemyFactory.cENEMY_G || t == clEnemyFactory.cENEMY_H)
				{
					var b = mesh.AddComponent<clBuoyancy>();
					b.axisTiltZ = b.dip = true;
				}
				a.objectsToActivate[m] = mesh;
			}
			e = a;
		}
		e.pParticles = Obj("Particles", g).transform;
		EngineHost.MakePrefab(g);
		return e;
	}

	// ---- helpers ----

	static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

	/// <summary>A new object under parent (a GameObject or a component's object) at local position pos.</summary>
	static GameObject Obj(string name, Object parent = null, Vector3 pos = default, bool active = true)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent is GameObject pg ? pg.transform : ((Component)parent).transform, false);
		g.transform.localPosition = pos;
		g.SetActive(active);
		return g;
	}

	static T Obj<T>(string name, Object parent = null, Vector3 pos = default) where T : Component => Obj(name, parent, pos).AddComponent<T>();

	static void Prefab(string path, Component root) => Resources.Register(path, root.gameObject);

	static TextMeshPro Text(string name, Object parent, float x, float y, string text = "")
	{
		var t = Obj<TextMeshPro>(name, parent, V(x, y));
		t.text = text;
		return t;
	}

	static SpriteRenderer Sprite(string name, Object parent, float x, float y, float w, float h)
	{
		var s = Obj<SpriteRenderer>(name, parent, V(x, y));
		s.transform.localScale = V(w, h, 1);
		return s;
	}

	static MeshRenderer Mesh(string name, Object parent, Vector3 pos, Vector3 scale)
	{
		var m = Obj<MeshRenderer>(name, parent, pos);
		m.transform.localScale = scale;
		return m;
	}

	/// <summary>A pivot at its parent's origin that springs to hidden (or starts there).</summary>
	static clMenuPositionComponent Pivot(string name, Object parent, Vector3 hidden, bool startHidden = false)
	{
		var p = Obj<clMenuPositionComponent>(name, parent);
		p.hiddenPosition = hidden;
		p.startHidden = startHidden;
		return p;
	}

	/// <summary>A button: sprite, 2D collider of w x h, label, and what a tap does.</summary>
	static clMenuTouchComponent Button(string name, Object parent, float x, float y, float z, float w, float h, string label,
		string notification = null, GameObject target = null, string method = null)
	{
		var g = Obj(name, parent, V(x, y, z));
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		if (label != null) g.AddComponent<TextMeshPro>().text = label;
		var b = g.AddComponent<clMenuTouchComponent>();
		b.notificationName = notification;
		b.target = target;
		b.targetMethod = method;
		return b;
	}
}
