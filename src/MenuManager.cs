/*
 * Loads every menu scene in menuList additively, keys each scene's tagged content root by scene
 * name, then switches between those roots while keeping a breadcrumb of visited keys. Start sets
 * up state and starts the loading coroutine. Update polls a scene counter until every load has
 * finished, then shows the starting or resumed menu and removes the loader. go and back switch
 * through a fade overlay, and goImmediate and backImmediate switch at once; all four reposition
 * roots, restyle the bottom buttons and toggle the nav frames. A static list of secondary dialogs
 * lets a back press close the newest dialog before any menu change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class MenuManager : MonoBehaviour {
	public Camera uiCamera;
	public Image navFrameContainerBackground;
	public Image topTitleFrameBackground;
	public CanvasGroup navFrameContainerCanvas;
	public CanvasGroup loaderCanvas;
	public Animator[] loadingAnimator;
	public CanvasGroup faderCanvas;
	public string defaultStartingScene;
	public Button defaultStartingMenuButton;
	public Ease menuTransitionEaseOut;
	public Ease menuTransitionEaseIn;
	public GameObject bottomUIPanel;

	public float menuTransitionTime = 0.5f;
	public MenuNode[] menuList;

	/// <summary>
	/// Maps a menu scene name to the first new content root found after that scene loaded;
	/// loadAllMenus fills it and every switch method reads it.
	/// </summary>
	public Dictionary<string, GameObject> menuContentRoots;
	/// <summary>
	/// Maps a ButtonGoToScene target scene name to its Button, so a switch without an explicit
	/// button can still highlight the matching bottom-bar entry.
	/// </summary>
	public Dictionary<string, Button> menuContentButtons;
	/// <summary>
	/// Stack of visited menu keys whose last entry is the menu on screen; go pushes, back pops, and
	/// a count of 1 means the root menu.
	/// </summary>
	public List<string> menuBreadCrumb;
	/// <summary>
	/// Pushed and popped together with menuBreadCrumb so both stay the same length; back uses its
	/// second-to-last entry to find the MenuNode whose sceneButton gets highlighted.
	/// </summary>
	public List<string> navButtonBreadCrumb;
	private AudioManager audioManager;
	/// <summary>
	/// Incremented once per finished additive load; updateLoading compares it with menuList.Length
	/// to detect the end of loading.
	/// </summary>
	private int loadedScenes = 0;
	private bool isAllScenesLoaded = false;
	private Tweener currMenuTween;
	private Tweener newMenuTween;
	/// <summary>
	/// Roots already keyed. The tag search finds roots from earlier scenes again, and this record
	/// stops them from being keyed to a later scene.
	/// </summary>
	private List<GameObject> processedContentRoots;
	private Button[] bottomUIPanelButtons;
	private Dictionary<string, MenuNode> menuNodeDict;
	/// <summary>
	/// The running two-step fade; completing it forces its pending midpoint and end callbacks to
	/// run before a new switch starts.
	/// </summary>
	private Sequence fadeSeq;

	private static MenuManager instance;

	/// <summary>
	/// Static so SecondaryDialog instances and MojoHelper reach it without a MenuManager reference;
	/// the most recently registered dialog is last.
	/// </summary>
	private static List<SecondaryDialog> secondaryDialog = null;

	public static MenuManager Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		// A second manager disables itself and the first one stays as Instance.
		if (Instance!=null) {
			this.gameObject.SetActive(false);
			MojoHelper.LogError("Duplicate MenuManager detected at GameObject '" + this.gameObject.name + "'. Please ensure only one MenuManager exists and is running at all times.");
			return;
		}
		instance = this;
	}

	// Use this for initialization
	void Start () {
		var pdm = PlayerDataManager.Instance;

		PlayerDataManager.Instance.tempCurrentAccessedAppArea = AppAccessArea.NONE;

		menuContentRoots = new Dictionary<string, GameObject>();
		processedContentRoots = new List<GameObject>();
		menuContentButtons = new Dictionary<string, Button>();
		menuBreadCrumb = new List<string>();
		navButtonBreadCrumb = new List<string>();
		bottomUIPanelButtons = bottomUIPanel.GetComponentsInChildren<Button>();
		menuNodeDict = new Dictionary<string, MenuNode>();

		// Replaces the static list, so dialogs registered before this Start are dropped.
		secondaryDialog = new List<SecondaryDialog>();

		foreach (Animator anim in this.loadingAnimator) {
			anim.Play("Move");
		}

		DOTween.Init();

		// Cache audiomanager instance and play menu music
		this.audioManager  = AudioManager.Instance;
		this.audioManager.playBGM(this.audioManager.getAudioBank().bgmMenu, 0.6f, true);

		// Unlock stage 30
		if (pdm.securePlayerData.stageUnlocked[29]) {
			pdm.securePlayerData.stageUnlocked[30] = true;
		}
		// With stageUnlocked[2] set, the Ftue is forced to step 8 and marked complete, whatever
		// the saved values were.
		if (pdm.securePlayerData.stageUnlocked[2]) {
			pdm.playerData.currentFtueStep = 8;
			pdm.playerData.isFtueComplete = true;
		}

		StartCoroutine(loadAllMenus());
	}

	void Update() {
		this.updateLoading();
	}

	IEnumerator loadAllMenus() {
		for (int i = 0; i < this.menuList.Length; i++) {
			// Scenes load one at a time in menuList order, because each yield waits for its load
			// before the next one starts.
			AsyncOperation ayo = Application.LoadLevelAdditiveAsync(this.menuList[i].sceneName);
			yield return ayo;
			this.loadedScenes++;
			// The tag search returns roots from every scene loaded so far, not only the new one;
			// the record check below filters out the earlier ones.
			GameObject[] contRoot = GameObject.FindGameObjectsWithTag("Content Root");

			for (int j = 0; j < contRoot.Length; j++) {
				Canvas[] canvasList = contRoot[j].GetComponentsInChildren<Canvas>();
				for (int c=0; c<canvasList.Length; c++) {
					// Only canvases not yet in camera mode are converted, so canvases handled on
					// an earlier pass are left alone.
					if (canvasList[c].renderMode != RenderMode.ScreenSpaceCamera) {
						canvasList[c].renderMode = RenderMode.ScreenSpaceCamera;
						RectTransform canvasRectTransform = (RectTransform) canvasList[c].gameObject.transform;
						float scaleFactor = Screen.height / canvasRectTransform.sizeDelta.y;
						// Screen.height cancels out, leaving scale = 2 * orthographicSize / canvas
						// height. For example, orthographicSize 5 and a canvas 1000 units tall
						// give 0.01, so the canvas spans 10 world units, the camera's full visible
						// height.
						float scale = uiCamera.orthographicSize * 2 / Screen.height * scaleFactor;
						canvasRectTransform.anchoredPosition3D = Vector3.zero;
						canvasRectTransform.localScale = new Vector3(scale, scale, scale);
					}
				}

				bool isFoundInRecords = false;
				for (int k=0; k<this.processedContentRoots.Count; k++) {
						if (contRoot[j]==this.processedContentRoots[k]) {
							isFoundInRecords = true;
							break;
						}
				}
				if (!isFoundInRecords) {
					// The first new root keys the scene. A second new root from the same scene
					// only logs a warning, but it is still recorded as processed below.
					if (!this.menuContentRoots.ContainsKey(this.menuList[i].sceneName)) {
						this.menuContentRoots.Add(this.menuList[i].sceneName, contRoot[j]);
					} else {
						MojoHelper.LogWarning("MenuManager: Trying to add duplicate Content Root (" + j + ") to key '" + this.menuList[i].sceneName + "'");
					}
					if (!this.menuNodeDict.ContainsKey(this.menuList[i].sceneName)) {
						this.menuNodeDict.Add(this.menuList[i].sceneName, this.menuList[i]);
					} else {
						MojoHelper.LogWarning("MenuManager: Trying to add duplicate internal MenuNodes (" + j + ") to key '" + this.menuList[i].sceneName + "'");
					}
					this.processedContentRoots.Add(contRoot[j]);
				}
			}
		}
		// Setup hashtable of available buttons
		ButtonGoToScene[] bottomButtons = this.bottomUIPanel.GetComponentsInChildren<ButtonGoToScene>();
		for (int i = 0; i < bottomButtons.Length; i++) {
			Button currButton = bottomButtons[i].GetComponent<Button>();
			// Dictionary.Add throws on a repeated key, so each ButtonGoToScene must point at a
			// distinct scene.
			this.menuContentButtons.Add(bottomButtons[i].goToScene, currButton);
		}
	}

	private void updateLoading() {
		if (this.isAllScenesLoaded) {
			return;
		}

		// Runs once, after every menu scene has loaded: cameras are assigned, the menu area is
		// flagged, the first menu is shown and the loader is destroyed. The flag then ends the
		// method early on later frames.
		if (this.loadedScenes>=this.menuList.Length) {

			this.ResetRenderCams();

			PlayerDataManager.Instance.tempCurrentAccessedAppArea = AppAccessArea.MENU;

			string startingScene = this.defaultStartingScene;
			Button triggerButton = null;
			// A saved root name resumes that menu and lets goImmediate look up its button;
			// otherwise the default scene opens with the default button highlighted.
			if (!string.IsNullOrEmpty(PlayerDataManager.Instance.tempMenuContentRootToResume)) {
				startingScene = PlayerDataManager.Instance.tempMenuContentRootToResume;
			}
			else {
				triggerButton = this.defaultStartingMenuButton;
			}
			this.goImmediate(startingScene, triggerButton);
			// Runs after goImmediate, so a cached breadcrumb replaces the one goImmediate just
			// seeded with the starting key.
			this.restoreMenuBreadCrumb();
			this.loaderCanvas.alpha = 0;
			this.loaderCanvas.blocksRaycasts = false;
			Destroy(this.loaderCanvas.gameObject);
			this.loaderCanvas = null;
			this.isAllScenesLoaded = true;
		}
	}

	private void ResetRenderCams() {
		// Points every canvas under UI Root objects at uiCamera, including canvases in the
		// additively loaded scenes.
		GameObject[] uiRoot = GameObject.FindGameObjectsWithTag("UI Root");
		for (int i = 0; i < uiRoot.Length; i++) {
			Canvas[] canvases = uiRoot[i].GetComponentsInChildren<Canvas>();
			for (int j = 0; j < canvases.Length; j++) {
				canvases[j].worldCamera = uiCamera;
			}
		}
	}

	public void cacheMenuBreadCrumb() {
		// Stores the list references rather than copies, so later navigation keeps changing what
		// PlayerDataManager holds.
		PlayerDataManager.Instance.tempMenuBreadCrumb = this.menuBreadCrumb;
		PlayerDataManager.Instance.tempNavButtonBreadCrumb = this.navButtonBreadCrumb;
	}

	public void restoreMenuBreadCrumb() {
		if (PlayerDataManager.Instance.tempMenuBreadCrumb != null) {
			this.menuBreadCrumb = PlayerDataManager.Instance.tempMenuBreadCrumb;
		}
		if (PlayerDataManager.Instance.tempNavButtonBreadCrumb != null) {
			this.navButtonBreadCrumb = PlayerDataManager.Instance.tempNavButtonBreadCrumb;
		}
	}

	public UnityEngine.UI.Button getButtonForMenuRoot(string sceneName) {
		if (this.menuContentButtons.ContainsKey(sceneName)) {
			return this.menuContentButtons[sceneName];
		}
		return null;
	}

	public void goImmediate(string key, Button triggerButton = null) {
		if (this.menuBreadCrumb==null) {
			return;
		}
		// Completing running tweens first runs their callbacks, so a pending fade cannot move
		// roots after this immediate switch.
		if (this.currMenuTween != null) {
			this.currMenuTween.Complete();
		}
		if (this.newMenuTween != null) {
			this.newMenuTween.Complete();
		}
		if (this.fadeSeq != null) {
			this.fadeSeq.Complete();
		}
		bool isAddFirst = false;
		if (triggerButton==null) {
			triggerButton = this.getButtonForMenuRoot(key);
		}
		// An empty breadcrumb takes the key as its first entry, and the same-key check below is
		// bypassed so that first menu is still shown.
		if (this.menuBreadCrumb.Count<=0) {
			this.menuBreadCrumb.Add(key);
			this.navButtonBreadCrumb.Add(key);
			isAddFirst = true;
		}
		// Switching to the menu already on top does nothing.
		if (this.menuBreadCrumb[this.menuBreadCrumb.Count-1]==key && !isAddFirst) {
			return;
		}
		foreach (KeyValuePair<string, GameObject> entry in this.menuContentRoots) {
			if (entry.Key==key) {
				entry.Value.transform.position = Vector3.zero;
				this.onCompleteShow(entry.Value);
			}
			else {
				// Every other root is parked at x = -130 world units, away from the origin where
				// the active root sits.
				entry.Value.transform.position = new Vector3(-130, 0, 0);
				this.onCompleteHide(entry.Value);
			}
		}
		this.updateBottomUIButtons(triggerButton, true);
		this.determineNavFrameVisibilityForMenu(key);
		if (!isAddFirst) {
			this.menuBreadCrumb.Add(key);
			this.navButtonBreadCrumb.Add(key);
		}
	}

	/// <summary>
	/// Animated counterpart of goImmediate. The fade only starts when both the current key and the
	/// target key have content roots, but the key is pushed onto both breadcrumbs either way.
	/// </summary>
	public void go(string key, Button triggerButton = null) {
		if (this.menuBreadCrumb==null) {
			return;
		}
		bool isAddFirst = false;
		if (this.menuBreadCrumb.Count<=0) {
			this.menuBreadCrumb.Add(key);
			this.navButtonBreadCrumb.Add(key);
			isAddFirst = true;
		}
		if (this.menuBreadCrumb[this.menuBreadCrumb.Count-1]==key && !isAddFirst) {
			return;
		}
		// Read before the push below, so this is the menu being left.
		string currentMenuKey = this.menuBreadCrumb[this.menuBreadCrumb.Count-1];
		if (triggerButton==null) {
			triggerButton = this.getButtonForMenuRoot(key);
		}
		if (this.menuContentRoots.ContainsKey(currentMenuKey) && this.menuContentRoots.ContainsKey(key)) {
			if (this.currMenuTween != null) {
				this.currMenuTween.Complete();
			}
			if (this.newMenuTween != null) {
				this.newMenuTween.Complete();
			}
			GameObject from = this.menuContentRoots[currentMenuKey];
			GameObject to = this.menuContentRoots[key];

			// The root swap and the button restyle happen at the fade midpoint, about 0.3 s later.
			this.doFade(from, to, key, triggerButton);

			AudioManager.playOneShot(this.audioManager.getAudioBank().uiSwipe);

		}
		if (!isAddFirst) {
			this.menuBreadCrumb.Add(key);
			this.navButtonBreadCrumb.Add(key);
		}
	}

	/// <summary>
	/// Each of the three MenuNode flags turns its frame off when true and on when false; an unknown
	/// menu name leaves all frames unchanged.
	/// </summary>
	public void determineNavFrameVisibilityForMenu(string menuName) {
		if (this.menuNodeDict.ContainsKey(menuName)) {
			if (this.menuNodeDict[menuName].hideFrameBackground) {
				this.navFrameContainerBackground.gameObject.SetActive(false);
			}
			else {
				this.navFrameContainerBackground.gameObject.SetActive(true);
			}
			if (this.menuNodeDict[menuName].hideNavFrame) {
				this.navFrameContainerCanvas.gameObject.SetActive(false);
			}
			else {
				this.navFrameContainerCanvas.gameObject.SetActive(true);
			}
			if (this.menuNodeDict[menuName].hideTitleFrame) {
				this.topTitleFrameBackground.gameObject.SetActive(false);
			}
			else {
				this.topTitleFrameBackground.gameObject.SetActive(true);
			}
		}
	}

	public GameObject getCurrentMenuContentRoot() {
		if (this.menuBreadCrumb==null) {
			return null;
		}
		if (this.menuBreadCrumb.Count<1) {
			return null;
		}
		string currentMenuKey = this.menuBreadCrumb[this.menuBreadCrumb.Count-1];
		// The top breadcrumb key is expected to have an entry in menuContentRoots.
		GameObject currObj = this.menuContentRoots[currentMenuKey];
		return currObj;
	}

	public string getCurrentMenuContentRootName() {
		if (this.menuBreadCrumb.Count<1) {
			return null;
		}
		return this.menuBreadCrumb[this.menuBreadCrumb.Count-1];
	}

	/// <summary>
	/// The matching button turns white at y 0, and every other button turns grey (0.35) and drops
	/// to y -6; a null or unknown button leaves them all grey and lowered.
	/// </summary>
	private void updateBottomUIButtons(Button buttonTriggered, bool isImmediate = false) {
		for (int i = 0; i < this.bottomUIPanelButtons.Length; i++) {
			ColorBlock block = this.bottomUIPanelButtons[i].colors;
			if (this.bottomUIPanelButtons[i]==buttonTriggered) {
				block.normalColor = Color.white;
				Vector2 pos = this.bottomUIPanelButtons[i].transform.GetComponent<RectTransform> ().anchoredPosition;
				pos.y = 0f;
				this.bottomUIPanelButtons[i].transform.GetComponent<RectTransform> ().anchoredPosition = pos;
			}
			else {
				block.normalColor = new Color(0.35f,0.35f,0.35f);
				Vector2 pos = this.bottomUIPanelButtons[i].transform.GetComponent<RectTransform> ().anchoredPosition;
				pos.y = -6f;
				this.bottomUIPanelButtons[i].transform.GetComponent<RectTransform> ().anchoredPosition = pos;
			}
			this.bottomUIPanelButtons[i].colors = block;
		}
	}

	public void backImmediate() {
		// An open secondary dialog uses up the back press before any menu change.
		if (MenuManager.resolveSecondaryDialogs()) {
			return;
		}
		if (this.menuBreadCrumb==null) {
			return;
		}
		// At the root menu there is nothing to go back to.
		if (this.menuBreadCrumb.Count<=1) {
			return;
		}
		if (this.currMenuTween != null) {
			this.currMenuTween.Complete();
		}
		if (this.newMenuTween != null) {
			this.newMenuTween.Complete();
		}
		if (this.fadeSeq != null) {
			this.fadeSeq.Complete();
		}
		// The second-to-last entries describe the menu being returned to; the last entries are
		// removed only after the switch.
		string menuKey = this.menuBreadCrumb[this.menuBreadCrumb.Count-2];
		UnityEngine.UI.Button triggerButton = this.menuNodeDict[this.navButtonBreadCrumb[this.navButtonBreadCrumb.Count-2]].sceneButton;
		foreach (KeyValuePair<string, GameObject> entry in this.menuContentRoots) {
			if (entry.Key==menuKey) {
				entry.Value.transform.position = Vector3.zero;
				this.onCompleteShow(entry.Value);
			}
			else {
				entry.Value.transform.position = new Vector3(-130, 0, 0);
				this.onCompleteHide(entry.Value);
			}
		}
		this.updateBottomUIButtons(triggerButton, true);
		this.determineNavFrameVisibilityForMenu(menuKey);
		this.menuBreadCrumb.RemoveAt(this.menuBreadCrumb.Count-1);
		this.navButtonBreadCrumb.RemoveAt(this.navButtonBreadCrumb.Count-1);
	}

	/// <summary>
	/// Returns false only when the breadcrumb holds one entry or none, which MojoHelper treats as a
	/// request to quit. Closing a dialog, a null breadcrumb and a navigation all return true.
	/// Example: the breadcrumb [Home, Shop] fades Shop to Home and leaves [Home].
	/// </summary>
	public bool back() {
		if (MenuManager.resolveSecondaryDialogs()) {
			return true;
		}
		if (this.menuBreadCrumb==null) {
			return true;
		}
		if (this.menuBreadCrumb.Count<=1) {
			return false;
		}
		string oMenuKey = this.menuBreadCrumb[this.menuBreadCrumb.Count-1];
		string menuKey = this.menuBreadCrumb[this.menuBreadCrumb.Count-2];
		UnityEngine.UI.Button triggerButton = this.menuNodeDict[this.navButtonBreadCrumb[this.navButtonBreadCrumb.Count-2]].sceneButton;

		// The breadcrumbs are popped only when both roots exist; otherwise the press returns true
		// and nothing changes.
		if (this.menuContentRoots.ContainsKey(oMenuKey) && this.menuContentRoots.ContainsKey(menuKey)) {
			if (this.currMenuTween != null) {
				this.currMenuTween.Complete();
			}
			if (this.newMenuTween != null) {
				this.newMenuTween.Complete();
			}
			GameObject from = this.menuContentRoots[oMenuKey];
			GameObject to = this.menuContentRoots[menuKey];
			
			this.doFade(from, to, menuKey, triggerButton);
			AudioManager.playOneShot(this.audioManager.getAudioBank().uiSwipe);
			this.menuBreadCrumb.RemoveAt(this.menuBreadCrumb.Count-1);
			this.navButtonBreadCrumb.RemoveAt(this.navButtonBreadCrumb.Count-1);
		}
		return true;
	}

	/// <summary>
	/// Raising the fader so it blocks raycasts stops taps on either menu while the switch runs.
	/// </summary>
	public void doFade(GameObject from, GameObject to, string menuKey, UnityEngine.UI.Button triggerButton) {
		this.faderCanvas.interactable = true;
		this.faderCanvas.blocksRaycasts = true;
		
		if (this.fadeSeq != null) {
			this.fadeSeq.Complete();
		}
		// Timeline: the fader takes 0.3 s to become opaque, the roots swap at the midpoint while
		// the screen is covered, and the fader takes 0.3 s to clear again, 0.6 s in all.
		this.fadeSeq = DOTween.Sequence();
		this.fadeSeq.Append(this.faderCanvas.DOFade(1.0f, 0.3f).OnComplete(() => this.onFadeMidPoint(from, to, menuKey, triggerButton)));
		this.fadeSeq.Append(this.faderCanvas.DOFade(0.0f, 0.3f).OnComplete(() => this.onFadeComplete(from, to)));
		this.fadeSeq.Play();
	}

	private void onFadeMidPoint(GameObject from, GameObject to, string key, UnityEngine.UI.Button triggerButton) {
		from.transform.position = new Vector3(-130, 0, 0);
		to.transform.position = Vector3.zero;
		this.updateBottomUIButtons(triggerButton);
		this.determineNavFrameVisibilityForMenu(key);
	}

	private void onFadeComplete(GameObject from, GameObject to) {
		// Alpha is reset here so that a sequence completed early still leaves the fader clear and
		// non-blocking.
		this.faderCanvas.alpha = 0.0f;
		this.faderCanvas.interactable = false;
		this.faderCanvas.blocksRaycasts = false;
		this.onCompleteHide(from);
		this.onCompleteShow(to);
	}

	public static bool resolveSecondaryDialogs() {

		// Walks from newest to oldest, drops entries whose dialog has been destroyed, and closes
		// only the newest live dialog on each call. Returns false when none remain, so the caller
		// navigates instead.
		if (MenuManager.secondaryDialog!=null && MenuManager.secondaryDialog.Count>0) {
			for (int i = MenuManager.secondaryDialog.Count - 1; i >= 0; i--) {
				if (MenuManager.secondaryDialog[i]==null) {
					MenuManager.secondaryDialog.RemoveAt(i);
					continue;
				}
				SecondaryDialog sd = MenuManager.secondaryDialog[i];
				MenuManager.secondaryDialog.RemoveAt(i);
				sd.closeDialog();
				return true;
			}
		}
		return false;
	}

	public static void registerSecondaryDialog(SecondaryDialog diag) {
		if (MenuManager.secondaryDialog==null) {
			MenuManager.secondaryDialog = new List<SecondaryDialog>();
		}
		MenuManager.secondaryDialog.Add(diag);
	}

	public static void unregisterSecondaryDialog(SecondaryDialog diag) {
		// Creates the list if it is missing so Remove has something to act on; removing a dialog
		// that was never registered changes nothing.
		if (MenuManager.secondaryDialog==null) {
			MenuManager.secondaryDialog = new List<SecondaryDialog>();
		}
		MenuManager.secondaryDialog.Remove(diag);
	}

	void onCompleteHide(GameObject obj) {
		// DontRequireReceiver lets roots without a MenuHide or MenuActive handler ignore the
		// message.
		obj.SendMessage("MenuHide", SendMessageOptions.DontRequireReceiver);
	}

	void onCompleteShow(GameObject obj) {
		obj.SendMessage("MenuActive", SendMessageOptions.DontRequireReceiver);
	}
}
