/*
 * Closes the character info modal. It unregisters the panel as a secondary dialog, then destroys
 * or disables the parent of obj and fades the dimmer out. If the first-time flow is at step 2 on
 * the stage menu, it also shows the go-to-plaza hint and moves the flow to step 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCloseCharacterMoreInfo : MonoBehaviour {

    public GameObject obj;
    public bool isDisableInstead = false;
    public CharacterInfoPanel charInfoPanel;
    public Animator dialogAnimator;
    public bool isOpenViaTriviaPanel;

	// Use this for initialization
	void Start () {
        // With obj unset it becomes this button, so it is the button's parent (the modal) that
        // gets closed.
        if (obj == null) {
            obj = gameObject;
        }
        gameObject.transform.SetAsLastSibling();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick() {

        if (obj != null) {
            // Unregistering happens in every case; when the modal was opened via the trivia panel,
            // nothing else is done.
            MenuManager.unregisterSecondaryDialog(charInfoPanel);

            if (isOpenViaTriviaPanel == false) {
                if (isDisableInstead == false) {
                    Destroy(obj.transform.parent.gameObject);
                }
                else {
                    obj.transform.parent.gameObject.SetActive(false);
                }

                if (dialogAnimator != null) {
                    dialogAnimator.Play("DialogDimmerFadeOut");
                }

                // The step is saved as 3 right after the hint is created, so the hint appears only
                // once.
                if (MenuManager.Instance.getCurrentMenuContentRootName() == "stageMenu" && PlayerDataManager.Instance.playerData.isFtueComplete == false && PlayerDataManager.Instance.playerData.currentFtueStep == 2) {
                    MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step01-GoToPlaza", MenuManager.Instance.gameObject.transform);
                    PlayerDataManager.Instance.playerData.currentFtueStep = 3;
                    PlayerDataManager.Instance.savePlayerData();
                }
            }
        }
    }
}
