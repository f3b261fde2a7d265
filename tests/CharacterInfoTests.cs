/*
 * Loads the stage menu through MenuScene, with a Fill callback that builds its Scene Root, then
 * checks the character-unlocked dialog and the info card it leads to. Messages queued in
 * PlayerDataManager decide what appears: a char_unlocked message produces the dialog, and a
 * charinfo_autodisplay message opens the card directly. LoadStageMenu sets the menu to resume to
 * stageMenu before Load, so the scene opens there. Card looks the panel up under the stage
 * manager's uiRoot on each call, so a null result means no card is open.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A character's info card and the "New Discovery!" dialog.
public class CharacterInfoTests : GameTest {
	/// <summary>
	/// Set by Fill when the stageMenu root is built; they are unset until LoadStageMenu has run.
	/// </summary>
	StageMenuManager stage;
	ButtonCharacterMoreInfo tile4, tile5;
	const string Text4 = "St. Mathilde Raclot is one of the people you can meet in this game.\nAnswer the trivia question to find out more.";

	// The stage menu's Scene Root: its manager (pager, UI root, dimmer animator), the two message
	// checkers and two character tiles (an Image with a "char_sprite" child).
	void Fill(string menu, GameObject sceneRoot) {
		// Only the stageMenu root is filled; any other menu name returns at once.
		if (menu != "stageMenu") return;
		GameObject pager = new GameObject("Pager");
		pager.transform.SetParent(sceneRoot.transform, false);
		pager.AddComponent<ScrollRect>();
		stage = sceneRoot.AddComponent<StageMenuManager>();
		stage.hScrollSnap = pager.AddComponent<HorizontalScrollSnap>();
		sceneRoot.AddComponent<CharacterUnlockedMessageChecker>();
		sceneRoot.AddComponent<CharacterInfoModalAutoShowChecker>();
		tile4 = Tile(sceneRoot, 4);
		tile5 = Tile(sceneRoot, 5);
	}

	static ButtonCharacterMoreInfo Tile(GameObject parent, int id) {
		GameObject t = new GameObject("char" + id);
		t.transform.SetParent(parent.transform, false);
		t.AddComponent<Image>();
		// The portrait child must be named char_sprite, because the tests later find it by that
		// name to check whether it shows and which sprite it has.
		new GameObject("char_sprite").transform.SetParent(t.transform, false);
		t.transform.Find("char_sprite").gameObject.AddComponent<Image>();
		ButtonCharacterMoreInfo b = t.AddComponent<ButtonCharacterMoreInfo>();
		b.characterId = id;
		// The Button's onClick is wired to OnClick by name, so invoking onClick follows the same
		// path a tap would.
		t.AddComponent<Button>().onClick.AddPersistentListener(b, "OnClick");
		return b;
	}

	// The save has character 4 unlocked, 5 locked.
	public CharacterInfoTests() {
		// Written in the constructor, so it is in place before any test loads the stage menu.
		ObscuredPrefs.SetBool("charactersUnlocked_4", true);
	}

	MenuScene LoadStageMenu() {
		// Setting the menu to resume makes Load open on stageMenu instead of the scene's default
		// menu.
		PlayerDataManager.Instance.tempMenuContentRootToResume = "stageMenu";
		MenuScene scene = new MenuScene(Fill);
		scene.Load();
		return scene;
	}

	CharacterInfoPanel Card() { return stage.uiRoot.GetComponentInChildren<CharacterInfoPanel>(); }

	static void Press(GameObject dialog, int index) {
		// Buttons are indexed in GetComponentsInChildren order, so an index depends on the dialog
		// prefab's hierarchy.
		dialog.GetComponentsInChildren<Button>()[index].onClick.Invoke();
	}

	[Fact]
	public void UnlockedCharacterDialogViewOpensTheCardAndCloseRemovesIt() {
		PlayerDataManager.Instance.playerData.currentFtueStep = 2;
		// The dialog built from this message shows character 4, whose id comes first in the data.
		PlayerDataManager.Instance.addMessageToQueue("char_unlocked", "4|12");
		MenuScene scene = LoadStageMenu();
		GameObject dialog = DialogManager.Instance.dialogStack[0];
		DialogBoxNewCharacterUnlocked box = dialog.GetComponent<DialogBoxNewCharacterUnlocked>();
		Assert.Equal("New Discovery!", box.titleLabel.text);
		Assert.Equal("St. Mathilde Raclot", box.bodyLabel.text);
		Assert.Equal("4_LEFT_WALK_1", box.charImage.sprite.name);
		// Showing the dialog consumes the message, so the queue has no char_unlocked message left.
		Assert.Null(PlayerDataManager.Instance.getLatestMessageFromQueue("char_unlocked"));

		Engine.RunFrame();
		Press(dialog, 1); // "View"
		// == uses Unity's destroyed-object check, so true means the dialog was destroyed, not that
		// the reference was cleared.
		Assert.True(dialog == null);
		CharacterInfoPanel card = Card();
		Assert.Equal("St. Mathilde Raclot", card.titleText.text);
		Assert.Equal(Text4, card.infoText.text);
		Assert.Equal("PC_4", card.infoPhoto.sprite.name);
		Assert.Equal("DialogDimmerFadeIn", stage.dialogAnimator.currentState);
		PassengerCharacter figure = card.roamArea.GetComponentInChildren<PassengerCharacter>();
		Assert.Equal(4, figure.uid);
		Assert.Equal("StandingMove", figure.animatorUI.currentState);
		// The voice line plays as a one-shot on the listener's AudioSource, and exactly one clip
		// with that name was played.
		AudioSource voice = ((AudioListener) Object.FindObjectOfType(typeof(AudioListener))).GetComponent<AudioSource>();
		Assert.Single(voice.played, c => c.name == "sfxPassengerGeneralFemale_1");

		Engine.RunFrame();
		// Close is found by its child name under the card.
		card.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
		Engine.RunFrame();
		Assert.True(card == null);
		Assert.Equal("DialogDimmerFadeOut", stage.dialogAnimator.currentState);
		// Closed on the stage menu at tutorial step 2: the plaza pointer, step 3 saved.
		Assert.NotNull(scene.manager.transform.Find("FTUE-Step01-GoToPlaza(Clone)"));
		// The step is read from the saved playerData, so the advance to 3 was written when the
		// card closed.
		Assert.Equal(3, DataManager.Load<PlayerData>("playerData").currentFtueStep);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AutoShownCardClosesOnTheBackKeyAndOnlyUnlockedTilesOpenOne() {
		// An auto-display message with id 4 opens the card as soon as the stage menu loads, with
		// no dialog first.
		PlayerDataManager.Instance.addMessageToQueue("charinfo_autodisplay", 4);
		MenuScene scene = LoadStageMenu();
		CharacterInfoPanel card = Card();
		Assert.Equal("St. Mathilde Raclot", card.titleText.text);
		Engine.RunFrame();
		// Escape closes the card, and the scene stays on stageMenu rather than going back a menu.
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrame();
		Assert.True(card == null);
		Assert.Equal("stageMenu", scene.Current);

		Image portrait4 = tile4.transform.Find("char_sprite").GetComponent<Image>();
		Assert.True(portrait4.gameObject.activeSelf);
		Assert.Equal("4_LEFT_WALK_1", portrait4.sprite.name);
		// The locked character's portrait child is hidden, while the unlocked one shows its walk
		// sprite.
		Assert.False(tile5.transform.Find("char_sprite").gameObject.activeSelf);

		// Clicking the locked tile opens no card; the unlocked tile opens a card with the same
		// text as the auto-shown one.
		tile5.GetComponent<Button>().onClick.Invoke();
		Assert.Null(Card());
		tile4.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(Text4, Card().infoText.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ACardForAnIdNotInTheTableStillSpawnsItsFigure() {
		PlayerDataManager.Instance.addMessageToQueue("charinfo_autodisplay", 60);
		LoadStageMenu();
		// The card and its figure are still built for id 60, with a local scale of 1.85 on x and
		// y.
		PassengerCharacter figure = Card().roamArea.GetComponentInChildren<PassengerCharacter>();
		Assert.Equal(60, figure.uid);
		Assert.Equal(new Vector3(1.85f, 1.85f, 1), figure.transform.localScale);
		// Its share button has no character to post.
		Card().GetComponentInChildren<ButtonSocialShare>().GetComponent<Button>().onClick.Invoke();
		// The only check is that nothing throws.
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EachQueuedMessageShowsOnceAndCloseAtTutorialStep2PointsToThePlaza() {
		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.playerData.currentFtueStep = 2;
		pdm.addMessageToQueue("char_unlocked", "4|12");
		pdm.addMessageToQueue("char_unlocked", "7|3");
		MenuScene scene = LoadStageMenu();
		// Two messages are queued but only one dialog shows per visit to the stage menu, starting
		// with the first one queued.
		Assert.Equal(1, DialogManager.Instance.getDialogCount());
		Assert.Equal("St. Mathilde Raclot", DialogManager.Instance.dialogStack[0].GetComponent<DialogBox>().bodyLabel.text);
		Press(DialogManager.Instance.dialogStack[0], 0); // "Close"
		// Pressing Close at step 2 advances the step to 3 in memory and in the save and spawns the
		// plaza pointer, the same as closing the card after View.
		Assert.Equal(3, pdm.playerData.currentFtueStep);
		Assert.Equal(3, DataManager.Load<PlayerData>("playerData").currentFtueStep);
		Assert.NotNull(scene.manager.transform.Find("FTUE-Step01-GoToPlaza(Clone)"));

		// Back on the stage menu, the next message shows, then nothing more.
		scene.buttons["albumMenu"].onClick.Invoke();
		// Each menu switch gets 0.7 s of engine time before the next button is pressed.
		Engine.RunSeconds(0.7f);
		scene.buttons["stageMenu"].onClick.Invoke();
		Engine.RunSeconds(0.7f);
		Assert.Equal("Jack Sim", DialogManager.Instance.dialogStack[0].GetComponent<DialogBox>().bodyLabel.text);
		Press(DialogManager.Instance.dialogStack[0], 0);
		scene.buttons["albumMenu"].onClick.Invoke();
		Engine.RunSeconds(0.7f);
		scene.buttons["stageMenu"].onClick.Invoke();
		Engine.RunSeconds(0.7f);
		// Once both messages have been shown, returning to the stage menu opens no dialog.
		Assert.Equal(0, DialogManager.Instance.getDialogCount());
		Assert.Empty(Engine.Exceptions);
	}
}
