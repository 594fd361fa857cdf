/*
 * Builds each scene from code when the Host asks for it: RegisterAll gives the Host one builder
 * per scene index, 0 for the menu, 1 to 9 for the levels and 10 for ranked play. Every builder
 * makes its objects with Make, or with UI, which adds a RectTransform first. Fields are filled
 * right after their component is added, and panels are switched off with Hidden only once their
 * children exist. Template objects that scripts copy are passed to Host.MarkAsset. The only shared
 * state is the cometCounts table, which BuildLevel reads for scenes 1 to 9.
 */
using System;
using System.Collections.Generic;
using TalroDor;
using TalroDor.Ads;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, in place of the engine's scene files: objects named as the
/// scripts find them, the fields they read set, prefabs marked as assets, art left out.
/// </summary>
public static class Scenes
{
	// Comets of each level (index = scene); 3 and 4 are the counts CometHandler's rules are written for.
	static readonly int[] cometCounts = { 0, 5, 8, 145, 160, 10, 10, 10, 10, 300 };

	/// <summary>
	/// Main calls this before it sets the screen and calls Host.Begin, so all eleven builders are
	/// in place before scene 0 is built.
	/// </summary>
	public static void RegisterAll()
	{
		Host.RegisterScene(0, "Main Menu", BuildMenu);
		for (int i = 1; i <= 9; i++)
		{
			// A for loop's variable is shared by every iteration, so the lambdas must capture this
			// copy; with i they would all see its final value 10 and build ranked play nine times.
			int level = i;
			// Produces the names "_Level 01" to "_Level 09"; 10 would come out as "_Level 010", so
			// it is registered separately below.
			Host.RegisterScene(level, "_Level 0" + level, () => BuildLevel(level));
		}
		// Passing 10 to BuildLevel selects its ranked play branches: the score labels and
		// CometHandlerRankedPlay.
		Host.RegisterScene(10, "Ranked Play", () => BuildLevel(10));
	}

	/// <summary>
	/// Components are added in the order given, before parenting. SetParent with false keeps the
	/// child's local position, rotation and scale instead of recomputing them to hold its world
	/// placement. With a null parent the object stays a root, which is what the show command lists
	/// when given no name.
	/// </summary>
	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	// A UI object: a RectTransform first, then the given components.
	static GameObject UI(string name, GameObject parent, params Type[] components)
	{
		// The array is one longer than the request, so that the RectTransform can come first.
		Type[] all = new Type[components.Length + 1];
		all[0] = typeof(RectTransform);
		// Copying from index 1 leaves slot 0 for the RectTransform; UI("x", p, typeof(Image)) adds
		// RectTransform and then Image.
		components.CopyTo(all, 1);
		return Make(name, parent, all);
	}

