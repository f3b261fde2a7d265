/*
 * Fills an info panel for one character and spawns a small wandering figure of that character
 * inside the panel. initInfo does all the work: it registers the panel as a secondary dialog,
 * reads the character from GameConfig.characterDictionary, picks a voice clip and sets up the
 * spawned PassengerCharacter. closeDialog later closes the panel by driving the panel's own close
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterInfoPanel : MonoBehaviour, SecondaryDialog {

	public int characterId;
	public Collider2D roamArea;
	public TextMeshProUGUI titleText;
	public Image infoPhoto;
	public TextMeshProUGUI infoText;

	private SpriteCollection spriteCollection;
	private PassengerCharacter pChar;
	public bool playVO = true;

	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Returns null when characterId has no entry in the dictionary, so callers must check before
	/// use.
	/// </summary>
	public GameCharacter getGameCharacter() {
		GameCharacter gc = null;
		if(GameConfig.characterDictionary.ContainsKey(characterId)) {
			gc = GameConfig.characterDictionary[characterId];
		}
		return gc;
	}

	public void initInfo(int charId) {
		MenuManager.registerSecondaryDialog(this);
		spriteCollection = SpriteCollection.Instance;
		VOAudioBank audioBank = VOAudioBank.Instance;

		this.characterId = charId;
		// For an unknown id the title, photo and text keep whatever the prefab held.
		GameCharacter gc = getGameCharacter();
		if(gc != null) {
			titleText.text = gc.charName;
			infoPhoto.sprite = spriteCollection.getSprite("PC_" + this.characterId);
			infoText.text = gc.backgroundInfo;
		}

		AudioClip voClip;
		// Any character that is not male, and an unknown one, gets a general female clip.
		if(gc != null && gc.gender == Gender.MALE) {
			voClip = AudioManager.Instance.getAudioBank().getRandomGeneralMale();
		}else {
			voClip = AudioManager.Instance.getAudioBank().getRandomGeneralFemale();
		}

		GameObject pcPrefab = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/PassengersUI/PC", roamArea.gameObject.transform);
		pChar = pcPrefab.GetComponent<PassengerCharacter>();
		if(pChar != null) {
			pChar.uid = characterId;
			// The figure is limited to this single collider and flagged as UI. Speed 5 and 2
			// seconds per action set its pace, and its one voice clip is the one chosen above.
			pChar.roamArea = new Collider2D[1];
			pChar.roamArea[0] = roamArea;
			pChar.isUI = true;
			pChar.speed = 5f;
			pChar.delayPerAction = 2f;
			pChar.voClip = new AudioClip[1];
			pChar.voClip[0] = voClip;
			pChar.randomMove();
			if(playVO) {
				pChar.playVO();
			}
		}
		pChar.gameObject.transform.position = roamArea.gameObject.transform.position;
		pChar.gameObject.transform.localScale = new Vector3(1.85f, 1.85f, 1);
	}

	public void closeDialog() {
		
		// Unity's overloaded equality makes this true once the component has been destroyed, so a
		// late call does nothing.
		if(this == null) {
			return;
		}

		if(this.gameObject != null) {
			ButtonCloseCharacterMoreInfo btnClose = this.gameObject.GetComponentInChildren<ButtonCloseCharacterMoreInfo>();
			if(btnClose != null) {
				// The close component's OnClick runs first, then every listener on its Button, as
				// a real click would.
				btnClose.OnClick();
				Button btnCloseButton = btnClose.GetComponentInChildren<Button>();
				if(btnCloseButton != null) {
					btnCloseButton.onClick.Invoke();
				}
			}
		}
	}
}
