/*
 * Binds a Toggle to the BGM or SFX setting. OnEnable copies the saved value into the toggle, and
 * OnClick writes the toggle back and saves. For BGM, OnClick also starts or stops the menu music.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggleAudio : MonoBehaviour {

    public enum AudioType {
        BGM,
        SFX
    }
    public AudioType audioType;
    private PlayerDataManager pdm;
    private AudioManager audioManager;
    private Toggle toggleUi;

    /// <summary>
    /// Runs on every enable, so the toggle re-syncs each time its panel opens; it also caches the
    /// references OnClick uses.
    /// </summary>
    void OnEnable() {
        pdm = PlayerDataManager.Instance;
        audioManager = AudioManager.Instance;
        toggleUi = gameObject.GetComponent<Toggle>();

        if (toggleUi != null) {
            if (audioType == AudioType.BGM) {
                toggleUi.isOn = pdm.playerData.settingBGM;
            }
            else if (audioType == AudioType.SFX) {
                toggleUi.isOn = pdm.playerData.settingSFX;
            }
        }
    }
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick() {
        if (audioType == AudioType.BGM) {
            pdm.playerData.settingBGM = toggleUi.isOn;
            // Turning BGM on restarts the menu track at once; turning it off stops playback.
            if (pdm.playerData.settingBGM == true) {
                audioManager.playBGM(audioManager.getAudioBank().bgmMenu, 0.6f, true);
            }
            else {
                audioManager.stopBGM();
            }
        }
        else if (audioType == AudioType.SFX) {
            pdm.playerData.settingSFX = toggleUi.isOn;
        }
        // Saves after either setting changes.
        pdm.savePlayerData();
    }
}
