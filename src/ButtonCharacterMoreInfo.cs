/*
 * Button that shows a character's portrait once that character is unlocked and, on click, opens
 * the character info modal over the stage menu. Start caches player data, the button's own Image
 * with its original background, and the child Image named "char_sprite". Only after that does it
 * call refreshButtonImage, which needs them. OnClick relies on the isUnlocked value from the last
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCharacterMoreInfo : MonoBehaviour {

    /// <summary>
    /// -1 means no character and is treated as locked.
    /// </summary>
    public int characterId = -1;
    public Sprite characterSprite;
    public Sprite altBgSprite;
    public Transform uiRoot;

    private PlayerDataManager pdm;
    private Image buttonCanvas;
    private Image characterCanvas;
    private Sprite originalBgSprite;
    private bool isUnlocked;
    /// <summary>
    /// When set, the portrait is shown and the modal opens whatever the unlock state.
    /// </summary>
    public bool isDebug;
    private SpriteCollection spriteCollection;

	// Use this for initialization
	void Start () {
        pdm = PlayerDataManager.Instance;
        pdm.getPlayerData();
        spriteCollection = SpriteCollection.Instance;

        buttonCanvas = gameObject.GetComponent<Image>();
        originalBgSprite = buttonCanvas.sprite;

        // GetComponentsInChildren also returns this object's own Image, so the name match is what
        // picks the portrait.
        Image[] imageComponents = gameObject.GetComponentsInChildren<Image>();
        for (int i = 0; i < imageComponents.Length; i++) {
            if (imageComponents[i].gameObject.name == "char_sprite") {
                characterCanvas = imageComponents[i];
                break;
            }
        }

        refreshButtonImage();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void refreshButtonImage() {
        
        // Checks only the upper bound; an id at or past the array length logs an error and leaves
        // the button unchanged, while -1 passes through to the next check.
        if (characterId >= pdm.securePlayerData.charactersUnlocked.Length) {
            MojoHelper.LogError("Character Id (" + characterId + ") cannot be found.");
            return;
        }

        if (characterId == -1) {
            isUnlocked = false;
        }
        else {
            isUnlocked = (bool)pdm.securePlayerData.charactersUnlocked[characterId];
        }

        if (isUnlocked == true || isDebug == true) {
            buttonCanvas.sprite = altBgSprite;

            // Sprite key is built from the id, e.g. id 3 gives "3_LEFT_WALK_1".
            characterCanvas.sprite = spriteCollection.getSprite(characterId + "_LEFT_WALK_1");

            // Opaque white so the sprite shows its own colors.
            characterCanvas.color = new Color(1f, 1f, 1f, 1f);
            characterCanvas.gameObject.SetActive(true);
        }
        else {
            // Locked: restores the background cached in Start and hides the portrait.
            buttonCanvas.sprite = originalBgSprite;
            characterCanvas.gameObject.SetActive(false);
        }
    }

	public void OnClick () {
        
        // Uses isUnlocked from the last refreshButtonImage call, not fresh player data.
        if (isUnlocked == true || isDebug == true) {
            GameObject contents = MenuManager.Instance.getCurrentMenuContentRoot();
        
            if (contents != null) {
                // Each step of the lookup chain is null-checked; if any step fails, the click does
                // nothing.
                Transform sceneRoot = contents.transform.FindChild("Scene Root");

                if (sceneRoot != null) {
                    StageMenuManager stageMenuManager = sceneRoot.gameObject.GetComponent<StageMenuManager>();

                    if (stageMenuManager) {
                        // Dimmer fades in before the modal is created on top of it.
                        stageMenuManager.dialogAnimator.Play("DialogDimmerFadeIn");

                        // Modal is instantiated under the stage menu's uiRoot and filled by
                        // initInfo for this id.
                        GameObject characterInfoPrefab = MojoHelper.Instance.createGameObjectPrefab("Prefabs/CharacterInfoModals/CI", stageMenuManager.uiRoot.transform);

                        CharacterInfoPanel charInfoPanel = characterInfoPrefab.GetComponent<CharacterInfoPanel>();
                        charInfoPanel.initInfo(characterId);

                        ButtonCloseCharacterMoreInfo closeButton = characterInfoPrefab.GetComponentInChildren<ButtonCloseCharacterMoreInfo>();

                        if (closeButton != null) {
                            // The close button gets the same animator so it can fade the dimmer
                            // back out.
                            closeButton.dialogAnimator = stageMenuManager.dialogAnimator;
                        }
                    }
                }
            }
        }
	}
}
