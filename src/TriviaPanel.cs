/*
 * Runs the trivia question panel. An answer click locks the options and plays a dimmer-and-scale
 * reveal. A wrong answer re-opens the answers. A right answer records the trivia as completed,
 * awards a key, and flies a copy of the trivia icon to the key counter. After that, tryOpenChest
 * spends keys on the current chest item if enough are held, plays the unlock sequence and saves.
 * resetState is the shared return point: OnEnable, closing the panel and the chest path all call
 * it to refresh the key label, hide the result groups, re-enable the buttons and hide the panel.
 * Player progress lives in PlayerDataManager's securePlayerData, which checkForBuggedTriviaChest
 * may rewrite before each reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class TriviaPanel : MonoBehaviour
{

    //Inspector References: ---------------------------------------------------------------------

    public TriviaManager triviaManager;
    public TriviaChest triviaChest;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI questionText;
    /// <summary>
    /// Answer buttons in order; an option number n maps to element n - 1.
    /// </summary>
    public TriviaAnswerButton[] answerText;
    public Collider2D characterCollider;

    /// <summary>
    /// Option number of the right answer, compared against the 1-based option passed to
    /// onAnswerClicked.
    /// </summary>
    public int correctAnswer = 0;

    public Transform uiRoot;
    public Image dialogDimmer;
    public CanvasGroup triviaPanelGroup;
    public CanvasGroup answerButtonsGroup;
    public CanvasGroup resultGroupCorrect;
    public CanvasGroup resultGroupIncorrect;
    public Image triviaIcon;
    public ParticleSystem triviaIconExplodeParticleEffect;
    public ParticleSystem triviaIconExplodeParticleLargeEffect;
    public ParticleSystem trivialChestShineParticleEffect;
    /// <summary>
    /// Set while an answer is being resolved; while true, buttonClosePanel does nothing. Cleared by
    /// resetState and by the wrong-answer handler.
    /// </summary>
    public bool isOptionsPanelLocked = false;
    /// <summary>
    /// Copy of triviaIcon that flies to the key panel; destroyed when its move finishes.
    /// </summary>
    private GameObject  triviaIconDuplicate;
    /// <summary>
    /// Passenger shown in the panel; replaced by each createPassengerCharacter call and destroyed
    /// by resetState.
    /// </summary>
    private GameObject pCharObj;

    public TextMeshProUGUI keyAmountTextLabel;
    public RectTransform keyAmountPanelRectTransform;

    private PlayerDataManager pdm;
    /// <summary>
    /// Current chest item as cached by resetState; null when the chest is empty.
    /// </summary>
    private ChestUnlockable chestItem;
    /// <summary>
    /// Index into triviaCompleted that a correct answer marks done.
    /// </summary>
    public int focalCharacterId;
    private GameObject characterInfoPanel;
    private bool isChestEmpty;
    private AudioManager audioManager;
    private AudioBank audioBank;


    private void Awake()
    {
        // Cached in Awake, which runs before OnEnable, so resetState can use them on the first
        // enable.
        this.pdm = PlayerDataManager.Instance;
        this.audioManager = AudioManager.Instance;
        this.audioBank = this.audioManager.getAudioBank();
    }


    void Start ()
    {

    }


    private void OnEnable()
    {
        resetState ();
    }
    
	void Update ()
    {
	
	}


    /// <summary>
    /// Entry point for answer buttons; option is 1-based.
    /// </summary>
    public void onAnswerClicked(int option)
    {
        StartCoroutine ( showResults (option));
    }


    public void createPassengerCharacter(int characterId)
    {
        // Only one passenger at a time: the previous one is removed first.
        if (this.pCharObj != null)
        {
            Destroy (this.pCharObj);
        }

        AudioClip voClip = null;
        GameCharacter pChar = null;

        if ( GameConfig.characterDictionary.ContainsKey(characterId)) {
            pChar = GameConfig.characterDictionary [ characterId ];
        }

        // An id absent from characterDictionary leaves voClip null, and the passenger is still
        // created with that null clip in its list.
        if ( pChar != null ) {

            if ( pChar.gender == Gender.MALE ) {
                voClip = AudioManager.Instance.getAudioBank().getRandomGeneralMale ();
            }
            else {
                voClip = AudioManager.Instance.getAudioBank().getRandomGeneralFemale ();
            }

        }

        // Spawned as a child of the collider's object and moved to its position, then scaled to
        // 1.85 for the panel.
        this.pCharObj = MojoHelper.Instance.createGameObjectPrefab ("Prefabs/Game/PassengersUI/PC", this.characterCollider.gameObject.transform);
        this.pCharObj.name = "PC_" + characterId + "_v2";
        this.pCharObj.transform.position = this.characterCollider.gameObject.transform.position;
        this.pCharObj.transform.localScale = new Vector3 (1.85f, 1.85f, 1f);


        var pAI = this.pCharObj.GetComponentInChildren<PassengerCharacter> ();


        if (pAI != null)
        {
            pAI.uid = characterId;
            // Roaming is confined to the panel's collider and the passenger is flagged as UI.
            pAI.roamArea = new Collider2D[] { characterCollider };
            pAI.isUI = true;
            pAI.voClip = new AudioClip[] { voClip };
            pAI.speed = 5.0f;
            pAI.delayPerAction = 2.0f;
            pAI.randomMove ();
            pAI.playVO ();
        }


    }


    public IEnumerator showResults( int option )
    {

        // Stays locked through the reveal; only resetState or the wrong-answer handler release it.
        this.isOptionsPanelLocked = true;

        if (option != this.correctAnswer)
        {
            // A floating cross or check is spawned on the chosen button.
            MojoHelper.Instance.createGameObjectPrefab ("Prefabs/Game/Trivia/TriviaFloatingCross", this.answerText [ option - 1 ].gameObject.transform);
        }
        else
        {
            MojoHelper.Instance.createGameObjectPrefab  ("Prefabs/Game/Trivia/TriviaFloatingCheck" , this.answerText [ option - 1 ].gameObject.transform);
        }

        AudioManager.playOneShot(this.audioBank.sfxSelectItemPanel);

        float duration = 0.5f;
        var dg = this.dialogDimmer;
        // Two 0.5 s steps: the dimmer fades in while the chosen button grows to 1.25, then the
        // dimmer fades out while every button shrinks to 0.8, 1 s in total, which the wait below
        // matches.
        var seq = DOTween.Sequence();
        seq.Append (dg.DOFade(1.0f, duration));
        seq.Join ( this.answerText[option-1].gameObject.transform.DOScale(new Vector3( 1.25f,1.25f,1.25f), duration).SetEase(Ease.InOutCubic)  );
        seq.Append(dg.DOFade(0.0f, duration));
       
        for (int i = 0; i < this.answerText.Length; i++)
        {
            seq.Join(this.answerText[i].gameObject.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), duration).SetEase(Ease.InOutCubic));
        }
        seq.Play();


        // After the reveal the result shows; a right answer marks the trivia done and flies a key to
        // the key panel, then tries the chest. A wrong one unlocks the remaining answers.
        yield return new WaitForSeconds(duration * 2);
        bool isCorrect = option == this.correctAnswer;
        if (isCorrect)
        {
            // Progress is written before any animation; tryOpenChest saves it later in the
            // correct-answer path.
            this.pdm.securePlayerData.triviaCompleted [ this.focalCharacterId ] = true;
            this.pdm.securePlayerData.keysObtained = (int)this.pdm.securePlayerData.keysObtained + 1;
        }
        // Buttons are hidden and the matching result group is shown for 1.5 s.
        answerButtonsGroup.gameObject.SetActive (false);
        (isCorrect ? resultGroupCorrect : resultGroupIncorrect).gameObject.SetActive (true);
        yield return new WaitForSeconds(1.5f);
        if (!isCorrect)
        {
            onResultsFadeOutIncorrectComplete ();
            yield break;
        }
        // The icon copy is made first, and resetState(false) leaves the key label untouched, so
        // the old count stays visible until the icon lands.
        this.triviaIconDuplicate = createTriviaKeyIcon ();
        onResultsFadeOutCorrectComplete ();
        // The flight takes the same 0.5 s; its completion continues the chain in
        // onTriviaKeyIconAnimateComplete.
        this.triviaIconDuplicate.transform.DOMove (keyAmountPanelRectTransform.position, duration).OnComplete (onTriviaKeyIconAnimateComplete);

    }


    /// <summary>
    /// Copies triviaIcon under uiRoot with centred anchors and the original's world position, so
    /// the flight starts where the icon sits.
    /// </summary>
    private GameObject createTriviaKeyIcon()
    {
        GameObject newObj = Instantiate(this.triviaIcon.gameObject);
        newObj.gameObject.transform.SetParent(this.uiRoot);
        newObj.gameObject.transform.localScale = Vector3.one;
        RectTransform rect = newObj.transform as RectTransform;
        rect.anchorMax = new Vector2(0.5f, 0.5f);
        rect.anchorMin = new Vector2(0.5f, 0.5f);
        newObj.gameObject.transform.position = this.triviaIcon.gameObject.transform.position;
        return newObj;

    }

    /// <summary>
    /// Acts only once every entry of triviaCompleted is true and a current chest item exists. It
    /// then reopens trivia so the keys still obtainable match the keys that locked avatar and
    /// carriage items need. Example: 10 trivia done, locked items needing 5 and 3 keys, 2 keys
    /// held: 8 - 2 = 6, so entries 9 down to 4 are set back to false. A result of zero or less
    /// reopens nothing, but the data is still saved.
    /// </summary>
    public void checkForBuggedTriviaChest()
    {
        // Count how many trivias are completed.
        int completedTriviaCount = 0;
        for (int i=0; i < this.pdm.securePlayerData.triviaCompleted.Length; i++)
        {
            if (this.pdm.securePlayerData.triviaCompleted [ i ] == true)
            {
                completedTriviaCount++;
            }
        }

        // Return while any trivia is still open.
        if (completedTriviaCount < this.pdm.securePlayerData.triviaCompleted.Length )
        {
            return;
        }


        // All trivia completed. Check the chest.
        var triviaChestItem = GameConfig.getCurrentChestUnlockable ();
        if (triviaChestItem == null)
        {
            return;
        }

        // Count the total keys required to open all the pieces.
        var totalKeysNeededToUnlockItems = 0;
        // Only AVATAR_SKIN and CARRIAGE_SKIN items count here. Ids beyond the unlock arrays are skipped
        // rather than indexed.
        for (int i = 0; i < GameConfig.chestUnlockableItems.Count; i++)
        {

            ChestUnlockable cu = GameConfig.chestUnlockableItems [ i ];


            if ( cu.itemType == ChestUnlockable.ItemType.AVATAR_SKIN)
            {
                if (cu.itemId < this.pdm.securePlayerData.itemUnlockAvatar.Length)
                {
                    if (this.pdm.securePlayerData.itemUnlockAvatar [ cu.itemId ] == false)
                    {
                        totalKeysNeededToUnlockItems += cu.keysNeeded;
                    }
                }
            }
            else if ( cu.itemType == ChestUnlockable.ItemType.CARRIAGE_SKIN)
            {
                if (cu.itemId < this.pdm.securePlayerData.itemUnlockCarriage.Length)
                {
                    if (this.pdm.securePlayerData.itemUnlockCarriage [ cu.itemId ] == false)
                    {
                        totalKeysNeededToUnlockItems += cu.keysNeeded;
                    }
                }
            }


        }


        // -keysObtained  (this will work out the keys obtained from trivia only)
        totalKeysNeededToUnlockItems = totalKeysNeededToUnlockItems - (int)pdm.securePlayerData.keysObtained;

        var reopenedCount = 0;
        // Walks from the last entry backwards and stops once reopenedCount reaches the shortfall.
        for (int i=this.pdm.securePlayerData.triviaCompleted.Length-1; i>=0;i--)
        {
            if (reopenedCount < totalKeysNeededToUnlockItems)
            {
                this.pdm.securePlayerData.triviaCompleted[i] = false;
            }
            else
            {
                break;
            }

            reopenedCount ++;
        }

        pdm.savePlayerData ();
    }

    /// <summary>
    /// When updateKeyLabel is false the label keeps its text, so a pending key flight can refresh
    /// it later with a full reset.
    /// </summary>
    public void resetState(bool updateKeyLabel=true)
    {
        checkForBuggedTriviaChest ();
        // Item 0 of each unlock list is set to unlocked on every reset.
        this.pdm.securePlayerData.itemUnlockAvatar [ 0 ] = true;
        this.pdm.securePlayerData.itemUnlockCarriage [ 0 ] = true;

        this.isOptionsPanelLocked = false;
        var keysNeeded = 0;

        //Chest level update.
        this.chestItem = GameConfig.getCurrentChestUnlockable ();
        if (this.chestItem != null)
        {
            keysNeeded = this.chestItem.keysNeeded;
            this.isChestEmpty = false;
        }
        else {
            this.isChestEmpty = true;
        }

        if ( updateKeyLabel )
        {
            if ( !this.isChestEmpty )
            {
                // Shows held over needed keys; for example, 2 held for a 5-key item gives "2/5".
                this.keyAmountTextLabel.text = pdm.securePlayerData.keysObtained + "/" + keysNeeded;
                this.keyAmountTextLabel.color = Color.white;
            }
            else
            {
                // No chest item left: a gold "FIN!" replaces the count.
                this.keyAmountTextLabel.text = "FIN!";
                this.keyAmountTextLabel.color = new Color (0.88f, 0.71f, 0.34f, 1f);
            }
         
        }

	    dialogDimmer.gameObject.SetActive (false);
        resultGroupCorrect.gameObject.SetActive (false);
        resultGroupIncorrect.gameObject.SetActive (false);
        answerButtonsGroup.gameObject.SetActive (true);
        answerButtonsGroup.alpha = 1.0f;
       
        // Also hides this panel through TriviaManager; the passenger is destroyed below.
        this.triviaManager.showTriviaPanel ( false );

        for ( int i=0; i<this.answerText.Length; i++ )
        {
            answerText[i].resetState();
        }


        Destroy ( pCharObj );


    }


    private void onResultsFadeOutIncorrectComplete()
    {
        // Wrong answer: release the lock and show the answer buttons again at full alpha.
        this.isOptionsPanelLocked = false;

        resultGroupCorrect.gameObject.SetActive (false);
        resultGroupIncorrect.gameObject.SetActive (false);
        answerButtonsGroup.gameObject.SetActive (true);
        answerButtonsGroup.alpha = 1.0f;
    }


    private void onResultsFadeOutCorrectComplete()
    {
        // Reset without the key label so the pending key flight updates it.
        this.triviaManager.showTriviaChestTapSignIfPossible ();
        resetState (false);
        
    }


    private void onTriviaKeyIconAnimateComplete()
    {
        Vector3 iconPos = this.triviaIconDuplicate.transform.position;
        Destroy (this.triviaIconDuplicate);
        // The full reset refreshes chestItem and the label with the new key count. The dimmer,
        // which resetState switched off, is turned back on for the chest sequence.
        resetState ();
        dialogDimmer.gameObject.SetActive (true);
        keyAmountPanelRectTransform.DOPunchScale (new Vector3 (0.12f, 0.12f, 0.12f), 0.2f, 1, 1f);

        // Update the label if chest item is enough to open the chest.
        if (this.chestItem != null && pdm.securePlayerData.keysObtained >= chestItem.keysNeeded )
        {
            this.keyAmountTextLabel.color = new Color (0.88f, 0.71f, 0.34f, 1f);
        }




        // Particle effect on the key icon.
        this.triviaIconExplodeParticleEffect.gameObject.transform.position = iconPos;
        // Stop before Play restarts the burst at the icon's landing spot.
        this.triviaIconExplodeParticleEffect.Stop ();
        this.triviaIconExplodeParticleEffect.Play ();

        // Check chest logic after some time.
        StartCoroutine(tryOpenChest ()) ;
    }


    private IEnumerator tryOpenChest()
    {
        triviaManager.tapSign.animateVisible (false);

        // Requires a chest item, enough keys and a successful unlockChestItem. Otherwise no wait
        // happens, and the coroutine goes straight to saving and resetState.
        if (this.chestItem != null && this.pdm.securePlayerData.keysObtained >= this.chestItem.keysNeeded)
        {

            if (this.pdm.unlockChestItem ( this.chestItem ))
            {
                AudioManager.playOneShot ( this.audioBank.sfxTriviaUnlockTreasure );

                this.trivialChestShineParticleEffect.Stop();
                // Waits of 0.8, 0.75 and 1.1 s space out the shine stop, chest animation, large
                // burst and dialog.
                yield return new WaitForSeconds ( 0.8f );

                this.triviaChest.playUnlockAnimation ();
                yield return new WaitForSeconds( 0.75f );


                this.triviaIconExplodeParticleLargeEffect.Play ();
                yield return new WaitForSeconds ( 1.10f );

                // Show dialog
                string dialogText = string.Empty;
                if ( this.chestItem.itemType == ChestUnlockable.ItemType.AVATAR_SKIN)
                {
                    dialogText = "You have obtained a new Avatar!";
                }

                if ( this.chestItem.itemType == ChestUnlockable.ItemType.CARRIAGE_SKIN)
                {
                    dialogText = "You have obtained a new Carriage!";
                }

                if ( this.chestItem.itemType == ChestUnlockable.ItemType.CHARACTER)
                {
                    dialogText = "You have obtained a new Character!";
                }

                DialogManager.Instance.showMessageItemUnlocked ("Chest Item Unlocked!"
                    , dialogText
                    , this.chestItem.itemType
                    , this.chestItem.itemId
                    , "Close"
                    , "Change"
                    , onDialogClose);


                if (this.pdm.googleAnalytics != null)
                    this.pdm.googleAnalytics.LogEvent ("Trivia", "Item Unlocked", this.chestItem.itemType.ToString(), this.chestItem.itemId );

                // Spent keys are removed after the dialog opens; for example, 6 held for a 4-key
                // item leaves 2.
                this.pdm.securePlayerData.keysObtained = (int)this.pdm.securePlayerData.keysObtained - this.chestItem.keysNeeded;

            }
        }

        this.triviaManager.showTriviaChestTapSignIfPossible ();
        // Saves whether or not an item was unlocked, then resets, which picks up the next chest
        // item.
        this.pdm.savePlayerData ();
        resetState ();
    }

    private void onDialogClose( int buttonIndex, string buttonText)
    {
        // Button index 1 opens the upgrade menu, passing the Button found on the object named
        // upgradeBtn, or null if none is found.
        if ( buttonIndex == 1 )
        {
            GameObject btnUpgrade = GameObject.Find ( "upgradeBtn" );
            Button upgradeButton = null;
            if (btnUpgrade != null)
            {
                upgradeButton = btnUpgrade.GetComponent<Button> ();
            }

            MenuManager.Instance.go ( "upgradeMenu", upgradeButton );
        }
    }


    public void buttonClosePanel()
    {
        // Closing is blocked during FTUE step 4 and while an answer is being resolved.
        if (this.pdm.playerData.isFtueComplete == false)
        {
            if (PlayerDataManager.Instance.playerData.currentFtueStep == 4)
            {
                return;
            }
        }
            
        if ( this.isOptionsPanelLocked == false)
        {
            triviaManager.showTriviaChestTapSignIfPossible ();
            triviaManager.showTriviaPanel ( false );
            this.resetState();
        }
    }

    private void onHintPanelHide()
    {
        Destroy (this.characterInfoPanel);
    }
}
