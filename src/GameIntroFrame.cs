/*
 * Runs the stage-intro banner: Start fills in the stage number and passenger objective from the
 * GameManager, animateExit slides the top and bottom panels apart and then hides the frame, and
 * reset puts them back using positions saved in Awake.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using DG.Tweening;
public class GameIntroFrame : MonoBehaviour {

    public GameManager gameManager;
    public TextMeshProUGUI stageTitleLabel;
    public TextMeshProUGUI mainObjectiveLabel;
    public RectTransform topPanel;
    public RectTransform bottomPanel;

    private Vector2 originalTopPanelAnchorPos;
    private Vector2 originalBotPanelAnchorPos;
    void Awake(){
        originalTopPanelAnchorPos = topPanel.anchoredPosition;
        originalBotPanelAnchorPos = bottomPanel.anchoredPosition;
    }
    void Start () {

        PlayerDataManager pdm = PlayerDataManager.Instance;

        // stageIdZeroIndex counts from zero, so index 0 is shown as Stage 1.
        stageTitleLabel.text = "Stage " + (this.gameManager.stageIdZeroIndex + 1);
        mainObjectiveLabel.text = "<color=#ffffff>Ferry at least</color> " + this.gameManager.objective1 + " <color=#ffffff>passengers</color>";
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    public void reset(){
        topPanel.anchoredPosition = originalTopPanelAnchorPos;
        bottomPanel.anchoredPosition = originalBotPanelAnchorPos;
        this.gameObject.SetActive(true);
    }

    public void animateExit(){
        // Offsets start from the current positions, so each call moves the panels another 120
        // units, and reset is needed between exits.
        Vector2 newTopPos = topPanel.anchoredPosition + new Vector2(0, 120);
        Vector2 newBtmPos = bottomPanel.anchoredPosition - new Vector2(0, 120);
        topPanel.DOAnchorPos(newTopPos, 1f, false).SetDelay(2f);
        bottomPanel.DOAnchorPos(newBtmPos, 1f, false).SetDelay(2f).OnComplete(onAnimateOver);
        StartCoroutine(playAudio());
    }

    IEnumerator playAudio(){
        // This wait matches the tweens' two-second SetDelay, so the sound plays as the panels
        // start moving.
        yield return new WaitForSeconds(2);
        AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxStartObjectiveScreen);
    }

    void onAnimateOver(){
        this.gameObject.SetActive(false);
    }
}
