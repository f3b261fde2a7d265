/*
 * Builds the plaza's trivia objects by hand, wiring the panel, chest, answer buttons and tap sign
 * to one TriviaManager, and answers a character's question through the same button clicks a player
 * makes. The tests then check the secure save: completed questions, keys owned, chest items
 * unlocked, and the key label that shows keys owned against what the next item needs. A fresh
 * SecurePlayerData is built to check what was actually saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The trivia chest – a character's question, a key for the right answer, the chest item.
public class TriviaTests : GameTest {
	/// <summary>
	/// Set by BuildPlaza, which each test calls once, after arranging the save it needs.
	/// </summary>
	TriviaManager manager;
	TriviaPanel panel;
	Button chest;
	GameObject dialogRoot;

	// The plaza objects the trivia code finds, as the scene holds them (the panel wired to its manager).
	void BuildPlaza() {
		new GameObject("MenuManager").AddComponent<MenuManager>();
		// The dialog root is found by its tag; dialog boxes the trivia flow opens appear under it,
		// where the tests look for them.
		dialogRoot = new GameObject("DialogRoot") { tag = "Dialog Root" };
		dialogRoot.AddComponent<CanvasGroup>();
		new GameObject("Dimmer") { tag = "DialogDimmer" }.AddComponent<Animator>();

		GameObject plaza = new GameObject("Plaza");
		// The plaza stays inactive while its components are added and wired, so their Awake and
		// OnEnable run only at SetActive(true), once every reference is set.
		plaza.SetActive(false);
		manager = plaza.AddComponent<TriviaManager>();
		manager.tapSign = Child(plaza, "TapSign").AddComponent<PlazaTapSign>();
		GameObject panelObj = Child(plaza, "TriviaPanel");
		panel = panelObj.AddComponent<TriviaPanel>();
		panel.triviaManager = manager;
		manager.triviaPanel = panel;
		panel.triviaChest = Child(plaza, "TriviaChest").AddComponent<TriviaChest>();
		panel.answerText = Enumerable.Range(1, 4).Select(i => {
			GameObject o = Child(panelObj, "Answer" + i);
			TriviaAnswerButton b = o.AddComponent<TriviaAnswerButton>();
			b.triviaPanel = panel;
			b.buttonId = i;
			// Each button calls its TriviaAnswerButton's OnClick; buttonId counts 1 to 4, like
			// panel.correctAnswer, while answerText is indexed from 0.
			o.AddComponent<Button>().onClick.AddPersistentListener(b, "OnClick");
			return b;
		}).ToArray();
		chest = Child(plaza, "ChestButton").AddComponent<Button>();
		chest.onClick.AddPersistentListener(manager, "onChestClicked");
		plaza.SetActive(true);
		// One frame lets the components' Start run against the save as the test arranged it.
		Engine.RunFrame();
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject o = new GameObject(name);
		o.transform.SetParent(parent.transform, false);
		o.AddComponent<RectTransform>();
		return o;
	}

	static SecurePlayerData Data { get { return PlayerDataManager.Instance.securePlayerData; } }

	// Taps the chest and picks the right answer, or the one after it.
	void Answer(bool right) {
		chest.onClick.Invoke();
		// The wrong pick is the next option, wrapping 4 to 1: a correct answer of 2 gives 3, and 4
		// gives 1.
		int option = right ? panel.correctAnswer : panel.correctAnswer % 4 + 1;
		panel.answerText[option - 1].GetComponent<Button>().onClick.Invoke();
		// Seven seconds let the result and any unlock dialog play out.
		RunUntil(Time.time + 7f);
	}

	static void OwnChestItemsUpTo(int last) {
		// Index 0 is left as it is; for each item from 1 to last, both the avatar and the carriage
		// are marked owned.
		for (int i = 1; i <= last; i++) Data.itemUnlockAvatar[i] = Data.itemUnlockCarriage[i] = true;
	}

	[Fact]
	public void RightAnswerEarnsAKeyThatOpensTheFirstChestItem() {
		Data.charactersUnlocked[2] = true;
		BuildPlaza();
		// With nothing unlocked, the first chest item needs one key, shown as 0/1.
		Assert.Equal("0/1", panel.keyAmountTextLabel.text);

		chest.onClick.Invoke();
		Assert.Equal("Trivia: " + GameConfig.characterDictionary[2].charName, panel.titleText.text);
		Assert.Equal("Bukit Chandu", panel.answerText[1].text.text);
		Assert.NotNull(panel.characterCollider.GetComponentInChildren<PassengerCharacter>());

		panel.answerText[1].GetComponent<Button>().onClick.Invoke();
		RunUntil(Time.time + 7f);

		Assert.True(Data.triviaCompleted[2]);
		Assert.True(Data.itemUnlockAvatar[1]);
		// The key earned is spent at once on avatar 1, so keysObtained ends at 0 and the label
		// moves on to the next item's cost, 0/2.
		Assert.Equal(0, (int)Data.keysObtained);
		Assert.Equal("0/2", panel.keyAmountTextLabel.text);
		DialogBoxNewItemUnlocked box = dialogRoot.GetComponentInChildren<DialogBoxNewItemUnlocked>();
		Assert.Equal("Chest Item Unlocked!", box.titleLabel.text);
		Assert.Equal("You have obtained a new Avatar!", box.bodyLabel.text);

		// A new SecurePlayerData reads the save back, showing the completion and unlock were
		// written and not only held in memory.
		SecurePlayerData saved = new SecurePlayerData();
		Assert.True(saved.triviaCompleted[2] && saved.itemUnlockAvatar[1]);

		// "Change" goes to the upgrade menu.
		box.GetComponentsInChildren<DialogButton>()[1].GetComponent<Button>().onClick.Invoke();
		Engine.RunFrame();
		Assert.Equal("upgradeMenu", MenuManager.Instance.menuBreadCrumb.Last());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WrongAnswerGivesNoKeyAndLeavesThePanelUsable() {
		Data.charactersUnlocked[2] = true;
		BuildPlaza();
		chest.onClick.Invoke();
		// Option 1 is wrong for character 2, whose right answer is the second option.
		panel.answerText[0].GetComponent<Button>().onClick.Invoke();
		RunUntil(Time.time + 1.2f);
		Assert.True(panel.resultGroupIncorrect.gameObject.activeSelf);
		Assert.False(panel.resultGroupCorrect.gameObject.activeSelf);
		// While the result shows, the close is ignored and the panel stays at its open position,
		// (0, 0).
		panel.buttonClosePanel();
		Assert.Equal(Vector2.zero, ((RectTransform)panel.transform).anchoredPosition);

		// After two more seconds the panel is unlocked and the answer buttons are back.
		RunUntil(Time.time + 2f);
		Assert.False(Data.triviaCompleted[2]);
		Assert.Equal(0, (int)Data.keysObtained);
		Assert.False(panel.isOptionsPanelLocked);
		Assert.True(panel.answerButtonsGroup.gameObject.activeSelf);

		// Another answer can be picked; the back key closes the panel.
		panel.answerText[3].GetComponent<Button>().onClick.Invoke();
		RunUntil(Time.time + 3f);
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrame();
		// (0, -600) is the closed position the panel slides to.
		Assert.Equal(new Vector2(0, -600), ((RectTransform)panel.transform).anchoredPosition);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TooFewKeysUnlockNothingAndAFullChestReadsFin() {
		Data.charactersUnlocked[2] = true;
		Data.itemUnlockAvatar[1] = true;
		BuildPlaza();
		// With avatar 1 already owned, the next item, carriage 1, needs two keys.
		Assert.Equal("0/2", panel.keyAmountTextLabel.text);
		Answer(true);
		Assert.Equal(1, (int)Data.keysObtained);
		// One key is short of two, so nothing unlocks and no dialog opens.
		Assert.False(Data.itemUnlockCarriage[1]);
		Assert.Equal("1/2", panel.keyAmountTextLabel.text);
		Assert.Null(dialogRoot.GetComponentInChildren<DialogBox>());

		OwnChestItemsUpTo(7);
		Answer(true);
		Assert.Equal(2, (int)Data.keysObtained);
		// With items 1 to 7 owned on both sides nothing is left to open, so the label reads FIN!
		// and the second key stays unspent.
		Assert.Equal("FIN!", panel.keyAmountTextLabel.text);
		Assert.Null(dialogRoot.GetComponentInChildren<DialogBox>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AllTriviaDoneButTooFewKeysReopensTheLastQuestions() {
		// All 50 questions are marked done before the plaza is built, so the reopen check runs
		// when it starts.
		for (int i = 0; i < 50; i++) Data.triviaCompleted[i] = true;
		OwnChestItemsUpTo(6);
		Data.itemUnlockAvatar[7] = true;
		Data.keysObtained = 1;
		BuildPlaza();
		// Carriage 7 needs 3 keys and 1 is owned: the last two questions open again, saved.
		Assert.Equal(new[] { true, false, false }, Enumerable.Range(47, 3).Select(i => (bool)Data.triviaCompleted[i]));
		Assert.False(new SecurePlayerData().triviaCompleted[48]);

		// Enough keys owned: nothing reopens.
		for (int i = 0; i < 50; i++) Data.triviaCompleted[i] = true;
		Data.keysObtained = 3;
		// resetState runs the same check again without rebuilding the plaza.
		panel.resetState();
		Assert.All(Data.triviaCompleted, t => Assert.True(t));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AtTutorialStepFourThePanelCannotBeClosed() {
		PlayerDataManager.Instance.playerData.currentFtueStep = 4;
		BuildPlaza();
		chest.onClick.Invoke();
		// At FTUE step 4, neither the close button nor Escape moves the panel off (0, 0).
		panel.buttonClosePanel();
		Input.PressKey(KeyCode.Escape);
		RunUntil(Time.time + 0.5f);
		Assert.Equal(Vector2.zero, ((RectTransform)panel.transform).anchoredPosition);

		PlayerDataManager.Instance.playerData.currentFtueStep = 5;
		// From step 5 the close button works at once.
		panel.buttonClosePanel();
		Assert.Equal(new Vector2(0, -600), ((RectTransform)panel.transform).anchoredPosition);
		Assert.Empty(Engine.Exceptions);
	}
}
