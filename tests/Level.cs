// Usage: a small stage level built as the engine would load a stage scene. `var level = new Level(stage);`
// builds, under an inactive "Stage" root, a Ground mesh of Width x Height one-unit cells (cell (x, y):
// x from the left, y from the top row 0; world centre (x + 0.5, -y - 0.5)) ringed by walls on the
// "Wall" layer, the player ("Player", PlayerMovement, spawn cell (0, 0) facing UP, into the wall), one pickup at
// (2, 0) for dropoff 1 at (4, 0), the cameras, the "GamePool" pool, the HUD and GameManager with
// their references. Before loading, add what a test needs: `level.Point(tag, x, y)` (a marker under
// the "Tilemap": add its component, e.g. RascalPoint, Powerup, LevelWarp, TutorialBreakPoint),
// `level.Pickup(x, y, destId)` / `level.Dropoff(x, y, id)`, a wall with `level.Wall(x, y)`; move a
// marker (level.spawn, level.pickup, level.dropoff) with `level.Place(obj, x, y)`.
// `level.Load()` activates the scene (every Awake, as a scene load) and runs one frame (Start: newGame,
// the intro begins); `level.EndIntro()` runs until the player is free to move; `level.Swipe(dx, dy)`
// drags a touch by (dx, dy) pixels over three frames (e.g. Swipe(40, 0) turns right; the rickshaw then
// runs on, 0.25 s a cell, until a wall); `level.Cell` is the player's grid cell. Also there:
// level.game, level.player, level.slots (HUD passenger slots), level.options and level.pauseButton
// (tag "PauseButton": toggleGamePlayback + options.showPanel(true), reached by the back key).
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class Level {
	public const int Width = 5, Height = 3;
	public readonly GameObject root, tilemap, spawn;
	public readonly GameManager game;
	public readonly PlayerMovement player;
	public readonly OptionsPanel options;
	public readonly Button pauseButton;
	public readonly PassengerStatusNode[] slots = new PassengerStatusNode[6];
	public readonly PickupPoint pickup;
	public readonly DropoffPoint dropoff;
	public static readonly int wallLayer = LayerMask.NameToLayer("Wall");

	public Level(int stage = 0) {
		root = new GameObject("Stage");
		root.SetActive(false);

		// The road: two triangles a cell, whose long edge's midpoint is the cell centre.
		GameObject ground = Child("Ground");
		Mesh mesh = new Mesh();
		List<Vector3> v = new List<Vector3>();
		List<int> t = new List<int>();
		for (int y = 0; y <= Height; y++)
			for (int x = 0; x <= Width; x++) v.Add(new Vector3(x, -y, 0));
		for (int y = 0; y < Height; y++)
			for (int x = 0; x < Width; x++) {
				int a = y * (Width + 1) + x, d = a + Width + 1;
				t.AddRange(new[] { a, a + 1, d + 1, a, d + 1, d });
			}
		mesh.vertices = v.ToArray();
		mesh.triangles = t.ToArray();
		ground.AddComponent<MeshFilter>().mesh = mesh;

		Wall(Width / 2f - 0.5f, -1, Width + 2, 1);
		Wall(Width / 2f - 0.5f, Height, Width + 2, 1);
		Wall(-1, (Height - 1) / 2f, 1, Height);
		Wall(Width, (Height - 1) / 2f, 1, Height);

		tilemap = Child("Tilemap", "Tilemap");
		spawn = Point("PlayerSpawn", 0, 0);
		spawn.transform.localRotation = Quaternion.Euler((float) PlayerDirection.UP, 0, 0);

		GameObject cam = Child("Main Camera", "PlayerCamera");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraFollow>();
		cam.AddComponent<AudioListener>();
		Child("UI Camera").AddComponent<Camera>();

		GameObject pool = Child("GamePool");
		SpawnPool spawnPool = pool.AddComponent<SpawnPool>();
		foreach (string name in new[] { "DropoffPointIcon", "FloatyText", "HudDropOffOrientationIcon", "HudPickUpOrientationIcon",
				"PowerupHappiness", "PowerupStamina", "Efx_BoosterPickEnergy", "Efx_BoosterPickMood", "Efx_BoosterUIMood",
				"Efx_CarriageAbandon", "Efx_CarriageBoard", "Efx_DropOff" })
			spawnPool.prefabs.Add(((GameObject) Resources.Load("Prefabs/GamePool/" + name)).transform);

		GameObject playerObj = Child("Player", "Player");
		playerObj.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
		player = playerObj.AddComponent<PlayerMovement>();
		player.speed = 4f;
		player.isPacManControl = true;
		player.raycastLayers = 1 << wallLayer;

		// The manager first: its Start (newGame) runs before the intro frame's, which shows the objective.
		GameObject manager = Child("GameManager");
		GameObject ui = Child("UI");
		ui.AddComponent<Canvas>();
		GameObject introObj = Child("IntroFrame", null, ui);
		GameIntroFrame intro = introObj.AddComponent<GameIntroFrame>();
		GameObject hud = Child("HUD", null, ui);
		for (int i = 0; i < slots.Length; i++) slots[i] = Child("PassengerStatusNode" + i, null, hud).AddComponent<PassengerStatusNode>();
		ComboHud combo = Child("ComboHud", null, hud).AddComponent<ComboHud>();

		game = manager.AddComponent<GameManager>();
		game.stageIdZeroIndex = stage;
		game.player = player;
		game.passengerStatusNode = slots;
		game.comboHud = combo;
		game.introFrame = intro;
		intro.gameManager = game;
		game.introFrameCanvasGroup = introObj.AddComponent<CanvasGroup>();
		game.uiCanvas = ui.GetComponent<Canvas>();
		game.uiCanvasGroup = hud.AddComponent<CanvasGroup>();
		game.gameProgressIconContainer.sizeDelta = new Vector2(400, 40);
		game.rascalSpawner = Child("RascalSpawner").AddComponent<RascalSpawner>();

		// The options panel and the pause button that opens it (pausing the game).
		options = Child("OptionsPanel", "OptionsPanel", ui).AddComponent<OptionsPanel>();
		pauseButton = Child("PauseButton", "PauseButton", hud).AddComponent<Button>();
		pauseButton.onClick.AddPersistentListener(game, "toggleGamePlayback");
		pauseButton.onClick.AddPersistentListener(options, "showPanel", true);

		pickup = Pickup(2, 0, 1);
		dropoff = Dropoff(4, 0, 1);
	}

	GameObject Child(string name, string tag = null, GameObject parent = null) {
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.SetParent((parent ?? root).transform, false);
		return go;
	}

	GameObject Wall(float x, float y, float w, float h) {
		GameObject wall = Child("Wall");
		wall.layer = wallLayer;
		wall.transform.position = new Vector3(x + 0.5f, -y - 0.5f, 0);
		wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		return wall;
	}

	// A wall filling cell (x, y).
	public GameObject Wall(int x, int y) { return Wall(x, y, 1, 1); }

	// A marker on cell (x, y): the stage code reads the cell from its local position.
	public GameObject Point(string tag, int x, int y) {
		GameObject p = Child(tag + "_" + x + "_" + y, tag, tilemap);
		Place(p, x, y);
		return p;
	}

	// Moves a marker (the spawn, the default pickup or dropoff) to cell (x, y).
	public void Place(GameObject marker, int x, int y) {
		marker.transform.localPosition = new Vector3(x + 0.5f, -y - 0.5f, 0);
	}

	public PickupPoint Pickup(int x, int y, int destId) {
		PickupPoint p = Point("Pickup", x, y).AddComponent<PickupPoint>();
		p.destId = destId;
		p.pickupId = "pickup_" + x + "_" + y;
		return p;
	}

	public DropoffPoint Dropoff(int x, int y, int id) {
		GameObject p = Point("Dropoff", x, y);
		p.AddComponent<BoxCollider2D>().isTrigger = true;
		DropoffPoint d = p.AddComponent<DropoffPoint>();
		d.pointId = id;
		return d;
	}

	// Scene load: every object wakes, then the first frame starts the stage. A stage is entered from
	// the menu, whose music (MenuManager.Start) is still loaded.
	public void Load() {
		AudioManager.Instance.playBGM(AudioManager.Instance.getAudioBank().bgmMenu, 0.6f, true);
		root.SetActive(true);
		Engine.RunFrame();
	}

	public void EndIntro() {
		for (int i = 0; i < 600 && !game.isGameIntroEnded; i++) Engine.RunFrame();
	}

	public void Swipe(float dx, float dy) {
		Vector2 from = new Vector2(540, 960);
		Input.SetTouch(TouchPhase.Began, from);
		Engine.RunFrame();
		Input.SetTouch(TouchPhase.Moved, from + new Vector2(dx, dy));
		Engine.RunFrame();
		Input.SetTouch(TouchPhase.Ended, from + new Vector2(dx, dy));
		Engine.RunFrame();
	}

	public (int, int) Cell { get { return (player.currentGridX, player.currentGridY); } }
}
