/*
 * Shows one frame of a three-frame running animation for the player's equipped avatar, on the
 * SpriteRenderer and/or UI Image found on the same GameObject. Start resolves those components,
 * loads the frames through reloadSprite and shows frame 0. Callers then set orientation and call
 * setSpriteMoving with a frame index. reloadSprite must run again after the equipped avatar
 * changes, because the frame arrays are built from the id read at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarAnimator : MonoBehaviour
{
	SpriteRenderer spriteRenderer = null;
	Image image = null;
	
	/// <summary>
	/// setSpriteMoving gives LEFT and RIGHT the same left-facing frames, while UP and DOWN each get
	/// their own set.
	/// </summary>
	public PlayerDirection orientation = PlayerDirection.LEFT;
	PlayerDataManager pdm;
	Sprite[] spriteLeft;
	Sprite[] spriteUp;
	Sprite[] spriteDown;
	int playerEquippedItemId;

	// Use this for initialization
	void Start ()
	{
		pdm = PlayerDataManager.Instance;
		// Components assigned before Start are kept and only missing ones are looked up; either
		// may stay null, and setSpriteMoving then skips it.
		if (this.spriteRenderer == null) {
			this.spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		}
		
		if (this.image == null) {
			this.image = this.gameObject.GetComponent<Image>();
		}

		this.reloadSprite ();
		//set first sprite as default
		this.setSpriteMoving(0);
	}

	public void reloadSprite () {
		
		playerEquippedItemId = (int)PlayerDataManager.Instance.securePlayerData.itemEquippedAvatar;
		loadSprites ();
	}
	/// <summary>
	/// Sprite names number the frames 1 to 3 while array slots run 0 to 2; for equipped id 4 the
	/// left array holds 4_LEFT_RUN_1 to 4_LEFT_RUN_3.
	/// </summary>
	private void loadSprites(){
		SpriteCollection spriteCollection = SpriteCollection.Instance;
		spriteLeft = new Sprite[3];
		for (int i = 0; i < spriteLeft.Length; i++) {
			spriteLeft [i] = spriteCollection.getSprite("" + playerEquippedItemId + "_LEFT_RUN_" + (i + 1));
		}
		spriteUp = new Sprite[3];
		for (int i = 0; i < spriteUp.Length; i++) {
			spriteUp [i] = spriteCollection.getSprite("" + playerEquippedItemId + "_UP_RUN_" + (i + 1));
		}
		spriteDown = new Sprite[3];
		for (int i = 0; i < spriteDown.Length; i++) {
			spriteDown [i] = spriteCollection.getSprite("" + playerEquippedItemId + "_DOWN_RUN_" +  (i + 1));
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void setSpriteMoving (int index)
	{
		Sprite[] spriteArr = null;

		if (this.orientation == PlayerDirection.LEFT || this.orientation == PlayerDirection.RIGHT) {
				spriteArr = this.spriteLeft;
		} else if (this.orientation == PlayerDirection.UP) {
				spriteArr = this.spriteUp;
		} else if (this.orientation == PlayerDirection.DOWN) {
				spriteArr = this.spriteDown;
		} else {
				spriteArr = null;
		}

		if (spriteArr != null) {
				// With three frames, index 3 or more logs an error and leaves the sprite already
				// shown in place.
				if (index < spriteArr.Length) {
						if (this.spriteRenderer != null) {
								spriteRenderer.sprite = spriteArr [index];
						}
						if (this.image != null) {
								this.image.sprite = spriteArr [index];
						}
				} else {
						MojoHelper.LogError ("Can't find index '" + index + "' of sprite array for " + this.orientation.ToString () + " to SpriteRenderer '" + this.gameObject.name + "'.");
				}
		} else {
				MojoHelper.LogError ("Can't find index '" + index + "' of sprite array for " + this.orientation.ToString () + " to SpriteRenderer '" + this.gameObject.name + "'.");
		}
	}
}
