using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The in-stage tutorial (break points, steps ended by a tap or a swipe) and the menus'
// first-time (FTUE) pointers.
public class TutorialTests : GameTest {
	static PlayerData Save { get { return PlayerDataManager.Instance.playerData; } }

	// What a restart reads back.
	PlayerData Saved() {
		PlayerPrefs.FilePath = prefsFile;
		return DataManager.Load<PlayerData>("playerData");
	}

	// ---- Menus: the FTUE pointers ----

	// The plaza menu's Scene Root: the PlazaManager and its roam area.
	static void FillMenu(string menu, GameObject sceneRoot) {
		if (menu != "plazaMenu") return;
		GameObject areas = Child(sceneRoot, "RoamAreas");
		areas.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
		sceneRoot.AddComponent<PlazaManager>().roamAreaContainer = areas;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject o = new GameObject(name);
		o.transform.SetParent(parent.transform, false);
		o.AddComponent<RectTransform>();
		return o;
	}

	static MenuScene Menus() {
		Save.isFtueComplete = false;
		MenuScene scene = new MenuScene(FillMenu, "titleMenu", "plazaMenu");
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
	public void EachMenuStepShowsItsPointerOnceAndSavesTheNextStep() {
		Save.currentFtueStep = 3;
		MenuScene scene = Menus();
		Go(scene, "plazaMenu");
		Assert.Equal(new[] { "FTUE-Step02-OpenChest" }, Pointers());
		Assert.Same(scene.manager.transform, GameObject.FindWithTag("FTUE").transform.parent);
		Assert.Equal(4, Saved().currentFtueStep);

		// A bar button clears the pointer; the plaza does not show it again.
		Go(scene, "titleMenu");
		Assert.Empty(Pointers());
		Go(scene, "plazaMenu");
		Assert.Empty(Pointers());

		// The chest's new item, once its reveal has played, points to customisation.
		DialogManager.Instance.showMessageItemUnlocked("New item!", "", ChestUnlockable.ItemType.AVATAR_SKIN, 1, "Close", "Customise", null);
		Engine.RunSeconds(2f);
		Assert.Empty(Pointers());
		Engine.RunSeconds(0.5f);
		Assert.Equal(new[] { "FTUE-Step03-GoToCharCustomize" }, Pointers());
		Assert.Equal(5, Saved().currentFtueStep);

		// The pointer's close button removes every pointer.
		MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step01-GoToPlaza", scene.manager.transform);
		GameObject.FindWithTag("FTUE").GetComponentInChildren<Button>().onClick.Invoke();
		Engine.RunFrame();
		Assert.Empty(Pointers());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StageThreeUnlockedSkipsThePointers() {
		PlayerDataManager.Instance.securePlayerData.stageUnlocked[2] = true;
		Save.currentFtueStep = 3;
		Go(Menus(), "plazaMenu");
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
	// speech panel (tapping it calls onTapTriggered) with its tap sign and arrow, and a pointer prefab.
	void Build(params TutorialStep[] steps) {
		level = new Level();
		GameObject t = Child(level.root, "TutorialManager");
		canvas = Child(t, "TutorialCanvas");
		((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
		speechPanel = Child(canvas, "SpeechPanel");
		speechPanel.SetActive(false);
		Child(speechPanel, "TapSign").AddComponent<TutorialTapSign>();
		Child(speechPanel, "Arrow").AddComponent<ScreenPointerSimple>().moveY = true;
		GameObject assets = new GameObject("Assets");
		assets.SetActive(false);
		pointerPrefab = Child(assets, "SwipeDownPointer");
		ScreenPointer pointer = pointerPrefab.AddComponent<ScreenPointer>();
		pointer.pointType = ScreenPointer.PointerType.SWIPE_DOWN;
		pointer.obj = new[] { Child(pointerPrefab, "Hand"), Child(pointerPrefab, "Trail") };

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
		return new TutorialStep { stepId = id, speechText = lines, exitCondition = exit, pointerData = new PointerData[0] };
	}

	TutorialBreakPoint Break(string id, int x, int y, TutorialBreakPoint.ShowCondition show = TutorialBreakPoint.ShowCondition.ALWAYS) {
		GameObject p = level.Point("TutorialBreakPoint", x, y);
		p.AddComponent<BoxCollider2D>().isTrigger = true;
		TutorialBreakPoint b = p.AddComponent<TutorialBreakPoint>();
		b.breakId = id;
		b.showCondition = show;
		return b;
	}

	bool Paused { get { return level.player.pauseMovement; } }

	// Drives right from the spawn, (0, 0), into the break point on (1, 0).
	void DriveIntoBreak() {
		level.Load();
		level.EndIntro();
		level.Swipe(60, 0);
		RunUntil(Time.time + 1f);
	}

	[Fact]
	public void BreakPointPausesTheStageUntilTheAskedSwipe() {
		Build(Step("tut-down", TutorialExitCondition.GESTURE_SWIPE_DOWN, "Swipe down to turn!"));
		tutorial.steps[0].pointerData = new[] { new PointerData { speechPointer = pointerPrefab, pointToTargetName = "Pickup_2_0", showOnSpeechTextIndex = new List<bool>() } };
		Break("tut-down", 1, 0);
		DriveIntoBreak();

		Assert.True(Paused);
		Assert.True(speechPanel.activeSelf);
		Assert.Equal("Swipe down to turn!", tutorial.speechBody.text);
		ScreenPointer pointer = canvas.GetComponentInChildren<ScreenPointer>();
		Assert.Equal("Pickup_2_0", pointer.pointToTarget.name);
		Vector3 v = tutorial.gameCam.WorldToViewportPoint(pointer.pointToTarget.position);
		Assert.Equal(new Vector2(v.x * 1080 - 540, v.y * 1920 - 960), ((RectTransform)pointer.transform).anchoredPosition);
		Vector3 at = level.player.transform.position;
		Assert.InRange(at.x, 0.5f, 1.5f);
		RunUntil(Time.time + 2f);
		Assert.Equal(at, level.player.transform.position);

		// The pause button does nothing while the step shows; the asked swipe ends it and turns.
		level.pauseButton.onClick.Invoke();
		Assert.True(Paused);
		level.Swipe(0, -60);
		Assert.False(Paused);
		Assert.False(speechPanel.activeSelf);
		Engine.RunFrame();
		Assert.Null(canvas.GetComponentInChildren<ScreenPointer>());
		RunUntil(Time.time + 2f);
		Assert.Equal((1, 2), level.Cell);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TapsTurnTheLinesThenOnlyTheAskedSwipeEndsTheStep() {
		Build(Step("tut-down", TutorialExitCondition.GESTURE_SWIPE_DOWN, "One", "Two"));
		Break("tut-down", 1, 0);
		DriveIntoBreak();
		Tap();
		Assert.Equal("Two", tutorial.speechBody.text);
		Tap(); // on the last line a tap waits for the swipe
		level.Swipe(0, 60);
		level.Swipe(-60, 0);
		level.Swipe(60, 0);
		Assert.True(Paused);
		Assert.Equal("Two", tutorial.speechBody.text);
		level.Swipe(0, -60);
		Assert.False(Paused);

		// For a second after the step, swipes are ignored.
		level.Swipe(60, 0);
		RunUntil(Time.time + 2f);
		Assert.Equal((1, 2), level.Cell);
		level.Swipe(60, 0);
		RunUntil(Time.time + 2f);
		Assert.Equal((4, 2), level.Cell);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TapStepsIgnoreSwipesAndExhaustedOrHiddenPointsStaySilent() {
		Build(new[] { "a", "b", "c", "d", "tut1-8" }.Select(id => Step(id, TutorialExitCondition.TAP, id)).ToArray());
		Break("a", 1, 0).tutorialPointsToUnlock = new[] { "b" };
		Break("c", 2, 0, TutorialBreakPoint.ShowCondition.NONE);
		Break("b", 3, 0, TutorialBreakPoint.ShowCondition.NONE);
		Break("tut1-8", 4, 0); // on stage 1 it waits for the VIP
		Break("d", 2, 2, TutorialBreakPoint.ShowCondition.NONE);
		level.root.GetComponentsInChildren<DropoffPoint>(true)[0].tutorialPointsToUnlock = new[] { "d" };
		DriveIntoBreak();
		level.Swipe(0, -60); // a TAP step takes no swipe
		Assert.True(Paused);
		Tap();
		RunUntil(Time.time + 2f);
		Assert.True(Paused); // "c" stays hidden, "b" was unlocked by "a"
		Assert.Equal("b", tutorial.speechBody.text);
		Tap();
		RunUntil(Time.time + 2f);
		Assert.Equal((4, 0), level.Cell);
		Assert.False(Paused);

		// Round the block: "d", unlocked by the drop-off, then over the exhausted points again.
		Drive(0, -60);
		Drive(-60, 0);
		Assert.Equal("d", tutorial.speechBody.text);
		Tap();
		RunUntil(Time.time + 1.5f);
		Drive(0, 60);
		Drive(60, 0);
		Assert.Equal((4, 0), level.Cell);
		Assert.False(Paused);
		Assert.Equal("d", tutorial.speechBody.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASecondTutorialManagerLeavesTheFirstInCharge() {
		Build(Step("tut-tap", TutorialExitCondition.TAP, "Tap!"));
		Break("tut-tap", 1, 0);
		level.Load();
		Object.Instantiate(tutorial.gameObject, level.root.transform);
		Assert.Same(tutorial, TutorialManager.Instance);
		level.EndIntro();
		level.Swipe(60, 0);
		RunUntil(Time.time + 1f);
		Assert.True(Paused);
		Assert.True(speechPanel.activeSelf);
		Assert.Equal("Tap!", tutorial.speechBody.text);
		Assert.Empty(Engine.Exceptions);
	}

	void Drive(float dx, float dy) {
		level.Swipe(dx, dy);
		RunUntil(Time.time + 1.5f);
	}

	void Tap() { speechPanel.GetComponent<Button>().onClick.Invoke(); }
}
