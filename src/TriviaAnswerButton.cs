/*
 * One answer option in a trivia panel. A click reports buttonId to the panel, locks the panel
 * against further answers and dims this button's text; each enable restores the text colour and
 * the click state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriviaAnswerButton : MonoBehaviour {
    public TriviaPanel triviaPanel;
    public int buttonId;
    public TMPro.TextMeshProUGUI text;

    private Button button;
    private bool isClicked;
    private Color? originalColor;
    
    // Use this for initialization
    void Start () {
    }

    private void OnEnable () {
        resetState();
    }

    private void OnDisable () {
    }

    public void resetState () {
        if (button == null) {
            button = gameObject.GetComponent<Button>();
        }

        // The colour is captured only on the first reset, before any dimming, so later resets
        // restore the undimmed colour instead of a faded one.
        if (originalColor == null) {
            originalColor = text.color;
        }
        text.color = (Color)originalColor;

        // Reset state.
        isClicked = false;
    }

    // Update is called once per frame
    void Update () {
    }

    public void OnClick() {
        if (isClicked || triviaPanel.isOptionsPanelLocked) {
            return;
        }

        triviaPanel.onAnswerClicked(buttonId);
        isClicked = true;

        // Locking the shared panel makes the other answer buttons ignore clicks as well.
        triviaPanel.isOptionsPanelLocked = true;
        Color fade = text.color;
        fade.a = 0.45f;
        text.color = fade;
    }
}
