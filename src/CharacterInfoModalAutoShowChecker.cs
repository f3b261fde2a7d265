/*
 * When MenuActive runs, it takes the latest "charinfo_autodisplay" entry from the player data
 * queue and opens the character info modal for that id. It follows the same path as the
 * ButtonCharacterMoreInfo click, but without an unlock check.
 */
using UnityEngine;

public class CharacterInfoModalAutoShowChecker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void MenuActive() {
        // Reads the latest entry and then consumes it, so one queued id opens one modal; the value
        // is unboxed to int, so the queued object must be a boxed int.
        object messageValue = PlayerDataManager.Instance.getLatestMessageFromQueue("charinfo_autodisplay");
        if (messageValue != null) {
        	PlayerDataManager.Instance.consumeLatestMessageFromQueue("charinfo_autodisplay");
        	int id = (int)messageValue;

        	show(id);
        }
	}

	private void show(int characterId) {
		// Each step of the menu, "Scene Root" and StageMenuManager lookup is null-checked; if any
		// step fails, the queued message is already consumed and nothing shows.
		GameObject contents = MenuManager.Instance.getCurrentMenuContentRoot();
        
        if (contents != null) {
            Transform sceneRoot = contents.transform.FindChild("Scene Root");

            if (sceneRoot != null) {
                StageMenuManager stageMenuManager = sceneRoot.gameObject.GetComponent<StageMenuManager>();

                if (stageMenuManager) {
                    // Dimmer fades in before the modal is created on top of it.
                    stageMenuManager.dialogAnimator.Play("DialogDimmerFadeIn");

                    GameObject characterInfoPrefab = MojoHelper.Instance.createGameObjectPrefab("Prefabs/CharacterInfoModals/CI", stageMenuManager.uiRoot.transform);

                    CharacterInfoPanel charInfoPanel = characterInfoPrefab.GetComponent<CharacterInfoPanel>();
                    charInfoPanel.initInfo(characterId);

                    ButtonCloseCharacterMoreInfo closeButton = characterInfoPrefab.GetComponentInChildren<ButtonCloseCharacterMoreInfo>();

                    if (closeButton != null) {
                        // The close button gets the animator so closing the modal fades the dimmer
                        // out.
                        closeButton.dialogAnimator = stageMenuManager.dialogAnimator;
                    }
                }
            }
        }
	}
}