	static Text Label(string name, GameObject parent, string text)
	{
		Text label = UI(name, parent, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	static Image Arrow(string name, GameObject parent)
	{
		Image arrow = UI(name, parent, typeof(Image)).GetComponent<Image>();
		// The arrow exists but draws nothing, so show prints it as "image off" until the tutorial
		// turns it on.
		arrow.enabled = false;
		return arrow;
	}

	static GameObject Hidden(GameObject go)
	{
		// Returns the same object, so that creation, assignment and deactivation fit into one
		// expression.
		go.SetActive(false);
		return go;
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		// No parent is given, so every prefab is a root object in the scene.
		GameObject go = Make(name, null, components);
		Host.MarkAsset(go);
		return go;
	}

	static void MainCamera()
	{
		GameObject go = Make("Main Camera", null, typeof(Camera), typeof(Animator));
		// With orthographicSize 8, half of the view height, and the camera at y 7, the view spans
		// y from -1 to 15. On the default 1080x1920 screen, half the width is 8 × 1080 / 1920 =
		// 4.5.
		go.transform.position = new Vector3(0, 7, -10);
		Camera camera = go.GetComponent<Camera>();
		camera.orthographicSize = 8;
		camera.farClipPlane = 1000;
	}

	static void SoundManagerObject()
	{
		GameObject go = Make("Sound Manager", null);
		// Each sound gets its own AudioSource on this one object, thirteen in all, so any of them
		// can play at the same time as the others.
		SoundManager sound = go.AddComponent<SoundManager>();
		sound.LevelWonSound = go.AddComponent<AudioSource>();
		sound.StartSound = go.AddComponent<AudioSource>();
		sound.ambientSong = go.AddComponent<AudioSource>();
		sound.collector1Sound = go.AddComponent<AudioSource>();
		sound.collector2Sound = go.AddComponent<AudioSource>();
		sound.collector3Sound = go.AddComponent<AudioSource>();
		sound.collector4Sound = go.AddComponent<AudioSource>();
		sound.collector5Sound = go.AddComponent<AudioSource>();
		sound.cityHitSound = go.AddComponent<AudioSource>();
		sound.reflectorSound = go.AddComponent<AudioSource>();
		sound.scoreSound = go.AddComponent<AudioSource>();
		sound.UFOSound = go.AddComponent<AudioSource>();
		sound.weaponFiredSound = go.AddComponent<AudioSource>();
	}

	static UpgradesManager UpgradesManagerObject(Text actionText)
	{
		UpgradesManager upgrades = Make("Upgrades Manager", null).AddComponent<UpgradesManager>();
		// Each array has four entries, one per upgrade level 0 to 3. For example, Collector level
		// 2 gives radius 1.4, and ranked play always reads index 3.
		upgrades.collectorRadiusLevels = new float[] { 1, 1.2f, 1.4f, 1.6f };
		upgrades.bounceLengthLevels = new float[] { 0, 1, 1.5f, 2 };
		upgrades.shieldRegenerationDurationLevels = new float[] { 120, 90, 60, 45 };
		upgrades.slowMoTimeScale = 0.4f;
		upgrades.slowMoDuration = 3;
		// BuildLevel passes null, because only the menu has an upgrade action button.
		upgrades.upgradeActionText = actionText;
		return upgrades;
	}

	static void BuildMenu()
	{
		MainCamera();

		GameManager gameManager = Make("Game Manager", null).AddComponent<GameManager>();
		gameManager.highestUnlockedLevel = 1;
		// The GameManager's starting figures; only level 1 is open.
		gameManager.showAdsEveryXTimes = 4;

		GameObject loadingCanvas = UI("Loading Canvas", null);
		GameObject loadingPanel = UI("Loading Panel", loadingCanvas, typeof(Image));
		Make("Loading Comet", loadingPanel, typeof(SpriteRenderer), typeof(LoadingScreenComet)).GetComponent<LoadingScreenComet>().timeOffset = 0;
		Make("Loading Comet", loadingPanel, typeof(SpriteRenderer), typeof(LoadingScreenComet)).GetComponent<LoadingScreenComet>().timeOffset = 1;
		UI("Loading Image", loadingPanel, typeof(Image), typeof(RotateLoadingImage));
		// Hidden returns the panel, so the field is set and the panel is switched off in one step,
		// after its comets and spinner exist. The panel is the canvas's first child.
		loadingCanvas.AddComponent<LoadingCanvas>().loadingPanel = Hidden(loadingPanel);

		GameObject ads = Make("Ads Manager", null);
		// AdsManagerPersonal sits on the same object as the AdsManager it calls through
		// Singleton<AdsManager>.
		ads.AddComponent<AdsManager>().adIds = new ADIDS();
		ads.AddComponent<AdsManagerPersonal>();

		Make("Purchaser", null, typeof(Purchaser));
		SoundManagerObject();

		GameObject upgradesCanvas = UI("Upgrades Canvas", null);
		GameObject upgradesPage = Hidden(UI("Upgrades Page", upgradesCanvas, typeof(Image)));
		GameObject actionButton = UI("Upgrade Action Button", upgradesPage, typeof(Image), typeof(Button));
		// The button's label becomes upgradeActionText.
		UpgradesManagerObject(Label("Text", actionButton, "Upgrade"));

		GameObject menuObject = UI("Main Menu", null);
		MainMenuManager menu = menuObject.AddComponent<MainMenuManager>();
		menu.background = UI("Background", menuObject, typeof(Image));
		RectTransform rect = menu.background.GetComponent<RectTransform>();
		// Equal anchorMin.y and anchorMax.y make the background a full-width strip at 43% of the
		// height, with no height from its anchors.
		rect.anchorMin = new Vector2(0, 0.43f);
		rect.anchorMax = new Vector2(1, 0.43f);
		menu.SplashTextL = Label("Splash Text L", menuObject, "Comets").gameObject;
		rect = menu.SplashTextL.GetComponent<RectTransform>();
		rect.anchorMin = new Vector2(0, 0.3f);
		rect.anchorMax = new Vector2(1, 0.4f);
		menu.SplashTextR = Label("Splash Text R", menuObject, "Reflected").gameObject;
		rect = menu.SplashTextR.GetComponent<RectTransform>();
		rect.anchorMin = new Vector2(0, 0.25f);
		rect.anchorMax = new Vector2(1, 0.35f);

		// The modes panel starts below the screen; RollScreen raises it to 0.41-0.75.
		menu.modesPanel = UI("Modes Panel", menuObject, typeof(Image));
		rect = menu.modesPanel.GetComponent<RectTransform>();
		// Anchored from -0.34 to 0, the panel lies entirely below the screen, with the same 0.34
		// height as its raised position, 0.75 minus 0.41.
		rect.anchorMin = new Vector2(0, -0.34f);
		rect.anchorMax = new Vector2(1, 0);
		Label("Text", UI("Levels Button", menu.modesPanel, typeof(Image), typeof(Button)), "Levels");
		menu.rankedPlayText = Label("Text", UI("Ranked Play Button", menu.modesPanel, typeof(Image), typeof(Button)), "Ranked Play");
		Label("Text", UI("Upgrades Button", menu.modesPanel, typeof(Image), typeof(Button)), "Upgrades");
		Label("Text", UI("Credits Button", menu.modesPanel, typeof(Image), typeof(Button)), "Credits");

		// Ten level images, each with its lock; the tenth is ranked play's.
		menu.levelsPanel = Hidden(UI("Levels Panel", menuObject, typeof(Image)));
		menu.images = new List<Image>();
		menu.lockImages = new List<Image>();
		// Makes "Level 1" to "Level 10", each grey and with a "Lock" child, so level n sits at
		// index n-1 of both lists.
		for (int i = 1; i <= 10; i++)
		{
			Image image = UI("Level " + i, menu.levelsPanel, typeof(Image)).GetComponent<Image>();
			image.color = new Color(0.5f, 0.5f, 0.5f, 1);
			menu.images.Add(image);
			menu.lockImages.Add(UI("Lock", image.gameObject, typeof(Image)).GetComponent<Image>());
		}

		menu.creditsPanel = Hidden(UI("Credits Panel", menuObject, typeof(Image)));
		Label("Text", menu.creditsPanel, "Credits");
		menu.LinksPanel = Hidden(UI("Links Panel", menuObject, typeof(Image)));
		Label("Text", menu.LinksPanel, "Links");
		menu.rankedPlayInfoPanel = Hidden(UI("Ranked Play Info Panel", menuObject, typeof(Image)));
		Label("Text", menu.rankedPlayInfoPanel, "Win level 9 or buy the game to unlock ranked play");
		// Both purchase buttons are named "Purchase Button". Find only returns objects active in
		// the hierarchy, so "click" reaches the button of the open panel; if both panels are open,
		// it reaches the first one in Host.Objects.
		menu.rankedPlayPurchaseButtonText = Label("Text", UI("Purchase Button", menu.rankedPlayInfoPanel, typeof(Image), typeof(Button)), "Buy");
		menu.removeAdsPanel = Hidden(UI("Remove Ads Panel", menuObject, typeof(Image)));
		menu.removeAdsPurchaseButtonText = Label("Text", UI("Purchase Button", menu.removeAdsPanel, typeof(Image), typeof(Button)), "Buy");

		GameObject adButtons = UI("Ad Test Buttons", null);
		// The test buttons have empty labels, so show prints only their names and "".
		Label("Text", UI("Show Banner Button", adButtons, typeof(Image), typeof(Button), typeof(ButtonShowBanner)), "");
		Label("Text", UI("Destroy Banner Button", adButtons, typeof(Image), typeof(Button), typeof(ButtonDestroyBanner)), "");
		Label("Text", UI("Show Interstitial Button", adButtons, typeof(Image), typeof(Button), typeof(ButtonShowInterstitial)), "");
	}

	static GameObject CometPrefab(string name, int layer, GameObject explosion, GameObject guide)
	{
		// Template for every comet kind; each gets its own Comet component, particles and trail,
		// but they share the explosion and guide prefabs passed in.
		GameObject go = Make(name, null, typeof(SpriteRenderer), typeof(LineRenderer), typeof(Rigidbody2D), typeof(Collider2D));
		go.layer = layer;
		go.transform.position = new Vector3(0, 13, 0);
		// Zero gravity leaves the comet to move only by the velocity it is given.
		go.GetComponent<Rigidbody2D>().gravityScale = 0;
		go.GetComponent<LineRenderer>().enabled = false;
		Comet comet = go.AddComponent<Comet>();
		comet.cometSpeed = 3;
		// 1 << 10 is 1024, the bit for layer 10, the layer the reflector prefab is put on below.
		comet.mask = 1 << 10;
		comet.explosionEffect = explosion;
		comet.bounceTrajectoryPrefab = guide;
		Make("Particles", go, typeof(ParticleSystem));
		Make("Trail", go, typeof(SpriteRenderer));
		// Marked only after its Particles and Trail children exist.
		Host.MarkAsset(go);
		return go;
	}

	// Scenes 1 to 9 and ranked play (10): what every level has, then each level's additions.
	static void BuildLevel(int level)
	{
		MainCamera();
		SoundManagerObject();
		// A level has no upgrade action button, so the label is null.
		UpgradesManager upgrades = UpgradesManagerObject(null);

		GameObject canvas = UI("UI Canvas", null);
		UICanvasManager ui = canvas.AddComponent<UICanvasManager>();
		GameObject hud = UI("HUD Panel", canvas);
		Text cometsLeftText = Label("Comets Left", hud, "");
		Text energyText = Label("Energy", hud, "");
		Text shieldsText = Label("Shields", hud, "");
		Text streakText = Label("Streak", hud, "0");
		ui.rankedPlayScore = Label("Ranked Play Score", hud, "0");
		// The score label stays in every level but is only active in ranked play.
		ui.rankedPlayScore.gameObject.SetActive(level == 10);
		upgrades.destroyersLeftText = Label("Destroyers", hud, "");
		upgrades.slowMosLeftText = Label("Slow Motions", hud, "");
		GameObject options = UI("Options Panel", canvas, typeof(Image));
		ui.levelWonPanel = Hidden(UI("Level Won Panel", canvas, typeof(Image)));
		Label("Text", ui.levelWonPanel, "Level Complete");
		ui.levelLostPanel = Hidden(UI("Level Lost Panel", canvas, typeof(Image)));
		Label("Text", ui.levelLostPanel, "Level Failed");
		if (level == 10)
		{
			// Only ranked play has this label; UICanvasManager writes to it only when scene 10 is
			// loaded.
			ui.rankedPlayHighScore = Label("High Score", ui.levelLostPanel, "");
		}

		GameObject city = Make("City", null, typeof(SpriteRenderer), typeof(Collider2D));
		city.transform.position = new Vector3(0, 4.5f, 0);
		HitHandler hitHandler = city.AddComponent<HitHandler>();
		// The city starts with 5 shields, which hitHandler shows in the Shields label.
		hitHandler.startingShields = 5;
		hitHandler.shieldsLeftText = shieldsText;
		hitHandler.explosionEffect = Prefab("City Explosion", typeof(ParticleSystem), typeof(ExplosionManager));
		hitHandler.citySmokePrefab = Prefab("City Smoke", typeof(ParticleSystem));

		// RatioManager gets the city and the options panel; in levels 5 and 7 it also gets a city
		// mask.
		RatioManager ratio = Make("Ratio Manager", null).AddComponent<RatioManager>();
		ratio.city = city;
		ratio.optionsPanel = options;

		GameObject reflectorHandlerObject = Make("Reflector Handler", null);
		ReflectorHandler reflectorHandler = reflectorHandlerObject.AddComponent<ReflectorHandler>();
		reflectorHandler.energyText = energyText;
		GameObject reflectorPrefab = Make("Reflector", null, typeof(LineRenderer), typeof(Collider2D));
		// Layer 10 is the bit in each comet's mask.
		reflectorPrefab.layer = 10;
		Reflector reflector = reflectorPrefab.AddComponent<Reflector>();
		reflector.startWidth = 0.1f;
		reflector.endWidth = 0.1f;
		reflector.threshold = 0.5f;
		reflector.energyConsumptionRate = 5;
		reflector.explosionEffect = Prefab("Reflector Explosion", typeof(ParticleSystem), typeof(DestroyReflectorParticle));
		Host.MarkAsset(reflectorPrefab);
		// The handler keeps the prefab's transform, not the GameObject.
		reflectorHandler.reflector = reflectorPrefab.transform;
		// Switched off only after its fields are set; Collector and TutorialManager are given this
		// object.
		Hidden(reflectorHandlerObject);

		GameObject cometHandlerObject = Make("Comet Handler", null);
		GameObject explosion = Prefab("Comet Explosion", typeof(ParticleSystem), typeof(ExplosionManager));
		GameObject guide = Prefab("Bounce Guide", typeof(SpriteRenderer));
		if (level == 10)
		{
			CometHandlerRankedPlay rankedHandler = cometHandlerObject.AddComponent<CometHandlerRankedPlay>();
			// Ranked play has a single comet template and no count of comets; CometFrequency and
			// FrequencyIncreseTime set its timing.
			rankedHandler.comet = CometPrefab("Comet", 8, explosion, guide);
			rankedHandler.cometSpeed = 3;
			rankedHandler.CometFrequency = 2;
			rankedHandler.FrequencyIncreseTime = 20;
		}
		else
		{
			CometHandler cometHandler = cometHandlerObject.AddComponent<CometHandler>();
			cometHandler.comet = CometPrefab("Comet", 8, explosion, guide);
			cometHandler.earlyIntComet = CometPrefab("Early Int Comet", 8, explosion, guide);
			cometHandler.lateIntComet = CometPrefab("Late Int Comet", 8, explosion, guide);
			cometHandler.breakableComet = CometPrefab("Breakable Comet", 8, explosion, guide);
			// Pieces go on layer 9, while the other comets use layer 8.
			cometHandler.cometPieces = CometPrefab("Comet Pieces", 9, explosion, guide);
			cometHandler.CometFrequency = 2;
			// Levels read indexes 1 to 9; level 3 gets 145 comets. Index 0 is never read, and
			// ranked play has no entry.
			cometHandler.cometsLeft = cometCounts[level];
			cometHandler.cometsLeftText = cometsLeftText;
		}
		// The comet handler starts inactive; the TutorialManager holds a reference to it.
		Hidden(cometHandlerObject);

		GameObject collectorObject = Make("Collector", null, typeof(SpriteRenderer), typeof(Collider2D));
		// A trigger collider, so comets pass through the collector while contacts are still
		// reported; the trigger command sends such a contact.
		collectorObject.GetComponent<Collider2D>().isTrigger = true;
		collectorObject.transform.position = new Vector3(0, 12, 0);
		Collector collector = collectorObject.AddComponent<Collector>();
		collector.reflectorHandler = reflectorHandlerObject;
		collector.consec = streakText;
		collector.timer = 3;
		GameObject bonusCanvas = UI("Bonus Canvas", null, typeof(DestroyBonusCanvas));
		UI("Bonus Text", bonusCanvas, typeof(Text), typeof(Animator));
		// The bonus canvas is a root template with its Bonus Text child already attached.
		Host.MarkAsset(bonusCanvas);
		collector.bonusCanvas = bonusCanvas;
		// The order matters to Collector: element 0 is the collect particles, element 1 the fourth
		// comet particles.
		collector.particleReferences = new GameObject[] { Prefab("Collect Particles", typeof(ParticleSystem)), Prefab("Fourth Comet Particles", typeof(ParticleSystem)) };
		collector.dustParticle = Make("Dust", collectorObject, typeof(ParticleSystem)).GetComponent<ParticleSystem>();

		GameObject tutorialObject = Make("Tutorial Manager", null);
		TutorialManager tutorial = tutorialObject.AddComponent<TutorialManager>();
		tutorial.tutorialPanel = UI("Tutorial Panel", canvas, typeof(Image));
		tutorial.tutorialInfoBox = UI("Info Box", tutorial.tutorialPanel, typeof(Image));
		tutorial.tutorialInfo = Label("Tutorial Info", tutorial.tutorialInfoBox, "");
		tutorial.nextButton = UI("Next Button", tutorial.tutorialPanel, typeof(Image), typeof(Button));
		tutorial.buttonText = Label("Button Text", tutorial.nextButton, "Next");
		// The box and button start as points in the middle; PrepareTutorial grows them.
		foreach (GameObject grown in new GameObject[] { tutorial.tutorialInfoBox, tutorial.nextButton })
		{
			// With equal anchors at 0.5, each object is a zero-size point at the centre of its
			// parent.
			grown.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			grown.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
		}
		tutorial.expandLerpValue = 20;
		// The panel is switched off after its box, info text and button are built.
		Hidden(tutorial.tutorialPanel);
		tutorial.cometHandler = cometHandlerObject;
		tutorial.reflectorHandler = reflectorHandlerObject;
		tutorial.energyArrow = Arrow("Energy Arrow", canvas);
		tutorial.collectorArrow = Arrow("Collector Arrow", canvas);
		tutorial.shieldArrow = Arrow("Shield Arrow", canvas);
		tutorial.cometArrow = Arrow("Comet Arrow", canvas);
		tutorial.weaponArrow = Arrow("Weapon Arrow", canvas);
		tutorial.weaponRingArrow = Arrow("Weapon Ring Arrow", canvas);
		tutorial.hitPointArrow = Arrow("Hit Point Arrow", canvas);
		tutorial.destroyerArrow = Arrow("Destroyer Arrow", canvas);
		tutorial.slowmoArrow = Arrow("Slow Motion Arrow", canvas);

		// Only level 1 gets the swipe demo objects and a collector reference in the tutorial.
		if (level == 1)
		{
			// The swipe demo of the first tip.
			tutorial.reflector = Hidden(Make("Demo Reflector", null, typeof(SpriteRenderer)));
			tutorial.reflector.transform.position = new Vector3(-1, 8, 0);
			tutorial.reflector.transform.localScale = new Vector3(0.1f, 0.1f, 1);
			tutorial.oneTouchTexture = Hidden(Make("Touch Image", null, typeof(SpriteRenderer)));
			tutorial.oneTouchTexture.transform.position = new Vector3(-1, 7.5f, 0);
			tutorial.collector = collectorObject;
		}

		// Levels 5 and 7 share the same UFO setup: a citizen, two UFO kinds and their handler.
		if (level == 5 || level == 7)
		{
			ratio.cityMask = Make("City Mask", null, typeof(SpriteRenderer));
			ratio.cityMask.transform.position = new Vector3(0, 1.3f, 0);

			GameObject citizen = Make("Citizen", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Collider2D), typeof(Citizen));
			citizen.transform.position = new Vector3(1.5f, 4.2f, 0);
			citizen.GetComponent<Rigidbody2D>().gravityScale = 0;
			Hidden(Make("Parachute", citizen, typeof(SpriteRenderer)));
			// The citizen is marked as an asset and handed to both UFO kinds, so each one refers
			// to the same template.
			Host.MarkAsset(citizen);
			GameObject ufoExplosion = Prefab("UFO Explosion", typeof(ParticleSystem), typeof(ExplosionManager));

			GameObject ufoPrefab = Make("UFO", null, typeof(SpriteRenderer), typeof(Collider2D));
			ufoPrefab.transform.position = new Vector3(2.5f, 9, 0);
			ufoPrefab.GetComponent<Collider2D>().isTrigger = true;
			// Each UFO starts with its trigger collider off, so it takes no contacts until
			// something turns the collider back on.
			ufoPrefab.GetComponent<Collider2D>().enabled = false;
			UFO ufo = ufoPrefab.AddComponent<UFO>();
			ufo.citizen = citizen;
			ufo.abductVelocity = 0.3f;
			ufo.explosionEffect = ufoExplosion;
			Hidden(Make("UFO Ray", ufoPrefab, typeof(SpriteRenderer)));
			Host.MarkAsset(ufoPrefab);

			GameObject reflectorUFOPrefab = Make("Reflector UFO", null, typeof(SpriteRenderer), typeof(Collider2D));
			reflectorUFOPrefab.transform.position = new Vector3(2.5f, 9, 0);
			reflectorUFOPrefab.GetComponent<Collider2D>().isTrigger = true;
			reflectorUFOPrefab.GetComponent<Collider2D>().enabled = false;
			// Unlike UFO, ReflectorUFO gets no abductVelocity, and it carries two obstacle
			// children with colliders.
			ReflectorUFO reflectorUFO = reflectorUFOPrefab.AddComponent<ReflectorUFO>();
			reflectorUFO.citizen = citizen;
			reflectorUFO.explosionEffect = ufoExplosion;
			Hidden(Make("UFO Ray", reflectorUFOPrefab, typeof(SpriteRenderer)));
			Make("Obstacle R", reflectorUFOPrefab, typeof(SpriteRenderer), typeof(Collider2D));
			Make("Obstacle L", reflectorUFOPrefab, typeof(SpriteRenderer), typeof(Collider2D));
			Host.MarkAsset(reflectorUFOPrefab);

			GameObject ufoHandler = Make("UFO Handler", null);
			UFOManager ufoManager = ufoHandler.AddComponent<UFOManager>();
			ufoManager.UFO = ufoPrefab;
			ufoManager.reflectorUFO = reflectorUFOPrefab;
			ufoManager.UFOSpawnDelayTime = 10;
			// The UFO manager starts disabled; the tutorial holds its object as UFOHandler.
			ufoManager.enabled = false;
			tutorial.UFOHandler = ufoHandler;
		}

		// Only level 9 gets the spaceship, its weapon and the endgame panel.
		if (level == 9)
		{
			GameObject ship = Make("Spaceship", null, typeof(SpriteRenderer));
			ship.transform.position = new Vector3(0, 12, 0);
			SpaceshipManager spaceship = ship.AddComponent<SpaceshipManager>();
			spaceship.HUDPanel = hud;
			spaceship.optionsPanel = options;
			spaceship.LosePanel = ui.levelLostPanel;
			spaceship.hitPonitsLeftText = Label("Hit Points", hud, "");
			spaceship.explosionEffect = Prefab("Spaceship Explosion", typeof(ParticleSystem), typeof(ExplosionManager));
			spaceship.weakPoint = Make("Weak Point", ship, typeof(SpriteRenderer), typeof(Collider2D));
			spaceship.weakPoint.GetComponent<Collider2D>().isTrigger = true;
			Make("Spaceship Shield", ship, typeof(SpriteRenderer), typeof(Collider2D)).GetComponent<Collider2D>().isTrigger = true;
			// The ray is an inactive object, while the ring below stays active with only its
			// renderer off, so show lists the ring as "sprite off".
			spaceship.weaponRay = Hidden(Make("Weapon Ray", ship, typeof(SpriteRenderer)));
			spaceship.weaponRing = Make("Weapon Ring", ship, typeof(SpriteRenderer));
			spaceship.weaponRing.GetComponent<SpriteRenderer>().enabled = false;
			spaceship.particle = Make("Laser Particles", ship, typeof(ParticleSystem));
			// 5 hit points and a weapon timer of 10, with red for a weapon that is on and grey for
			// one that is off.
			spaceship.totalHitPoints = 5;
			spaceship.weaponTimer = 10;
			spaceship.weaponOnColor = Color.red;
			spaceship.weaponOffColor = new Color(0.5f, 0.5f, 0.5f, 1);

			// The closing cutscene: a panel, four pictures and a caption that fade in from clear.
			spaceship.endgamePanel = UI("Endgame Panel", canvas, typeof(Image));
			// Black at alpha 0, so the panel covers the screen invisibly until it fades in.
			spaceship.endgamePanel.GetComponent<Image>().color = new Color(0, 0, 0, 0);
			spaceship.endgameImage1 = EndgameImage("Endgame Image 1", spaceship.endgamePanel);
			spaceship.endgameImage2 = EndgameImage("Endgame Image 2", spaceship.endgamePanel);
			spaceship.endgameImage3 = EndgameImage("Endgame Image 3", spaceship.endgamePanel);
			spaceship.endgameImage4 = EndgameImage("Endgame Image 4", spaceship.endgamePanel);
			spaceship.endgameText = Label("Endgame Text", spaceship.endgamePanel, "The alien planet attacked...");
			spaceship.endgameText.color = new Color(1, 1, 1, 0);
			spaceship.thanks = Hidden(Label("Thanks", spaceship.endgamePanel, "Thanks for playing").gameObject);
			spaceship.playArcade = Hidden(UI("Play Arcade Button", spaceship.endgamePanel, typeof(Image), typeof(Button)));
			Label("Text", spaceship.playArcade, "Play Ranked");
			// The whole cutscene is switched off after its children exist, and the spaceship
			// script starts disabled.
			Hidden(spaceship.endgamePanel);
			spaceship.enabled = false;

			// The tutorial points at the ship, its weak point as the weapon, and the weapon ring.
			tutorial.spaceship = ship;
			tutorial.spaceshipWeapon = spaceship.weakPoint;
			tutorial.weaponRing = spaceship.weaponRing;
		}
	}

	static Image EndgameImage(string name, GameObject parent)
	{
		Image image = UI(name, parent, typeof(Image)).GetComponent<Image>();
		// White at alpha 0: drawn, but invisible until faded in.
		image.color = new Color(1, 1, 1, 0);
		RectTransform rect = image.GetComponent<RectTransform>();
		// All four images get the same anchors, 0.2 to 0.5 across and 0.3 to 0.7 up, so they lie
		// on top of one another.
		rect.anchorMin = new Vector2(0.2f, 0.3f);
		rect.anchorMax = new Vector2(0.5f, 0.7f);
		return image;
	}
}
