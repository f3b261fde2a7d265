/*
 * Runs the reveal of a newly unlocked avatar or carriage skin in a dialog, using the same sprite
 * keys as the customisation menu. initItemImage stores the item and picks its sprite. animate
 * starts particles and a coroutine that plays the unlock sound and may advance the tutorial, and
 * setCharacterColor lightens the silhouette in steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogBoxNewItemUnlocked : DialogBox {

	public ChestUnlockable.ItemType itemType;
	public int itemId;
	public Transform itemNodeRoot;
	public Animator[] particleAnimator;
	public Image itemImage;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void initItemImage(ChestUnlockable.ItemType itmType, int itmId) {
		this.itemType = itmType;
		this.itemId = itmId;
		// Other item types keep the prefab's sprite.
		switch(itemType) {
		case ChestUnlockable.ItemType.AVATAR_SKIN:
			itemImage.sprite = SpriteCollection.Instance.getSprite(itemId + "_LEFT_RUN_1");
			break;
		case ChestUnlockable.ItemType.CARRIAGE_SKIN:
			itemImage.sprite = SpriteCollection.Instance.getSprite("CAR_" + itemId + "_LEFT_1");
			break;
		}
		animate();
	}

	public void animate() {
		if(itemImage != null) {
			itemImage.color = Color.black;
			for(int i=0; i<particleAnimator.Length; i++) {
				particleAnimator[i].Play("ParticlePlay");
			}
			StartCoroutine(playSoundEffect());
		}
	}

	private IEnumerator playSoundEffect() {
		// The unlock sound plays 1.8 s after animate. 0.6 s later, at tutorial step 4, the
		// customise prompt appears and step 5 is saved.
		yield return new WaitForSeconds(1.8f);
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiUnlock);
		yield return new WaitForSeconds(0.6f);
		if(!PlayerDataManager.Instance.playerData.isFtueComplete) {
			if(PlayerDataManager.Instance.playerData.currentFtueStep == 4) {
				MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step03-GoToCharCustomize", MenuManager.Instance.gameObject.transform);
				PlayerDataManager.Instance.playerData.currentFtueStep = 5;
				PlayerDataManager.Instance.savePlayerData();
			}
		}
	}

	public void setCharacterColor(int step) {
		// Steps 1 and 2 are dark greys and step 3 is untinted; other values change nothing.
		switch(step) {
		case 1:
			itemImage.color = new Color(0.15f,0.15f,0.15f,1f);
			break;
		case 2:
			itemImage.color = new Color(0.25f,0.25f,0.25f,1f);
			break;
		case 3:
			itemImage.color = new Color(1f,1f,1f,1f);
			break;
		}
	}
}
