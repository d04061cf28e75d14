/*
 * Assembles the whole game scene in code: each manager, UI element and player object is created as
 * a GameObject, wired to its dependencies and loaded resources, and only then switched on.
 * Parentless objects are created inactive and gathered in roots, so no component starts before
 * Build has filled its fields. Build then activates them together, runs the engine loop and places
 * the player with Goto. Texts made through Label are collected in texts, and player and cam stay
 * reachable as static fields after Build returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>
	/// Root of the player hierarchy; both Goto and the end of Build set its position.
	/// </summary>
	public static GameObject player;
	/// <summary>
	/// The player's camera transform, a child of player at eye height.
	/// </summary>
	public static Transform cam;
	/// <summary>
	/// Each Text created through Label during the latest Build, in creation order; Build empties it
	/// first.
	/// </summary>
	public static List<Text> texts = new List<Text> ();
	/// <summary>
	/// Parentless objects made by Make since the last activation; Build switches them on together
	/// and then clears the list.
	/// </summary>
	static List<GameObject> roots = new List<GameObject> ();

	/// <summary>
	/// Names given to AudioHub sound effects; a name not listed here makes GetSoundEffect log a
	/// warning and return null.
	/// </summary>
	static string[] sounds = { "newFloor", "healthUp", "mysteriousForceOn", "fightEnd", "killRoomCounterEnd",
		"furnitureHit", "furnitureBreak", "furnitureDoorClose", "furnitureDoorOpen", "furnitureDrawerOpen",
		"furnitureDrawerClose", "livingFurnitureWakesUp", "livingFurnitureWakeUpRustle", "furnitureSlide",
		"livingFurnitureCharging", "livingFurnitureGrunt", "livingFurnitureRotatingAttack", "livingFurnitureDizzyHit",
		"livingFurnitureOuch", "livingFurnitureDies", "projectileImpact", "projectileShoot", "propThrow", "propLand",
		"propBreak", "openDoor", "lockedDoor", "closeDoor", "projectileCharge" };
	/// <summary>
	/// Names ParticlesManager can find, because each system is made as a child object with exactly
	/// this name.
	/// </summary>
	static string[] particles = { "breakDust", "stagger", "weaponHit", "furnitureKilledSmoke", "presentOpenShine",
		"presentConfetti", "projectileDestroy", "sparks", "runDust", "woodDebris", "propDebris", "spinAttackCharge",
		"health", "woodDebrisHit", "furnitureKilledShine" };

	/// <summary>
	/// The house that contains the world origin, or the first house when none does; null while
	/// HouseManager holds no house.
	/// </summary>
	public static House House {
		get { return HouseManager.instance.GetHouseFromWorldPosition (Vector3.zero); }
	}

	/// <summary>
	/// Creates an object, adding a RectTransform first when ui is set. With a parent it is attached
	/// at once; without one it stays inactive and is queued in roots until Build activates
	/// everything.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, bool ui = false)
	{
		GameObject go = new GameObject (name);
		if (ui) {
			go.AddComponent<RectTransform> ();
		}
		if (parent != null) {
			go.transform.SetParent (parent);
		} else {
			go.SetActive (false);
			roots.Add (go);
		}
		return go;
	}

	/// <summary>
	/// Make followed by adding one component of type T, which is returned.
	/// </summary>
	static T Add<T> (string name, Transform parent = null, bool ui = false) where T : Component
	{
		return Make (name, parent, ui).AddComponent<T> ();
	}

	/// <summary>
	/// Adds a Text object under parent and records it in texts; a null parent makes it a queued
	/// root.
	/// </summary>
	static Text Label (string name, Transform parent)
	{
		Text text = Add<Text> (name, parent, true);
		texts.Add (text);
		return text;
	}

	/// <summary>
	/// Builds count Image objects under parent, named name plus index, e.g. Item0 to Item3 for
	/// count 4.
	/// </summary>
	static Image[] Images (string name, Transform parent, int count)
	{
		Image[] images = new Image[count];
		for (int i = 0; i < count; i++) {
			images [i] = Add<Image> (name + i, parent, true);
		}
		return images;
	}

	/// <summary>
	/// Spreads the values evenly over time 0 to 1, so Curve(0, 1, 0) gives keys at (0, 0), (0.5, 1)
	/// and (1, 0); it needs at least two values.
	/// </summary>
	static AnimationCurve Curve (params float[] values)
	{
		Keyframe[] keys = new Keyframe[values.Length];
		for (int i = 0; i < values.Length; i++) {
			keys [i] = new Keyframe (i / (values.Length - 1f), values [i]);
		}
		return new AnimationCurve (keys);
	}

	/// <summary>
	/// A new material that carries only a name.
	/// </summary>
	static Material Mat (string name)
	{
		return new Material { name = name };
	}

	/// <summary>
	/// Derives all lighting colors from one sky color: equator at 80 percent and ground at 50
	/// percent of it, with one intensity for ambient and reflection. Sky (0.6, 0.7, 0.9) gives
	/// ground (0.3, 0.35, 0.45).
	/// </summary>
	static LightingSetting Lighting (Color sky, float intensity)
	{
		return new LightingSetting { skyColor = sky, equatorColor = sky * 0.8f, groundColor = sky * 0.5f,
			ambientIntensity = intensity, reflectionIntensity = intensity };
	}

	/// <summary>
	/// Rebuilds everything for one seed; each call first clears the engine loop, reseeds Random and
	/// empties texts.
	/// </summary>
	public static void Build (int seed)
	{
		EngineLoop.Clear ();
		// Random choices drawn from UnityEngine.Random repeat for the same seed as long as they
		// are made in the same order.
		Random.InitState (seed);
		texts.Clear ();

		player = Make ("Player");
		BoxCollider body = player.AddComponent<BoxCollider> ();
		// A box 1.6 high, centered 0.8 up, spans from the feet at y 0 to y 1.6.
		body.center = Vector3.up * 0.8f;
		body.size = new Vector3 (0.5f, 1.6f, 0.5f);
		// Kinematic, so physics doesn't move the player; only code sets its position.
		player.AddComponent<Rigidbody> ().isKinematic = true;
		player.AddComponent<PlayerBody> ();
		// The model is a child object, so DisplayPlayer can hide it without deactivating the
		// player.
		player.AddComponent<DisplayPlayer> ().model = Make ("Model", player.transform);
		// The camera sits 1.5 up inside the player, so it follows each player move.
		cam = Add<Camera> ("Main Camera", player.transform).transform;
		cam.localPosition = Vector3.up * 1.5f;
		Add<Light> ("Flashlight", cam).gameObject.AddComponent<Flashlight> ();
		// CameraController records cam's parent and local pose in Start, which is how DefaultPoint
		// returns it to the player after MoveToPoint.
		Add<CameraController> ("CameraController").cam = cam;

		GameController game = Add<GameController> ("GameController");
		game.player = player.transform;
		// All of these animation curves are linear ramps from 0 to 1.
		game.openCurve = Curve (0, 1);
		game.closeCurve = Curve (0, 1);
		game.openDoorCurve = Curve (0, 1);
		game.openDrawerCurve = Curve (0, 1);
		game.closeDrawerCurve = Curve (0, 1);
		game.dropBounceCurve = Curve (0, 1);
		game.interactableNonHover = new Material[] { Mat ("NonHover") };
		game.interactableHover = new Material[] { Mat ("Hover"), Mat ("HoverOutline") };
		LifeMeter life = Add<LifeMeter> ("Life", null, true);
		// Life and its maximum both start at 1.
		life.life = life.maxLife = 1;
		life.meter = Add<RectTransform> ("Meter", life.transform);
		life.lost = Add<RectTransform> ("Lost", life.transform);
		game.playerLife = life;

		InputMediationManager input = Add<InputMediationManager> ("InputMediationManager");
		// Each mediator's id equals its object name: player, movie, fusebox, gameover.
		string[] ids = { "player", "movie", "fusebox", "gameover" };
		input.inputMediators = new InputMediator[ids.Length];
		for (int i = 0; i < ids.Length; i++) {
			input.inputMediators [i] = Add<InputMediator> (ids [i], input.transform);
			input.inputMediators [i].id = ids [i];
		}

		Add<HouseManager> ("HouseManager");
		HouseCreator creator = Add<HouseCreator> ("HouseCreator");
		// RoomStyles/Rooms holds the pool of normal room styles; foyer, foyer hallway and fuse
		// room each get a single style.
		creator.roomStyles = Resources.LoadAll<RoomStyle> ("RoomStyles/Rooms");
		creator.foyerRoomStyle = Resources.Load<RoomStyle> ("RoomStyles/Foyer");
		creator.foyerHallwayRoomStyle = Resources.Load<RoomStyle> ("RoomStyles/FoyerHallway");
		creator.fuseRoomStyle = Resources.Load<RoomStyle> ("RoomStyles/FuseRoom");
		Add<World> ("World");
		Add<UniqueResourceManager> ("UniqueResourceManager").resourceFolders = new string[] { "Weapons", "Props/Treasures", "Paintings" };
		Add<MultiMaterialManager> ("MultiMaterialManager").defaultChunkMaterial = Mat ("Chunk");
		LightManager lights = Add<LightManager> ("LightManager");
		lights.playerTransform = player.transform;
		lights.lampLight = Add<Light> ("Lamp Light", lights.transform);
		lights.outdoorLight = Add<Light> ("Outdoor Light", lights.transform);
		// Outdoors is a light blue sky at intensity 1, indoors a dark grey at 0.2.
		lights.outDoors = Lighting (new Color (0.6f, 0.7f, 0.9f), 1);
		lights.inDoors = Lighting (new Color (0.2f, 0.2f, 0.25f), 0.2f);
		Add<RoomController> ("RoomController");
		Add<OcclusionCullingManager> ("OcclusionCullingManager");

		LivingFurnitureHelper helper = Add<LivingFurnitureHelper> ("LivingFurnitureHelper");
		// Prefabs for living furniture come from the Scene folder of Resources;
		// DoorShootMovement.Start instantiates projectileShooterPrefab.
		helper.livingFurnitureParticlesPrefab = Resources.Load<LivingFurnitureEffect> ("Scene/LivingFurnitureEffect");
		helper.livingFurnitureMaterial = Mat ("LivingFurniture");
		helper.eyePrefab = Resources.Load<FurnitureEye> ("Scene/FurnitureEye");
		helper.animatorPrefab = Resources.Load<LivingFurnitureAnimator> ("Scene/LivingFurnitureAnimator");
		helper.projectilePrefab = Resources.Load<Projectile> ("Scene/Projectile");
		helper.projectileShooterPrefab = Resources.Load<ProjectileShooter> ("Scene/ProjectileShooter");
		helper.fleeingEyePrefab = Resources.Load<FleeingEye> ("Scene/FleeingEye");
		helper.flyingFurnitureMaterial = new PhysicMaterial ();

		KillRoomController kill = Add<KillRoomController> ("KillRoomController");
		// KillRoomCameraPoint has no parent, so it too waits inactive until the end of Build.
		kill.cameraPoint = Add<CameraPoint> ("KillRoomCameraPoint");
		kill.barrierMaterial = Mat ("Barrier");
		kill.barrierParticlesPrefab = Resources.Load<ParticleSystem> ("Scene/BarrierParticles");
		kill.music = kill.gameObject.AddComponent<AudioSource> ();
		kill.counter = Add<KillRoomCounter> ("KillRoomCounter", null, true);
		kill.counter.text = Label ("KillRoomCounter", kill.counter.transform);
		kill.counter.removeParticles = Add<ParticleSystem> ("RemoveParticles", kill.counter.transform);

		AudioHub hub = Add<AudioHub> ("AudioHub");
		hub.gameObject.AddComponent<AudioSource> ();
		// Each sound name maps to the same Blank clip at volume 1, so every lookup by a listed
		// name succeeds and plays that clip.
		AudioClip blank = Resources.Load<AudioClip> ("Sounds/Blank");
		hub.soundEffects = new AudioHub.SoundEffect[sounds.Length];
		for (int i = 0; i < sounds.Length; i++) {
			hub.soundEffects [i] = new AudioHub.SoundEffect { name = sounds [i], clip = blank, volume = 1 };
		}
		Add<AudioManager> ("AudioManager");
		ParticlesManager particlesManager = Add<ParticlesManager> ("ParticlesManager");
		// One particle system per name, parented under the manager so GetParticleSystem matches it
		// by object name.
		particlesManager.particleSystems = new ParticleSystem[particles.Length];
		for (int i = 0; i < particles.Length; i++) {
			particlesManager.particleSystems [i] = Add<ParticleSystem> (particles [i], particlesManager.transform);
		}
		Add<SplitterTransform> ("SplitterTransform");
		Add<Equipment> ("Equipment").pickupParticlesPrefab = Resources.Load<Transform> ("Scene/PickupParticles");

		MessageUI messages = Add<MessageUI> ("MessageUI", null, true);
		messages.bubble = Add<MessageBubble> ("Bubble", messages.transform, true);
		messages.bubble.text = Label ("Message", messages.bubble.transform);
		// The bubble's Image and its text are both listed as its graphics.
		messages.bubble.graphics = new Graphic[] { messages.bubble.gameObject.AddComponent<Image> (), messages.bubble.text };
		Text floor = Label ("FloorDisplay", null);
		// FloorDisplay writes to the label on its own object.
		floor.gameObject.AddComponent<FloorDisplay> ().text = floor;
		Add<HurtDirectionHandler> ("HurtDirectionHandler", null, true).hurtDirectionPrefab = Resources.Load<HurtDirection> ("Scene/HurtDirection");

		Add<GameOver> ("GameOver", null, true);
		PauseMenu pause = Add<PauseMenu> ("PauseMenu", null, true);
		// Pause menu tree: Gfx holds Bg, with the cracked and whole backgrounds, and Fg, with the
		// headers and the kills, eyes and time counters.
		pause.gfxHolder = Make ("Gfx", pause.transform, true);
		pause.bgHolder = Make ("Bg", pause.gfxHolder.transform, true).transform;
		pause.crackedBg = Add<Image> ("CrackedBg", pause.bgHolder, true);
		pause.wholeBg = Add<Image> ("WholeBg", pause.bgHolder, true);
		pause.fgHolder = Make ("Fg", pause.gfxHolder.transform, true);
		pause.gameOverHeader = Label ("GameOverHeader", pause.fgHolder.transform).gameObject;
		pause.winHeader = Label ("WinHeader", pause.fgHolder.transform).gameObject;
		pause.killsCounter = Label ("Kills", pause.fgHolder.transform);
		pause.eyesCounter = Label ("Eyes", pause.fgHolder.transform);
		pause.timeCounter = Label ("Time", pause.fgHolder.transform);
		pause.gameOverHeader.GetComponent<Text> ().text = "GAME OVER";
		pause.winHeader.GetComponent<Text> ().text = "YOU WIN";
		// Passing true includes inactive children, so each Text under Fg gets a CanvasRenderer.
		foreach (Text text in pause.fgHolder.GetComponentsInChildren<Text> (true)) {
			text.gameObject.AddComponent<CanvasRenderer> ();
		}
		pause.jumpIn = Curve (0, 1);
		pause.gameOverColor = Color.red;
		pause.winColor = Color.yellow;

		Intro intro = Add<Intro> ("Intro", null, true);
		intro.player = player;
		intro.buildText = Label ("BuildText", null);

		InventoryHUD hud = Add<InventoryHUD> ("InventoryHUD", null, true);
		hud.frame = hud.gameObject.AddComponent<Image> ();
		// Four slots in each of the three item rows.
		hud.items = Images ("Item", hud.transform, 4);
		hud.itemsAbove = Images ("ItemAbove", hud.transform, 4);
		hud.itemsBelow = Images ("ItemBelow", hud.transform, 4);
		hud.itemSelection = Add<RectTransform> ("ItemSelection", hud.transform);
		hud.inventoryIcon = Add<Image> ("InventoryIcon", hud.transform, true);
		hud.emptyItem = new Sprite { name = "EmptyItem" };
		hud.fullItem = new Sprite { name = "FullItem" };
		hud.throwIcon = new Sprite { name = "ThrowIcon" };
		hud.healthIcon = new Sprite { name = "HealthIcon" };

		CollectiblesInventory inventory = Add<CollectiblesInventory> ("CollectiblesInventory", null, true);
		Counter keys = Add<Counter> ("Key Counter", inventory.transform, true);
		keys.text = Label ("Keys", keys.transform);
		keys.icon = Make ("KeyIcon", keys.transform, true).transform;
		// Links the Key collectible to the key counter.
		inventory.connectedCounters = new CounterInventoryConnection[] {
			new CounterInventoryConnection { inventoryItem = CollectibleItemType.Key, counter = keys } };
		// The jump curve rises from 0 to 1 and falls back to 0.
		inventory.iconJump = Curve (0, 1, 0);

		// Activation comes only after all fields are set, so components can rely on them from
		// their first callback; objects switch on in creation order.
		foreach (GameObject go in roots) {
			go.SetActive (true);
		}
		// Cleared so that a later Build starts with no leftover roots.
		roots.Clear ();
		// The loop runs before Goto because Goto reads House, and HouseManager only requests the
		// house in its Start.
		EngineLoop.Run (6);
		Goto (2, 0, 0);
		// Moves the player back along z by half a scaled room plus one unit: Goto put z at 0.5
		// scaled rooms, this brings it to 0 and then one unit further, outside the room's low-z
		// edge.
		player.transform.position += Vector3.back * (HouseCreator.roomSize * 0.45f / 2 + 1);
	}

	/// <summary>
	/// Places the player in room column x, z on a floor. For x 2, z 0 the centre is (2.5, 0, 0.5)
	/// times roomSize, y becomes the floor's block height plus one, and the whole offset is scaled
	/// by 0.45 and added to the house position.
	/// </summary>
	public static void Goto (int x, int floor, int z)
	{
		House house = House;
		Vector3 middle = new Vector3 (x + 0.5f, 0, z + 0.5f) * HouseCreator.roomSize;
		middle.y = house.data.GetFloorPosition (floor) + 1;
		player.transform.position = house.transform.position + middle * 0.45f;
	}
}
