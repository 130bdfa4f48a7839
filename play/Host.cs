// The start: does Unity's host part for the game's scripts. It builds the boot scene and the main scene
// from the game's types (no scene file exists), runs the player loop at a fixed step and carries out
// typed player commands. See DESIGN.md, "The start (play/)".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Host
{
	public const float step = 0.02f;
	const int maxDepth = 8;
	public bool quit;
	public string rewards;

	readonly StringBuilder log = new StringBuilder();
	readonly Dictionary<Type, Component> scene = new Dictionary<Type, Component>();
	readonly Queue<Component> toFill = new Queue<Component>();
	readonly Dictionary<Component, string> pathOf = new Dictionary<Component, string>(); // Class.field.field... a component was made for
	static readonly Assembly game = typeof(MenuBase).Assembly;
	static Dictionary<FieldInfo, object> statics;
	string pendingLevel;

	// ---- the table: what the scene sets and the code cannot derive ----

	// The scene-level classes besides the menus (the menus: every MenuBase subclass that no ...Copy field
	// clones): one object each, in this order (PowerupHudMenu wakes before BreedSelectMenu reads it; the
	// self-pooling effects build their pools when they wake). "Parent/Class": a child of that scene object,
	// or of a plain object of that name (the creeper keeps its offset from a still parent).
	static readonly string[] sceneTypes = { "GameController", "Camera2D", "Purchaser", "AdThing", "fileLoader", "FxContainer",
		"FxSpawnHelp", "SandStorm", "SnowStorm", "FeatherStorm", "RaceTrackSingle", "RaceTrackTraining", "RaceTrackParty",
		"FinishLine/FinishLineCreeper", "GroundDistInfo", "RaceHUD", "RaceHUDParty", "PowerupHudMenu", "FxContainer/ThrowRose", "FxContainer/DustPuff",
		"FxContainer/FxExplosionBall", "FxContainer/SmashHammer" };

	// Fields the scene leaves empty: the code sets them at run time (or reads an empty one).
	static readonly HashSet<string> leaveEmpty = new HashSet<string> { "MenuBase.backMenu", "NextMenuButton.nextMenu",
		"MenuButton.nextMenu", "HorsePlayer.raceTrackCurrentGoal", "HorsePlayer.raceTrackGoalLastCrossed",
		"HorsePlayer.raceTrackPushTowardsGoal", "HorsePlayer.roseMagnet", "HorsePlayer.laserNoseObj", "HorsePlayer.touchArea",
		"Camera2D.followTarget", "hoofTouch.hoofArrow", "PlayerTouchArea.horsePlayer",
		"SlideHorseObj.horseArt", "FxSpawnObj.activeArtObj", "RaceTrack.raceGoalEnd", "CarrotAttractor.horsePlayer",
		"BoxingGloveActive.horsePlayer", "BearClawObj.ownerHorse", "DreidelObj.ownerHorse", "LaserNose.ownerHorse",
		"RoseMagnet.horseParent", "UpgradeGroupBase.upgradeMenu", "VideoButtonBase.parentButton",
		"TimedGiftButton.parentButton", "FirstTimeMenu.backButton", "MainMenu.restartButtonActive", "RaceTrackSingle.trackSectionsWorking",
		"FxSpawnList.objsWorking", "ObjSpawner.objsWorking", "ObjSpawner.objCopyList", "PickerMenuSingle.horseButton",
		"PickerMenuSingle.tracksButton", "GameController.raceTrackPartyTable", "StatsMenu.statItems", "SingleEndMenu.stripeVideo", "SingleEndMenu.stripedButtonsPossible" };

	// ...Copy objects the scene holds as live children: the code uses them as the first element or as the parent of the clones.
	static readonly HashSet<string> liveCopies = new HashSet<string> { "raceDistCopy", "silkBackCopy", "silkFrontCopy", "spinSliceCopy",
		"statItemCopy", "hoofCopyObj", "roadBumperCopy", "finishTimeCopy", "nameBackCopy", "winsCounterCopy", "roseObjCopy" };

	// Prefab fields not named ...Copy.
	static readonly HashSet<string> prefabFields = new HashSet<string> { "RaceTrackSingle.trackSections", "FxSpawnList.fxTypeObj",
		"FinishLineCreeper.bandAidChunk" };

	// Arrays the scene fills to another length than declared: one art per party animal set, one button per party track.
	static readonly Dictionary<string, int> arrayLengths = new Dictionary<string, int> {
		{ "PickerMenu.breedButtonArt", (int)PickerMenu.PARTY_BREED_TYPE.MAX }, { "TrackMenu.trackButtons", 4 } };

	// Fields that hold a subclass of their declared class.
	static readonly Dictionary<string, string> fieldTypes = new Dictionary<string, string> { { "GameController.partyTracks", "RaceTrackParty" } };

	// The track's spawners: the class each one's template is (RaceTrackSingle.<spawner>[.objSpawner].objCopy).
	static readonly Dictionary<string, string> spawns = new Dictionary<string, string> { { "goldRoseSpawner", "GoldRoseCollect" },
		{ "pendulumSpawner", "Pendulum" }, { "snowTreeSpawner", "SnowTree" }, { "snowBallSpawner", "SnowBall" }, { "frozenLakeSpawner", "FrozenLake" },
		{ "glueSpawner", "GlueObj" }, { "dogSpawner", "YippyDog" }, { "carSpawner", "CarObj" }, { "strawSpawner", "StrawBale" },
		{ "spotlightSpawner", "SpotlightHitObj" }, { "drumSpawner", "DrumObj" }, { "flipperSpawner", "FlipperObj" }, { "butterflySpawner", "ButterflyObj" },
		{ "bikerSpawner", "BikerObj" }, { "turtleSpawner", "TurtleObj" }, { "teapotSpawner", "TeapotObj" }, { "policeSpawner", "PoliceCar" },
		{ "TVAdSpawner", "TVAdObj" }, { "turkeySpawner", "Turkey" }, { "rosePatternController", "RedRoseCollect" },
		{ "barrelPatternController", "BarrelObj" }, { "trafficConePatternController", "TrafficCone" }, { "carPatternController", "CarObj" },
		{ "tobaccoPatternController", "TobaccoPlant" } };

	// Buttons whose BUTTONS value the field name does not give (others: playButton -> PLAY, restartButtonActive -> RESTART ...).
	static readonly Dictionary<string, string> buttonIndex = new Dictionary<string, string> { { "buyButton", "BUY_BREED" },
		{ "backButton", "BACK_MENU" }, { "disableButton", "DISABLE_M_TOUCH" }, { "prevButton", "PREVIOUS" },
		{ "videoButton", "WATCH_VIDEO" }, { "stripeVideo", "WATCH_VIDEO" }, { "winnersButtonActive", "WINNERS_CIRCLE" },
		{ "horseButton", "NEXT_TYPE" }, { "videoButtonParty", "WATCH_VIDEO" }, { "iapButtonBuy", "BUY_PARTY_MODE" }, { "trackButtons", "SELECT_TRACK" },
		{ "PauseMenu.restartButtonActive", "PAUSE" }, { "removeTVButton", "PURCHASE_REMOVE_ADS" } };

	// Scene links: the menu each opens (a NextMenuButton).
	static readonly Dictionary<string, string> links = new Dictionary<string, string> {
		{ "SingleNextPlayMenu.spinWheelButton", "SpinWheelMenu" }, { "SingleEndMenu.spinWheelButton", "SpinWheelMenu" },
		{ "SingleNextPlayMenu.horsesButton", "BreedSelectMenu" }, { "SingleEndMenu.horsesButton", "BreedSelectMenu" },
		{ "PickerMenu.tracksButton", "TrackMenu" }, { "TrackMenu.unlockButton", "UnlockAllTracksMenu" } };

	// GameObject fields that are buttons.
	static readonly Dictionary<string, Type> buttonObjects = new Dictionary<string, Type> { { "BreedSelectMenu.playButton", typeof(ButtonBase) },
		{ "RoseShopMenu.removeTVButton", typeof(ButtonBase) }, { "ResumeMenuAds.removeTVButton", typeof(ButtonBase) } };

	// Buttons in the scene that no field names: menu -> "group/name=BUTTON" or "group/name>Menu" (a link) or "name<" (a BackButton)
	// or "group/name^field" (a MenuButton to the menu in the menu's field).
	static readonly Dictionary<string, string[]> sceneButtons = new Dictionary<string, string[]> {
		{ "MainMenu", new[] { "buttonsGroup/partyButton=PARTY", "buttonsGroup/statsButton>StatsMenu", "buttonsGroup/creditsButton>CreditsMenu",
			"buttonsGroup/redeemButton>RedeemMenu", "buttonsGroup/roseShopButton>RoseShopMenu",
			"buttonsGroupPC/playButtonPC=PLAY", "buttonsGroupPC/partyButtonPC=PARTY" } }, // the desktop players' (Windows, Mac) set
		{ "DisableGesturesMenu", new[] { "nextButton=NEXT" } },
		{ "WinnersMenu", new[] { "buttonGroup/customizeButton=CUSTOMIZE", "buttonGroup/mainMenuButton^mainMenu" } },
		{ "SingleEndMenu", new[] { "buttonGroup/mainMenuButton^mainMenu" } }, { "SingleNextPlayMenu", new[] { "buttonGroup/mainMenuButton^mainMenu" } },
		{ "ResumeMenu", new[] { "giveUpButton=NEXT_MENU" } }, { "ResumeMenuAds", new[] { "giveUpButton=NEXT_MENU" } },
		{ "RoseShopMenu", new[] { "buyButtonGroup/bunchButton=PURCHASE_ROSE_BUNCH", "buyButtonGroup/bouquetButton=PURCHASE_ROSE_BOUQUET",
			"buyButtonGroup/vaseButton=PURCHASE_ROSE_VASE", "buyButtonGroup/garlandButton=PURCHASE_ROSE_GARLAND", "restoreButton=RESTORE_PURCHASES", "backButton<" } },
		{ "RedeemMenu", new[] { "redeemButton=REDEEM_CODE", "backButton<" } },
		{ "TrackMenu", new[] { "backButton=BACK_MENU" } },
		{ "StatsMenu", new[] { "backButton<" } }, { "CreditsMenu", new[] { "backButton<" } }, { "SponsorsMenu", new[] { "backButton<" } },
		{ "BreedSelectMenu", new[] { "backButton<" } }, { "UnlockAllTracksMenu", new[] { "backButton<" } }, { "UpgradeMenu", new[] { "backButton<" } } };

	// Buttons (and groups) that sit in a group object of their menu (shown and hidden with it).
	static readonly Dictionary<string, string> groups = new Dictionary<string, string> {
		{ "MainMenu.buttonsGroup", "playButton trashProgressButton" },
		{ "SingleNextPlayMenu.buttonGroup", "playButton customizeButton upgradesButton sponsorsButton videoButton spinWheelButton likeButton rateButton partyButton horsesButton" },
		{ "SingleEndMenu.buttonGroup", "playButton customizeButton upgradesButton sponsorsButton spinWheelButton likeButton rateButton partyButton horsesButton" },
		{ "SingleEndMenu.stripeGroup", "videoButton freeGiftButton nextAfterStripeButton" },
		{ "WinnersMenu.buttonGroup", "playButton" }, { "PartyPayMenu.videoGroup", "videoButton" },
		{ "PartyPayMenu.optionsGroup", "videoGroup hourTextGroup" }, { "BreedSelectMenu.buySection", "buyButton" },
		{ "UnlockAllTracksMenu.buyButtonObj", "iapButtonBuy" } };

	// Other values the scene sets on an object it holds in a field.
	// (the element's index is given for arrays): the right hoof pad; the red-rose banks; the pause screen's purchase signs start hidden; the like
	// buttons' address; the track's start sections laid end to end, each with its make spots; each obstacle pattern group holds a group of one
	// pattern that places one object at the spawn point; the party tracks' checkpoints 10 apart up the track, the second one dropping the seats
	// nobody touched, and their start places side by side.
	static readonly Dictionary<string, Action<GameObject, int>> values = new Dictionary<string, Action<GameObject, int>> {
		{ "PlayerTouchArea.hoofRight", (g, i) => g.GetComponent<hoofTouch>().hoofTouchIndex = 1 },
		{ "SpinWheelObj.bankShowObj", (g, i) => g.GetComponent<BankShowObj>().goldBank = false },
		{ "RaceHUD.bankShowObj", (g, i) => g.GetComponent<BankShowObj>().goldBank = false },
		{ "ResumeMenuAds.waitingButtonObj", (g, i) => g.SetActive(false) }, { "ResumeMenuAds.noNetworkObj", (g, i) => g.SetActive(false) },
		{ "SingleNextPlayMenu.likeButton", (g, i) => g.GetComponent<WebLinkButton>().webLinkStr = "www.example.com" },
		{ "SingleEndMenu.likeButton", (g, i) => g.GetComponent<WebLinkButton>().webLinkStr = "www.example.com" },
		{ "RaceTrackSingle.trackSections", (g, i) => g.transform.position = new Vector3(0f, 5.9f * i, 0f) },
		{ "RaceTrackSection.makeSpotsHolder", (g, i) => {
			for (int s = 0; s < RaceTrackSingle.makeSpotMax; s++)
			{
				Transform spot = new GameObject("spot" + s).transform;
				spot.SetParent(g.transform, false);
				spot.localPosition = new Vector3(s % 3 * 2f - 2f, s / 3 * 2.5f, 0f);
			} } },
		{ "RaceTrackParty.raceGoals", (g, i) => {
			g.transform.localPosition = new Vector3(0f, 10f * (i + 1), 0f);
			g.GetComponent<RaceCheckpoint>().removeNoRunPlayers = i == 1; } },
		{ "RaceTrackParty.horseStart", (g, i) => g.transform.localPosition = new Vector3(1.5f * i - 2.25f, 0f, 0f) },
		{ "RaceTrackTraining.horseStart", (g, i) => g.transform.localPosition = new Vector3(1.5f * i - 2.25f, 0f, 0f) },
		{ "BarrelPatternController.patternHighGroups", (g, i) => {
			Transform p = new GameObject("patterns").transform;
			p.SetParent(g.transform, false);
			Transform pattern = new GameObject("pattern", typeof(ObjPattern)).transform;
			pattern.SetParent(p, false);
			new GameObject("spot").transform.SetParent(pattern, false); } } };

	// One object that several fields share: class or Class.field -> the field that holds it.
	static readonly Dictionary<string, string> shared = new Dictionary<string, string> { { "SpinWheelObj", "SpinWheelMenu.spinWheelObj" },
		{ "SlideHorseGroup.slideHorseAll", "BreedSelectMenu.slideHorseAll" } };

	// The party tracks' animal sets, one track each; the second is the table-top track.
	static readonly PickerMenu.PARTY_BREED_TYPE[] partyTracks = { PickerMenu.PARTY_BREED_TYPE.HORSE, PickerMenu.PARTY_BREED_TYPE.HORSE,
		PickerMenu.PARTY_BREED_TYPE.TURKEY, PickerMenu.PARTY_BREED_TYPE.WINTER };
	const int tableTrack = 1;

	// Back menus the scene sets (a menu opened by code, not by a scene link).
	static readonly Dictionary<string, string> backMenus = new Dictionary<string, string> { { "ConfirmDeleteMenu", "MainMenu" },
		{ "UpgradeMenu", "SingleNextPlayMenu" }, { "SponsorsMenu", "SingleNextPlayMenu" } };

	// Components the classes fetch with GetComponent (or that the physics needs), by class or base class.
	static readonly Dictionary<string, Type[]> parts = new Dictionary<string, Type[]> {
		{ "Camera2D", new[] { typeof(Camera) } },
		{ "HorsePlayer", new[] { typeof(Rigidbody2D), typeof(CircleCollider2D) } },
		{ "SpawnObjBase", new[] { typeof(Rigidbody2D), typeof(BoxCollider2D) } }, { "PowerItemBase", new[] { typeof(BoxCollider2D) } },
		{ "RoseBounceItem", new[] { typeof(Rigidbody2D) } }, { "ChompTeethObj", new[] { typeof(Rigidbody2D) } },
		{ "DreidelObj", new[] { typeof(Rigidbody2D), typeof(AudioSource) } }, { "LaserNose", new[] { typeof(AudioSource) } },
		{ "RoseMagnet", new[] { typeof(CircleCollider2D) } }, { "SpinWheelObj", new[] { typeof(Rigidbody) } },
		{ "FinishLineCreeper", new[] { typeof(BoxCollider2D) } }, { "RaceCheckpoint", new[] { typeof(BoxCollider2D) } } };
	static readonly HashSet<string> artChild = new HashSet<string> { "FxSpawnObj" }; // picks one of its children as its art
	static readonly HashSet<string> triggers = new HashSet<string> { "PowerItemBase", "RoseCollect", "RoseMagnet", "FinishLineCreeper", "RaceCheckpoint" };
	static readonly HashSet<string> wide = new HashSet<string> { "FinishLineCreeper", "RaceCheckpoint" }; // across the track
	static readonly Type[] clickables = { typeof(ButtonBase), typeof(hoofTouch), typeof(SpinWheelObj), typeof(SlideHorseGroup) }; // a collider each
	static readonly HashSet<string> textObjects = new HashSet<string> { "letterKeyLeft", "letterKeyRight", "horseButton" }; // besides ...Text fields (horseButton: a button with its label)

	// ---- start ----

	public Host(string saveDir = null, string rewards = null, int? seed = null, RuntimePlatform? platform = null, string os = null)
	{
		ResetStatics();
		EngineHost.Clear();
		if (platform.HasValue) Application.platform = platform.Value;
		if (os != null) SystemInfo.operatingSystem = os;
		EngineHost.executionOrder = new Dictionary<Type, int> { { typeof(GameController), -100 }, { typeof(Camera2D), -90 } };
		EngineHost.onException = e => log.AppendLine("exception: " + e.GetType().Name + ": " + e.Message + " at " + Where(e));
		EngineHost.onLoadLevel = name => pendingLevel = name;
		Application.persistentDataPath = saveDir ?? Path.Combine(Path.GetTempPath(), "horse-save");
		if (seed.HasValue) Random.InitState(seed.Value);
		this.rewards = rewards ?? "http://127.0.0.1:8787/";

		// The boot scene: LoadFrontScene loads the main scene on its first Update.
		EngineHost.loading = true;
		new GameObject("LoadFrontScene").AddComponent<LoadFrontScene>().loadSceneName = "Main";
		EngineHost.EndLoad();
		Frames(10);
	}

	/// <summary>A new run of the program starts with the statics at their first values (arrays copied).</summary>
	static void ResetStatics()
	{
		bool first = statics == null;
		if (first) statics = new Dictionary<FieldInfo, object>();
		foreach (Type t in game.GetTypes())
		{
			if (t.IsGenericTypeDefinition) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsLiteral || f.IsInitOnly) continue;
				if (first) statics[f] = Copy(f.GetValue(null));
				else f.SetValue(null, Copy(statics[f]));
			}
		}
		SaveLoadObj.savedGame = new GameSave(); // the one static object: a new program starts with an empty save in memory
	}
	static object Copy(object v) => v is Array a ? a.Clone() : v;

	static string Where(Exception e)
	{
		string s = e.StackTrace ?? "";
		Match m = Regex.Match(s, @"at (\S+)\(.*?\)(?: in .*?[/\\](\w+\.cs):line (\d+))?");
		return m.Success ? m.Groups[1].Value + (m.Groups[2].Success ? " (" + m.Groups[2].Value + ":" + m.Groups[3].Value + ")" : "") : "";
	}

	void Frame()
	{
		EngineHost.Frame(step);
		if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadLevel(l); }
	}
	void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
	void Seconds(float s) { Frames(Math.Max(1, (int)Math.Round(s / step))); }

	/// <summary>Application.LoadLevel: the loaded scene's objects go, the main scene is built from the game's types.</summary>
	void LoadLevel(string name)
	{
		foreach (GameObject g in EngineHost.AllObjects) if (g.transform.parent == null) Object.Destroy(g);
		EngineHost.loading = true;
		foreach (Type t in SceneTypes()) Root(t, t.Name);
		foreach (string n in sceneTypes.Where(n => n.Contains('/')))
		{
			Type pt = game.GetType(n.Split('/')[0]);
			Transform parent = pt != null ? scene[pt].transform : new GameObject(n.Split('/')[0]).transform;
			Scene(n.Split('/')[1]).transform.SetParent(parent, false);
		}
		Fill();
		foreach (var kv in sceneButtons)
			foreach (string spec in kv.Value) SceneButton(Scene(kv.Key), spec);
		foreach (var kv in groups)
		{
			string[] tf = kv.Key.Split('.');
			Component menu = Scene(tf[0]);
			GameObject group = (GameObject)menu.GetType().GetField(tf[1]).GetValue(menu);
			foreach (string field in kv.Value.Split(' '))
			{
				object o = menu.GetType().GetField(field).GetValue(menu);
				(o as GameObject ?? ((Component)o).gameObject).transform.SetParent(group.transform, false);
			}
		}
		GameController gc = (GameController)Scene("GameController");
		for (int i = 0; i < gc.partyTracks.Length; i++) gc.partyTracks[i].breedType = partyTracks[i % partyTracks.Length];
		gc.raceTrackPartyTable = gc.partyTracks[tableTrack];
		foreach (var kv in backMenus) ((MenuBase)Scene(kv.Key)).backMenu = (MenuBase)Scene(kv.Value);
		SingleEndMenu end = (SingleEndMenu)Scene("SingleEndMenu");
		end.stripeVideo = end.videoButton;
		end.stripedButtonsPossible = new ButtonBase[] { end.videoButton, end.freeGiftButton };
		((RedeemMenu)Scene("RedeemMenu")).rewardsUrl = rewards;
		// The panel's fifth slot ("TEST") is the first special button, which InitButtons hides for other breeds.
		PowerupHudMenu hud = (PowerupHudMenu)Scene("PowerupHudMenu");
		Object.Destroy(hud.pbuttonArray[4].gameObject);
		hud.pbuttonArray[4] = hud.pbuttonSpecialArray[0];
		Clickables();
		EngineHost.EndLoad();
	}

	/// <summary>Each clickable gets a collider if it has none, for touches to find; a trigger, which the race's contact
	/// handlers pass by (they look for other parts). The buttons and hoof pads of each menu or touch area take the slots
	/// in turn, the pads in rows of their own, so no two share a point on screen; the wheel and the breed slider keep the centre.</summary>
	void Clickables()
	{
		// The menus stand in front of the track (a touch finds the lowest z) at the z that MenuBase gives an active menu.
		foreach (Component m in scene.Values) if (m is MenuBase) m.transform.position = new Vector3(0f, 0f, -6f);
		Dictionary<Transform, int> taken = new Dictionary<Transform, int>();
		foreach (GameObject go in EngineHost.AllObjects)
		{
			Component c = clickables.Select(t => go.GetComponent(t)).FirstOrDefault(x => x != null);
			if (c == null) continue;
			if (go.GetComponent<Collider2D>() == null)
			{
				if (c is SpinWheelObj) go.AddComponent<CircleCollider2D>().radius = 4f; // the wheel's face
				else go.AddComponent<BoxCollider2D>().size = c is SlideHorseGroup ? new Vector2(12f, 3f) : Vector2.one; // the breeds' strip; a button
				go.GetComponent<Collider2D>().isTrigger = true;
			}
			if (c is SpinWheelObj || c is SlideHorseGroup) continue;
			Transform owner = go.transform.parent;
			while (owner.parent != null && owner.GetComponent<MenuBase>() == null && owner.GetComponent<PlayerTouchArea>() == null) owner = owner.parent;
			int k;
			taken.TryGetValue(owner, out k);
			taken[owner] = k + 1;
			// rows of 12 slots 1.2 apart, the left and right side in turn from the edges in; a menu's from the top down (2 rows
			// at most, down to 1.9), a touch area's across the middle, which the party seats' moves (1.71 at most) keep clear of them
			go.transform.position = owner.position + new Vector3((k % 2 == 0 ? -1f : 1f) * (6.6f - 1.2f * (k / 2 % 6)), (c is hoofTouch ? 0f : 3.6f) - 1.2f * (k / 12), 0f);
		}
	}

	IEnumerable<Type> SceneTypes()
	{
		HashSet<Type> cloned = new HashSet<Type>();
		foreach (Type t in game.GetTypes())
			foreach (FieldInfo f in Serialized(t))
				if (f.Name.Contains("Copy")) cloned.Add(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType);
		foreach (string n in sceneTypes) yield return game.GetType(n.Split('/').Last());
		foreach (Type t in game.GetTypes())
			if (t.IsSubclassOf(typeof(MenuBase)) && !t.IsAbstract && !t.Name.EndsWith("Base") && !cloned.Contains(t) && !sceneTypes.Any(n => n.Split('/').Last() == t.Name)) yield return t;
	}

	/// <summary>The scene object of a scene-level class, by class name.</summary>
	public Component Scene(string typeName) => scene[game.GetType(typeName)];

	Component Root(Type t, string name)
	{
		GameObject go = new GameObject(name);
		Component c = Add(go, t);
		if (!scene.ContainsKey(t)) scene[t] = c;
		pathOf[c] = t.Name;
		toFill.Enqueue(c);
		return c;
	}

	/// <summary>Adds the component and the parts the table gives its class.</summary>
	static Component Add(GameObject go, Type t)
	{
		Component c = t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
		for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
		{
			Type[] more;
			if (parts.TryGetValue(b.Name, out more))
				foreach (Type p in more)
				{
					Component pc = go.GetComponent(p) ?? go.AddComponent(p);
					if (pc is BoxCollider2D box && wide.Contains(b.Name)) box.size = new Vector2(1000f, 1f);
				}
			if (artChild.Contains(b.Name)) new GameObject("art", typeof(SpriteRenderer)).transform.SetParent(go.transform, false);
		}
		for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
			if (triggers.Contains(b.Name)) foreach (Collider2D col in go.GetComponents<Collider2D>()) col.isTrigger = true;
		return c;
	}

	static IEnumerable<FieldInfo> Serialized(Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour) && t.Assembly == game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))
					&& !f.IsDefined(typeof(HideInInspector)) && !f.IsInitOnly)
					yield return f;
	}

	static bool Fillable(Type t) => t == typeof(GameObject) || t == typeof(AudioClip) || typeof(Component).IsAssignableFrom(t);

	void Fill()
	{
		while (toFill.Count > 0)
		{
			Component c = toFill.Dequeue();
			int depth = 0;
			for (Transform p = c.transform.parent; p != null; p = p.parent) depth++;
			foreach (FieldInfo f in Serialized(c.GetType()))
			{
				if (leaveEmpty.Contains(f.DeclaringType.Name + "." + f.Name) || leaveEmpty.Contains(c.GetType().Name + "." + f.Name)) continue;
				Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft;
				string path, sub;
				Match sp = Regex.Match(pathOf.TryGetValue(c, out path) ? path + "." + f.Name : "", @"^RaceTrackSingle\.(\w+?)(?:\.objSpawner)?\.objCopy$");
				if (sp.Success) et = game.GetType(spawns[sp.Groups[1].Value]);
				if (path != null && fieldTypes.TryGetValue(path + "." + f.Name, out sub)) et = game.GetType(sub);
				if (!Fillable(et)) continue;
				if (ft.IsArray)
				{
					int n;
					Array a = arrayLengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n) ? Array.CreateInstance(ft.GetElementType(), n)
						: (Array)f.GetValue(c) ?? Array.CreateInstance(ft.GetElementType(), 1);
					for (int i = 0; i < a.Length; i++)
						if ((a.GetValue(i) as Object) == null) a.SetValue(Make(et, c, f, f.Name + i, depth, i), i);
					f.SetValue(c, a);
				}
				else if ((f.GetValue(c) as Object) == null) f.SetValue(c, Make(et, c, f, f.Name, depth, 0));
			}
		}
	}

	/// <summary>What the scene holds in a field: a parent of that class, the scene object of that class, or a new blank child.</summary>
	object Make(Type t, Component owner, FieldInfo f, string name, int depth, int index)
	{
		if (t == typeof(AudioClip)) return new AudioClip { name = name };
		string key = owner.GetType().Name + "." + f.Name, dkey = f.DeclaringType.Name + "." + f.Name;
		if (t.Assembly == game && !links.ContainsKey(key))
		{
			for (Transform p = owner.transform.parent; p != null; p = p.parent)
			{
				Component a = p.GetComponent(t);
				if (a != null) return a;
			}
			Component s;
			if (scene.TryGetValue(t, out s)) return index == 0 ? s : Root(t, t.Name + index);
		}
		string at;
		if ((shared.TryGetValue(key, out at) || shared.TryGetValue(t.Name, out at)) && at != key)
		{
			string[] p = at.Split('.');
			Component o = Scene(p[0]);
			FieldInfo sf = o.GetType().GetField(p[1]);
			if ((sf.GetValue(o) as Object) == null) sf.SetValue(o, Make(t, o, sf, p[1], 1, 0));
			return sf.GetValue(o);
		}
		if (depth >= maxDepth || t.IsAbstract || t == typeof(MenuBase)) return null;
		bool prefab = (f.Name.Contains("Copy") || prefabFields.Contains(dkey)) && !liveCopies.Contains(f.Name);
		GameObject go = new GameObject(name);
		go.transform.SetParent(prefab ? Holder(owner.transform) : owner.transform, false);
		string target;
		Type bt;
		Component c = null;
		if (links.TryGetValue(key, out target))
		{
			NextMenuButton nb = go.AddComponent<NextMenuButton>();
			nb.nextMenu = (MenuBase)Scene(target);
			c = nb;
		}
		else if (buttonObjects.TryGetValue(key, out bt)) c = Add(go, bt);
		else if (t != typeof(GameObject)) c = Add(go, t);
		if (c is ButtonBase b) b.buttonIndex = IndexFor(key, f.Name, b.buttonIndex);
		Action<GameObject, int> set;
		if (values.TryGetValue(key, out set) || values.TryGetValue(dkey, out set)) set(go, index);
		if (t == typeof(TextMesh) || textObjects.Contains(f.Name) || (t == typeof(GameObject) && name.IndexOf("text", StringComparison.OrdinalIgnoreCase) >= 0))
		{
			if (go.GetComponent<TextMesh>() == null) go.AddComponent<TextMesh>();
		}
		else if (go.GetComponent<Renderer>() == null) go.AddComponent<SpriteRenderer>();
		string op;
		foreach (Component mc in go.GetComponents<MonoBehaviour>())
		{
			if (pathOf.TryGetValue(owner, out op)) pathOf[mc] = op + "." + name;
			toFill.Enqueue(mc);
		}
		if (t == typeof(GameObject)) return go;
		return c;
	}

	static Transform Holder(Transform owner)
	{
		Transform h = owner.Find("prefabs");
		if (h != null) return h;
		GameObject g = new GameObject("prefabs");
		g.transform.SetParent(owner, false);
		g.SetActive(false);
		return g.transform;
	}

	static ButtonBase.BUTTONS IndexFor(string key, string field, ButtonBase.BUTTONS dflt)
	{
		string s;
		ButtonBase.BUTTONS b;
		if (buttonIndex.TryGetValue(key, out s) || buttonIndex.TryGetValue(field, out s)) return (ButtonBase.BUTTONS)Enum.Parse(typeof(ButtonBase.BUTTONS), s);
		List<string> words = Regex.Matches(field, "[A-Z]?[a-z]+").Select(m => m.Value.ToUpperInvariant()).Where(w => w != "BUTTON" && w != "ACTIVE").ToList();
		for (int n = words.Count; n > 0; n--)
			if (Enum.TryParse(string.Join("_", words.Take(n)), out b)) return b;
		return dflt;
	}

	void SceneButton(Component menu, string spec)
	{
		Match m = Regex.Match(spec, @"^(?:(\w+)/)?(\w+)(?:=(\w+)|>(\w+)|(<)|\^(\w+))$");
		Transform parent = menu.transform;
		if (m.Groups[1].Success) parent = ((GameObject)menu.GetType().GetField(m.Groups[1].Value).GetValue(menu)).transform;
		GameObject go = new GameObject(m.Groups[2].Value);
		go.transform.SetParent(parent, false);
		go.AddComponent<SpriteRenderer>();
		ButtonBase b;
		if (m.Groups[4].Success) { NextMenuButton nb = go.AddComponent<NextMenuButton>(); nb.nextMenu = (MenuBase)Scene(m.Groups[4].Value); b = nb; }
		else if (m.Groups[5].Success) b = go.AddComponent<BackButton>();
		else if (m.Groups[6].Success) { MenuButton mb = go.AddComponent<MenuButton>(); mb.nextMenu = (MenuBase)menu.GetType().GetField(m.Groups[6].Value).GetValue(menu); b = mb; }
		else { b = go.AddComponent<ButtonBase>(); b.buttonIndex = (ButtonBase.BUTTONS)Enum.Parse(typeof(ButtonBase.BUTTONS), m.Groups[3].Value); }
		b.parentMenu = (MenuBase)menu;
		toFill.Enqueue(b);
		Fill();
	}

	// ---- commands ----

	/// <summary>Runs one command line; returns what it prints (the screen, errors, the game's exceptions).</summary>
	public string Run(string line)
	{
		string[] a = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		try
		{
			switch (a[0].ToLowerInvariant())
			{
				case "click": Click(Find(a[1]), a.Length > 2 ? Num(a[2]) : 0f); break;
				case "drag": Drag(Find(a[1]), Num(a[2]), Num(a[3])); break;
				case "press": Press(a[1], a.Length > 2 ? Num(a[2]) : 0f); break;
				case "open": Open(a[1]); break;
				case "key":
					KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
					Input.SetKey(k, true);
					Seconds(a.Length > 2 ? Num(a[2]) : step);
					Input.SetKey(k, false);
					Frame();
					break;
				case "type": TouchScreenKeyboard.Enter(line.Trim().Substring(4).Trim()); Frame(); break;
				case "wait": Seconds(Num(a[1])); break;
				case "screen": log.Append(Screen()); break;
				case "quit": foreach (GameObject go in EngineHost.AllObjects.ToList()) EngineHost.SendMessageTo(go, "OnApplicationQuit"); quit = true; break;
				default: log.AppendLine("unknown command: " + a[0] + " (click, drag, press, open, key, type, wait, screen, quit)"); break;
			}
		}
		catch (HostError e) { log.AppendLine("error: " + e.Message); }
		catch (IndexOutOfRangeException) { log.AppendLine("error: missing argument: " + line); }
		catch (Exception e) when (e is FormatException || e is ArgumentException) { log.AppendLine("error: " + e.Message); }
		string o = log.ToString();
		log.Clear();
		return o;
	}

	class HostError : Exception { public HostError(string m) : base(m) { } }

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static bool Phone => Application.platform == RuntimePlatform.IPhonePlayer;

	/// <summary>One finger (id 0) on the screen at p in that phase; GameController hands touches on.</summary>
	static void Finger(Vector2 p, TouchPhase phase) => Input.SetTouches(new Touch { fingerId = 0, position = p, phase = phase, tapCount = 1 });

	void Click(GameObject go, float hold)
	{
		if (Phone)
		{
			Vector2 p = Camera.main.WorldToScreenPoint(go.transform.position);
			Finger(p, TouchPhase.Began);
			Frame();
			Finger(p, TouchPhase.Stationary);
			if (hold > step) Seconds(hold - step);
			Finger(p, TouchPhase.Ended);
			Frame();
			Input.SetTouches();
			return;
		}
		EngineHost.SendMessageTo(go, "OnMouseDown");
		Seconds(Math.Max(hold, step));
		EngineHost.SendMessageTo(go, "OnMouseUp");
		Frame();
	}

	void Drag(GameObject go, float dx, float dy)
	{
		Camera cam = Camera.main;
		Vector3 start = cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f);
		Input.mousePosition = new Vector3(start.x, start.y, 0f);
		MouseOrFinger(go, "OnMouseDown", TouchPhase.Began);
		Frame();
		for (int i = 1; i <= 10; i++) { Input.mousePosition = new Vector3(start.x + dx * i / 10f, start.y + dy * i / 10f, 0f); MouseOrFinger(go, null, TouchPhase.Moved); Frame(); }
		MouseOrFinger(go, "OnMouseUp", TouchPhase.Ended);
		Frame();
		Input.SetTouches();
	}

	/// <summary>On the phone a finger at the mouse's point in that phase, else the mouse message to the object.</summary>
	static void MouseOrFinger(GameObject go, string message, TouchPhase phase)
	{
		if (Phone) Finger(Input.mousePosition, phase);
		else if (message != null) EngineHost.SendMessageTo(go, message);
	}

	/// <summary>The menus on screen: active menus not parked OFF, in scene order.</summary>
	List<MenuBase> Menus() => Live().SelectMany(g => g.GetComponents<MenuBase>()).Where(OnScreen).ToList();

	static bool OnScreen(MenuBase m) => m != null && m.gameObject.activeInHierarchy && m.currentState != MenuBase.STATE.OFF;

	/// <summary>Buttons a player can click: active, on an active menu.</summary>
	List<ButtonBase> Buttons() => Live().SelectMany(g => g.GetComponents<ButtonBase>())
		.Where(b => b.gameObject.activeInHierarchy && OnScreen(b.parentMenu)).ToList();

	static IEnumerable<GameObject> Live() => EngineHost.AllObjects.Where(g => g.activeInHierarchy);

	/// <summary>The n-th (from 1) of several: "NAME#n".</summary>
	static int Nth(ref string name)
	{
		int i = name.LastIndexOf('#');
		if (i < 0) return 1;
		int n = int.Parse(name.Substring(i + 1), CultureInfo.InvariantCulture);
		name = name.Substring(0, i);
		return n;
	}

	void Press(string button, float hold)
	{
		int n = Nth(ref button);
		ButtonBase.BUTTONS idx = (ButtonBase.BUTTONS)Enum.Parse(typeof(ButtonBase.BUTTONS), button, true);
		ButtonBase b = Buttons().Where(x => x.buttonIndex == idx).Skip(n - 1).FirstOrDefault();
		if (b == null) throw new HostError("no " + idx + " button on screen");
		Click(b.gameObject, hold);
	}

	void Open(string menu)
	{
		ButtonBase b = Buttons().FirstOrDefault(x => Target(x) != null && (Target(x).GetType().Name == menu || Target(x).name == menu));
		if (b == null) throw new HostError("no link to " + menu + " on screen");
		Click(b.gameObject, 0f);
	}

	static MenuBase Target(ButtonBase b) => b is NextMenuButton n ? n.nextMenu : b is MenuButton m ? m.nextMenu : null;

	/// <summary>An object by name (an active one first; name#n: the n-th), or Class.field / Class.field[i] of a scene
	/// object, or a scene class name.</summary>
	public GameObject Find(string name)
	{
		int n = Nth(ref name);
		Match m = Regex.Match(name, @"^(\w+)\.(\w+)(?:\[(\d+)\])?$");
		if (m.Success && game.GetType(m.Groups[1].Value) != null && scene.ContainsKey(game.GetType(m.Groups[1].Value)))
		{
			Component owner = Scene(m.Groups[1].Value);
			FieldInfo f = owner.GetType().GetField(m.Groups[2].Value, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			object v = f?.GetValue(owner);
			if (v is Array arr) v = arr.GetValue(m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0);
			if (v is GameObject g) return g;
			if (v is Component c && c) return c.gameObject;
			throw new HostError("no object in " + name);
		}
		GameObject found = Live().Where(g => g.name == name).Skip(n - 1).FirstOrDefault() ?? EngineHost.AllObjects.Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
		if (found == null && game.GetType(name) != null && scene.ContainsKey(game.GetType(name))) found = scene[game.GetType(name)].gameObject;
		if (found == null) throw new HostError("no object named " + name);
		return found;
	}

	/// <summary>What the screen shows: the active menus with their active buttons, and every visible text.</summary>
	public string Screen()
	{
		StringBuilder s = new StringBuilder();
		List<ButtonBase> buttons = Buttons();
		foreach (MenuBase menu in Menus())
		{
			s.Append("menu ").Append(menu.GetType().Name);
			if (menu.name != menu.GetType().Name) s.Append(" (").Append(menu.name).Append(')');
			s.Append(':');
			foreach (ButtonBase b in buttons.Where(x => x.parentMenu == menu))
			{
				MenuBase t = Target(b);
				s.Append(' ').Append(t != null ? "open " + t.GetType().Name : b.buttonIndex.ToString()).Append('[').Append(b.name).Append(']');
			}
			s.AppendLine();
			// The menu's plain objects on show (blank art: their field names say what they picture).
			string shown = string.Join(" ", Serialized(menu.GetType()).Where(f => f.FieldType == typeof(GameObject))
				.Select(f => (GameObject)f.GetValue(menu)).Where(g => g != null && g.activeInHierarchy && g.GetComponent<TextMesh>() == null
				&& g.GetComponent<ButtonBase>() == null && g.transform.childCount == 0).Select(g => g.name));
			if (shown.Length > 0) s.Append("shows ").Append(menu.GetType().Name).Append(": ").AppendLine(shown);
		}
		foreach (GameObject g in Live())
		{
			TextMesh tm = g.GetComponent<TextMesh>();
			if (tm == null || string.IsNullOrEmpty(tm.text)) continue;
			Renderer r = g.GetComponent<Renderer>();
			if ((r != null && !r.enabled) || HiddenMenu(g.transform)) continue;
			s.Append("text ").Append(PathOf(g.transform)).Append(": ").AppendLine(tm.text.Replace("\n", " / "));
		}
		// The silks on show: each pattern (front) and back object with its colour.
		foreach (GameObject g in Live().Where(g => Regex.IsMatch(g.name, "^(silk(Front|Back)|basicSilkBack|cover(Front|Back))") && !HiddenMenu(g.transform)))
		{
			Renderer r = g.GetComponent<Renderer>();
			if (r == null || !r.enabled) continue;
			Color c = r.material.color;
			s.Append("silk ").Append(PathOf(g.transform)).AppendFormat(CultureInfo.InvariantCulture, ": {0:0.00} {1:0.00} {2:0.00}", c.r, c.g, c.b).AppendLine();
		}
		return s.ToString();
	}

	static bool HiddenMenu(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			MenuBase m = t.GetComponent<MenuBase>();
			if (m != null && m.currentState == MenuBase.STATE.OFF) return true;
		}
		return false;
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
}
