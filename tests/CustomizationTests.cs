/*
 * Builds the upgrade menu inside MenuScene and checks that the avatar and carriage choices follow
 * the scroll position. Fill makes two VerticalScrollSnap lists, each with a selector box whose
 * small trigger sits over the list's centre, plus the preview the boxes update. Open adds
 * upgradeMenu to the manager's menu list, loads the scene and goes to that menu. Scroll moves a
 * list to a screen and runs two seconds. After that, the item under the box is either equipped in
 * securePlayerData or, if locked, refused with an error. PageStack spaces the pages in 100-unit
 * steps, so the container positions are predictable, and the listener's AudioSource records the
 * sounds played.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Customising the driver's avatar and the carriage in the upgrade menu.
public class CustomizationTests : GameTest {
	/// <summary>
	/// Set by Fill and Open; each test calls Open before using them.
	/// </summary>
	MenuScene menus;
	CustomizationMenuManager custom;
	AvatarSelectorBox avatarBox, carriageBox;
	UpgradeCharacterSprite preview;
	AudioSource heard;

	// The upgrade menu's Scene Root: two scrollers of 100-high pages (avatars at x 0, carriages at
	// x 300), a selector box with a small trigger over the middle of each, and the preview.
	void Fill(string menu, GameObject sceneRoot) {
		if (menu != "upgradeMenu") return;
		custom = sceneRoot.AddComponent<CustomizationMenuManager>();
		// At x 600 the preview lies clear of both 20-wide triggers at x 0 and 300.
		preview = Child(sceneRoot, "Preview", 600).AddComponent<UpgradeCharacterSprite>();
		// The preview's character and carriage images get their animators here; the carriage
		// animator also needs the image it changes.
		preview.characterAnimatorController = preview.character.gameObject.AddComponent<AvatarAnimator>();
		preview.carriageAnimatorController = preview.carriage.gameObject.AddComponent<CarriageAnimator>();
		preview.carriageAnimatorController.image = preview.carriage;
		// The lists share their x positions, 0 and 300, with their boxes, so each trigger sits
		// over its own list.
		custom.avatarIconScrollContainer = Scroller(sceneRoot, "Avatars", 0);
		custom.carriageIconScrollContainer = Scroller(sceneRoot, "Carriages", 300);
		custom.avatarSelectorBox = avatarBox = Box(sceneRoot, custom.avatarIconScrollContainer, AvatarSelectorBox.SelectorType.AVATAR, 0);
		custom.carriageSelectorBox = carriageBox = Box(sceneRoot, custom.carriageIconScrollContainer, AvatarSelectorBox.SelectorType.CARRIAGE, 300);
	}

	static GameObject Child(GameObject parent, string name, float x) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, 0, 0);
		return go;
	}

	static VerticalScrollSnap Scroller(GameObject parent, string name, float x) {
		GameObject go = Child(parent, name, x);
		// A 100 by 100 RectTransform makes one page the same size as the 100-unit step PageStack
		// uses.
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
		VerticalScrollSnap snap = go.AddComponent<VerticalScrollSnap>();
		// PageStack goes on ScreensContainer, the parent of the pages, and spaces them in its
		// Start.
		snap.ScreensContainer.gameObject.AddComponent<PageStack>();
		return snap;
	}

	AvatarSelectorBox Box(GameObject parent, VerticalScrollSnap snap, AvatarSelectorBox.SelectorType type, float x) {
		GameObject go = Child(parent, type + "Box", x);
		BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
		trigger.isTrigger = true;
		// A 20 by 20 trigger covers only the middle of a 100-high page, so only the page centred
		// on the box counts.
		trigger.size = new Vector2(20, 20);
		AvatarSelectorBox box = go.AddComponent<AvatarSelectorBox>();
		box.selectorType = type;
		box.verticalScroll = snap;
		// The box gets the list it watches and the preview it updates on a change.
		box.upgradeCharacterDisplay = preview;
		return box;
	}

	// The main scene with the upgrade menu among its menus, opened from the title menu.
	void Open() {
		// The listener's AudioSource is kept as heard so tests can check which clips were played.
		heard = new GameObject("UI Camera").AddComponent<AudioListener>().gameObject.AddComponent<AudioSource>();
		menus = new MenuScene(Fill);
		// upgradeMenu is appended to the existing menu list so manager.go can reach it, and the
		// list is written back as an array before Load.
		List<MenuNode> nodes = new List<MenuNode>(menus.manager.menuList) { new MenuNode { sceneName = "upgradeMenu" } };
		menus.manager.menuList = nodes.ToArray();
		menus.Load();
		Go("upgradeMenu");
	}

	void Go(string menu) {
		menus.manager.go(menu);
		// Every menu change is followed by 0.7 s of engine time.
		Engine.RunSeconds(0.7f);
	}

	static void Scroll(VerticalScrollSnap list, int screen) {
		list.GoToScreenIndex(screen);
		// Two seconds lets the snap settle before the box's result is read.
		Engine.RunSeconds(2f);
	}

	static SecurePlayerData Save { get { return PlayerDataManager.Instance.securePlayerData; } }

	static AvatarSelectorNode Node(VerticalScrollSnap list, int i) {
		// Child i of ScreensContainer is the page for item i, and its AvatarSelectorNode may sit
		// anywhere below it.
		return list.ScreensContainer.GetChild(i).GetComponentInChildren<AvatarSelectorNode>();
	}

	[Fact]
	public void OwnedItemsUnderTheBoxAreEquippedAndLockedOnesRefused() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Save.itemUnlockAvatar[3] = true;
		Save.itemUnlockCarriage[2] = true;
		Open();
		AudioBank bank = AudioManager.Instance.getAudioBank();

		// Scrolling passes the locked avatars 1 and 2, then stops on the owned 3.
		Scroll(custom.avatarIconScrollContainer, 4);
		// Screen 4 holds item 3, because screen index is item id + 1, and the box equips it since
		// item 3 is unlocked.
		Assert.Equal(3, (int) Save.itemEquippedAvatar);
		// A successful change leaves the error label's text null.
		Assert.Null(avatarBox.itemErrorTextLabel.text);
		Assert.Contains(bank.sfxCustomizeChangeSuccess, heard.played);
		preview.characterAnimatorController.setSpriteMoving(1); // the Move animation's frame event
		// With avatar 3 equipped, frame 1 of the moving animation uses the RUN_2 sprite. The
		// carriage at frame 0 below uses its _1 sprite.
		Assert.Equal("3_LEFT_RUN_2", preview.character.sprite.name);

		Scroll(custom.carriageIconScrollContainer, 3);
		Assert.Equal(2, (int) Save.itemEquippedCarriage);
		preview.carriageAnimatorController.setSpriteMoving(0);
		Assert.Equal("CAR_2_LEFT_1", preview.carriage.sprite.name);

		// A locked avatar is refused and the equipped one stays.
		Scroll(custom.avatarIconScrollContainer, 5);
		// Screen 5 is avatar 4, which is not unlocked here, so the box shows the locked error at
		// full alpha and keeps avatar 3.
		Assert.Equal("Item Locked!", avatarBox.itemErrorTextLabel.text);
		Assert.Equal(1f, avatarBox.itemErrorCanvasGroup.alpha);
		Assert.Equal(3, (int) Save.itemEquippedAvatar);
		Assert.Contains(bank.sfxCustomizeChangeLocked, heard.played);

		// The save button keeps the choice.
		new GameObject("SaveButton").AddComponent<ButtonSaveData>().OnClick();
		Assert.Empty(Engine.Exceptions);
		Restart();
		Assert.Equal(3, (int) Save.itemEquippedAvatar);
		Assert.Equal(2, (int) Save.itemEquippedCarriage);
	}

	[Fact]
	public void TheBoxesWorkAgainAfterTheMenuIsDisabledAndEnabled() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Save.itemUnlockAvatar[3] = true;
		Open();
		// Disabling and enabling the menu object runs any OnDisable and OnEnable handlers; the
		// scroll afterwards must still equip item 3.
		custom.gameObject.SetActive(false);
		custom.gameObject.SetActive(true);
		Scroll(custom.avatarIconScrollContainer, 4);
		Assert.Equal(3, (int) Save.itemEquippedAvatar);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ListsHoldEightItemsAndStartAtTheEquippedOnes() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Save.itemUnlockAvatar[2] = true;
		Save.itemEquippedAvatar = 2;
		Save.itemUnlockCarriage[1] = true;
		Save.itemEquippedCarriage = 1;
		Open();
		VerticalScrollSnap avatars = custom.avatarIconScrollContainer, carriages = custom.carriageIconScrollContainer;
		Assert.Equal(8, avatars.ScreensContainer.childCount);
		Assert.Equal(8, carriages.ScreensContainer.childCount);
		// Item id 2 is the third (1-based) screen.
		Assert.Equal(3, avatars.getCurrentScreenIndex());
		// Screen 3 is page 2, which PageStack put at y -200, so the container moves up by (3 - 1)
		// × 100 = 200 to centre it.
		Assert.Equal(200f, avatars.ScreensContainer.localPosition.y);
		// The carriage list opens at screen 2, for equipped carriage 1.
		Assert.Equal(2, carriages.getCurrentScreenIndex());

		Assert.Equal("5_LEFT_RUN_1", Node(avatars, 5).itemImage.sprite.name);
		Assert.Equal("CAR_5_LEFT_1", Node(carriages, 5).itemImage.sprite.name);
		// Unlocked items are tinted white and locked ones black: avatars 0 and 2 are owned and 1
		// is not, and carriage 2 is not owned.
		Assert.Equal(new[] { Color.white, Color.black, Color.white }, new[] { Node(avatars, 0).itemImage.color, Node(avatars, 1).itemImage.color, Node(avatars, 2).itemImage.color });
		Assert.Equal(Color.black, Node(carriages, 2).itemImage.color);

		// Opening on the equipped items changes nothing and makes no sound; the preview shows them.
		Assert.Equal(2, (int) Save.itemEquippedAvatar);
		Assert.Equal(1, (int) Save.itemEquippedCarriage);
		Assert.DoesNotContain(AudioManager.Instance.getAudioBank().sfxCustomizeChangeSuccess, heard.played);
		Assert.Equal("2_LEFT_RUN_1", preview.character.sprite.name);
		Assert.Equal("CAR_1_LEFT_1", preview.carriage.sprite.name);
		// On open, the preview's character animator is in its Move state.
		Assert.Equal("Move", preview.characterAnimator.currentState);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LeavingReturnsToTheEquippedItemAndReturningRetintsUnlocks() {
		PlayerDataManager.Instance.playerData.isFtueComplete = true;
		Open();
		VerticalScrollSnap avatars = custom.avatarIconScrollContainer;
		// Screen 3 is avatar 2, which is locked in this test, so the error shows.
		Scroll(avatars, 3);
		Assert.Equal("Item Locked!", avatarBox.itemErrorTextLabel.text);
		Go("titleMenu");
		Engine.RunSeconds(2f);
		// Leaving the menu snaps the list back to the equipped avatar 0, which is screen 1 at
		// position 0.
		Assert.Equal(1, avatars.getCurrentScreenIndex());
		Assert.Equal(0f, avatars.ScreensContainer.localPosition.y);
		Assert.Equal(0, (int) Save.itemEquippedAvatar);

		// An avatar won from the chest elsewhere shows in colour when the menu is next shown.
		PlayerDataManager.Instance.unlockChestItem(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 4, 5));
		// The new unlock is not shown until the menu is shown again: the node for avatar 4 stays
		// black until the move back to upgradeMenu.
		Assert.Equal(Color.black, Node(avatars, 4).itemImage.color);
		Go("upgradeMenu");
		Assert.Equal(Color.white, Node(avatars, 4).itemImage.color);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TutorialStep5PointsAtTheCosmeticsUntilTheListIsScrolled() {
		PlayerDataManager.Instance.playerData.currentFtueStep = 5;
		Open();
		// At step 5, opening the menu spawns this pointer under the menu manager.
		Transform pointer = menus.manager.transform.Find("FTUE-Step04-ChangeCosmetic(Clone)");
		Assert.NotNull(pointer);
		// scrollDown is called on the box directly, and one frame later the pointer has been
		// destroyed.
		avatarBox.scrollDown();
		Engine.RunFrame();
		Assert.True(pointer == null);
		Assert.Empty(Engine.Exceptions);
		Restart();
		// After Restart the step reads 6, so scrolling saved the advance.
		Assert.Equal(6, PlayerDataManager.Instance.playerData.currentFtueStep);
	}
}

// Stands in for the scroll content's layout group: page i sits one page (100) below page 0.
public class PageStack : MonoBehaviour {
	void Start() {
		// Positions are set once, in Start, with child i at y = -100 × i. For example, page 2 goes
		// to -200, which is why scrolling to screen 3 moves the container to +200.
		for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).localPosition = new Vector3(0, -100 * i, 0);
	}
}
