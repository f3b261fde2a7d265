using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 13: the in-stage tutorial (break points, steps ended by a tap or a swipe) and the menus'
// first-time (FTUE) pointers.
public class TutorialTests : GameTest {
	static PlayerData Save { get { return PlayerDataManager.Instance.playerData; } }

	// What a restart reads back.
	PlayerData Saved() {
		PlayerPrefs.FilePath = prefsFile;
		return DataManager.Load<PlayerData>("playerData");
	}

	// ---- Menus: the FTUE pointers ----

	// The menu scenes' Scene Roots: the stage menu's pager and the plaza's roam area.
	static void FillMenu(string menu, GameObject sceneRoot) {
		if (menu == "stageMenu") {
			GameObject pager = new GameObject("Pager");
			pager.transform.SetParent(sceneRoot.transform, false);
			pager.AddComponent<RectTransform>();
			pager.AddComponent<ScrollRect>();
			HorizontalScrollSnap snap = pager.AddComponent<HorizontalScrollSnap>();
			snap.Screens = 2;
			snap.ScreensContainer = new GameObject("Screens").transform;
			snap.ScreensContainer.SetParent(pager.transform, false);
			sceneRoot.AddComponent<StageMenuManager>().hScrollSnap = snap;
		}
		if (menu == "plazaMenu") {
			GameObject areas = new GameObject("RoamAreas");
			areas.transform.SetParent(sceneRoot.transform, false);
			areas.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
			sceneRoot.AddComponent<PlazaManager>().roamAreaContainer = areas;
		}
	}

	static MenuScene Menus() {
		Save.isFtueComplete = false;
		MenuScene scene = new MenuScene(FillMenu, "titleMenu", "stageMenu", "plazaMenu");
		scene.Load();
		return scene;
	}

	static void Go(MenuScene scene, string menu) {
		scene.buttons[menu].onClick.Invoke();
		Engine.RunSeconds(0.7f);
	}

	static string[] Pointers() {
		return GameObject.FindGameObjectsWithTag("FTUE").Select(p => p.name.Replace("(Clone)", "")).ToArray();
	}

