using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Choosing a stage in the stage menu, then the "GameLoader" scene loading it.
public class StageSelectTests : GameTest {
	MenuScene menus;
	StageMenuManager stageMenu;
	HorizontalScrollSnap snap;
	readonly List<ButtonSelectStage> tiles = new List<ButtonSelectStage>();
	GameLoader loader;

	// The stage menu's Scene Root: the title pager and a three-page scroller, stage i's tile on page i.
	void Fill(string menu, GameObject sceneRoot) {
		if (menu != "stageMenu") return;
		stageMenu = sceneRoot.AddComponent<StageMenuManager>();
		stageMenu.titleStrs = new[] { "Chapter 1", "Chapter 2", "Chapter 3" };
		stageMenu.subtitleStrs = new[] { "a", "b", "c" };
		GameObject scroller = new GameObject("Scroller");
		scroller.transform.SetParent(sceneRoot.transform, false);
		scroller.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
		snap = scroller.AddComponent<HorizontalScrollSnap>();
		snap.Screens = 3;
		stageMenu.hScrollSnap = snap;
		for (int i = 0; i < 3; i++) {
			GameObject t = new GameObject("Stage" + (i + 1));
			t.transform.SetParent(snap.ScreensContainer, false);
			t.AddComponent<RectTransform>();
			ButtonSelectStage tile = t.AddComponent<ButtonSelectStage>();
			tile.chapterNum = 1;
			tile.stageNumZeroIndex = i;
			tile.starImage = new Image[3];
			for (int s = 0; s < 3; s++) {
				tile.starImage[s] = new GameObject("Star" + s).AddComponent<Image>();
				tile.starImage[s].transform.SetParent(t.transform, false);
			}
			t.AddComponent<Button>().onClick.AddPersistentListener(tile, "OnClick", "stage1-" + (i + 1));
			tiles.Add(tile);
		}
	}

	// The main scene's UI camera hears the menu sounds; the GameLoader scene holds its loader.
	void Open(bool goToStageMenu = true) {
		new GameObject("UI Camera").AddComponent<AudioListener>();
		menus = new MenuScene(Fill);
		Engine.SceneLoaded += (name, additive) => {
			if (name == "GameLoader") loader = new GameObject("GameLoader").AddComponent<GameLoader>();
		};
		menus.Load();
		if (goToStageMenu) Go("stageMenu");
	}

	void Go(string menu) {
		menus.buttons[menu].onClick.Invoke();
		Engine.RunSeconds(0.7f);
	}

	// Drags the pages by dx over the given frames, lets go, and lets the snap finish.
	void Drag(float dx, int frames) {
		snap.DragBegin();
		Vector3 from = snap.ScreensContainer.localPosition;
		for (int i = 1; i <= frames; i++) {
			snap.OnDrag();
			snap.ScreensContainer.localPosition = from + new Vector3(dx * i / frames, 0, 0);
			Engine.RunFrame();
		}
		snap.DragEnd();
		Engine.RunSeconds(2f);
	}

	static SecurePlayerData Save { get { return PlayerDataManager.Instance.securePlayerData; } }

	static string LastScene { get { return Engine.ScenesRequested[Engine.ScenesRequested.Count - 1]; } }

	[Fact]
	public void UnlockedStageIsRememberedThenGameLoaderLoadsIt() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Save.stageUnlocked[1] = true;
		Open();
		snap.GoScreenLeft(); // the content moves left: the next page
		Engine.RunSeconds(2f);
		tiles[1].GetComponent<Button>().onClick.Invoke();

		PlayerDataManager pdm = PlayerDataManager.Instance;
		Assert.Equal("GameLoader", LastScene);
		Assert.Equal("stage1-2", pdm.tempStageToLoad);
		Assert.Equal(1, pdm.tempStageNumToLoad);
		Assert.Equal(1, pdm.tempChapterAccessed);
		Assert.Equal("stageMenu", pdm.tempMenuContentRootToResume);
		Assert.Equal(1, pdm.tempStageMenuScrollScreenIndex);
		Assert.Equal(new[] { "titleMenu", "stageMenu" }, pdm.tempMenuBreadCrumb);

