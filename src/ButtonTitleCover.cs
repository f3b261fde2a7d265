/*
 * Title-screen play button. Once the first-time flow is complete, it simply navigates to
 * goToScene. At flow step 1 it instead sets up stage1-1 directly and seeds both breadcrumbs with
 * "stageMenu", so leaving the stage lands on the stage menu. It then saves step 2 and loads
 * GameLoader.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonTitleCover : MonoBehaviour {

    public AudioClip clip;
    public string goToScene;
    private Button button;

	// Use this for initialization
	void Start () {
        // Looks up "playBtn" by name and hands its Button to MenuManager.go; if none is found,
        // button stays null.
        GameObject obj = GameObject.Find("playBtn");
        if (obj != null) {
            button = obj.GetComponent<Button>();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public virtual void OnClick() {
        AudioManager.playOneShot(clip);
        PlayerDataManager pdm = PlayerDataManager.Instance;

        if (pdm.playerData.isFtueComplete == true) {
            MenuManager.Instance.go(goToScene, button);
        }
        // if not FTUE COMPLETE, then jump into stage 1-1 play mode
        else {
            // Any other unfinished step navigates normally.
            if (pdm.playerData.currentFtueStep == 1) {
                pdm.tempStageToLoad = "stage1-1";
                pdm.tempStageNumToLoad = 0;
                pdm.tempChapterAccessed = 1;
                pdm.tempMenuContentRootToResume = "stageMenu";
                MenuManager.Instance.menuBreadCrumb.Add("stageMenu");
                MenuManager.Instance.navButtonBreadCrumb.Add("stageMenu");
                MenuManager.Instance.cacheMenuBreadCrumb();

                // Saved before the scene load, so this branch runs only once.
                pdm.playerData.currentFtueStep = 2;
                pdm.savePlayerData();
                Application.LoadLevel("GameLoader");
            }
            else {
                MenuManager.Instance.go(goToScene, button);
            }
        }
    }

    public virtual void LoadScene(string scene) {
        Application.LoadLevel(scene);
    }
}
