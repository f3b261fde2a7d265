/*
 * Turns a queued "char_unlocked" message into a "New Discovery!" dialog when the menu becomes
 * active, and reacts to the dialog's buttons. MenuActive parses the message and stores the
 * character id in characterId, which onDialogClose reads and then resets to -1. The View choice
 * opens a CharacterInfoPanel through showCharacterInfoModal, and the Close choice may advance the
 * tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterUnlockedMessageChecker : MonoBehaviour {

	private int characterId = -1;

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	void MenuActive() {
		object messageData = PlayerDataManager.Instance.getLatestMessageFromQueue("char_unlocked");
		if(messageData != null) {
			// The message leaves the queue before it is parsed, so a malformed one is dropped, not
			// retried.
			PlayerDataManager.Instance.consumeLatestMessageFromQueue("char_unlocked");
			string messageStr = (string) messageData;
			// Expects at least two '|' separated fields with the character id first; for example
			// "7|x" shows character 7, and the other fields are not read here.
			string[] messageArray = messageStr.Split(new char[]{'|'});
			if(messageArray.Length >= 2) {
				int charId = -1;
				if(int.TryParse(messageArray[0], out charId)) {
					characterId = charId;
					string charName = GameConfig.characterDictionary[characterId].charName;
					DialogManager.Instance.showMessageDualButtonsCharacterUnlocked("New Discovery!", charName, charId, "Close", "View", onDialogClose);
				}
			}
		}
	}

	private void onDialogClose(int buttonIndex, string buttonText) {
		if(buttonIndex == 1) {
			//open character album
			GameObject btnAlbum = GameObject.Find("albumBtn");
			Button albumButton = null;
			if(btnAlbum != null) {
				albumButton = btnAlbum.GetComponent<Button>();
			}
			// Index 1 opens the info modal for the character stored by MenuActive.
			showCharacterInfoModal(characterId);
		}else if(buttonIndex == 0) {
			if(!PlayerDataManager.Instance.playerData.isFtueComplete) {
				// Closing at tutorial step 2 shows the plaza prompt and saves step 3.
				if(PlayerDataManager.Instance.playerData.currentFtueStep == 2) {
					MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step01-GoToPlaza", MenuManager.Instance.gameObject.transform);
					PlayerDataManager.Instance.playerData.currentFtueStep = 3;
					PlayerDataManager.Instance.savePlayerData();
				}
			}
		}
		characterId = -1;
	}

	private void showCharacterInfoModal(int characterId) {
		// The content root, its "Scene Root" child and that child's StageMenuManager must all be
		// found, or no modal appears.
		GameObject contents = MenuManager.Instance.getCurrentMenuContentRoot();
		if(contents != null) {
			Transform sceneRoot = contents.transform.FindChild("Scene Root");
			if(sceneRoot != null) {
				StageMenuManager sceneMgr = sceneRoot.gameObject.GetComponent<StageMenuManager>();
				if(sceneMgr) {
					sceneMgr.dialogAnimator.Play("DialogDimmerFadeIn");
					GameObject charPanelInStage = MojoHelper.Instance.createGameObjectPrefab("Prefabs/CharacterInfoModals/CI", sceneMgr.uiRoot.transform);
					CharacterInfoPanel cip = charPanelInStage.GetComponent<CharacterInfoPanel>();
					cip.initInfo(characterId);
					ButtonCloseCharacterMoreInfo btnClose = charPanelInStage.GetComponentInChildren<ButtonCloseCharacterMoreInfo>();
					if(btnClose != null) {
						// The close button gets the same animator that faded the dimmer in.
						btnClose.dialogAnimator = sceneMgr.dialogAnimator;
					}
				}
			}
		}
	}
}
