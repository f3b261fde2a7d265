/*
 * Equips avatar or carriage skins by watching which cosmetic item's trigger collider overlaps this
 * box as a vertical scroll snap list moves under it. Start reads the equipped ids from player
 * data. The trigger callbacks let through only new "CosmeticItem" colliders and pass them to
 * resolveCollider. That method checks unlock state, plays a locked or success sound, and slides
 * the error panel in or out. When the id changes, it also writes the id back and reloads the
 * preview sprite. selectorType picks one of the two matching branches and the side the error panel
 * slides from.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using SubjectNerd.Utilities;

public class AvatarSelectorBox : MonoBehaviour {

	public enum SelectorType {
		AVATAR,
		CARRIAGE
	}
	/// <summary>
	/// Chooses both the branch in resolveCollider (avatar or carriage data) and the mirrored x
	/// positions used by showItemErrorPanel.
	/// </summary>
	public SelectorType selectorType;
	/// <summary>
	/// While false, both trigger callbacks return at once, so nothing is resolved, equipped or
	/// played.
	/// </summary>
	public bool isActivated;
	public UpgradeCharacterSprite upgradeCharacterDisplay;
	public TextMeshProUGUI itemErrorTextLabel;
	public RectTransform itemErrorPanel;
	public CanvasGroup itemErrorCanvasGroup;
	public Image detectorImage;
	public VerticalScrollSnap verticalScroll;

	/// <summary>
	/// Cached equipped ids, compared in resolveCollider so player data is written and the sprite
	/// reloaded only when the selection actually changes.
	/// </summary>
	private int currSelectedAvatarId;
	private int currSelectedCarriageId;
	private PlayerDataManager pdm;
	/// <summary>
	/// Last collider resolved; entering or staying in that same collider again is ignored until a
	/// different item is touched, so each arrival resolves once.
	/// </summary>
	private Collider2D touchedCollider;
	private Tweener itemErrorPanelMoveTween;
	private Tweener itemErrorPanelFadeTween;
	private Tweener detectorTween;
	/// <summary>
	/// Both flags start false, and the first resolution of each type only sets its flag, so the
	/// first item resolved never plays a sound.
	/// </summary>
	private bool isAvatarSelectorAudioPlayed;
	private bool isCarriageSelectorAudioPlayed;

	// Use this for initialization
	void Start () {
		pdm = PlayerDataManager.Instance;
		currSelectedAvatarId = (int)pdm.securePlayerData.itemEquippedAvatar;
		currSelectedCarriageId = (int)pdm.securePlayerData.itemEquippedCarriage;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void scrollUp() {
		// Screen indices 0 and 1 return without pulsing the detector.
		if (verticalScroll.getCurrentScreenIndex() <= 1) {
			return;
		}

		animate();
	}

	public void scrollDown() {
		// Returns only when the index is past Screens-1; with Screens 5, index 4 still pulses and
		// only 5 or more skips.
		if (verticalScroll.getCurrentScreenIndex() > verticalScroll.Screens-1) {
			return;
		}
		
		animate();
		MojoHelper.Instance.removeFtueNodes();
	}

	public void animate() {
		// Completing and then killing the previous punch snaps the detector back to its end scale
		// first, so rapid scrolls never start a punch from a mid-punch scale.
		if (detectorTween != null) {
			detectorTween.Complete();
			detectorTween.Kill();
			detectorTween = null;
		}

		// Punch of 0.81 on each axis for 0.25 s, with 3 vibrations and elasticity 0.5.
		detectorTween = detectorImage.rectTransform.DOPunchScale(new Vector3(0.81f, 0.81f, 0.81f), 0.25f, 3, 0.5f);
	}

	public void showItemErrorPanel(bool isVisible, string msg = null) {
		// Set even when hiding; the default null message clears the label.
		itemErrorTextLabel.text = msg;

		// Killing running tweens first stops a new show or hide from fighting one still in
		// progress.
		if (itemErrorPanelMoveTween != null) {
			itemErrorPanelMoveTween.Kill();
		}
		if (itemErrorPanelFadeTween != null) {
			itemErrorPanelFadeTween.Kill();
		}

		if (isVisible) {
			// Shown positions are mirrored (110 for avatar, -110 for carriage) and hidden ones are
			// -60 and 60, so each panel travels 170 units along x, with OutBack when appearing and
			// OutExpo when leaving.
			if (selectorType == SelectorType.AVATAR) {
				itemErrorPanelMoveTween = itemErrorPanel.DOAnchorPos(new Vector2(110f, -40f), 0.2f).SetEase(Ease.OutBack);
			}
			else if (selectorType == SelectorType.CARRIAGE) {
				itemErrorPanelMoveTween = itemErrorPanel.DOAnchorPos(new Vector2(-110f, -40f), 0.2f).SetEase(Ease.OutBack);
			}
			
			itemErrorPanelFadeTween = itemErrorCanvasGroup.DOFade(1f, 0.2f);
		}
		else {
			if (selectorType == SelectorType.AVATAR) {
				itemErrorPanelMoveTween = itemErrorPanel.DOAnchorPos(new Vector2(-60f, -40f), 0.2f).SetEase(Ease.OutExpo);
			}
			else if (selectorType == SelectorType.CARRIAGE) {
				itemErrorPanelMoveTween = itemErrorPanel.DOAnchorPos(new Vector2(60f, -40f), 0.2f).SetEase(Ease.OutExpo);
			}
			itemErrorPanelFadeTween = itemErrorCanvasGroup.DOFade(0f, 0.2f);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (isActivated == false) {
			return;
		}

		if (other.tag != "CosmeticItem") {
			return;
		}

		// Re-touching the item already resolved does nothing.
		if (other == touchedCollider) {
			return;
		}
		touchedCollider = other;

		resolveCollider(other);
	}

	/// <summary>
	/// Same filter as OnTriggerEnter2D, run every physics step, so an item already overlapping when
	/// isActivated turns true, or one still overlapping after another was resolved, is picked up
	/// too.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		if (isActivated == false) {
			return;
		}

		if (other.tag != "CosmeticItem") {
			return;
		}

		if (other == touchedCollider) {
			return;
		}
		touchedCollider = other;

		resolveCollider(other);
	}

	void resolveCollider(Collider2D other) {
		if (other != null) {
			AvatarSelectorNode avatarSelectorNode = other.gameObject.GetComponent<AvatarSelectorNode>();
			if (avatarSelectorNode != null) {
				if (selectorType == SelectorType.AVATAR) {
					// Locked items return before the equip step, so a locked id is never written
					// to player data; the unlockable info is looked up only for its criteria text.
					if (pdm.isAvatarUnlocked(avatarSelectorNode.itemId) == false) {
						GameplayUnlockable item = GameConfig.getGameplayUnlockableItemInfo(ChestUnlockable.ItemType.AVATAR_SKIN, avatarSelectorNode.itemId);

						if (isAvatarSelectorAudioPlayed == true) {
							AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxCustomizeChangeLocked);
						}
						else {
							isAvatarSelectorAudioPlayed = true;
						}

						if (item != null) {
							// With unlock info found, its criteria text is added on a second line
							// under "Item Locked!".
							showItemErrorPanel(true, "Item Locked!\n" + item.criteriaText);
						}
						else {
							showItemErrorPanel(true, "Item Locked!");
						}

						return;
					}

					if (isAvatarSelectorAudioPlayed == true) {
						AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxCustomizeChangeSuccess);
					}
					else {
						isAvatarSelectorAudioPlayed = true;
					}
					// An unlocked item hides any error panel, even when it is already the equipped
					// one.
					showItemErrorPanel(false);

					// Writes the id and reloads the character sprite only on a real change.
					if(avatarSelectorNode.itemId != currSelectedAvatarId) {
						currSelectedAvatarId = avatarSelectorNode.itemId;
						pdm.securePlayerData.itemEquippedAvatar = avatarSelectorNode.itemId;

						upgradeCharacterDisplay.characterAnimatorController.reloadSprite();
					}
				}
				else if (selectorType == SelectorType.CARRIAGE) {
					// Mirrors the avatar branch with its own audio flag, the CARRIAGE_SKIN item
					// type and the carriage animator.
					if (pdm.isCarriageUnlocked(avatarSelectorNode.itemId) == false) {
						GameplayUnlockable item = GameConfig.getGameplayUnlockableItemInfo(ChestUnlockable.ItemType.CARRIAGE_SKIN, avatarSelectorNode.itemId);

						if (isCarriageSelectorAudioPlayed == true) {
							AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxCustomizeChangeLocked);
						}
						else {
							isCarriageSelectorAudioPlayed = true;
						}

						if (item != null) {
							showItemErrorPanel(true, "Item Locked!\n" + item.criteriaText);
						}
						else {
							showItemErrorPanel(true, "Item Locked!");
						}

						return;
					}

					if (isCarriageSelectorAudioPlayed == true) {
						AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxCustomizeChangeSuccess);
					}
					else {
						isCarriageSelectorAudioPlayed = true;
					}
					showItemErrorPanel(false);

					if(avatarSelectorNode.itemId != currSelectedCarriageId) {
						currSelectedCarriageId = avatarSelectorNode.itemId;
						pdm.securePlayerData.itemEquippedCarriage = avatarSelectorNode.itemId;

						upgradeCharacterDisplay.carriageAnimatorController.reloadSprite();
					}
				}
			}
		}
	}
}