	[Fact]
	public void PlazaAtStepThreePointsToTheChestOnceAndSavesStepFour() {
		Save.currentFtueStep = 3;
		MenuScene scene = Menus();
		Assert.Empty(Pointers());
		Go(scene, "plazaMenu");
		Assert.Equal(new[] { "FTUE-Step02-OpenChest" }, Pointers());
		Assert.Same(scene.manager.transform, GameObject.FindGameObjectWithTag("FTUE").transform.parent);
		Assert.Equal(4, Saved().currentFtueStep);

		// A bar button clears the pointer; the plaza does not show it again.
		Go(scene, "titleMenu");
		Assert.Empty(Pointers());
		Go(scene, "plazaMenu");
		Assert.Empty(Pointers());
		Assert.Equal(4, Save.currentFtueStep);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PlazaAtStepSixLeadsToTheStageMenuWhichEndsTheTutorial() {
		Save.currentFtueStep = 6;
		MenuScene scene = Menus();
		Go(scene, "plazaMenu");
		Assert.Equal(new[] { "FTUE-Step05-GoToStageSelect" }, Pointers());
		Assert.Equal(7, Saved().currentFtueStep);
		Go(scene, "stageMenu");
		Assert.Equal(new[] { "FTUE-Step06-GoToStage2" }, Pointers());
		PlayerData saved = Saved();
		Assert.Equal(8, saved.currentFtueStep);
		Assert.True(saved.isFtueComplete);

		// The hint's close button removes every hint node.
		MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step01-GoToPlaza", scene.manager.transform);
		GameObject.FindGameObjectWithTag("FTUE").GetComponentInChildren<Button>().onClick.Invoke();
		Engine.RunFrame();
		Assert.Empty(Pointers());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ClosingTheCharacterCardAtStepTwoPointsToThePlazaOnlyOnTheStageMenu() {
		Save.currentFtueStep = 2;
		MenuScene scene = Menus();
		Button close = CharacterCard();
		close.GetComponent<ButtonCloseCharacterMoreInfo>().OnClick();
		Assert.Empty(Pointers());
		Assert.Equal(2, Save.currentFtueStep);

		Go(scene, "stageMenu");
		close = CharacterCard();
		close.GetComponent<ButtonCloseCharacterMoreInfo>().OnClick();
		Assert.Equal(new[] { "FTUE-Step01-GoToPlaza" }, Pointers());
		Assert.Equal(3, Saved().currentFtueStep);
		Assert.Empty(Engine.Exceptions);
	}

	static Button CharacterCard() {
		GameObject card = new GameObject("CI");
		GameObject b = new GameObject("CloseButton");
		b.transform.SetParent(card.transform, false);
		b.AddComponent<ButtonCloseCharacterMoreInfo>();
		Engine.RunFrame();
		return b.AddComponent<Button>();
	}

	[Fact]
	public void NewChestItemAtStepFourPointsToCustomisation() {
		Save.currentFtueStep = 4;
		Menus();
		DialogManager.Instance.showMessageItemUnlocked("New item!", "", ChestUnlockable.ItemType.AVATAR_SKIN, 1, "Close", "Customise", null);
		Engine.RunSeconds(2f);
		Assert.Empty(Pointers());
		Engine.RunSeconds(0.5f);
		Assert.Equal(new[] { "FTUE-Step03-GoToCharCustomize" }, Pointers());
		Assert.Equal(5, Saved().currentFtueStep);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StageThreeUnlockedSkipsThePointers() {
		PlayerDataManager.Instance.securePlayerData.stageUnlocked[2] = true;
		Save.currentFtueStep = 3;
		MenuScene scene = Menus();
		Go(scene, "plazaMenu");
		Go(scene, "stageMenu");
		Assert.Empty(Pointers());
		Assert.True(Save.isFtueComplete);
		Assert.Equal(8, Save.currentFtueStep);
		Assert.Empty(Engine.Exceptions);
	}

	// ---- In the stage: break points and steps ----

	Level level;
	TutorialManager tutorial;
	GameObject speechPanel, canvas, pointerPrefab;

	// The small level plus a tutorial stage's objects: the TutorialManager with its canvas, the
	// speech panel (tapping it calls onTapTriggered) with its tap sign, and a swipe pointer prefab.
	void Build(params TutorialStep[] steps) {
		level = new Level();
		GameObject t = new GameObject("TutorialManager");
		t.transform.SetParent(level.root.transform, false);
		canvas = new GameObject("TutorialCanvas");
		canvas.transform.SetParent(t.transform, false);
		canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
		speechPanel = new GameObject("SpeechPanel");
		speechPanel.transform.SetParent(canvas.transform, false);
		speechPanel.SetActive(false);
		GameObject tapSign = new GameObject("TapSign");
		tapSign.transform.SetParent(speechPanel.transform, false);
		tapSign.AddComponent<RectTransform>();
		tapSign.AddComponent<TutorialTapSign>();
		GameObject assets = new GameObject("Assets");
		assets.SetActive(false);
		pointerPrefab = new GameObject("SwipeRightPointer");
		pointerPrefab.transform.SetParent(assets.transform, false);
		pointerPrefab.AddComponent<RectTransform>();
		ScreenPointer pointer = pointerPrefab.AddComponent<ScreenPointer>();
		pointer.pointType = ScreenPointer.PointerType.SWIPE_RIGHT;
		pointer.obj = new[] { "Hand", "Trail" }.Select(n => {
			GameObject o = new GameObject(n);
			o.transform.SetParent(pointerPrefab.transform, false);
			o.AddComponent<RectTransform>();
			return o;
		}).ToArray();

		tutorial = t.AddComponent<TutorialManager>();
		tutorial.gameManager = level.game;
		tutorial.gameCam = level.root.transform.Find("Main Camera").GetComponent<Camera>();
		tutorial.tutorialCanvas = canvas.AddComponent<Canvas>();
		tutorial.speechPanel = speechPanel;
		tutorial.freezeTime = true;
		tutorial.steps = steps;
		speechPanel.AddComponent<Button>().onClick.AddPersistentListener(tutorial, "onTapTriggered");
	}

	static TutorialStep Step(string id, TutorialExitCondition exit, params string[] lines) {
		return new TutorialStep { stepId = id, speechTitle = "Tip", speechText = lines, exitCondition = exit, pointerData = new PointerData[0] };
	}

	TutorialBreakPoint Break(string id, int x, int y, TutorialBreakPoint.ShowCondition show = TutorialBreakPoint.ShowCondition.ALWAYS) {
		GameObject p = level.Point("TutorialBreakPoint", x, y);
		p.AddComponent<BoxCollider2D>().isTrigger = true;
		TutorialBreakPoint b = p.AddComponent<TutorialBreakPoint>();
		b.breakId = id;
		b.showCondition = show;
		return b;
	}

	void Start() {
		level.Load();
		level.EndIntro();
		Engine.RunFrames(3);
	}

	bool Paused { get { return level.player.pauseMovement; } }

	[Fact]
	public void BreakPointPausesTheStageUntilTheAskedSwipe() {
		TutorialStep right = Step("tut-right", TutorialExitCondition.GESTURE_SWIPE_RIGHT, "Swipe right to drive!");
		Build(right);
		right.pointerData = new[] { new PointerData { speechPointer = pointerPrefab, pointToTargetName = "Pickup_2_0", showOnSpeechTextIndex = new List<bool>() } };
		Break("tut-right", 0, 0);
		Start();

		Assert.True(Paused);
		Assert.True(tutorial.isCurrentlyDisplayingStep);
		Assert.True(speechPanel.activeSelf);
		Assert.Equal("Swipe right to drive!", tutorial.speechBody.text);
		foreach (var e in Engine.Exceptions) System.Console.WriteLine("EXC " + e); foreach (Transform c in canvas.transform) System.Console.WriteLine("CH " + c.name + " " + c.gameObject.activeSelf);
		ScreenPointer pointer = canvas.GetComponentInChildren<ScreenPointer>();
		Assert.Equal("Pickup_2_0", pointer.pointToTarget.name);
		Engine.RunFrame();
		Vector3 v = tutorial.gameCam.WorldToViewportPoint(pointer.pointToTarget.position);
		Assert.Equal(new Vector2(v.x * 1080 - 540, v.y * 1920 - 960), ((RectTransform)pointer.transform).anchoredPosition);
		RunUntil(Time.time + 2f);
		Assert.Equal((0, 0), level.Cell);

		// The pause button does nothing while the step shows; the asked swipe ends it.
		level.pauseButton.onClick.Invoke();
		Assert.True(Paused);
		level.Swipe(60, 0);
		Assert.False(Paused);
		Assert.False(speechPanel.activeSelf);
		Assert.False(tutorial.isCurrentlyDisplayingStep);
		Engine.RunFrame();
		Assert.Null(canvas.GetComponentInChildren<ScreenPointer>());
		RunUntil(Time.time + 2f);
		Assert.Equal((4, 0), level.Cell);
		Assert.Empty(Engine.Exceptions);
	}
}
