/*
 * Sets up one stage tile in the stage selection menu. The tile shows the character portrait and a
 * two-digit stage number. A locked stage gets a runtime lock overlay. An unlocked stage shows its
 * star score, plus a spinning spiral at three stars. On click it stores the stage to load and the
 * menu state in player data before loading the GameLoader scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ButtonSelectStage : MonoBehaviour {

	/// <summary>
	/// Passed through on click as tempChapterAccessed.
	/// </summary>
	public int chapterNum = -1;
	/// <summary>
	/// Indexes stageUnlocked, charactersUnlocked and stageScore and builds the sprite key; a
	/// negative value skips all setup.
	/// </summary>
	public int stageNumZeroIndex;
	public Image charImage;
	public Image frameImage;
	public Sprite unlockedStarSprite;
	public Image[] starImage;
	public TextMeshProUGUI stageNumLabel;
	public Sprite lockBgImage;
	public Sprite lockImage;
	public Sprite spiralImage;
	public HorizontalScrollSnap horizontalScrollPanel;

	private CanvasRenderer canvasRenderer;
	private PlayerDataManager pdm;
	// Use this for initialization
	void Start () {
		canvasRenderer = gameObject.GetComponent<CanvasRenderer>();

		pdm = PlayerDataManager.Instance;
		updateCharAndStarScore();
	}

	// Update is called once per frame
	void Update () {

	}

	public void updateCharAndStarScore() {
		if (stageNumZeroIndex < 0) {
			return;
		}

		// set character persona
		Sprite charSprite = SpriteCollection.Instance.getSprite(stageNumZeroIndex + "_LEFT_WALK_1");

		// The stage index doubles as the character id for the sprite key; if the lookup gives
		// null, the existing sprite is kept.
		if (charSprite != null) {
			charImage.sprite = charSprite;
		}
		// D2 pads to two digits, e.g. index 0 shows "01" and index 9 shows "10".
		stageNumLabel.text = (stageNumZeroIndex+1).ToString("D2");

		// A locked stage gets two runtime children, a dimmed background and a lock icon, and
		// returns before the star and label steps.
		if ((bool)pdm.securePlayerData.stageUnlocked[stageNumZeroIndex] == false) {
			GameObject imgLockBg = new GameObject("LockBgOverlay");
			imgLockBg.transform.SetParent(transform);
			imgLockBg.transform.SetAsLastSibling();
			// Adding a RectTransform makes the new object a UI element; the stretch anchors with
			// zero offsets make the overlay fill the tile.
			RectTransform rectLockBg = imgLockBg.AddComponent<RectTransform>();
			imgLockBg.AddComponent<CanvasRenderer>();
			Image imageLockBg = imgLockBg.AddComponent<Image>();
			imageLockBg.sprite = lockBgImage;
			// Black at 65% alpha darkens the tile under the lock.
			imageLockBg.color = new Color(0f, 0f, 0f, 0.65f);

			rectLockBg.anchorMax = new Vector2(1f, 1f);
			rectLockBg.anchorMin = Vector2.zero;
			rectLockBg.pivot = new Vector2(0.5f, 0.5f);
			rectLockBg.offsetMin = Vector2.zero;
			rectLockBg.offsetMax = Vector2.zero;
			rectLockBg.localScale = Vector3.one;
			rectLockBg.anchoredPosition = Vector2.zero;

			GameObject imgLockIcon = new GameObject("LockIcon");
			imgLockIcon.transform.SetParent(transform);
			imgLockIcon.transform.SetAsLastSibling();
			RectTransform rectLockIcon = imgLockIcon.AddComponent<RectTransform>();
			imgLockIcon.AddComponent<CanvasRenderer>();
			Image imageLockIcon = imgLockIcon.AddComponent<Image>();
			imageLockIcon.sprite = lockImage;

			// The chained assignment sets the pivot and both anchors to the center; the 13 by 18
			// icon at scale 2 renders 26 by 36.
			rectLockIcon.pivot = 
				rectLockIcon.anchorMin = 
				rectLockIcon.anchorMax = new Vector2(0.5f, 0.5f);
			rectLockIcon.sizeDelta = new Vector2(13f, 18f);
			rectLockIcon.localScale = new Vector3(2f, 2f, 2f);
			rectLockIcon.anchoredPosition = Vector2.zero;
			return;
		}
		else {
			// Unlocked stages get a plain white frame tint.
			frameImage.color = Color.white;
			if (charImage != null) {
				// A character not yet unlocked is drawn as a black silhouette at 20% alpha.
				if ((bool)pdm.securePlayerData.charactersUnlocked[stageNumZeroIndex] == false) {
	            	charImage.color = new Color(0f, 0f, 0f, 0.2f);
				}
				else {
					charImage.color = Color.white;
				}
			}

			// set star score
			if (starImage != null) {
				// Score is a star count. The first currentScore images get the unlocked sprite and
				// the rest only have their color reset. With a score of 2 and 3 images, stars 0
				// and 1 are swapped. Each star is moved last among its siblings so it draws on
				// top.
				int currentScore = (int)pdm.securePlayerData.stageScore[stageNumZeroIndex];

				for (int i = 0; i < starImage.Length; i++) {
					if (i < currentScore) {
						starImage[i].sprite = unlockedStarSprite;
					}
					else {
						starImage[i].color = new Color(1f, 1f, 1f);
					}
					starImage[i].transform.SetAsLastSibling();
				}

				// if full-stars, add a rotating spiral decoration
				if (currentScore >= 3) {

					// At three or more stars, a half-transparent orange spiral is added as the
					// first sibling so it draws behind everything. It turns -360 degrees every 10
					// s at a linear pace, looping forever with auto-kill off.
					GameObject spiralObj = new GameObject("Spiral");
		            spiralObj.transform.SetParent(transform);
		            spiralObj.transform.SetAsFirstSibling();
		            RectTransform rectSpiral = spiralObj.AddComponent<RectTransform>();
		            spiralObj.AddComponent<CanvasRenderer>();
		            Image imageSpiral = spiralObj.AddComponent<Image>();
		            imageSpiral.sprite = spiralImage;
		            imageSpiral.color = new Color(1f, 0.75f, 0.19f, 0.5f);

					rectSpiral.pivot = 
						rectSpiral.anchorMin = 
						rectSpiral.anchorMax = new Vector2(0.5f, 0.5f);
		            rectSpiral.sizeDelta = new Vector2(80f, 80f);
		            rectSpiral.localScale = Vector3.one;
		            rectSpiral.anchoredPosition = new Vector2(8f, 9.9f);

		            // Do the DOTween animation on the Spiral thingy
		            spiralObj.transform.DOLocalRotate(new Vector3(0f, 0f, -360f), 10f, RotateMode.LocalAxisAdd).SetLoops(-1).SetAutoKill(false).SetEase(Ease.Linear);
				}
			}
		}

		// Set it to First Sibling to make sure it's hidden
		stageNumLabel.transform.SetAsFirstSibling();
	}

	public void OnClick (string stageSceneName) {

		// Only -1 is rejected here.
		if (stageNumZeroIndex == -1) {
			return;
		}

		// A locked stage plays the negative sound and loads nothing.
		if ((bool)PlayerDataManager.Instance.securePlayerData.stageUnlocked[stageNumZeroIndex] == false) {
			AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiNegative);
			return;
		}

		// With no panel assigned, the first HorizontalScrollSnap under the current menu content is
		// used.
		if (horizontalScrollPanel == null) {
			horizontalScrollPanel = MenuManager.Instance.getCurrentMenuContentRoot().GetComponentInChildren<HorizontalScrollSnap>();
		}

		if (horizontalScrollPanel != null) {
			// Keeps the current scroll page so the stage menu can reopen on it.
			PlayerDataManager.Instance.tempStageMenuScrollScreenIndex = horizontalScrollPanel.getCurrentScreenIndex();
		}

		// Raises the tile 7 units as press feedback before the scene switch.
		transform.GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, 7f);

		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiStartStage);
		// Stage name, index, chapter and menu name are set and the breadcrumb cached before
		// GameLoader is loaded.
		PlayerDataManager.Instance.tempStageToLoad = stageSceneName;
		PlayerDataManager.Instance.tempStageNumToLoad = stageNumZeroIndex;
		PlayerDataManager.Instance.tempChapterAccessed = chapterNum;
		PlayerDataManager.Instance.tempMenuContentRootToResume = MenuManager.Instance.getCurrentMenuContentRootName();
		MenuManager.Instance.cacheMenuBreadCrumb();

		Application.LoadLevel("GameLoader");
	}
}
