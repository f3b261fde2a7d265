using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Opens the trivia dialog from the chest and fills it with a random unlocked character's question.
/// </summary>
public class TriviaManager : MonoBehaviour, SecondaryDialog {
    public Image dialogDimmer;
    public SpriteRenderer chestSpriteRenderer;
    public Transform uiRoot;
    public CanvasGroup canvasGroup;
    public PlazaTapSign tapSign;
    public TriviaPanel triviaPanel;

    private PlayerDataManager pdm;
    private Tweener chestClickTween;

    /// <summary>
    /// Constructing GameConfig here makes its static data ready before characterDictionary is read
    /// on click.
    /// </summary>
    private void Awake () {
        pdm = PlayerDataManager.Instance;

        // Force the GameConfig to load and constructor populated (Ipod touch fix).
        GameConfig gameConfig = new GameConfig();
    }

    // Use this for initialization
    void Start () {
    }

    void MenuActive () {
        // Show the blinking arrow after the intial animation to attract the player to tap it.
        showTriviaChestTapSignIfPossible();
    }

    private void OnEnable() {
        showTriviaPanel(false);
    }
    
    // Update is called once per frame
    void Update () {
    }
    
    public void showTriviaChestTapSignIfPossible () {
        tapSign.animateVisible(true);
    }
        
    /// <summary>
    /// True when some unlocked character within the trivia array has an unanswered question.
    /// </summary>
    public bool isTriviaQuestionAvailable () {
        for (int i = 0; i < pdm.securePlayerData.charactersUnlocked.Length; i++) {
            if ((bool)pdm.securePlayerData.charactersUnlocked[i] && 
            // Make sure the index is within the trivia array.
            i < pdm.securePlayerData.triviaCompleted.Length && 
 !(bool)pdm.securePlayerData.triviaCompleted[i]) {
                return true;
            }
        }

        return false;
    }

    public void showTriviaPanel(bool isVisible) {
        if (isVisible) {
            // Register a secondary dialog so that it will close first when back button is pressed.
            MenuManager.registerSecondaryDialog(this);

            canvasGroup.alpha = 1.0f;
            dialogDimmer.gameObject.SetActive(true);
            dialogDimmer.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            dialogDimmer.DOFade(0.6f, 0.25f);

            ((RectTransform)triviaPanel.gameObject.transform).DOAnchorPos(new Vector2(0, 0), 0.25f).SetEase(Ease.OutCirc);
        }
        else {
            MenuManager.unregisterSecondaryDialog(this);
            ((RectTransform)triviaPanel.gameObject.transform).anchoredPosition = new Vector2(0, -600);
            dialogDimmer.gameObject.SetActive(false);
            dialogDimmer.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        }
    }

    public void onChestClicked() {
        if (chestClickTween != null) {
            // Finishing the previous punch first keeps rapid taps from stacking scale offsets.
            chestClickTween.Complete();
        }

        chestClickTween = chestSpriteRenderer.gameObject.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.35f, 10, 1.0f);
        AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxTriviaClick);
        
        // Check if the MojoHelper has a first time user experience node to close and close it.
        MojoHelper.Instance.removeFtueNodes();

        // If there is a question available, get a random passenger character with an unanswered question.
        List<int> availableList = new List<int>();
        // Prefers unanswered questions; once none remain, every index in triviaCompleted becomes
        // eligible, so questions repeat.
        if (isTriviaQuestionAvailable()) {
            for (int i = 0; i < pdm.securePlayerData.charactersUnlocked.Length; i++) {
                if ((bool)pdm.securePlayerData.charactersUnlocked[i] && 
                // Make sure the index is within the trivia array.
                i < pdm.securePlayerData.triviaCompleted.Length && 
 !(bool)pdm.securePlayerData.triviaCompleted[i]) {
                    availableList.Add(i);
                }
            }
        }
        else {
            for (int i = 0; i < pdm.securePlayerData.triviaCompleted.Length; i++) {
                availableList.Add(i);
            }
        }

        // Stop the tap sign from animating, if one exists.
        tapSign.animateVisible(false);

        // Randomly pick an index to select a character.
        int index = availableList[UnityEngine.Random.Range(0, availableList.Count)];

        // Bring up the trivia panel to display a question.
        showTriviaPanel(true);
        // The picked index must be a key of characterDictionary.
        GameCharacter gameCharacter = GameConfig.characterDictionary[index];
        populateTriviaPanel(gameCharacter);
    }

    private void populateTriviaPanel (GameCharacter gameChar) {
        if (triviaPanel != null) {
            // Set focus character.
            triviaPanel.focalCharacterId = gameChar.charId;

            // Set Character avatar in the panel.
            triviaPanel.createPassengerCharacter(gameChar.charId);

            // Set Character Name to the panel.
            triviaPanel.titleText.text = "Trivia: " + gameChar.charName;

            // Set Question to the panel.
            triviaPanel.questionText.text = gameChar.question;

            // Set answer options.
            for(int i = 0; i < triviaPanel.answerText.Length; i++) {
                // Assumes gameChar.options has at least as many entries as there are answer
                // buttons.
                triviaPanel.answerText[i].text.text = gameChar.options[i];
            }

            // Set the correct answer id to the panel.
            triviaPanel.correctAnswer = gameChar.correctTriviaAnswerIndex;
        }
        else {
            MojoHelper.LogError("9001: An error occur creating the trivia panel.");
        }
    }

    /// <summary>
    /// Back button path for the registered secondary dialog.
    /// </summary>
    public void closeDialog () {
        triviaPanel.buttonClosePanel();
    }
}
