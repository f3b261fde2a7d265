/*
 * Runs one stage session of a rickshaw passenger game: Awake and Start prepare the player data,
 * configuration, UI camera, results panel and camera bounds, then newGame resets every per-session
 * counter and rebuilds the stage. Rebuilding places drop-off icons, spawns a first batch of
 * passengers, and sets up rascals, powerups and warp portals before starting the intro. When a
 * passenger boards, onPassengerBoard frees its pickup slot and queues a replacement timer that
 * Update counts down into generateNextPassenger. When a passenger leaves, onPassengerDisembarked
 * records the satisfaction level, updates the progress bar, reveals the VIP near the end and calls
 * showGameOver. FixedUpdate keeps the stamina bar, seat mood HUD and music crossfade in sync, and
 * the isCompleteObjective methods read the collected counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;

public partial class GameManager : MonoBehaviour {
	/// <summary>
	/// Assigned in the inspector or found by the "Player" tag in newGame; toggleGamePlayback,
	/// pauseGame, Update and FixedUpdate read it directly, so it must be set before they run.
	/// </summary>
	public PlayerMovement player;
	/// <summary>
	/// Replaced with PathManager.Instance on every newGame, so an inspector value is not kept.
	/// </summary>
	public PathManager pathManager;

	public Slider staminaSlider;
	public Image staminaSliderFrame;

	/// <summary>
	/// If left empty, playStaminaUIParticleEffect looks it up among the stamina slider's children
	/// the first time it runs.
	/// </summary>
	public GameSpecialEfxFill staminaSpecialEfxFill;

	public Text capacityText;
	/// <summary>
	/// One HUD node per rickshaw seat: node a shows player.passenger[a], and nodes at or past the
	/// player's totalPassengerCapacity are deactivated by updatePassengerStatusPanel.
	/// </summary>
	public PassengerStatusNode[] passengerStatusNode;
	/// <summary>
	/// Start overwrites any inspector value with a freshly instantiated "PickMeUp" prefab parented
	/// to this object.
	/// </summary>
	public GameObject pickMeUpText;
	public ComboHud comboHud;

	public GameObject startGameObj;
	/// <summary>
	/// Start overwrites this with the instantiated results panel; it is hidden by moving it 50000
	/// units to the side, not by deactivating it.
	/// </summary>
	public GameObject gameOverObj;

	public CanvasGroup introFrameCanvasGroup;
	public GameIntroFrame introFrame;

	/// <summary>
	/// Set only through showGameOver, which checks it first so the game-over path runs once per
	/// session; newGame clears it.
	/// </summary>
	public bool isGameOver { get; private set; }

	/// <summary>
	/// Counts every passenger created this session, VIP included.
	/// </summary>
	private int amountPassengersInitialized;
	/// <summary>
	/// Caps creation: generateNextPassenger refuses a non-VIP once this reaches
	/// totalFetchablePassengers - 1, keeping the last slot for the VIP.
	/// </summary>
	private int amountNonVipPassengersInitialized;

	public Text scoreLabel;
	/// <summary>
	/// Changed through updateScore, which truncates the increment toward zero, so 12.9 adds 12 and
	/// -3.7 subtracts 3.
	/// </summary>
	public int score;

	//stats to be passed to results screen
	private int[] passengersFerried;
	/// <summary>
	/// Accumulates scaled Time.deltaTime only while the player is not paused and the game is not
	/// over.
	/// </summary>
	private float timePlayed;
	private bool isVipFerried;
	/// <summary>
	/// Holds every passenger created this session in creation order; newGame disembarks them all in
	/// reverse order and clears the list.
	/// </summary>
	public List<Passenger> passengersInitialized = new List<Passenger>();
	private bool isVipCreated = false;	//to ensure only one vip is always present

	/// <summary>
	/// Raised by incrementCurrentVisibleWaitingPassengers and by revealVipPassenger2, lowered by
	/// onPassengerBoard; revealVipPassenger2 compares it with maxWaitingPassengers.
	/// </summary>
	public int currentVisibleWaitingPassengers { get; private set; }

	public Canvas uiCanvas;
	public CanvasGroup uiCanvasGroup;

	public CameraFollow mainCamFollow;

	public RascalSpawner rascalSpawner;

	/// <summary>
	/// Set by onStartGameIntroComplete once the camera starts following and the game is unpaused.
	/// </summary>
	public bool isGameIntroEnded { get; private set; }

	public ParticleSystem[] staminaParticleEffect;

	public SpriteRenderer screenSpeedlinesEffect;

	/// <summary>
	/// Copied from the stage's vipStayDuration in newGame and handed to the VIP when it is created.
	/// </summary>
	public float vipRickshawStayTimer { get; private set; }
   
	//object pooling lists
	private List<GameObject> poolObjectsCreated = new List<GameObject>();
	/// <summary>
	/// Instantiated objects such as warp portal effects; newGame destroys them.
	/// </summary>
	private List<GameObject> prefabObjectsCreated = new List<GameObject>();


	//for progress bar
	public GameObject objectiveBarIconOverlayNode;
	public RectTransform gameProgressIconContainer;
	public TextMeshProUGUI gameProgressLabel;

	//stage information
	public int stageIdZeroIndex = 0;
	/// <summary>
	/// Start reads this before calling newGame, so the tilemap tint follows the value held at that
	/// moment; newGame then replaces it with the stage's isNight value.
	/// </summary>
	public bool isNightStage = false;
	/// <summary>
	/// The session ends when totalPassengersExpended reaches this number; one of these slots is
	/// kept for the VIP.
	/// </summary>
	public int totalFetchablePassengers;
	/// <summary>
	/// Minimum number of passengers delivered with satisfaction 1 to 3; it gates the VIP reveal and
	/// the early "complaints" game over.
	/// </summary>
	public int objective1 = 0;
	/// <summary>
	/// Threshold whose meaning depends on currentStageInfo.objective2; see isCompleteObjective2.
	/// </summary>
	public int objective2 = 0;
	public string objective3 = string.Empty;
	public StageInfo currentStageInfo;
	/// <summary>
	/// Size of the first passenger batch in initPassengers, and the limit of waiting passengers
	/// checked before the VIP is revealed.
	/// </summary>
	public int maxWaitingPassengers = 4;
	/// <summary>
	/// Counters read by isCompleteObjective2; newGame resets all of them to zero.
	/// </summary>
	private int rascalsFetched = 0;
	private int combo2_Occurances = 0;
	private int combo3_Occurances = 0;
	private int combo4_Occurances = 0;
	public int powerupStaminaGet = 0;
	public int powerupHappinessGet = 0;
	public int warpUsage = 0;
	public int erpUsage = 0;
	

	/// <summary>
	/// At most one fill flash runs at a time; the previous sequence is completed and killed before
	/// a new one is built.
	/// </summary>
	private Sequence staminaFillSeq;
	/// <summary>
	/// Loops forever (-1) from red to white, a 0.75 second cycle, and stays paused until
	/// FixedUpdate sees stamina at or below 20%.
	/// </summary>
	private Sequence staminaBarSequence;

	//destinations to show and their corresponding color coding
	private Dictionary<int, DropOffDestination> dropoffDestinationIconList = new Dictionary<int, DropOffDestination>();
	private Dictionary<int, Color> dropoffDestinationColorCodes = new Dictionary<int, Color>();
	/// <summary>
	/// Passengers that have left the rickshaw this session, whether they scored or not;
	/// onPassengerDisembarked uses it as the progress bar slot index plus one.
	/// </summary>
	private int totalPassengersExpended;

	//color palette for the destinations
	private Color moodColorHappy = new Color(0.65f, 0.89f, 0.22f);
	private Color moodColorNeutral = new Color(0.89f, 0.56f, 0.22f);
	private Color moodColorAngry = new Color(0.89f, 0.28f, 0.22f);

	/// <summary>
	/// Rebuilt with four colours in newGame and consumed from the front by initDropoffDestination,
	/// so a fifth drop-off falls back to white.
	/// </summary>
	public static List<Color> colorPalettePassengerAvailable = new List<Color>();
	public static List<Color> colorPalettePassengerAvailableSecondary = new List<Color>();

	private PlayerDataManager pdm;

	/// <summary>
	/// While true, toggleGamePlayback is blocked during a displayed tutorial step and some
	/// game-over checks in onPassengerDisembarked are skipped.
	/// </summary>
	private bool isTutorial = false;
	/// <summary>
	/// Set to true by showGameOver; this code only stores it and exposes it through
	/// getFreezeTimeStatus.
	/// </summary>
	private bool isFreezeTime = false;

	private AudioManager audioManager;
	private AudioBank audioBank;
	/// <summary>
	/// Flipped by the fade-out callbacks, so FixedUpdate knows whether the stage music or the
	/// ambient clip is the one to watch.
	/// </summary>
	private bool isAmbientBGMPlaying;
	/// <summary>
	/// The stage music clip remembered when fading to ambient, so it can be replayed when the
	/// ambient clip nears its end.
	/// </summary>
	private AudioClip originalBGMClip;

	/// <summary>
	/// Read from the camera follower in Start after recalcBounds; they are not refreshed per
	/// session.
	/// </summary>
	private Vector2 camExtent;
	private Vector2 worldMinBound;
	private Vector2 worldMaxBound;

	private ResultsPanel resultsPanel;

	/// <summary>
	/// True for the length of a combo slow-time sequence; it blocks overlapping sequences and makes
	/// Update recalculate camera bounds every frame while the zoom changes.
	/// </summary>
	private bool isSlowTimeEffectTrigger;
	private bool isVipAppearanceEffectTrigger;

	/// <summary>
	/// Parented to the player on night stages; destroyed and recreated on each newGame.
	/// </summary>
	private GameObject nightMask;

	/// <summary>
	/// The timer created when the VIP boards; onPassengerDisembarked fades its audio when the VIP
	/// leaves.
	/// </summary>
	private VipTimer vipTimer;

	//progress bar related
	private Image progressStar1;
	private Image progressStar2;
	private int progressStar1PosIndex;
	private int progressStar2PosIndex;
	private bool progressStar1AnimDone = false;
	private bool progressStar2AnimDone = false;
	/// <summary>
	/// Cross icons keyed by zero-based progress slot (totalPassengersExpended - 1), so each slot
	/// gets at most one cross.
	/// </summary>
	private Dictionary<int, Image> progressBarCrossIcon;

	/// <summary>
	/// Built in initPassengers. Generic ids of 1000 and above stay in the pool after use, while ids
	/// below 1000 (unlocked characters) are removed once drawn, so each one appears at most once
	/// per session.
	/// </summary>
	private List<string> passengerIdsToPickFrom; //from pool of passengers

	//pickup point details
	private List<PickupPoint> pickUpPointList;
	/// <summary>
	/// Values are clamped to zero or more by setPickupPointOccupanyAmount; a point missing from the
	/// map counts as 0.
	/// </summary>
	private Dictionary<PickupPoint, int> pickupPointOccupanyAmount;	//to determine the remaining pickup points remaining
	private List<Image> gameProgressIcon;
	private List<Sequence> gameProgressIconSeq;
	/// <summary>
	/// Time scale held between the zoom-in and the zoom-out of a combo; the zoom-in completion
	/// callback applies it.
	/// </summary>
	private float slowTimeEffectTimeScaleAmount = 1f;
	/// <summary>
	/// Null until the first boarding; each entry is the seconds left before one replacement
	/// passenger is generated.
	/// </summary>
	private List<float> passengerGenerationTimer;	//to spawn passenger after a while

	/// <summary>
	/// True while a 5 second music crossfade is running, so FixedUpdate does not restart it on
	/// every step; the fade-out callbacks clear it.
	/// </summary>
	private bool isFadeProcedureStarted = false;

	//for special passenger moods
	private List<int> passengerHappinessValue;

	/// <summary>
	/// Kept so a new speedline fade can complete and kill the previous one before starting.
	/// </summary>
	private Tweener speedlineEffectTweener;

	void Awake() {
		// Caps rendering at 60 frames per second.
		Application.targetFrameRate = 60;
		MojoHelper.Instance.Update();
		
		pdm = PlayerDataManager.Instance;
		pdm.loadPlayerData();
		pdm.tempCurrentAccessedAppArea = AppAccessArea.GAME;

		// The constructor is called only for its side effects; the instance itself is not stored.
		if(!GameConfig.isInitialized) {
			GameConfig conf = new GameConfig();
		}

		audioManager = AudioManager.Instance;
		audioBank = AudioManager.Instance.getAudioBank();

		//set up the uiCanvas to use the UI Camera or to create a new UI camera on runtime
		GameObject uiCameraGameObject = GameObject.Find("UI Camera");
		if(uiCameraGameObject != null) {
			uiCanvas.worldCamera = uiCameraGameObject.GetComponent<Camera>();
		} else {
			// No scene UI camera exists, so one is built that renders only the "UI" layer and
			// clears depth alone, letting it draw over the game view; depth 1 makes it render
			// after cameras at the default depth 0.
			GameObject uiCamera = new GameObject("UI Camera - Runtime Created");
			uiCamera.transform.position = new Vector3(0, 0, -10);
			Camera newUICamera = uiCamera.AddComponent<Camera>();
			newUICamera.clearFlags = CameraClearFlags.Depth;
			newUICamera.cullingMask = (1 << LayerMask.NameToLayer("UI"));
			newUICamera.orthographic = true;
			newUICamera.orthographicSize = 6f;
			newUICamera.nearClipPlane = 0.3f;
			newUICamera.farClipPlane = 1000f;
			newUICamera.depth = 1f;
			uiCanvas.worldCamera = newUICamera;
		}
	}

	void Start () { 
		// The results panel is created under the UI canvas group and given this manager so its
		// replay button can reach newGame.
		gameOverObj = MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/ResultsPanel", uiCanvasGroup.gameObject.transform);
		resultsPanel = gameOverObj.GetComponent<ResultsPanel>();
		resultsPanel.gameManager = this;	//to call replay

		pickMeUpText = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/PickMeUp", this.gameObject.transform);

	    // Night stages tint every tile mesh to 35% grey; reading .material gives each renderer its
	    // own material instance, so shared tile materials are left untouched.
	    if(isNightStage) {
	        GameObject tilemapObj = GameObject.FindGameObjectWithTag("Tilemap");
	        MeshRenderer[] tilemapMeshTiles = tilemapObj.GetComponentsInChildren<MeshRenderer>();
	
	        Color darkenColor = new Color(0.35f, 0.35f, 0.35f, 1.0f);
	        for(int a = 0; a < tilemapMeshTiles.Length; a++) {
	            tilemapMeshTiles[a].material.color = darkenColor;
	        }
	    }

		// Built once and reused across sessions; FixedUpdate plays it and rewinds it, and
		// showGameOver pauses it.
		staminaBarSequence = DOTween.Sequence().SetLoops(-1);
		staminaBarSequence.Insert(0f, staminaSliderFrame.DOColor(Color.red, 0.25f));
	    staminaBarSequence.Insert(0.25f, staminaSliderFrame.DOColor(Color.white, 0.5f));
	    staminaBarSequence.Pause();

	    // The tagged camera overrides the inspector reference when present; recalcBounds must run
	    // before the extents and world bounds are read.
	    GameObject camObj = GameObject.FindGameObjectWithTag("PlayerCamera");
	    if(camObj) {
	        mainCamFollow = camObj.GetComponent<CameraFollow>();
	    }
	    mainCamFollow.recalcBounds();
	    camExtent = mainCamFollow.getCamExtents();
	    worldMinBound = mainCamFollow.getMinBounds();
	    worldMaxBound = mainCamFollow.getMaxBounds();

	    // newGame runs last because it uses gameOverObj, resultsPanel and mainCamFollow, which are
	    // all set up above.
	    newGame();
	}

	/// <summary>
	/// Returning to the foreground while the rickshaw is moving pauses the game through
	/// toggleGamePlayback and opens the options panel, so play resumes only when the user asks; if
	/// the player is already paused, nothing changes.
	/// </summary>
	void OnApplicationPause(bool isPaused) {
		if(isPaused) {
			//App entering background.
		} else {
			//App entering foreground.
			//if game is currently paused, it should not resume itself, need to be user-resumed
			if(player == null || player.pauseMovement) {
				//cannot do anything
			} else {
				//this resumes the game
				GameObject optionsgameObject = GameObject.FindGameObjectWithTag("OptionsPanel");
				if(optionsgameObject != null) {
					OptionsPanel optionsMenu = optionsgameObject.GetComponent<OptionsPanel>();
					if(optionsMenu != null) {
						toggleGamePlayback();
						optionsMenu.showPanel(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Called by other code when a waiting passenger becomes visible on the map.
	/// </summary>
	public void incrementCurrentVisibleWaitingPassengers() {
		currentVisibleWaitingPassengers++;
	}

	public void setTutorialStatus(bool isTut) {
		this.isTutorial = isTut;
	}

	public bool getTutorialStatus() {
		return this.isTutorial;
	}

	public void setFreezeTimeStatus(bool b) {
		isFreezeTime = b;
	}

	public bool getFreezeTimeStatus() {
		return isFreezeTime;
	}

	/// <summary>
	/// The cast truncates before adding, and the label is rebuilt as rich text with the amount
	/// shown in yellow after a dollar sign.
	/// </summary>
	public void updateScore(float increment) {
		score += (int) increment;
		scoreLabel.text = "$<color=#f1ff00>" + score.ToString () + "</color>";
	}

	/// <summary>
	/// Resets the whole session in a fixed order: it clears old objects, resets counters, loads
	/// stage data, rebuilds the palettes and the player, then creates drop-offs before passengers
	/// because createPassenger reads the drop-off colour and icon tables, and finally starts the
	/// intro.
	/// </summary>
	public void newGame() {
		//clear up remaining pooled and prefab objects from previous session
		foreach (GameObject obj in poolObjectsCreated) {
			MojoHelper.Instance.removeGameObjectFromPool(obj, "GamePool");
		}
		poolObjectsCreated.Clear();

		foreach (GameObject obj in prefabObjectsCreated) {
			GameObject.Destroy(obj);
		}
		prefabObjectsCreated.Clear();

		//remove all passengers
		for(int a = passengersInitialized.Count-1; a >= 0; a--) {
			if(passengersInitialized[a] != null) {
				passengersInitialized[a].disembarkRickshaw(player, false, false);
			}
		}
		passengersInitialized.Clear();

		//remove destination icon
		foreach(KeyValuePair<int, DropOffDestination> pair in dropoffDestinationIconList) {
			MojoHelper.Instance.removeGameObjectFromPool(pair.Value.dropOffGameObject, "GamePool");
		}
		dropoffDestinationIconList.Clear();
		dropoffDestinationColorCodes.Clear();


		// A fresh occupancy map and a null timer list stop replacement passengers queued in the
		// previous session from spawning in this one.
		pickupPointOccupanyAmount = new Dictionary<PickupPoint, int>();
		passengerGenerationTimer = null;
		pathManager = PathManager.Instance;
		pathManager.initGridInfo();
		score = 0;
		scoreLabel.text = "$<color=#f1ff00>" + score.ToString () + "</color>";
		// One counter per satisfaction level 0 to 3.
		passengersFerried = new int[4];
		isVipFerried = false;
		isVipCreated = false;
		timePlayed = 0;
		isGameOver = false;
		totalPassengersExpended = 0;
		currentVisibleWaitingPassengers = 0;
		amountPassengersInitialized = 0;
		amountNonVipPassengersInitialized = 0;
		isGameIntroEnded = false;
		progressStar1AnimDone = false;
		progressStar2AnimDone = false;

		rascalsFetched = 0;
		combo2_Occurances = 0;
		combo3_Occurances = 0;
		combo4_Occurances = 0;
		powerupStaminaGet = 0;
		powerupHappinessGet = 0;
		warpUsage = 0;
		erpUsage = 0;

		//retrieve stage info
		currentStageInfo = GameConfig.getStageInfo(stageIdZeroIndex);
		// If the stage row is missing, only an error is logged and the previous session's stage
		// values remain in use.
		if(currentStageInfo != null) {
			totalFetchablePassengers = currentStageInfo.totalFetchablePassengers;
			maxWaitingPassengers = currentStageInfo.maxWaitingPassengers;
			objective1 = currentStageInfo.objective1Value;
			objective2 = currentStageInfo.objective2Value;
			isNightStage = currentStageInfo.isNight;
			vipRickshawStayTimer = currentStageInfo.vipStayDuration;
		} else {
			Debug.LogError("No stage info found for stage '" + stageIdZeroIndex + "'. Please check 'Resources/Data/Stages.csv'.", this);
		}

		//for passenger happiness progress
		passengerHappinessValue = new List<int>();

		//remove progress bar icons already generated from previous session
		if(gameProgressIcon != null) {
			// Old progress icons are destroyed and the list left null just before
			// updateProgressBar runs for the new session.
			for(int a = 0; a < gameProgressIcon.Count; a++) {
				Destroy(gameProgressIcon[a].gameObject);
			}
			gameProgressIcon.Clear();
			gameProgressIcon = null;
		}
		updateProgressBar();

		//hide game over canvas
		gameOverObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(50000, 0);

		GameObject tilemapGO = GameObject.FindGameObjectWithTag("Tilemap");
		if(tilemapGO != null) {
			// Re-arms every tutorial break point on the map so tutorial steps can trigger again.
			TutorialBreakPoint[] breakPoints = tilemapGO.GetComponentsInChildren<TutorialBreakPoint>();
			for(int a = 0; a < breakPoints.Length; a++) {
				breakPoints[a].isExhausted = false;
			}
		}

		// The palettes are rebuilt each session because initDropoffDestination removes the colours
		// it uses.
		colorPalettePassengerAvailable = new List<Color>();
		colorPalettePassengerAvailable.Add(new Color(255.0f/255.0f, 141.0f/255.0f, 255.0f/255.0f));
		colorPalettePassengerAvailable.Add(new Color(84.0f/255.0f, 213.0f/255.0f, 255.0f/255.0f));
		colorPalettePassengerAvailable.Add(new Color(255.0f/255.0f, 232.0f/255.0f, 43.0f/255.0f));
		colorPalettePassengerAvailable.Add(new Color(192.0f/255.0f, 255.0f/255.0f, 148.0f/255.0f));

		colorPalettePassengerAvailableSecondary = new List<Color>();
		colorPalettePassengerAvailableSecondary.Add(new Color(215.0f/255.0f, 30.0f/255.0f, 255.0f/255.0f));
		colorPalettePassengerAvailableSecondary.Add(new Color(0.0f/255.0f, 97.0f/255.0f, 255.0f/255.0f));
		colorPalettePassengerAvailableSecondary.Add(new Color(255.0f/255.0f, 174.0f/255.0f, 30.0f/255.0f));
		colorPalettePassengerAvailableSecondary.Add(new Color(91.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f));

		//hide "pickmeup"
		setPickMeUp(false, Vector3.zero);

		if(player == null) {
			GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
			if(playerObj != null) {
				player = playerObj.GetComponent<PlayerMovement>();
			}
		}

		if(player != null) {
			// A "PlayerSpawn"-tagged object must exist; without one this returns null and reading
			// its fields throws.
			MoveInfo playerStartInfo = getPlayerSpawnPoint();
			
			//reset player to certain position and movement specified and init attributes
			player.pauseMovement = true;
			player.destroyMoveTween();
			player.initPlayerStats();
			player.setGameManager(this);
			player.initStartInfo(playerStartInfo.gridX, playerStartInfo.gridY, playerStartInfo.direction);
			player.initEmptyCarriages();
			player.transform.position = pathManager.getGridVector(playerStartInfo.gridX, playerStartInfo.gridY);
		}

	    if (nightMask != null) {
	        Destroy(nightMask);
	    }
	    // The night mask is parented to the player, so it needs a player found above.
	    if (isNightStage) {
	        nightMask = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/NightMask", player.gameObject.transform);
	    }

		//init all other gameplay elements
		initDropoffDestination();
		initPassengers();
		initRascals();
		initPowerups();
		initWarpPoints();

		updatePassengerStatusPanel();

		//hide all passengers at start
		for (int passengerCount = 0; passengerCount < passengersInitialized.Count; passengerCount++) {
			passengersInitialized[passengerCount].setWidgetsVisible(false);
		}

		// Hides the HUD and zooms the camera close (size 1.7) with following turned off, which is
		// how the intro starts.
		uiCanvasGroup.alpha = 0f;

		mainCamFollow.follow = false;
		mainCamFollow.cam.orthographicSize = 1.7f;

	    introFrameCanvasGroup.alpha = 1f;
		introFrame.reset();

		//to begin intro sequence
		startGameIntro();
	}

	/// <summary>
	/// Flips the pause flag of the player and of each passenger and carriage one by one, so they
	/// stay in step only if they were in step before; pauseGame sets them all to one value instead.
	/// Nothing happens while a tutorial step is shown or when stamina is 0 or less.
	/// </summary>
	public void toggleGamePlayback() {
		if(isTutorial && TutorialManager.Instance.isCurrentlyDisplayingStep) {
			return;
		}

		//stop if stamina is less than 0
		if(player.stamina > 0){
			player.pauseMovement = !player.pauseMovement;

			//move passengers along with the player (pausemovement)
			for(int a = 0; a < player.passenger.Count; a++) {
				player.passenger[a].pauseMovement = !player.passenger[a].pauseMovement;
			}

			//move carriages along with the player (pausemovement)
			for(int a = 0; a < player.emptyCarriages.Count; a++) {
				player.emptyCarriages[a].pauseMovement = !player.emptyCarriages[a].pauseMovement;
			}
		}
	}

	/// <summary>
	/// Sets the same pause value on the player, every seated passenger and every empty carriage,
	/// whatever state each was in.
	/// </summary>
	public void pauseGame(bool isPaused) {
		player.pauseMovement = isPaused;

		//move passengers along with the player (pausemovement)
		for(int a = 0; a < player.passenger.Count; a++) {
			player.passenger[a].pauseMovement = isPaused;
		}

		//move carriages along with the player (pausemovement)
		for(int a = 0; a < player.emptyCarriages.Count; a++) {
			player.emptyCarriages[a].pauseMovement = isPaused;
		}
	}

	/// <summary>
	/// Relies on newGame having paused the player, so the toggle below starts movement; night
	/// stages keep passenger widgets hidden here.
	/// </summary>
	private void onStartGameIntroComplete() {
		//show all passengers at the end of the intro sequence
	    if(!isNightStage) {
	        for(int a = 0; a < passengersInitialized.Count; a++) {
	            if(passengersInitialized[a].gameObject.activeSelf) {	//only call for active passengers
	                passengersInitialized[a].setWidgetsVisible(true);
	            }
	        }
	    }

		mainCamFollow.recalcBounds();
		mainCamFollow.follow = true;
		AudioManager.playOneShot(audioBank.sfxRickshawPull);

		toggleGamePlayback();

		isGameIntroEnded = true;
	}

	/// <summary>
	/// Waits 3 seconds of scaled time, then creates the VIP at its pickup point with the stage stay
	/// timer.
	/// </summary>
	private IEnumerator doVipAppearanceTest() {
		yield return new WaitForSeconds(3);
		generateNextPassenger(null, true, false, null, true, vipRickshawStayTimer);
	}

	///////////////////////// pathfinding components (start) ////////////////////
	private MoveInfo getPlayerSpawnPoint() {
		GameObject playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn");
		MoveInfo playerStartInfo = null;
		if(playerSpawn != null) {
			playerStartInfo = new MoveInfo((int) Mathf.Abs(playerSpawn.transform.localPosition.x), (int) Mathf.Abs(playerSpawn.transform.localPosition.y), (PlayerDirection) ((int) playerSpawn.transform.localRotation.eulerAngles.x), false); //y-axis used as z-axis of unity world   		
		}
		return playerStartInfo;
 	}

	/// <summary>
	/// Registers every warp by warpId (a duplicate id throws from Dictionary.Add) and gives each a
	/// playing portal effect. It then colours linked pairs alike: with pairs 1-2 and 3-4, warp 1
	/// paints 1 and 2 blue and moves the index on, warp 2 paints nothing, warp 3 paints 3 and 4
	/// orange, and a fifth pair would wrap back to blue.
	/// </summary>
	private void initWarpPoints() {
		Dictionary<int, LevelWarp> tempWarp = new Dictionary<int, LevelWarp>();
		GameObject[] warpObjects = GameObject.FindGameObjectsWithTag("LevelWarp");
		for(int a = 0; a < warpObjects.Length; a++) {
			LevelWarp warp = warpObjects[a].GetComponent<LevelWarp>();
			
			int gridX = (int) Mathf.Abs(warpObjects[a].transform.localPosition.x);
			int gridY = (int) Mathf.Abs(warpObjects[a].transform.localPosition.y);
			Vector3 mapPos = PathManager.Instance.getGridVector(gridX, gridY);

			GameObject warpEffect = MojoHelper.Instance.createGameObjectPrefab("Prefabs/ParticleEffects/Efx_WarpPortal", warpObjects[a].transform);
			warpEffect.transform.position = mapPos;
			WarpPortalParticle particle = warpEffect.GetComponent<WarpPortalParticle>();
			warp.particle = particle;
			tempWarp.Add(warp.warpId, warp);

			prefabObjectsCreated.Add(warpEffect);

			//activate all particle child
			ParticleSystem[] particles = warpEffect.GetComponentsInChildren<ParticleSystem>();
			for(int b = 0; b < particles.Length; b++) {
				particles[b].Play();
			}
		}

		//portal particle color
		List<Color> colorCodeList = new List<Color>();
		colorCodeList.Add(new Color(0.0f/255.0f, 139.0f/255.0f, 255.0f/255.0f)); //blue
		colorCodeList.Add(new Color(255.0f/255.0f, 153.0f/255.0f, 0.0f/255.0f)); //orange

		List<Color> outerFrameColorCode = new List<Color>();
		outerFrameColorCode.Add(new Color(60.0f/255.0f, 150.0f/255.0f, 255.0f/255.0f)); //blue
		outerFrameColorCode.Add(new Color(252.0f/255.0f, 255.0f/255.0f, 60.0f/255.0f)); //orange

		//color code linking warp pair
		int currentColorCodeIndex = 0;
		Dictionary<int, bool> warpIdMarkedVisited = new Dictionary<int, bool>();
		foreach(KeyValuePair<int, LevelWarp> tw in tempWarp) {
			LevelWarp currWarp = tw.Value;
			bool isChangeColor = false;

			if(!warpIdMarkedVisited.ContainsKey(currWarp.warpId)) {
				warpIdMarkedVisited.Add(currWarp.warpId, false);
			}
			if(!warpIdMarkedVisited.ContainsKey(currWarp.destinationId)) {
				warpIdMarkedVisited.Add(currWarp.destinationId, false);
			}

			if(currentColorCodeIndex >= colorCodeList.Count) {
				currentColorCodeIndex = 0;
			}

			if(!warpIdMarkedVisited[currWarp.warpId]) {
				currWarp.particle.setColor(colorCodeList[currentColorCodeIndex]);
				currWarp.particle.setOuterFrameColor(outerFrameColorCode[currentColorCodeIndex]);
				warpIdMarkedVisited[currWarp.warpId] = true;
				isChangeColor = true;
			}

			if(!warpIdMarkedVisited[currWarp.destinationId]) {
				// Every destinationId must also be a registered warpId, or this lookup throws
				// KeyNotFoundException.
				tempWarp[currWarp.destinationId].particle.setColor(colorCodeList[currentColorCodeIndex]);
				tempWarp[currWarp.destinationId].particle.setOuterFrameColor(outerFrameColorCode[currentColorCodeIndex]);
				warpIdMarkedVisited[currWarp.destinationId] = true;
				isChangeColor = true;
			}

			// The colour index moves on only when this warp or its partner was painted just now,
			// so a pair already painted through its partner does not use up a colour.
			if(isChangeColor) {
				currentColorCodeIndex++;
			}
		}
	}

	/// <summary>
	/// Gives each drop-off a pooled arrow icon at its grid cell, tinted with the next unused
	/// primary colour and with particles in the next secondary colour; once the palettes run out,
	/// both fall back to white. A duplicate pointId throws from Dictionary.Add.
	/// </summary>
	private void initDropoffDestination() {
		GameObject[] dropOffs = GameObject.FindGameObjectsWithTag("Dropoff");
		for(int a = 0; a < dropOffs.Length; a++) {
			DropoffPoint dropOff = dropOffs[a].GetComponent<DropoffPoint>();
			if(dropOff != null) {
				int gridX = (int) Mathf.Abs(dropOffs[a].transform.localPosition.x);
				int gridY = (int) Mathf.Abs(dropOffs[a].transform.localPosition.y);
				Vector3 mapPos = PathManager.Instance.getGridVector(gridX, gridY);

				//activate arrow tip on dropoff destination
				GameObject dropOffGameObject = MojoHelper.Instance.createGameObjectPrefabFromPool("DropoffPointIcon", "GamePool", dropOffs[a].transform);
				dropOffGameObject.transform.position = mapPos;

				//tinge arrow tip with a color
				Color codeColor1 = Color.white;
				Color codeColor2 = Color.white;
				if(colorPalettePassengerAvailable.Count > 0) {
					codeColor1 = colorPalettePassengerAvailable[0];
					colorPalettePassengerAvailable.RemoveAt(0);
				}
				if(colorPalettePassengerAvailableSecondary.Count > 0) {
					codeColor2 = colorPalettePassengerAvailableSecondary[0];
					colorPalettePassengerAvailableSecondary.RemoveAt(0);
				}

				SpriteRenderer arrowTip = dropOffGameObject.GetComponent<SpriteRenderer>();
				arrowTip.color = codeColor1;
				
				ParticleSystem particle = dropOffGameObject.GetComponentInChildren<ParticleSystem>();
				particle.startColor = codeColor2;

				DropOffDestination dod = new DropOffDestination(dropOff.pointId, dropOffGameObject);
				dropoffDestinationIconList.Add(dropOff.pointId, dod);
				// Stores the primary colour; createPassenger gives it to passengers bound for this
				// drop-off so they match the arrow.
				dropoffDestinationColorCodes.Add(dropOff.pointId, codeColor1);
			}
		}
	}

	private int getPickupPointOccupanyAmount(PickupPoint pt) {
		if(pickupPointOccupanyAmount.ContainsKey(pt)) {
			return pickupPointOccupanyAmount[pt];
		}
		return 0;
	}

	/// <summary>
	/// Negative values are stored as 0, so releasing a slot twice cannot push the count below zero.
	/// </summary>
	private void setPickupPointOccupanyAmount(PickupPoint pt, int val) {
		if(val < 0) {
			val = 0;
		}

		if(pickupPointOccupanyAmount.ContainsKey(pt)) {
			pickupPointOccupanyAmount[pt] = val;
		} else {
			pickupPointOccupanyAmount.Add(pt, val);
		}
	}

	/// <summary>
	/// Linear search that returns the first pickup point whose id compares equal, or null.
	/// </summary>
	public PickupPoint getPickupPointFromId(string pickupId) {
		for(int a = 0; a < pickUpPointList.Count; a++) {
			if(string.Compare(pickUpPointList[a].pickupId, pickupId) == 0) {
				return pickUpPointList[a];
			}
		}
		return null;
	}

	/// <summary>
	/// Searches the tagged objects afresh on each call and returns the first match or null.
	/// </summary>
	public TutorialBreakPoint getTutorialBreakPointFromId(string tutBreakId) {
		GameObject[] tutBreaks = GameObject.FindGameObjectsWithTag("TutorialBreakPoint");
		for(int a = 0; a < tutBreaks.Length; a++) {
			TutorialBreakPoint tutBreak = tutBreaks[a].GetComponent<TutorialBreakPoint>();
			if(tutBreak != null && string.Compare(tutBreak.breakId, tutBreakId) == 0) {
				return tutBreak;
			}
		}
		return null;
	}

	/// <summary>
	/// Accepts only ON_PICKUP_RANDOM points that are not the excluded point and, when
	/// restrictToUnoccupied is set, have occupancy 0. It makes one random draw, then up to 100
	/// more, and returns null if none qualifies. The list must not be empty: Random.Range(0, 0)
	/// returns 0 and indexing the empty list throws.
	/// </summary>
	private PickupPoint getRandomPickupPoint(bool restrictToUnoccupied = false, PickupPoint excludedPoint = null) {
		int c = UnityEngine.Random.Range(0, pickUpPointList.Count);
		PickupPoint ptKey = pickUpPointList[c];
		if(ptKey.showCondition == PickupPoint.ShowCondition.ON_PICKUP_RANDOM) {
			if(restrictToUnoccupied) {
				if(getPickupPointOccupanyAmount(ptKey) <= 0 && ptKey != excludedPoint) {
					return ptKey;
				}
			} else {
				if(ptKey != excludedPoint) {
					return ptKey;
				}
			}
		}

		//search should only run 100 times at max
		int maxSearchAttempt = 100;
		int currSearchAttempt = 0;
		do {
			c = UnityEngine.Random.Range(0, pickUpPointList.Count);
			ptKey = pickUpPointList[c];
			if(ptKey.showCondition == PickupPoint.ShowCondition.ON_PICKUP_RANDOM) {
				if(restrictToUnoccupied) {
					if(getPickupPointOccupanyAmount(ptKey) <= 0 && ptKey != excludedPoint) {
						return ptKey;
					}
				} else {
					if(ptKey != excludedPoint) {
						return ptKey;
					}
				}
			}
			currSearchAttempt++;
		} while (currSearchAttempt < maxSearchAttempt);
		
		return null;
	}

	//must be called for every pickup
	public void generateNextPassenger(PickupPoint pickupPoint = null, bool isVipStatus = false, bool isFrozenAtInit = false, PickupPoint excludedPoint = null, bool playAnimation = true, float vipStayTimer = 0, bool playSfx = true) {
		//do not create passenger if only one is left (reserved for vip) and is not the vip (non-vip can only be create up to totalFetchablePassenger maximum
		if(!isVipStatus && amountNonVipPassengersInitialized >= totalFetchablePassengers - 1) {
			return;
		}

		//to specify vip's pickup point
		if(isVipStatus) {
			if(!isVipCreated) {
				for(int a = 0; a < pickUpPointList.Count; a++) {
					if(pickUpPointList[a].isVip) {
						pickupPoint = pickUpPointList[a];
						break;
					}
				}
			} else {
				//ignore creation because vip has been created (can only create once)
				return;
			}
		}

		//search for random pickup point
		if(pickupPoint == null) {
			// Random points are searched with restrictToUnoccupied set, so a point that already
			// has a passenger is skipped.
			pickupPoint = getRandomPickupPoint(true, excludedPoint);
		}

		if(pickupPoint != null) {
			// A point passed in explicitly, or the VIP point, is also refused while its occupancy
			// is above 0.
			if(getPickupPointOccupanyAmount(pickupPoint) > 0) {
				MojoHelper.LogWarning("Available unoccupied pickup point that is of 'ON_PICKUP_RANDOM' type cannot be found on the map.");
				return;
			}

			//get the appropriate passenger prefab to pick him from
			//generate vip agent
			string passengerId = "1000";
			// A VIP whose pickup point names a prefab uses that name as its id; otherwise an id is
			// drawn from the pool and removed if it is below 1000, so "1003" stays while an
			// unlocked character id such as "5" is used once.
			if(!string.IsNullOrEmpty(pickupPoint.prefabName) && isVipStatus) {
				passengerId = pickupPoint.prefabName;
			} else {
				int index = UnityEngine.Random.Range(0, passengerIdsToPickFrom.Count);
				passengerId = passengerIdsToPickFrom[index];
				int parsedId = 1000;
				// If parsing fails parsedId becomes 0, which also removes the id from the pool.
				int.TryParse(passengerIdsToPickFrom[index], out parsedId);
				if(parsedId < 1000) {
					passengerIdsToPickFrom.RemoveAt(index);
				}
			}

			Passenger p = createPassenger(passengerId, pickupPoint, isVipStatus, isFrozenAtInit, vipStayTimer);
			if(isVipStatus) {
				isVipCreated = true;

				doVipAppearanceEffect(p);

				//add vip icon (golden crown) as child of vip
				GameObject vipGoldenCrown = MojoHelper.Instance.createGameObjectPrefab("Prefabs/ParticleEffects/Efx_VipPassengerAura", p.gameObject.transform);
				vipGoldenCrown.transform.localPosition = Vector3.zero;
			} else {
				if(playAnimation) {
					doPassengerAppearanceEffect(p, playSfx);
				}
				amountNonVipPassengersInitialized++;
			}

			//keeps track of num. of passengers scheduled to appear at a particular pickup point (to avoid 2 or more creation at same pickup during the same time)
			int pickupOccupyNum = getPickupPointOccupanyAmount(pickupPoint) + 1;
			setPickupPointOccupanyAmount(pickupPoint, pickupOccupyNum);

			// Added to the session list and counted only when a pickup point was found; the early
			// returns above create nothing.
			passengersInitialized.Add(p);
			amountPassengersInitialized++;
		} else {
			MojoHelper.LogWarning("Available pickup point that is of 'ON_PICKUP_RANDOM' type cannot be found on the map.");
		}
	}

	//pickup point is used to initialize position and destination value of passenger
	private  Passenger createPassenger(string uniquePassengerId, PickupPoint pickupPoint, bool isVipStatus = false, bool isFrozenAtInit = false, float vipStayTimer = 0) {
		int gridX = (int) Mathf.Abs(pickupPoint.transform.localPosition.x);
		int gridY = (int) Mathf.Abs(pickupPoint.transform.localPosition.y);
		Vector3 mapPos = pathManager.getGridVector(gridX, gridY);

		GameObject p = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/Passengers/passenger", this.transform);
		p.name = "PC_" + uniquePassengerId;
		p.transform.position = mapPos;
		Passenger passenger = p.GetComponent<Passenger>();
		if(passenger != null) {
			//random generated regular passenger has uid between 1000 - 2000
			passenger.uid = uniquePassengerId;

			if(isFrozenAtInit) {
				passenger.setFrozenStatus(true, 2f);
			} else {
				passenger.setFrozenStatus(false, 0);
			}

			passenger.setGameManager(this);
			passenger.dropoffPoint = pickupPoint.destId;
			passenger.setPickUpOrientationIcon(player);

			//set dropoff color to passenger
			passenger.setColorCode(dropoffDestinationColorCodes[pickupPoint.destId]);
			passenger.setDropoffMarker(dropoffDestinationIconList[pickupPoint.destId]);
			passenger.setVip(isVipStatus);

			passenger.setVipStayTimer(vipStayTimer);
			passenger.showCondition = pickupPoint.showCondition;

			passenger.originPickupId = pickupPoint.pickupId;
			passenger.attachedPickupPoint = pickupPoint;
		}
		return passenger;
	}

	/// <summary>
	/// Collects every pickup point, then builds the id pool: generic ids "1000" upward (three
	/// generic passengers give "1000", "1001", "1002"), plus the index of each unlocked character
	/// except the one matching pdm.tempStageNumToLoad. Unlocked [true, false, true] with stage
	/// value 2 adds only "0". Finally it creates maxWaitingPassengers passengers without the
	/// appearance animation.
	/// </summary>
	private void initPassengers() {
		GameObject[] pickups = GameObject.FindGameObjectsWithTag("Pickup");

		pickUpPointList = new List<PickupPoint>();
		PickupPoint vipPickupPoint = null;

		for(int a = 0; a < pickups.Length; a++) {
			PickupPoint ptPoint = pickups[a].GetComponent<PickupPoint>();

			if(ptPoint != null) {
				if(ptPoint.isVip) {
					vipPickupPoint = ptPoint;
				}

				pickUpPointList.Add(ptPoint);
			}
		}

		passengerIdsToPickFrom = new List<string>();
		for(int a = 0; a < GameConfig.TOTAL_GENERIC_PASSENGERS; a++) {
			passengerIdsToPickFrom.Add("1" + a.ToString("D3"));
		}

		//generate all types of characters available
		for(int a = 0; a < pdm.securePlayerData.charactersUnlocked.Length; a++) {
			int stageIdZeroIndex = pdm.tempStageNumToLoad;	//stage number is 1 number more than the zero-based stage id
			if(pdm.securePlayerData.charactersUnlocked[a] == true && a != stageIdZeroIndex) {
				passengerIdsToPickFrom.Add(a.ToString("")); //do not need to pad 0 to left
			}
		}

		//generate first batch of passengers (start point of game)
		for(int a = 0; a < this.maxWaitingPassengers; a++) {
			generateNextPassenger(null, false, false, null, false);
		}
	}

	/// <summary>
	/// Places a pooled stamina or happiness powerup at each tagged cell, matching statType
	/// case-insensitively and copying its value and cooldown; a value of 0 or less starts with the
	/// icon hidden. statType must be one of those two words, because otherwise no object is created
	/// and positioning it throws.
	/// </summary>
	private void initPowerups() {
		GameObject[] powerups = GameObject.FindGameObjectsWithTag("Powerup");
		for(int a = 0; a < powerups.Length; a++) {
			Powerup pup = powerups[a].GetComponent<Powerup>();

			if(pup != null) {
				int gridX = (int) Mathf.Abs(powerups[a].transform.localPosition.x);
				int gridY = (int) Mathf.Abs(powerups[a].transform.localPosition.y);
				Vector3 mapPos = PathManager.Instance.getGridVector(gridX, gridY);
			
				GameObject htPowerUp = null;
				
				if(pup.statType.ToLower().Equals("stamina")) {
					htPowerUp = MojoHelper.Instance.createGameObjectPrefabFromPool("PowerupStamina", "GamePool", powerups[a].transform);
					PowerupStamina hpAgent = htPowerUp.GetComponent<PowerupStamina>();
					hpAgent.staminaPoints = pup.value;
					hpAgent.cooldown = pup.cooldown;

					//set inactive if value is 0
					if(hpAgent.staminaPoints <= 0) {
						hpAgent.setIconVisible(false, true);
					}
				} else if(pup.statType.ToLower().Equals("happiness")) {
					htPowerUp = MojoHelper.Instance.createGameObjectPrefabFromPool("PowerupHappiness", "GamePool", powerups[a].transform);
					PowerupHappiness hpAgent = htPowerUp.GetComponent<PowerupHappiness>();
					hpAgent.happinessPoints = pup.value;
					hpAgent.cooldown = pup.cooldown;
					if(hpAgent.happinessPoints <= 0) {
						hpAgent.setIconVisible(false, true);
					}
				}

				htPowerUp.transform.position = mapPos;
				poolObjectsCreated.Add(htPowerUp);
			}
		}
	}

	/// <summary>
	/// Hands every "Rascal"-tagged object on the map to the rascal spawner.
	/// </summary>
	private void initRascals() {
		GameObject[] rascalSpawners = GameObject.FindGameObjectsWithTag("Rascal");
		rascalSpawner.init(this, rascalSpawners);
	}
	///////////////////////// pathfinding components (end) ////////////////////

	private void showGameOver(String failReason = null) {
		if(!isGameOver) {
			player.pauseMovement = true;
			isGameOver = true;
			staminaBarSequence.Pause();
			gameOverObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			setFreezeTimeStatus(true);

			resultsPanel.showPanel(failReason);
		}
	}

	/// <summary>
	/// Counts down replacement timers in scaled time, so combo slow-time also slows respawns. The
	/// loop walks backwards so RemoveAt does not skip an entry, and each expired timer spawns a
	/// default passenger. Stamina at 0 or below ends the game once, because showGameOver sets
	/// isGameOver.
	/// </summary>
	void Update () {
		if(!isGameOver) {
			//update passenger generation restore timer
			if(passengerGenerationTimer != null) {
				for(int a = passengerGenerationTimer.Count-1; a >= 0; a--) {
					passengerGenerationTimer[a] -= Time.deltaTime;
					if(passengerGenerationTimer[a] <= 0) {
						generateNextPassenger();
						passengerGenerationTimer.RemoveAt(a);
					}
				}
			}


			//updates worldboundary rather than expanding them due to camera zoom in effect during combo pick
			if(isSlowTimeEffectTrigger) {
				mainCamFollow.recalcBounds();
			}

			if(player.stamina <= 0) {
				AudioManager.playOneShot(audioBank.sfxStaminaMeterDepleted);
				showGameOver("No more stamina!");
			} else {
				if (!player.pauseMovement) {
					timePlayed += Time.deltaTime;
				}
			}
		}
	}

	/// <summary>
	/// The slider shows the stamina ratio; at or below 0.2 the alarm starts with one alarm sound.
	/// Above 0.2 it is paused and rewound to its start so the frame returns to its first colour.
	/// </summary>
	void FixedUpdate(){
		staminaSlider.value = player.stamina / player.totalStamina;

		//flashing stamina red alarm when stamina bar is less than 20%
		if(!isGameOver) {
			if(staminaSlider.value <= 0.2f) {
				//activate alarm effect
				if(!staminaBarSequence.IsPlaying()) {
					staminaBarSequence.Play();
					AudioManager.playOneShot(audioBank.sfxStaminaMeterRedAlarm);
				}
				//turn on red alarm. restore back to original when alarm reaches cycle end.
			} else {
				staminaBarSequence.Pause();
				staminaBarSequence.Rewind(false);
			}
		}

		//go through each passenger status node and update mood/seatHogDuration respectively
		for(int a = 0; a < passengerStatusNode.Length; a++) {
			if(a < player.passenger.Count) {
				if(player.passenger[a].passengerType == PassengerType.NORMAL) {
					float mood = player.passenger[a].getHappiness();
					passengerStatusNode[a].moodMeter.value = mood/100f;
					// Mood 45 gives a meter of 0.45 and the neutral look; values that fall outside
					// the three ranges, such as 60.5 or 0, leave the node as it was.
					if(mood >= 61 && mood <= 100) {
						passengerStatusNode[a].moodFill.color = moodColorHappy;
						passengerStatusNode[a].moodIcon.sprite = passengerStatusNode[a].moodHappy;
						passengerStatusNode[a].updateMoodState((int) PassengerMoodState.HAPPY);
					} else if(mood >= 21 && mood <= 60) {
						passengerStatusNode[a].moodFill.color = moodColorNeutral;
						passengerStatusNode[a].moodIcon.sprite = passengerStatusNode[a].moodNeutral;
						passengerStatusNode[a].updateMoodState((int) PassengerMoodState.NEUTRAL);
					} else if(mood >= 1 && mood <= 20) {
						passengerStatusNode[a].moodFill.color = moodColorAngry;
						passengerStatusNode[a].moodIcon.sprite = passengerStatusNode[a].moodAngry;
						passengerStatusNode[a].updateMoodState((int) PassengerMoodState.ANGRY);
					}
				} else if(player.passenger[a].passengerType == PassengerType.RASCAL) {
					// For a rascal the meter shows how much of the seat-hog duration has passed,
					// with a red fill.
					float hog = player.passenger[a].seatHogDuration;
					passengerStatusNode[a].moodMeter.value = hog/GameConfig.RASCAL_SEAT_HOG_DURATION;
					passengerStatusNode[a].moodFill.color = Color.red;
					passengerStatusNode[a].moodIcon.sprite = passengerStatusNode[a].moodRascal;
				}
			}
		}

		//background music transition to ambient sound effect
		if(!isAmbientBGMPlaying) {
			float bgmLengthPercent = audioManager.getBGMPlaybackTimeLapsed()/audioManager.getLoadedBGMClip().length;
			if(bgmLengthPercent >= 0.95f && !isFadeProcedureStarted) {
				originalBGMClip = audioManager.getLoadedBGMClip();
				isFadeProcedureStarted = true;
				audioManager.fadeBGM(0f, 5f, onBGMFadeOut);
				audioManager.playDedicatedClip(audioBank.ambientClip1, 0.01f, false);
				audioManager.fadeDedicatedAudio1(0.6f, 5f, null);
			}
		} else {
			float dedicateClipLengthPercent = audioManager.getDedicatedClipPlaybackTimeLapsed()/audioBank.ambientClip1.length;
			if(dedicateClipLengthPercent >= 0.95f && !isFadeProcedureStarted) {
				isFadeProcedureStarted = true;
				audioManager.fadeDedicatedAudio1(0f, 5f, onAmbientFadeOut);
				audioManager.playBGM(originalBGMClip, 0.01f, false);
				audioManager.fadeBGM(0.6f, 5f, null);
			}
		}
	}

	private void onBGMFadeOut() {
		isFadeProcedureStarted = false;
		isAmbientBGMPlaying = true;
	}

	private void onAmbientFadeOut() {
		isFadeProcedureStarted = false;
		isAmbientBGMPlaying = false;
	}

	/// <summary>
	/// Hides seats beyond the player's capacity, binds occupied seats to their passenger and clears
	/// the rest with null.
	/// </summary>
	public void updatePassengerStatusPanel () {
		for(int a = 0; a < passengerStatusNode.Length; a++) {
			if(a >= player.totalPassengerCapacity) {
				passengerStatusNode[a].gameObject.SetActive(false);
			} else if(a < player.passenger.Count) {
				passengerStatusNode[a].setToPassenger(player.passenger[a]);
			} else {
				passengerStatusNode[a].setToPassenger(null);
			}
		}
	}

	private void onVipAppearanceEffectStage1Complete(Passenger vip) {
		
	}

	/// <summary>
	/// Ends the VIP focus: the camera follows again, the VIP is unfrozen and the game is unpaused,
	/// unless a tutorial step is being shown.
	/// </summary>
	private void onVipAppearanceEffectStage2Complete(Passenger vip) {
		isVipAppearanceEffectTrigger = false;
		mainCamFollow.follow = true;
		vip.isFrozen = false;

		if(isTutorial && TutorialManager.Instance.isCurrentlyDisplayingStep) {
			return;
		}

		pauseGame(false);
	}

	/// <summary>
	/// Restores the VIP after the flashing: the character sprite tweens back to opaque white and
	/// the other idle sprites fade back to full alpha over 0.85 seconds.
	/// </summary>
	private void onVipAppearanceEffectStage3Complete(Passenger vip, SpriteRenderer charSprite) {
		if(vip.idleSprites != null) {
			for(int a = 0; a < vip.idleSprites.Length; a++) {
				if(vip.idleSprites[a] == charSprite) {
					vip.idleSprites[a].DOColor(new Color(1, 1, 1, 1), 0.85f);
				} else {
					vip.idleSprites[a].DOFade(1, 0.85f);
				}
			}
		}
	}

	//process camera panning and zooming to focus on a special passenger that is present
	private IEnumerator doVipAppearanceEffectCoroutine(Passenger vip, bool playSfx = true) {
		DOTween.To(() => mainCamFollow.cam.orthographicSize, x => mainCamFollow.cam.orthographicSize = x, 6f, 1.0f).OnComplete(() => onVipAppearanceEffectStage1Complete(vip)).Play();

		mainCamFollow.follow = false;
		mainCamFollow.cam.transform.DOMove(new Vector3(vip.transform.position.x, vip.transform.position.y, mainCamFollow.cam.transform.position.z), 1.0f).Play();

		vip.isFrozen = true;

		if(playSfx) {
			AudioManager.playOneShot(audioBank.sfxVipAppear);
		}

		yield return new WaitForSeconds(2);
		DOTween.To(() => mainCamFollow.cam.orthographicSize, x => mainCamFollow.cam.orthographicSize = x, 3.5f, 0.64f).OnComplete(() => onVipAppearanceEffectStage2Complete(vip)).Play();

		//flash the passenger avatar quickly several times before fading back to normal opacity
		SpriteRenderer charSprite = vip.transform.Find("Animator").transform.Find("CharacterSprite").GetComponent<SpriteRenderer>();
		if(charSprite != null) {
			for(int a = 0; a < vip.idleSprites.Length; a++) {
				if(vip.idleSprites[a] == charSprite) {
					vip.idleSprites[a].DOColor(new Color(1, 1, 1, 0), 0.45f).SetLoops(8,LoopType.Yoyo).OnComplete(() => onVipAppearanceEffectStage3Complete(vip, charSprite)).Play();
				} else {
					vip.idleSprites[a].DOFade(0, 0.2f);
				}
			}
		}
	}

	/// <summary>
	/// Freezes the VIP right away, before the coroutine's first frame runs.
	/// </summary>
	public void doVipAppearanceEffect(Passenger vip, bool playSfx = true) {
		isVipAppearanceEffectTrigger = true;
		vip.isFrozen = true;
		StartCoroutine(doVipAppearanceEffectCoroutine(vip, playSfx));
	}

	private void onPassengerAppearanceEffectComplete(Passenger p) {
		p.isFrozen = false;
	}

	/// <summary>
	/// Returns 0 when the waiting queue is full, 1 when the VIP is created, 2 when the requirement
	/// is not met, and 3 when the VIP already exists. With objective1 6, totalFetchablePassengers
	/// 10 and ferried counts [2,1,3,3], 1+3+3 = 7 and 9 passengers expended, so the VIP is created.
	/// </summary>
	private int revealVipPassenger2() {
		int retCode = -1;

		//return if no space on max waiting queue (special case when max waiting passengers are 1 and vip is awaiting)
		if(this.currentVisibleWaitingPassengers >= this.maxWaitingPassengers) {
			return 0;
		}

		//check if vip availability requirement has been met
		int[] ret = getPassengerFerriedStatus();	//gets info of the passenger types already being transported (happy and neutral status are 3 and 2 respectively)
		int passengerTransportedTotalValue = ret[3] + ret[2] + ret[1];
		int passengerTransportedOnlyHappyAndNeutralValue = ret[3] + ret[2];

		if(passengerTransportedTotalValue >= this.objective1 && this.totalPassengersExpended >= this.totalFetchablePassengers-1) {
			//generate vip: only if vip has not created
			if(!isVipCreated) {
				retCode = 1;

				//create vip
				generateNextPassenger(null, true, false, null, true, vipRickshawStayTimer);
				this.currentVisibleWaitingPassengers++;
			} else {
				//ignore create vip
				retCode = 3;
			}
		} else {
			retCode = 2;
		}

		return retCode;
	}

	public void onRascalBoard(Passenger p) {
		this.rascalsFetched++;
	}

	/// <summary>
	/// Frees the passenger's pickup slot (clamped at 0) and queues a replacement passenger in 8 to
	/// 12 seconds. A boarding VIP gets a countdown timer placed 2.1 units above it.
	/// </summary>
	public void onPassengerBoard(Passenger p) {
		currentVisibleWaitingPassengers--;

		//decrement original pickup occupancy
		setPickupPointOccupanyAmount(p.attachedPickupPoint, getPickupPointOccupanyAmount(p.attachedPickupPoint) - 1);

		if(passengerGenerationTimer == null) {
			passengerGenerationTimer = new List<float>();
		}
		passengerGenerationTimer.Add(UnityEngine.Random.Range(8f, 12f));

		//show vip countdown timer
		if(p.isVip) {
		    GameObject vipTimerGameObject = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/VipTimer", p.gameObject.transform);
		    vipTimerGameObject.transform.localPosition = new Vector3(0f, 2.1f, 0f);
		    vipTimer = vipTimerGameObject.GetComponent<VipTimer>();
		    vipTimer.vip = p;
		    vipTimer.gameManager = this;
		}
 	}

	private void onSlowTimeEffectStage1Complete() {
		Time.timeScale = slowTimeEffectTimeScaleAmount;
	}

	private void onSlowTimeEffectStage3Complete() {
		Time.timeScale = 1f;
		isSlowTimeEffectTrigger = false;

		comboHud.fadeOut();
	}

	/// <summary>
	/// Applied on every tween update, so Time.timeScale follows the tween value directly.
	/// </summary>
	private void onTweenFloatUpdate(float value) {
		Time.timeScale = value;
	}

	/// <summary>
	/// Counts combos of 2, 3 or 4 passengers; any other amount only plays a random combo sound.
	/// </summary>
	public void onComboDropoff(int amountOfPassengers) {
		switch(amountOfPassengers) {
			case 2: combo2_Occurances++;
					break;
			case 3: combo3_Occurances++;
					break;
			case 4: combo4_Occurances++;
					break;
		}
		AudioManager.playOneShot(audioBank.sfxPassengerDropoffCombo[UnityEngine.Random.Range(0, audioBank.sfxPassengerDropoffCombo.Length)]);
	}

	/// <summary>
	/// Settings by combo size: 2 gives zoom 8.3, scale 0.8 and hold 0.3; 3 gives 6, 0.65 and 0.75;
	/// 4 gives 4.5, 0.5 and 1; any other size gives 9, 1 and 1. For 3, the time scale eases from 1
	/// to max(0.1, 0.65-0.4) = 0.25 over 0.5 seconds and snaps to 0.65 when the zoom ends. The
	/// appended hold ends at 1.25 seconds, the recovery starts at 1.75 and runs 1.2 seconds, and
	/// the final callback runs at 2.95.
	/// </summary>
	public void doSlowTimeEffect(int amountOfPassengers) {
		if(isSlowTimeEffectTrigger) {
			return;
		}
		isSlowTimeEffectTrigger = true;

		float camOrthoSizeTarget = 9f;
		slowTimeEffectTimeScaleAmount = 1f;
		float normalSpeedDelay = 1f;
		if(amountOfPassengers == 2) {
			camOrthoSizeTarget = 8.3f;
			slowTimeEffectTimeScaleAmount = 0.8f;
			normalSpeedDelay = 0.3f;
		} else if(amountOfPassengers == 3) {
			camOrthoSizeTarget = 6f;
			slowTimeEffectTimeScaleAmount = 0.65f;
			normalSpeedDelay = 0.75f;
		} else if(amountOfPassengers == 4) {
			camOrthoSizeTarget = 4.5f;
			slowTimeEffectTimeScaleAmount = 0.5f;
			normalSpeedDelay = 1f;
		}
		updateComboHud(amountOfPassengers);
		comboHud.fadeIn();

		Sequence slowTimeSequence = DOTween.Sequence();
		// The sequence runs on unscaled time, so it keeps its own pace while it changes
		// Time.timeScale.
		slowTimeSequence.SetUpdate(true);
		Time.timeScale = 0f;

		float minSpeedDelay = Mathf.Max(0.1f, slowTimeEffectTimeScaleAmount-0.4f);

		slowTimeSequence.Insert(0f, DOVirtual.Float(1f, minSpeedDelay, 0.5f, onTweenFloatUpdate));
		slowTimeSequence.Insert(0f, DOTween.To(() => mainCamFollow.cam.orthographicSize, x => mainCamFollow.cam.orthographicSize = x, camOrthoSizeTarget, 0.5f).SetEase(Ease.OutExpo).OnComplete(onSlowTimeEffectStage1Complete));
		slowTimeSequence.AppendInterval(normalSpeedDelay);
		slowTimeSequence.Insert(normalSpeedDelay+1f, DOTween.To(() => mainCamFollow.cam.orthographicSize, x => mainCamFollow.cam.orthographicSize = x, 9f, 1.2f).SetEase(Ease.OutExpo));
		slowTimeSequence.Insert(normalSpeedDelay+1f, DOVirtual.Float(slowTimeEffectTimeScaleAmount, 1f, 1.2f, onTweenFloatUpdate));
		slowTimeSequence.AppendCallback(onSlowTimeEffectStage3Complete);
		slowTimeSequence.Play();

		doSpeedlineEffect(0.55f);
	}

	/// <summary>
	/// Records the satisfaction level (only 0 to 3 go into the ferried counters), fades the VIP
	/// timer's audio, and restores stamina by the player's comfort when the passenger scored. A
	/// passenger who did not score gets a cross on its progress slot, unless that slot already has
	/// one or lies past the icon list.
	/// </summary>
	public void onPassengerDisembarked(Passenger p, bool isScoring, int satisfactionLevel, bool isVip) {
		//stat
		if(satisfactionLevel >= 0 && satisfactionLevel <= 3) {
	    	passengersFerried[satisfactionLevel]++;
		}

		if(isVip && vipTimer != null) {
	    	vipTimer.fadeOutAudio();
		}

		passengerHappinessValue.Add(satisfactionLevel);

		totalPassengersExpended++;

		//increment player stamina only when passenger is dropped off properly from his start to end point
		if(isScoring) {
			player.incrementStamina(player.comfort, true);
			if(isVip) {
				this.isVipFerried = true;
			}
		} else {
			//to cater for den stage: check if passenger is sleeping, if it is a sleeping passenger and the progress bar still not assigned a cross, check the positions available and automatically assign the next cross 
			//generate failed status cross icon on progress bar
			if(!progressBarCrossIcon.ContainsKey(totalPassengersExpended-1) && (totalPassengersExpended-1) < this.gameProgressIcon.Count) {
				Transform progBarIcon = this.gameProgressIcon[totalPassengersExpended-1].gameObject.transform;

				GameObject crossIconObj = MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/GameProgressBarCrossIcon", this.objectiveBarIconOverlayNode.transform);
				Image gpIconX = crossIconObj.GetComponent<Image>();
				gpIconX.transform.localScale = new Vector3(5f, 5f, 5f);
				progressBarCrossIcon.Add(totalPassengersExpended-1, gpIconX);

				//convert world pos to uipos https://answers.unity.com/questions/799616/unity-46-beta-19-how-to-convert-from-world-space-t.html https://answers.unity.com/questions/990823/world-space-to-ui-position.html
				Vector3 viewportPos = this.mainCamFollow.cam.WorldToViewportPoint(p.transform.position);
				float x = uiCanvas.pixelRect.width * viewportPos.x;
				float y = uiCanvas.pixelRect.height * viewportPos.y;
				Vector3 screenPos = new Vector3(x, y, 0);
				gpIconX.rectTransform.anchoredPosition = screenPos;
				
				//https://gamedev.stackexchange.com/questions/133924/dotween-remove-rotation-on-path		
				Vector3 dropOffTargetPos = this.gameProgressIcon[totalPassengersExpended-1].transform.position;
				dropOffTargetPos += new Vector3(0.15f, -0.28f, 0);
				
				//global particle effect should start from UI character first before returning
				RectTransform dropOffTargetRect = this.gameProgressIcon[totalPassengersExpended-1].transform.parent.parent.parent.GetComponent<RectTransform>();
				Vector2 particleTargetAnchored2DPos = dropOffTargetRect.anchoredPosition - new Vector2(0, 120);
				Vector3 particleTargetPos = dropOffTargetRect.transform.TransformPoint(particleTargetAnchored2DPos);

				// The cross flies for 0.5 seconds to a point 120 units below the progress bar
				// container, then for 0.5 seconds onto its slot icon, shrinking from 5 to (2, 2,
				// 1).
				Sequence progressBarSeq = DOTween.Sequence();
				progressBarSeq.Insert(0f, gpIconX.gameObject.transform.DOMove(particleTargetPos, 0.5f));
				progressBarSeq.Insert(0f, gpIconX.gameObject.transform.DOScale(new Vector3(5, 5, 5), 0.5f));
				progressBarSeq.Insert(0.5f, gpIconX.gameObject.transform.DOMove(dropOffTargetPos, 0.5f));
				progressBarSeq.Insert(0.5f, gpIconX.gameObject.transform.DOScale(new Vector3(2, 2, 1), 0.5f));
			}
		}

		//update progress bar
		updateProgressBar();

		// The last passenger ends the session, with a special reason if it was an unscored VIP.
		// One slot before the end the VIP reveal is tried, and an unmet requirement ends a
		// non-tutorial game. Otherwise the game ends early once the passengers left cannot reach
		// objective1: total 10, objective1 6 and 4 complaints give 9-4 = 5 < 6.
		if(totalPassengersExpended >= totalFetchablePassengers) {
			if(!isScoring && isVip) {
				showGameOver("Secret passenger has left!");
			} else {
				showGameOver();
			}
		} else if(totalPassengersExpended == (totalFetchablePassengers-1)) {
			int status = revealVipPassenger2();
			if(status == 2) {
				if(this.totalPassengersExpended >= this.totalFetchablePassengers-1 && !isTutorial) {
					showGameOver();
				}
			} else if(status == 3) {
				if(this.totalPassengersExpended >= this.totalFetchablePassengers) {
					showGameOver();
				}
			}
		} else if(((totalFetchablePassengers-1) - passengersFerried[0]) < objective1 && !isTutorial) {
			showGameOver("Too many complaints from passengers!");
		}
	}

	//PASSENGERFERRIEDSTATUS
	public int[] getPassengerFerriedStatus() {
		return passengersFerried;
	}

	//ISVIPCHECK
	public bool getVipFerried() {
		return isVipFerried;
	}

	//VIPCREATEDCHECK
	public bool getVipCreated() {
		return isVipCreated;
	}

	//HUD stuff
	//pickmeup animation
	public void setPickMeUp(bool isVisible, Vector3 pos) {
		pickMeUpText.SetActive (isVisible);
		pickMeUpText.transform.position = pos + new Vector3(0, 3.04f, 0);
	}

	//stamina up or down particle effect
	public void playStaminaUIParticleEffect(bool isPositive) {
		//stop all particle to cascade from different batches
		if(staminaParticleEffect != null) {
			for(int a = 0; a < staminaParticleEffect.Length; a++) {
				if(staminaParticleEffect[a] != null) {
					staminaParticleEffect[a].Clear(true);
					staminaParticleEffect[a].Stop();
				}
			}
		}

		if(staminaSpecialEfxFill == null) {
			staminaSpecialEfxFill = staminaSlider.GetComponentInChildren<GameSpecialEfxFill>();
		}

		//stop all sequence before playing a new one
		if(staminaFillSeq != null) {
			staminaFillSeq.Complete();
			staminaFillSeq.Kill();
		}

		staminaFillSeq = DOTween.Sequence();

		if(isPositive) {
			for(int a = 0; a < staminaParticleEffect.Length; a++) {
				staminaParticleEffect[a].Play();
			}

			if(staminaSpecialEfxFill != null) {
				staminaFillSeq.Append(staminaSpecialEfxFill.efxFill.DOColor(new Color(1f, 1f, 1f, 1f), 0.25f));
				staminaFillSeq.AppendInterval(0.5f);
				staminaFillSeq.Append(staminaSpecialEfxFill.efxFill.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f));
			}
		} else if(staminaSpecialEfxFill != null) {
			staminaFillSeq.Append(staminaSpecialEfxFill.efxFill.DOColor(new Color(1f, 0f, 0f, 1f), 0.25f));
			staminaFillSeq.AppendInterval(0.5f);
			staminaFillSeq.Append(staminaSpecialEfxFill.efxFill.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f));
		}
	}

	/// <summary>
	/// Plays one pooled mood booster at local offset (-37, -5) on each seat that has a passenger.
	/// </summary>
	public void playHappinessUIParticleEffect() {
		//play particle effect for visible passenger status node only
		for(int a = 0; a < passengerStatusNode.Length; a++) {
			if(a < player.passenger.Count) {
				ParticleSystem[] moodBoosterParticle = playParticleOnPool("Efx_BoosterUIMood", passengerStatusNode[a].transform, new Vector3(-37f, -5f, 0f));
			}
		}
	}

	/// <summary>
	/// Takes the effect from "GamePool" under the parent at scale one. With a target it adds a
	/// TransformConstraint so the effect follows the target's position; otherwise it sets the local
	/// position again. It starts playback through GameParticleEffect if one is attached and returns
	/// the child particle systems.
	/// </summary>
	private ParticleSystem[] playParticleOnPool(string prefabName, Transform parent, Vector3 initLocalPos, Transform targetConstraint = null) {
		GameObject particleEffect;
		if(targetConstraint != null) {
			particleEffect = MojoHelper.Instance.createGameObjectPrefabFromPool(prefabName, "GamePool", parent, initLocalPos, false);
			TransformConstraint particleTransformConstraint = particleEffect.AddComponent<TransformConstraint>();
			particleTransformConstraint.target = targetConstraint;
			particleTransformConstraint.constrainPosition = true;
		} else {
			particleEffect = MojoHelper.Instance.createGameObjectPrefabFromPool(prefabName, "GamePool", parent, initLocalPos, false);
			particleEffect.transform.localPosition = initLocalPos;
		}
		particleEffect.transform.localScale = Vector3.one;

		ParticleSystem[] particle = particleEffect.GetComponentsInChildren<ParticleSystem>();
		GameParticleEffect gameParticleEffect = particleEffect.GetComponent<GameParticleEffect>();
		if(gameParticleEffect != null) {
			gameParticleEffect.play();
		}

		return particle;
	}

	/// <summary>
	/// Plays the objective sound and a particle burst centred on the star.
	/// </summary>
	public void onProgressStarExplode(Transform star) {
		AudioManager.playOneShot(audioBank.sfxObjectiveProgressStarAchievedPart2);

		GameObject progBarStarBox = MojoHelper.Instance.createGameObjectPrefab("Prefabs/ParticleEffects/Efx_ObjectiveInGameGet", star);
		progBarStarBox.transform.localPosition = Vector3.zero;
		ParticleSystem[] gameProgressBarBoxParticleSys = progBarStarBox.GetComponentsInChildren<ParticleSystem>();
		for(int a = 0; a < gameProgressBarBoxParticleSys.Length; a++) {
			gameProgressBarBoxParticleSys[a].Play();
		}
	}

	/// <summary>
	/// Sizes other than 2, 3 or 4 keep the sprite already shown.
	/// </summary>
	public void updateComboHud(int amountOfPassengers) {
		if(amountOfPassengers == 2) {
			comboHud.spriteRenderer.sprite = comboHud.comboSprite2;
		} else if(amountOfPassengers == 3) {
			comboHud.spriteRenderer.sprite = comboHud.comboSprite3;
		} else if(amountOfPassengers == 4) {
			comboHud.spriteRenderer.sprite = comboHud.comboSprite4;
		}
	}

	//do speedline effect on screen
	private void doSpeedlineEffect(float duration) {
		if(speedlineEffectTweener != null) {
			speedlineEffectTweener.Complete();
			speedlineEffectTweener.Kill();
		}

		screenSpeedlinesEffect.color = Color.white;
		speedlineEffectTweener = screenSpeedlinesEffect.DOFade(0f, duration);
	}

	/// <summary>
	/// True once passengers delivered with satisfaction 1 to 3 reach objective1; complaints at
	/// level 0 do not count.
	/// </summary>
	public bool isCompleteObjective1() {
		int[] ret = getPassengerFerriedStatus();	//gets info of the passenger types already being transported (happy and neutral status are 3 and 2 respectively)
		int passengerTransportedTotalValue = ret[3] + ret[2] + ret[1];
		int passengerTransportedOnlyHappyAndNeutralValue = ret[3] + ret[2];
		if(passengerTransportedTotalValue >= this.objective1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the stage's second objective type: happy deliveries count levels 2 and 3, the abandon
	/// type allows at most objective2 complaints, and the rascal type allows at most objective2
	/// rascals (exactly 0 when objective2 is 0). The combo 2 type counts every combo of 2 or more,
	/// and combo 3 counts 3 and 4. Unlisted types return false.
	/// </summary>
	public bool isCompleteObjective2() {
		int[] ret = getPassengerFerriedStatus();	//gets info of the passenger types already being transported (happy and neutral status are 3 and 2 respectively)
		int passengerTransportedTotalValue = ret[3] + ret[2] + ret[1];
		int passengerTransportedOnlyHappyAndNeutralValue = ret[3] + ret[2];
		int passengerTransportedToAngry = ret[0];
		if(currentStageInfo.objective2 == StageInfo.ObjectiveType.DELIVER_HAPPY_PASSENGERS_AMOUNT) {
			if(passengerTransportedOnlyHappyAndNeutralValue >= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.PASSENGERS_ABANDON_AMOUNT) {
			if(passengerTransportedToAngry <= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.FETCH_RASCALS_AMOUNT) {
			if(this.objective2 == 0) {
				if(this.rascalsFetched == this.objective2) {
					return true;
				}
			} else {
				if(this.rascalsFetched <= this.objective2) {
					return true;
				}
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.GET_COMBO_2) {
			if((combo2_Occurances + combo3_Occurances + combo4_Occurances) >= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.GET_COMBO_3) {
			if((combo3_Occurances + combo4_Occurances) >= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.GET_COMBO_4) {
			if(combo4_Occurances >= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.GET_POWERUP_STAMINA) {
			if(this.powerupStaminaGet >= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.GET_POWERUP_HAPPINESS) {
			if(this.powerupHappinessGet >= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.USE_WARP) {
			if(this.warpUsage >= this.objective2) {
				return true;
			}
		} else if(currentStageInfo.objective2 == StageInfo.ObjectiveType.USE_ERP) {
			if(this.erpUsage >= this.objective2) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Met only if the VIP was delivered with a scoring drop-off.
	/// </summary>
	public bool isCompleteObjective3() {
		return getVipFerried();
	}
}
