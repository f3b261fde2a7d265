/*
 * Tests the menu scene from tests/MenuScene.cs as a player would meet it: the title screen's play
 * button, moving between menus with their back history, the back key, dialogs and the title cover.
 * Fill runs as each menu scene finishes loading: it puts a message recorder on every Scene Root
 * and builds the title cover only under titleMenu, keeping what the tests read in this class's
 * fields. Each test builds a MenuScene with Fill, calls Load, then taps buttons or presses Escape
 * and runs frames before it checks history, root positions, dialogs and that no exception was
 * logged.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Title screen, menu navigation with back history, and the back key.
public class MenuTests : GameTest {
	/// <summary>
	/// The fields below are set by Fill only once the matching menu scene has loaded, so they stay
	/// null until scene.Load has run its frames.
	/// </summary>
	Button playBtn;
	MenuMessages stageMessages, titleMessages;
	TextMeshProUGUI coinsLabel, charsLabel, cosmeticsLabel;

	// What the menu scenes' Scene Roots hold for these jobs: the title cover (roam area, play
	// button, purse labels) and a recorder of the menu messages.
	void Fill(string menu, GameObject sceneRoot) {
		// Every menu gets a recorder, but only the stage and title recorders are kept; the others
		// just take the messages.
		MenuMessages messages = sceneRoot.AddComponent<MenuMessages>();
		if (menu == "stageMenu") stageMessages = messages;
		// Every menu but the title stops here, so the cover, the play button and the purse labels
		// exist only under titleMenu.
		if (menu != "titleMenu") return;
		titleMessages = messages;
		GameObject areas = new GameObject("RoamAreas");
		areas.transform.SetParent(sceneRoot.transform, false);
		GameObject area = new GameObject("RoamArea");
		area.transform.SetParent(areas.transform, false);
		// The title cover's characters are put under this area, as the wander test asserts.
		area.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
		sceneRoot.AddComponent<TitleCoverManager>().roamAreaContainer = areas;
		GameObject play = new GameObject("playBtn");
		play.transform.SetParent(sceneRoot.transform, false);
		playBtn = play.AddComponent<Button>();
		play.AddComponent<ButtonTitleCover>().goToScene = "stageMenu";
		playBtn.onClick.AddPersistentListener(play.GetComponent<ButtonTitleCover>(), "OnClick");
		// Each label is read straight after its AddComponent, so the component must already hold
		// its purseLabel at that point.
		coinsLabel = sceneRoot.AddComponent<TitleStarPurseLabel>().purseLabel;
		charsLabel = sceneRoot.AddComponent<TitleCharacterPurseLabel>().purseLabel;
		cosmeticsLabel = sceneRoot.AddComponent<TitleCosmeticsCompletionLabel>().purseLabel;
	}

	/// <summary>
	/// With the tutorial marked done, the play button opens stageMenu; without it, the first test
	/// shows the button starts stage1-1 instead.
	/// </summary>
	static void FtueDone() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
	}

	/// <summary>
	/// One frame after the key press, so the key is handled before the caller's next assert.
	/// </summary>
	static void Escape() { Input.PressKey(KeyCode.Escape); Engine.RunFrame(); }

	/// <summary>
	/// The bar's highlight shows in the button's anchored y: 0 for the current menu's button and -6
	/// for the others, as the asserts below expect.
	/// </summary>
	static float Y(Button b) { return b.GetComponent<RectTransform>().anchoredPosition.y; }

	[Fact]
	public void TitleButtonAtTutorialStep1StartsStage1_1() {
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		playBtn.onClick.Invoke();
		Assert.Equal("GameLoader", Engine.ScenesRequested[Engine.ScenesRequested.Count - 1]);
		PlayerDataManager pdm = PlayerDataManager.Instance;
		Assert.Equal("stage1-1", pdm.tempStageToLoad);
		Assert.Equal("stageMenu", pdm.tempMenuContentRootToResume);
		Assert.Equal(new[] { "titleMenu", "stageMenu" }, pdm.tempMenuBreadCrumb);
		Assert.Equal(new[] { "titleMenu", "stageMenu" }, pdm.tempNavButtonBreadCrumb);
		PlayerPrefs.FilePath = prefsFile; // a restart reads the save
		Assert.Equal(2, DataManager.Load<PlayerData>("playerData").currentFtueStep);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GoBackAndEscapeWalkTheHistoryThenAskToExit() {
		FtueDone();
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		Assert.Equal(AppAccessArea.MENU, PlayerDataManager.Instance.tempCurrentAccessedAppArea);
		Assert.Equal(Vector3.zero, scene.roots["titleMenu"].transform.position);
		// A menu that has loaded but is not shown sits at x = -130, while the shown one is at the
		// origin.
		Assert.Equal(-130f, scene.roots["stageMenu"].transform.position.x);
		Assert.Equal("MenuActive", titleMessages.got[titleMessages.got.Count - 1]);
		Assert.Equal(new[] { "MenuHide" }, stageMessages.got);

		// The title button, with the tutorial done, goes to its menu.
		playBtn.onClick.Invoke();
		Assert.Equal(new[] { "titleMenu", "stageMenu" }, scene.manager.menuBreadCrumb);
		Assert.Equal(new[] { "titleMenu", "stageMenu" }, scene.manager.navButtonBreadCrumb);
		// 0.7 s lets the slide between menus finish before the positions are checked.
		Engine.RunSeconds(0.7f);
		Assert.Equal(Vector3.zero, scene.roots["stageMenu"].transform.position);
		Assert.Equal(-130f, scene.roots["titleMenu"].transform.position.x);
		Assert.Equal("MenuActive", stageMessages.got[stageMessages.got.Count - 1]);
		Assert.Equal("MenuHide", titleMessages.got[titleMessages.got.Count - 1]);
		// A bar button goes to its menu and moves the highlight to itself.
		scene.buttons["albumMenu"].onClick.Invoke();
		Engine.RunSeconds(0.7f);
		Assert.Equal("albumMenu", scene.Current);
		Assert.Equal(0f, Y(scene.buttons["albumMenu"]));
		Assert.Equal(-6f, Y(scene.buttons["stageMenu"]));

		// Escape: the open dialog first, then back twice, then the exit question.
		DialogManager.Instance.showMessage("Hi", "there");
		// With a dialog open, Escape only closes it: the menu stays on albumMenu.
		Escape();
		Assert.Equal(0, DialogManager.Instance.getDialogCount());
		Assert.Equal("albumMenu", scene.Current);
		Escape();
		Engine.RunSeconds(0.7f);
		Assert.Equal("stageMenu", scene.Current);
		Assert.Equal(Vector3.zero, scene.roots["stageMenu"].transform.position);
		Assert.Equal(0f, Y(scene.buttons["stageMenu"]));
		Escape();
		Engine.RunSeconds(0.7f);
		Assert.Equal("titleMenu", scene.Current);
		Assert.Equal(new[] { "titleMenu" }, scene.manager.navButtonBreadCrumb);
		// At the start of the history there is nothing to go back to, so back returns false and
		// the next Escape asks to exit instead.
		Assert.False(scene.manager.back());
		Escape();
		// The exit question is the only dialog open, so it is the first entry in the stack.
		GameObject exit = DialogManager.Instance.dialogStack[0];
		Assert.Equal("Exit Game", exit.GetComponent<DialogBox>().titleLabel.text);
		exit.GetComponentsInChildren<Button>()[1].onClick.Invoke(); // "Yes"
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ExitGameNoStaysAndEscapeClosesIt() {
		// Escape on the title menu at the start of the history opens the exit question.
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		Escape();
		DialogManager.Instance.dialogStack[0].GetComponentsInChildren<Button>()[0].onClick.Invoke(); // "No"
		Assert.Equal(0, DialogManager.Instance.getDialogCount());
		// Opens the question again, so that the next Escape can close it.
		Escape();
		Escape(); // the back key closes the question like "No"
		Assert.Equal(0, DialogManager.Instance.getDialogCount());
		Assert.False(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ABarButtonTappedWhileMenusLoadKeepsBothHistoriesInStep() {
		FtueDone();
		MenuScene scene = new MenuScene(Fill);
		Engine.RunFrame();
		scene.buttons["stageMenu"].onClick.Invoke();
		scene.Load();
		Assert.Equal(new[] { "stageMenu", "titleMenu" }, scene.manager.menuBreadCrumb);
		Assert.Equal(new[] { "stageMenu", "titleMenu" }, scene.manager.navButtonBreadCrumb);
		Escape();
		Engine.RunSeconds(0.7f);
		Assert.Equal("stageMenu", scene.Current);
		Assert.Equal(0f, Y(scene.buttons["stageMenu"]));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASecondHelperLeavesTheBackKeyHandledOnce() {
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		// A second helper is added after the menus have loaded; with two dialogs open, one Escape
		// must close only the top one.
		new GameObject("MojoHelper2").AddComponent<MojoHelper>();
		Engine.RunFrame();
		DialogManager.Instance.showMessage("First", "one");
		DialogManager.Instance.showMessage("Second", "two");
		Escape();
		Assert.Equal(1, DialogManager.Instance.getDialogCount());
		Assert.Equal("First", DialogManager.Instance.dialogStack[0].GetComponent<DialogBox>().titleLabel.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DoubleConfirmButtonGoesOnlyOnYes() {
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		GameObject b = new GameObject("plazaBtn");
		ButtonGoToSceneDoubleConfirm confirm = b.AddComponent<ButtonGoToSceneDoubleConfirm>();
		confirm.goToScene = "albumMenu";
		confirm.titleText = "Leave?";
		Engine.RunFrame();
		// The first click opens the confirm dialog; No leaves the menu on titleMenu.
		confirm.OnClick();
		DialogManager.Instance.dialogStack[0].GetComponentsInChildren<Button>()[0].onClick.Invoke(); // "No"
		Assert.Equal("titleMenu", scene.Current);
		confirm.OnClick();
		Assert.Equal("Leave?", DialogManager.Instance.dialogStack[0].GetComponent<DialogBox>().titleLabel.text);
		DialogManager.Instance.dialogStack[0].GetComponentsInChildren<Button>()[1].onClick.Invoke(); // "Yes"
		Engine.RunSeconds(0.7f);
		Assert.Equal("albumMenu", scene.Current);
		Assert.Equal(Vector3.zero, scene.roots["albumMenu"].transform.position);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ResumedMenuReplacesTheDefaultAndKeepsItsHistory() {
		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.tempMenuContentRootToResume = "stageMenu";
		// Both histories already end at the menu to resume, as the play button left them in the
		// first test.
		pdm.tempMenuBreadCrumb = new System.Collections.Generic.List<string> { "titleMenu", "stageMenu" };
		pdm.tempNavButtonBreadCrumb = new System.Collections.Generic.List<string> { "titleMenu", "stageMenu" };
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		Assert.Equal(Vector3.zero, scene.roots["stageMenu"].transform.position);
		Assert.Equal(-130f, scene.roots["titleMenu"].transform.position.x);
		Assert.Equal(0f, Y(scene.buttons["stageMenu"]));
		// back returns true, as the resumed history holds titleMenu before stageMenu.
		Assert.True(scene.manager.back());
		Engine.RunSeconds(0.7f);
		Assert.Equal("titleMenu", scene.Current);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SecondMenuManagerDisablesItself() {
		MenuScene scene = new MenuScene(Fill);
		// Adding a second manager makes it switch its own object off at once, with no frame run,
		// while the first stays the instance.
		GameObject dup = new GameObject("MenuManager2");
		dup.AddComponent<MenuManager>();
		Assert.False(dup.activeSelf);
		Assert.Same(scene.manager, MenuManager.Instance);
		Assert.Contains(Engine.LogLines, l => l.Contains("Duplicate MenuManager"));
		scene.Load();
		Assert.Equal("titleMenu", scene.Current);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TitleCoverCharactersWanderWhileShownAndStopWhenHidden() {
		// Saving character 3 as unlocked and fixing the random draws makes the characters shown
		// predictable; each must be uid 1000 or 3.
		ObscuredPrefs.SetBool("charactersUnlocked_3", true);
		Random.InitState(7);
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		Engine.RunSeconds(0.5f);
		PassengerCharacter[] chars = scene.roots["titleMenu"].GetComponentsInChildren<PassengerCharacter>();
		Assert.NotEmpty(chars);
		foreach (PassengerCharacter c in chars) {
			Assert.Contains(c.uid, new[] { 1000, 3 });
			Assert.Equal("RoamArea", c.transform.parent.name);
			Assert.Equal("StandingMove", c.animatorGame.currentState);
		}
		Vector3 at = chars[0].transform.localPosition;
		Engine.RunSeconds(0.1f);
		Assert.NotEqual(at, chars[0].transform.localPosition);
		// Moving to stageMenu hides the title; after the 0.7 s slide, a further second must leave
		// the first character where it was.
		scene.buttons["stageMenu"].onClick.Invoke();
		Engine.RunSeconds(0.7f);
		at = chars[0].transform.localPosition;
		Engine.RunSeconds(1f);
		Assert.Equal(at, chars[0].transform.localPosition);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PurseLabelsShowTheSave() {
		// The save holds 37 coins, one unlocked character and one carriage item; the three labels
		// must show exactly the texts asserted below.
		ObscuredPrefs.SetInt("coins", 37);
		ObscuredPrefs.SetBool("charactersUnlocked_3", true);
		ObscuredPrefs.SetBool("itemUnlockCarriage_2", true);
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		Assert.Equal("37/150", coinsLabel.text);
		Assert.Equal("1/50", charsLabel.text);
		Assert.Equal("<color=#AA9E9E>Collection: 3/16</color>", cosmeticsLabel.text);
		Assert.Empty(Engine.Exceptions);
	}
}
