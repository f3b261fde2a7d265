/*
 * Builds two scrollable lists of skin icons, one for driver avatars and one for carriages, and
 * keeps their look in step with what the player has unlocked and equipped. Start creates one icon
 * per skin into avatarList and carriageList, then sizes both scrollers and opens them on the
 * equipped items; refreshOptions later recolours the same nodes by index. The selector boxes are
 * switched off while the lists are built and whenever the object is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CustomizationMenuManager : MonoBehaviour
{

	public VerticalScrollSnap avatarIconScrollContainer;
	public VerticalScrollSnap carriageIconScrollContainer;

	public AvatarSelectorBox avatarSelectorBox;
	public AvatarSelectorBox carriageSelectorBox;

	private PlayerDataManager pdm;

	public SpriteCollection spriteCollection;

	private List<AvatarSelectorNode> avatarList;
	private List<AvatarSelectorNode> carriageList;

	// Use this for initialization
	void Start ()
	{
		pdm = PlayerDataManager.Instance;
		avatarList = new List<AvatarSelectorNode> ();
		carriageList = new List<AvatarSelectorNode> ();

		// Kept off until initData has run on both scrollers, then switched on below.
		avatarSelectorBox.isActivated = false;
		carriageSelectorBox.isActivated = false;

		loadCustomizationOptions ();

		avatarIconScrollContainer.Screens = GameConfig.TOTAL_DRIVER_SKINS;
		carriageIconScrollContainer.Screens = GameConfig.TOTAL_CARRIAGE_SKINS;

		// Equipped indices are zero-based and the scrollers receive them plus one; for example,
		// equipped avatar 2 starts on screen 3.
		avatarIconScrollContainer.StartingScreen = pdm.securePlayerData.itemEquippedAvatar + 1;
		carriageIconScrollContainer.StartingScreen = pdm.securePlayerData.itemEquippedCarriage + 1;

		avatarIconScrollContainer.initData ();
		carriageIconScrollContainer.initData ();

		avatarSelectorBox.isActivated = true;
		carriageSelectorBox.isActivated = true;

		spriteCollection = SpriteCollection.Instance;
	}

	// Update is called once per frame
	void Update ()
	{
	}

	private void MenuActive ()
	{
		// At tutorial step 5 the customise prompt is shown and step 6 is saved before the icons
		// are refreshed.
		if(!PlayerDataManager.Instance.playerData.isFtueComplete) {
			if(PlayerDataManager.Instance.playerData.currentFtueStep == 5) {
				MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step04-ChangeCosmetic", MenuManager.Instance.gameObject.transform);
				PlayerDataManager.Instance.playerData.currentFtueStep = 6;
				PlayerDataManager.Instance.savePlayerData();
			}
		}
		refreshOptions ();
	}

	private void MenuHide ()
	{
		// Moves both scrollers back to the equipped items, so browsing without equipping is not
		// kept for the next visit.
		avatarIconScrollContainer.GoToScreenIndex (pdm.securePlayerData.itemEquippedAvatar + 1);
		carriageIconScrollContainer.GoToScreenIndex (pdm.securePlayerData.itemEquippedCarriage + 1);
	}

	private void OnEnable ()
	{
		// Start switches the boxes on the first time; after OnDisable they are switched on here.
		if (avatarList != null) {
			avatarSelectorBox.isActivated = true;
			carriageSelectorBox.isActivated = true;
		}
	}

	private void OnDisable ()
	{
		avatarSelectorBox.isActivated = false;
		carriageSelectorBox.isActivated = false;
	}

	private void refreshOptions ()
	{
		// Relies on the lists holding exactly TOTAL_DRIVER_SKINS and TOTAL_CARRIAGE_SKINS nodes in
		// skin order, as loadCustomizationOptions builds them.
		for (int i = 0; i < GameConfig.TOTAL_DRIVER_SKINS; i++) {
			if (!pdm.isAvatarUnlocked (i)) {
				// Locked skins show as a black silhouette; white leaves the sprite untinted.
				avatarList [i].itemImage.color = Color.black;
			} else {
				avatarList [i].itemImage.color = Color.white;
			}
		}
		for (int i = 0; i < GameConfig.TOTAL_CARRIAGE_SKINS; i++) {
			if (!pdm.isCarriageUnlocked (i)) {
				carriageList [i].itemImage.color = Color.black;
			} else {
				carriageList [i].itemImage.color = Color.white;
			}
		}
	}

	private void loadCustomizationOptions ()
	{
		if (spriteCollection == null) {
			spriteCollection = SpriteCollection.Instance;
		}

		//load avatar characters
		for (int i = 0; i < GameConfig.TOTAL_DRIVER_SKINS; i++) {
			GameObject scrollObj = MojoHelper.Instance.createGameObjectPrefab ("Prefabs/UI/AvatarItemButton", avatarIconScrollContainer.ScreensContainer);
			scrollObj.name = "scrollcontent_" + i;
			AvatarSelectorNode node = scrollObj.GetComponentInChildren<AvatarSelectorNode> ();
			node.itemId = i;
			// Avatar sprites are keyed by skin index, so skin 3 uses "3_LEFT_RUN_1", while
			// carriage skin 3 uses "CAR_3_LEFT_1".
			node.itemImage.sprite = spriteCollection.getSprite (i + "_LEFT_RUN_1");

			if (!pdm.isAvatarUnlocked (i)) {
				node.itemImage.color = Color.black;
			} else {
				node.itemImage.color = Color.white;
			}
			avatarList.Add (node);
		}

		//load carriage skins
		for (int i = 0; i < GameConfig.TOTAL_CARRIAGE_SKINS; i++) {
			GameObject scrollObj = MojoHelper.Instance.createGameObjectPrefab ("Prefabs/UI/AvatarItemButton", carriageIconScrollContainer.ScreensContainer);
			scrollObj.name = "scrollcontent_" + i;
			AvatarSelectorNode node = scrollObj.GetComponentInChildren<AvatarSelectorNode> ();
			node.itemId = i;
			node.itemImage.sprite = spriteCollection.getSprite ("CAR_" + i + "_LEFT_1");

			if (!pdm.isCarriageUnlocked (i)) {
				node.itemImage.color = Color.black;
			} else {
				node.itemImage.color = Color.white;
			}
			carriageList.Add (node);
		}
	}
}