		// The loader scene: the rickshaw runs and loops its sound while the stage loads additively.
		Engine.RunFrames(2);
		Assert.Equal("Move", loader.loadingCarriageAnimator.currentState);
		AudioSource loop = AudioManager.Instance.audioSource1;
		Assert.True(loop.isPlaying);
		Assert.Equal(AudioManager.Instance.getAudioBank().sfxRickshawLoop, loop.clip);
		Assert.Equal(AppAccessArea.NONE, pdm.tempCurrentAccessedAppArea);
		GameObject screen = loader.loadingScreen;
		Engine.RunSeconds(0.6f);
		Assert.Equal("stage1-2", LastScene);
		Assert.True(screen == null);
		Assert.False(loader.loadingCamGame.gameObject.activeSelf);
		Assert.False(loop.isPlaying);
		Assert.Equal(AppAccessArea.GAME, pdm.tempCurrentAccessedAppArea);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LockedStageOnlyPlaysTheNegativeSound() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Open();
		Vector2 at = tiles[2].GetComponent<RectTransform>().anchoredPosition;
		tiles[2].GetComponent<Button>().onClick.Invoke();
		Engine.RunFrame();
		Assert.DoesNotContain("GameLoader", Engine.ScenesRequested);
		Assert.Null(PlayerDataManager.Instance.tempStageToLoad);
		Assert.Equal(at, tiles[2].GetComponent<RectTransform>().anchoredPosition);
		AudioSource heard = ((AudioListener) Object.FindObjectOfType(typeof(AudioListener))).GetComponent<AudioSource>();
		Assert.Contains(AudioManager.Instance.getAudioBank().uiNegative, heard.played);
		Assert.DoesNotContain(AudioManager.Instance.getAudioBank().uiStartStage, heard.played);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TilesShowNumberLockCharacterAndStars() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Save.stageScore[0] = 3;
		Save.charactersUnlocked[0] = true;
		Save.stageUnlocked[1] = true;
		Save.stageScore[1] = 2;
		Open();
		Assert.Equal(new[] { "01", "02", "03" }, tiles.ConvertAll(t => t.stageNumLabel.text));
		Assert.Equal("0_LEFT_WALK_1", tiles[0].charImage.sprite.name);

		// Three stars: all filled and the spiral behind the tile; an unlocked character in colour.
		Assert.All(tiles[0].starImage, s => Assert.Same(tiles[0].unlockedStarSprite, s.sprite));
		Assert.NotNull(tiles[0].transform.Find("Spiral"));
		Assert.Equal(Color.white, tiles[0].charImage.color);

		// Two stars fill two; a locked character is a faint silhouette.
		Assert.Same(tiles[1].unlockedStarSprite, tiles[1].starImage[1].sprite);
		Assert.NotSame(tiles[1].unlockedStarSprite, tiles[1].starImage[2].sprite);
		Assert.Null(tiles[1].transform.Find("Spiral"));
		Assert.Equal(new Color(0f, 0f, 0f, 0.2f), tiles[1].charImage.color);
		Assert.Null(tiles[1].transform.Find("LockIcon"));

		// A locked stage gets the dark overlay and the lock, and no stars.
		Assert.NotNull(tiles[2].transform.Find("LockBgOverlay"));
		Assert.NotNull(tiles[2].transform.Find("LockIcon"));
		Assert.NotSame(tiles[2].unlockedStarSprite, tiles[2].starImage[0].sprite);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StageMenuReopensOnThePageItWasLeftOn() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Open();
		// First visit: the first page and its labels.
		Assert.Equal(0, snap.getCurrentScreenIndex());
		Assert.Equal("Chapter 1", stageMenu.titleLabel.text);

		// A quick swipe pages on from where the drag began; a slow drag snaps to the nearest page.
		Drag(-100f, 1);
		Assert.Equal(1, snap.getCurrentScreenIndex());
		Drag(-250f, 300);
		Assert.Equal(2, snap.getCurrentScreenIndex());
		Go("titleMenu");
		Assert.Equal(2, PlayerDataManager.Instance.tempStageMenuScrollScreenIndex);
		snap.ScreensContainer.localPosition = Vector3.zero;
		Go("stageMenu");
		Assert.Equal(-800f, snap.ScreensContainer.localPosition.x, 1);
		Assert.Equal("Chapter 3", stageMenu.titleLabel.text);
		Assert.Equal("c", stageMenu.subtitleLabel.text);

		// The label arrows step their own index and clamp at both ends.
		stageMenu.startingLabelIndex = 2;
		stageMenu.nextLabel();
		Assert.Equal("Chapter 3", stageMenu.titleLabel.text);
		stageMenu.startingLabelIndex = 0;
		stageMenu.prevLabel();
		Assert.Equal("Chapter 1", stageMenu.titleLabel.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TutorialStep7PointsAtStage2AndCompletesTheTutorial() {
		PlayerDataManager.Instance.playerData.currentFtueStep = 7;
		Open();
		Assert.NotNull(menus.manager.transform.Find("FTUE-Step06-GoToStage2(Clone)"));
		Assert.Empty(Engine.Exceptions);
		Restart();
		Assert.Equal(8, PlayerDataManager.Instance.playerData.currentFtueStep);
		Assert.True(PlayerDataManager.Instance.playerData.isFtueComplete);
	}
}
