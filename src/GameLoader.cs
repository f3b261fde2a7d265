using UnityEngine;
using System.Collections;
public class GameLoader : MonoBehaviour {
    
    public string sceneToLoad;
    public GameObject loadingScreen;

    private bool isLoaded = false;
    public Camera loadingCamGame;
    public Camera loadingCamUI;

    public Animator loadingCarriageAnimator;
    public Animator loadingRickshawManAnimator;
    // Use this for initialization
    void Awake(){

        PlayerDataManager.Instance.tempCurrentAccessedAppArea = AppAccessArea.NONE;
    }
    void Start () {
        loadingCarriageAnimator.Play("Move");
        loadingRickshawManAnimator.Play("Move");
        AudioManager.Instance.playDedicatedClip(AudioManager.Instance.getAudioBank().sfxRickshawLoop, 1f, false);
        // The stage name comes from PlayerDataManager, set before this scene opens.
        load(PlayerDataManager.Instance.tempStageToLoad);
    }
	
	// Update is called once per frame
	void Update () {

	}

    public void load(string sceneName)
    {
        sceneToLoad = sceneName;
        StartCoroutine(loadAllMenus());
    }

    IEnumerator loadAllMenus()
    {
        // Arbitrarily wait half a second to give the CPU a break before it starts loading the menus
        yield return new WaitForSeconds(0.5f);
        // Loaded additively so this loader and its cameras stay alive until loading completes.
        AsyncOperation ayo = Application.LoadLevelAdditiveAsync(sceneToLoad);
        // Keep yielding the operation until it's done loading.
        yield return ayo;
        isLoaded = true;
        // Loading visuals are torn down only after the stage scene is fully loaded.
        this.loadingCamGame.gameObject.SetActive(false);
        Destroy(loadingScreen);
        loadingScreen = null;
        // Stops the rickshaw loop started in Start.
        AudioManager.Instance.stopDedicatedClip();
        // Area is NONE from Awake until loading finishes, then GAME.
        PlayerDataManager.Instance.tempCurrentAccessedAppArea = AppAccessArea.GAME;
    }
}
