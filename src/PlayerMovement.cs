/*
 * Controls the player character on the grid and makes passengers and empty carriages trail behind
 * it. Each frame it reads the first touch as a tap or swipe and passes a swipe direction to
 * setDirection, and movement runs only while not paused. Each step that starts pushes the cell
 * being left onto moveList, newest first. Follower i then moves to the cell in moveList[i], so the
 * line of followers trails the player one cell apart. Capacity, stamina and score multiplier come
 * from player data in initPlayerStats, and a queued warp replaces the next step with an immediate
 * jump. initStartInfo resets the history, followers and HUD icon trackers for a new run.
 */
using UnityEngine;
using System.Collections.Generic;

using Ubiquity.Enums;
using DG.Tweening;

public class PlayerMovement : MovableCharacter {
	/// <summary>
	/// Last direction taken from the axis input; a direction is acted on only when it differs from
	/// this, so holding a key triggers once, and it resets to NULL when both axes are centered.
	/// </summary>
	private PlayerDirection keyDepressed = PlayerDirection.NULL;
	/// <summary>
	/// Passenger i follows the cell in moveList[i], so list order is the order of seats behind the
	/// player.
	/// </summary>
	public List<Passenger> passenger;

	/// <summary>
	/// Placeholders shown behind the player; addPassenger hides carriage i when the passenger count
	/// reaches i+1.
	/// </summary>
	public List<MovableCharacter> emptyCarriages;
	/// <summary>
	/// Per destination id, how many trackers want that destination's icon kept; counts are clamped
	/// at zero and this dictionary is created in initStartInfo.
	/// </summary>
	private Dictionary<int, int> hudDropoffOrientationIconAlive;
	/// <summary>
	/// Icon object per destination id, created lazily; a destroyed icon's entry is set to null
	/// rather than removed.
	/// </summary>
	private Dictionary<int, HudDropOffOrientationIcon> hudDropoffOrientationIcons;

	public float comfort;
	public float stamina;
	public int decoration;
	public int totalPassengerCapacity;
	public float scoreMultiplier;
	public float totalStamina;
	public float staminaLossPerSecond;
	public ParticleSystem smokeTrailParticle;
	public SpriteRenderer capacityFullLabel;

	public AudioSource audioSrcRickshawLoopingMove;

	/// <summary>
	/// touchHasMoved separates a swipe from a tap, and touchInfoGetFlagged asks the end of
	/// getInputTouch to evaluate the vector from touchBegan to touchEnded.
	/// </summary>
	private bool touchHasMoved = false;
	private bool touchInfoGetFlagged = false;
	private Touch touchBegan;
	private Touch touchEnded;

	private PathManager pathManager;

	/// <summary>
	/// Step history with the newest entry at index 0, sized to ten in initStartInfo; a follower at
	/// index ten or beyond gets no entry and does not move.
	/// </summary>
	public MoveInfo[] moveList;

	/// <summary>
	/// Cell of a pending warp target, -1 when none; when a step starts from this cell, the pushed
	/// history entry is marked immediate so followers jump there too.
	/// </summary>
	private int tempImmediateTargetX = -1;
	private int tempImmediateTargetY = -1;


	private CharacterState prevCharacterState;
	// tempAction button
	private bool tempActionButton = false;
	/// <summary>
	/// Set by queueWarp and consumed by the next move(direction) call.
	/// </summary>
	private MoveInfo queuedWarpMoveInfo = null;

	/// <summary>
	/// True from a warp step until onMoveComplete; both input readers return no input while it is
	/// set.
	/// </summary>
	public bool isInWarp = false;

	private PlayerDataManager pdm;
	private GameManager gameManager;
	public GameManager getGameManager() {
		return this.gameManager;
	}

	private AudioBank audioBank;
	private AudioManager audioManager;

	/// <summary>
	/// Limits the swipe sound to once per touch: Ended and Canceled clear it, and playing the sound
	/// sets it.
	/// </summary>
	private bool swipeGestureSfxPlaybackEnded = true;

    private Tweener capacityFullLabelTweener;

    public Light playerLight;
    /// <summary>
    /// Creates a child spot light offset by -5 on local z, stores it in playerLight and returns it.
    /// </summary>
    public Light addPlayerLight() {
        GameObject pSpotLightMakerGObj = new GameObject();
        this.playerLight = pSpotLightMakerGObj.AddComponent<Light>();
        this.playerLight.type = LightType.Spot;
        this.playerLight.range = 20f;
        this.playerLight.intensity = 1.5f;
        pSpotLightMakerGObj.transform.SetParent(transform);
        pSpotLightMakerGObj.transform.localPosition = new Vector3(0f, 0f, -5f);
        return this.playerLight;
    }

	/// <summary>
	/// Caches the singletons before Start, which needs audioBank to assign the loop clip.
	/// </summary>
	void Awake () {
		this.pathManager = PathManager.Instance;
		this.pdm = PlayerDataManager.Instance;
		this.audioBank = AudioManager.Instance.getAudioBank();
		this.audioManager = AudioManager.Instance;
	}

	public override void Start () {
		this.audioSrcRickshawLoopingMove.clip = this.audioBank.sfxRickshawLoop;
		base.Start();
	}
	public void setGameManager(GameManager gm) {
		this.gameManager = gm;
	}

	/// <summary>
	/// Resets the character for a new run and places it at x,y facing dir; initEmptyCarriages
	/// places its carriage relative to the position and direction set here.
	/// </summary>
	public void initStartInfo(int x, int y, PlayerDirection dir) {
		if (this.tween != null) {
			this.tween.Kill();
		}
		this.prevDirection = PlayerDirection.NULL;
		this.currDirection = PlayerDirection.NULL;
		this.queuedDirection = PlayerDirection.NULL;
		this.frontPassenger = null;
		this.backPassenger = null;

		this.setGridXY(x, y);
		this.setNextGridXY(x, y);
		this.setDirection(dir);
		this.currDirection = dir;
		this.changeDirectionSprite(currDirection);

		// A fresh history means follower i stays still until the player has started i+1 steps.
		this.moveList = new MoveInfo[10];

		this.tempImmediateTargetX = -1;
		this.tempImmediateTargetX = -1;

		this.queuedWarpMoveInfo = null;

		//remove existing passengers
		for (int i = this.passenger.Count - 1; i >= 0; i--) {
			if (this.passenger[i] != null) {
				this.passenger[i].disembarkRickshaw(this, false, false);	
			}
		}
		this.passenger.Clear();

		//remove existing empty carriages
		for (int i = this.emptyCarriages.Count-1; i >= 0; i--) {
			Destroy(this.emptyCarriages[i].gameObject);
			this.emptyCarriages[i] = null;
		}
		this.emptyCarriages.Clear();

		// A new tracker replaces the old counts, while old icon objects are destroyed and their
		// dictionary emptied.
		this.hudDropoffOrientationIconAlive = new Dictionary<int, int>();
		if (this.hudDropoffOrientationIcons != null) {
			foreach(KeyValuePair<int, HudDropOffOrientationIcon> keyValue in this.hudDropoffOrientationIcons) {
				if (keyValue.Value != null) {
					Destroy(keyValue.Value.gameObject);
				}
			}
			this.hudDropoffOrientationIcons.Clear();
		}
	}

	public void initPlayerStats() {
		//init player stats
		this.comfort = 3;
		this.totalStamina = 50f;
		this.stamina = this.totalStamina;

		// Capacity by level: 0 or below gives 2, levels 1 and 2 give 3, level 3 gives 4, level 4
		// gives 5, and 5 or above gives 6.
		if (this.pdm.securePlayerData.levelCapacity <= 0)
			this.totalPassengerCapacity = 2; 
		else if (this.pdm.securePlayerData.levelCapacity == 1)
			this.totalPassengerCapacity = 3;
		else if (this.pdm.securePlayerData.levelCapacity == 2)
			this.totalPassengerCapacity = 3;
		else if (this.pdm.securePlayerData.levelCapacity == 3)
			this.totalPassengerCapacity = 4;
		else if (this.pdm.securePlayerData.levelCapacity == 4)
			this.totalPassengerCapacity = 5;
		else if (this.pdm.securePlayerData.levelCapacity >= 5)
			this.totalPassengerCapacity = 6;

		this.decoration = this.pdm.securePlayerData.levelDecoration;
		// Each decoration level adds 0.2, so level 3 gives 1 + 3 * 0.2 = 1.6.
		this.scoreMultiplier = 1 + this.pdm.securePlayerData.levelDecoration * 0.2f;
		// With 50 stamina draining at 1 per second, stamina reaches zero after 50 seconds of
		// unfrozen play without pickups.
		this.staminaLossPerSecond = 1;
	}

	/// <summary>
	/// Spawns one carriage on the cell behind the player, opposite its facing, at the same speed so
	/// it keeps pace.
	/// </summary>
	public void initEmptyCarriages() {
		int currCarriageGridX = this.currentGridX;
		int currCarriageGridY = this.currentGridY;

		int numCarriages = 1;
		for (int i = 0; i < numCarriages; i++ ) {
			GameObject emptyCarriageObj = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/EmptyCarriage", base.transform.parent);
			EmptyCarriage emptyCarriageChar = emptyCarriageObj.GetComponent<EmptyCarriage>();
			emptyCarriageChar.speed = this.speed;
			emptyCarriageChar.setDirection(this.currDirection);
			this.emptyCarriages.Add(emptyCarriageChar);
			// Behind means opposite the step direction used in move(): facing DOWN (y+1) puts the
			// carriage at y-1, UP at y+1, RIGHT at x-1 and LEFT at x+1. At a grid edge the
			// carriage stays on the player's cell.
			switch(this.currDirection) {
				case PlayerDirection.DOWN:
					if (currCarriageGridY - 1 >= 0)
						currCarriageGridY -= 1;
					break;
				case PlayerDirection.UP:
					if (currCarriageGridY + 1 < PathManager.Instance.getGridSizeY())
						currCarriageGridY += 1;
					break;
				case PlayerDirection.RIGHT:
					if (currCarriageGridX - 1 >= 0)
						currCarriageGridX -= 1;
					break;
				case PlayerDirection.LEFT:
					if (currCarriageGridX + 1 < PathManager.Instance.getGridSizeX())
						currCarriageGridX += 1;
					break;
			}

			Vector3 pos = PathManager.Instance.getGridVector(currCarriageGridX, currCarriageGridY);
			emptyCarriageObj.transform.position = pos;
		}
	}
	
	// Update is called once per frame
	protected override void Update () {
		// Get Input
		if (this.gameManager.getTutorialStatus() || !pauseMovement) {
			// Input is still read during the tutorial while movement is paused, so tutorial
			// gestures can advance it.
			bool didDetectInput = this.getInputTouch();

			// The tutorial gets the queued direction if setDirection queued one, otherwise the
			// current direction.
			if (this.gameManager.getTutorialStatus() && didDetectInput) {
				if (this.queuedDirection == PlayerDirection.NULL) {
					TutorialManager.Instance.onGestureTriggered(this.getCurrDirection());
				} else {
					TutorialManager.Instance.onGestureTriggered(this.queuedDirection);
				}
			} 
		}

		// Stamina drains only while unpaused; when paused the state is forced to Idle so the
		// effects below stop.
		if (!pauseMovement) {
			// Update Movement
			base.Update();
			// Deduct stamina
			this.updateStamina(Time.deltaTime);
			prevCharacterState = characterState;
		} else {
			prevCharacterState = characterState;
			characterState = CharacterState.Idle;
		}
		
		// The stop sound plays only while the loop is still playing, so it fires once per stop.
		if (characterState == CharacterState.Idle) {
			this.smokeTrailParticle.Stop();
			if (this.audioSrcRickshawLoopingMove.isPlaying) {
				AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxRickshawStop, 1.0f, 0.5f);
				this.audioSrcRickshawLoopingMove.Stop();
			}
		} else if (characterState == CharacterState.Move) {
			if (!this.smokeTrailParticle.isPlaying)
				this.smokeTrailParticle.Play();
			// The loop starts only when SFX is enabled in the settings.
			if (!this.audioSrcRickshawLoopingMove.isPlaying && !pauseMovement && this.pdm.playerData.settingSFX)
				this.audioSrcRickshawLoopingMove.Play();
		}
	}

	protected override void FixedUpdate() {
		base.FixedUpdate();
	}

	/// <summary>
	/// Drain is skipped while game time is frozen; this method has no lower bound on stamina.
	/// </summary>
	private void updateStamina(float tDelta) {
		if (!this.gameManager.getFreezeTimeStatus()) {
			this.stamina -= tDelta * this.staminaLossPerSecond;
		}
	}

	/// <summary>
	/// Vertical is checked after horizontal, so a diagonal gives UP or DOWN.
	/// </summary>
	private bool getInputNonTouch() {
		if (this.isInWarp)
			return false;
		// Get User Input
		bool didDetectInput = false;

		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");
		bool actionButton = Input.GetKeyDown(KeyCode.Z);
		// tempActionButton holds the previous key-down value, so the tap fires only on a change to
		// pressed.
		if (actionButton != tempActionButton) {
			// raise one-shot input event only when. 
			if (actionButton)
				this.onSingleTap();
			this.tempActionButton = actionButton;
		}

		PlayerDirection currKeyDepressed = PlayerDirection.NULL;
		if (horizontal == 0 && vertical == 0) {
			if (this.allowNeutralDirection)
				currDirection = PlayerDirection.NEUTRAL;
			this.keyDepressed = PlayerDirection.NULL;
		} else {
			if (horizontal > 0) {
				currKeyDepressed = PlayerDirection.RIGHT;
			} else if (horizontal < 0) {
				currKeyDepressed = PlayerDirection.LEFT;
			}

			if (vertical > 0) {
				currKeyDepressed = PlayerDirection.UP;
			} else if (vertical < 0) {
				currKeyDepressed = PlayerDirection.DOWN;
			}

			if (keyDepressed != currKeyDepressed) {
				bool isValidGesture = true;

				// During the tutorial, a swipe exit condition accepts only its own direction, a
				// TAP condition rejects every swipe, and frozen input rejects all.
				if (this.gameManager.getTutorialStatus()) {
					TutorialExitCondition tutExitCond = TutorialManager.Instance.getCurrentExitCondition();
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_DOWN && currKeyDepressed != PlayerDirection.DOWN)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_UP && currKeyDepressed != PlayerDirection.UP)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_LEFT && currKeyDepressed != PlayerDirection.LEFT)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_RIGHT && currKeyDepressed != PlayerDirection.RIGHT)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.TAP)
						isValidGesture = false;

					if (TutorialManager.Instance.getInputFreezeStatus())
						isValidGesture = false;
				}
				
				if (isValidGesture) {
					AudioManager.playOneShot(this.audioBank.uiSwipe);
				
					this.doRayCast();
					this.setDirection(currKeyDepressed);
					keyDepressed = currKeyDepressed;
					didDetectInput = true;
				}
			}
		}

		return didDetectInput;
	}

	/// <summary>
	/// Forwards the tap to every passenger the game manager has initialized.
	/// </summary>
	private void onSingleTap() {
		for (int i = 0; i < this.gameManager.passengersInitialized.Count; i++) {
			this.gameManager.passengersInitialized[i].onSingleTap();
		}	
	}

	private bool getInputTouch() {
		if (this.isInWarp)
			return false;

		bool didDetectInput = false;
		if (Input.touchCount > 0) {
			// Only the first touch is tracked.
			Touch touch = Input.GetTouch(0);

			switch(touch.phase) {
				case TouchPhase.Began:
					touchBegan = touch;
					break;
				case TouchPhase.Moved:
					touchHasMoved = true;
					
					// check if the movement is longer than a certain magnitude to treat the action as swipe vs tap
					Vector2 touchDiff0 = touch.position - touchBegan.position;
					// A squared distance of 400 is 20 pixels; a drag past it counts as a swipe
					// right away, without waiting for release.
					if (touchDiff0.sqrMagnitude >= 400f) {
						touchEnded = touch;
						touchInfoGetFlagged = true;
					} else {
						// A short move clears the flag so that release still counts as a tap.
						touchHasMoved = false;
					}
					break;
				case TouchPhase.Stationary:
					// Resting before moving resets the start point, so the swipe is measured from
					// where the finger rested; after moving, the rest point becomes the end.
					if (!touchHasMoved) {
						touchBegan = touch;
					} else {
						touchEnded = touch;
					}
					break;
				case TouchPhase.Ended:
					touchEnded = touch;
					// A release without movement is a tap; the flag is still set, but the distance
					// check below keeps a tap from turning the player.
					if (!touchHasMoved) {
						this.onSingleTap();
					}
					touchHasMoved = false;
					touchInfoGetFlagged = true;
					this.swipeGestureSfxPlaybackEnded = false;
					break;
				case TouchPhase.Canceled:
					touchHasMoved = false;
					touchInfoGetFlagged = false;	
					this.swipeGestureSfxPlaybackEnded = false;
					break;
			} // end switch touch
		} else {
			// With no touch, the direction goes NEUTRAL if the character allows it.
			if (this.allowNeutralDirection){
				this.currDirection = PlayerDirection.NEUTRAL;	
			}
		}

		if (touchInfoGetFlagged) {
			Vector2 touchDiff = touchEnded.position - touchBegan.position;
			if (touchDiff.sqrMagnitude >= 400f) {
				// For example, a diff of (30, 10) gives about 18 degrees, which is RIGHT; (-5,
				// -40) gives about -97 degrees, which is DOWN.
				float angle = Mathf.Atan2(touchDiff.y, touchDiff.x) * Mathf.Rad2Deg;
				PlayerDirection dir = PlayerDirection.NEUTRAL;
				if (angle >= -45f && angle < 45f) {
					dir = PlayerDirection.RIGHT;
				} else if (angle >= 45f && angle < 135f) {
					dir = PlayerDirection.UP;
				} else if (angle >= 135f || angle < -135f) {
					dir = PlayerDirection.LEFT;
				} else if (angle >= -135f && angle < -45f) {
					dir = PlayerDirection.DOWN;
				}

				bool isValidGesture = true;

				//Check if gesture complies with tutorial if it's occuring
				if (this.gameManager.getTutorialStatus()) {
					TutorialExitCondition tutExitCond = TutorialManager.Instance.getCurrentExitCondition();
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_DOWN && dir != PlayerDirection.DOWN)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_UP && dir != PlayerDirection.UP)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_LEFT && dir != PlayerDirection.LEFT)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.GESTURE_SWIPE_RIGHT && dir != PlayerDirection.RIGHT)
						isValidGesture = false;
					if (tutExitCond == TutorialExitCondition.TAP)
						isValidGesture = false;

					if (TutorialManager.Instance.getInputFreezeStatus())
						isValidGesture = false;
				}

				// Action on valid gesture indentified
				if (isValidGesture) {
					if (!this.swipeGestureSfxPlaybackEnded) {
						AudioManager.playOneShot(this.audioBank.uiSwipe);
						this.swipeGestureSfxPlaybackEnded = true;	
					}

					this.doRayCast();
					this.setDirection(dir);
					didDetectInput = true;
				}

			}
			// Cleared so each flagged gesture is handled once, but every Moved frame past the
			// threshold flags again, so a continuing drag re-sends setDirection.
			touchInfoGetFlagged = false;
		}
		return didDetectInput;
	}

	/// <summary>
	/// Runs as a step begins: after the push, moveList[0] is the cell being left, so passenger 0
	/// moves into it and passenger 1 moves into the cell left one step earlier.
	/// </summary>
	protected override void onMoveStart() {
		bool isImmediate = false;
		this.changeDirectionSprite(this.currDirection);

		// A step starting from the warp target cell means the warp has just landed, so the entry
		// is marked immediate and the marker is cleared.
		if (tempImmediateTargetX == this.currentGridX && tempImmediateTargetY == this.currentGridY) {
			isImmediate = true;
			this.tempImmediateTargetX = -1;
			this.tempImmediateTargetY = -1;
		}

		this.pushMoveInfoToQueue(this.currentGridX, this.currentGridY, this.getCurrDirection(), isImmediate);

		// triggering passenger
		for (int i = 0; i < this.passenger.Count; i++) {
			// A follower with no history entry yet stays where it is.
			if (this.moveList.Length > i && this.moveList[i] != null) {
				this.passenger[i].move(this.pathManager.getGridVector(this.moveList[i].gridX, this.moveList[i].gridY), this.moveList[i].isImmediate);
			}
		}

		// triggering motorbike/carriages
		for (int i = 0; i < this.emptyCarriages.Count; i++) {
			if (this.moveList.Length > i && this.moveList[i] != null) {
				this.emptyCarriages[i].move(this.pathManager.getGridVector(this.moveList[i].gridX, this.moveList[i].gridY), this.moveList[i].isImmediate);
			}
		}
	}

	/// <summary>
	/// Shifts entries toward the end and writes the new one at index 0, dropping the oldest at the
	/// last slot; it walks backward so each slot is copied before it is overwritten.
	/// </summary>
	public void pushMoveInfoToQueue(int gridX, int gridY, PlayerDirection dir, bool isImmediate) {
		for (int i = this.moveList.Length-1; i >= 0; i--) {
			if (i > 0) {
				this.moveList[i] = this.moveList[i-1];
			} else {
				this.moveList[i] = new MoveInfo(gridX, gridY, dir, isImmediate);
			}
		}
	}

	/// <summary>
	/// Each follower takes the direction stored with its history entry, which is the player's
	/// direction when it left that cell.
	/// </summary>
	protected override void onMoveComplete() {
		// temp settings of directions for passengers
		for (int i = 0; i < this.passenger.Count; i++) {
			if (this.moveList.Length > i && this.moveList[i] != null) {
				this.passenger[i].setDirection(this.moveList[i].direction);
				this.passenger[i].changeDirectionSprite(this.moveList[i].direction);
			}
		}

		// temp settings of directions for motorbike/carriages
		for (int i = 0; i < this.emptyCarriages.Count; i++) {
			if (this.moveList.Length > i && this.moveList[i] != null) {
				this.emptyCarriages[i].setDirection(this.moveList[i].direction);
				this.emptyCarriages[i].changeDirectionSprite(this.moveList[i].direction);
			}
		}

		// A warp ends when its step completes, which re-enables input.
		isInWarp = false;
		base.onMoveComplete();
	}

	public override void onDirectionChanged(PlayerDirection from, PlayerDirection to) {
		base.onDirectionChanged(from, to);
	}

	//used for player input
	public override void move(PlayerDirection direction) {
		if (pauseMovement)
			return;

		// A queued warp skips the animation and traversability checks and jumps straight to its
		// stored cell.
		bool isImmediate = false;
		if (this.queuedWarpMoveInfo == null) {
			// Input is ignored while a step is animating.
			if (isAnimatingStep())
				return;

			// In a blocked direction, the player and all followers go Idle, which makes Update
			// stop the smoke and loop sound.
			if (!getTraversableFlag(direction)) {
				this.characterState = CharacterState.Idle;
			
				// propagate idle state change to passengers
				for (int i = 0; i < this.passenger.Count; i++) {
					this.passenger[i].characterState = CharacterState.Idle;
				}

				// propagate idle state change to empty carriages
				for (int i = 0; i < this.emptyCarriages.Count; i++) {
					this.emptyCarriages[i].characterState = CharacterState.Idle;
				}
				return;
			}

			// UP lowers y and DOWN raises y; at a grid edge nextGrid keeps its value.
			switch (direction) {
				case PlayerDirection.UP:
					if (this.currentGridY - 1 >= 0)
						nextGridY = currentGridY - 1;
					break;
				case PlayerDirection.DOWN:
					if (this.currentGridY + 1 < PathManager.Instance.getGridSizeY())
						nextGridY = currentGridY + 1;
					break;
				case PlayerDirection.LEFT:
					if (this.currentGridX - 1 >= 0)
						nextGridX = currentGridX - 1;
					break;
				case PlayerDirection.RIGHT:
					if (this.currentGridX + 1 < PathManager.Instance.getGridSizeX())
						nextGridX = currentGridX + 1;
					break;
				case PlayerDirection.NEUTRAL:
				default:
					break;
			}
		} else {
			nextGridX = this.queuedWarpMoveInfo.gridX;
			nextGridY = this.queuedWarpMoveInfo.gridY;
			currDirection = this.queuedWarpMoveInfo.direction;
			queuedDirection = this.queuedWarpMoveInfo.direction;
			isImmediate = this.queuedWarpMoveInfo.isImmediate;
			// Remembers the target so onMoveStart from it pushes an immediate entry, making
			// followers jump across the warp too.
			this.tempImmediateTargetX = this.queuedWarpMoveInfo.gridX;
			this.tempImmediateTargetY = this.queuedWarpMoveInfo.gridY;
			this.isInWarp = true;
			this.queuedWarpMoveInfo = null;
		}

		Vector3 targetPosition = PathManager.Instance.getGridVector(nextGridX, nextGridY);
		move(targetPosition, isImmediate);

		prevDirection = currDirection;
	}

	public void queueWarp(int warpX, int warpY, PlayerDirection exitDir) {
		this.queuedWarpMoveInfo = new MoveInfo(warpX, warpY, exitDir, true);
	}

	//passenger 
	public bool addPassenger(Passenger pChar) {
		// Adds only below capacity and returns false when full. With one carriage, the first
		// passenger hides carriage 0; a second passenger finds no carriage at index 1 and hides
		// nothing.
		if ( this.passenger.Count < this.totalPassengerCapacity) {
			pChar.speed = speed;
			this.passenger.Add(pChar);

			if (this.emptyCarriages.Count >= this.passenger.Count) {
				this.emptyCarriages[this.passenger.Count-1].gameObject.SetActive(false);
			}
			return true;
		}
		return false;
	}

	public void removePassenger(Passenger pChar) {
		this.passenger.Remove(pChar);
		// When passengers fall below the carriage count, every carriage is shown again.
		if (this.passenger.Count < this.emptyCarriages.Count) {
			for (int i = this.emptyCarriages.Count-1; i >= 0; i--) {
				this.emptyCarriages[i].gameObject.SetActive(true);
			}
		}
	}

	public void showCapacityFullLabel() {
        // Killing the previous fade lets a repeat call restart it from opaque white, fading to
        // transparent over one second.
        if (this.capacityFullLabelTweener != null) {
            this.capacityFullLabelTweener.Kill();
        }
		this.capacityFullLabel.color = Color.white;
		this.capacityFullLabelTweener = this.capacityFullLabel.DOFade(0, 1.0f);
	}

	public bool isPassengerCapacityMax() {
		if (this.passenger.Count >= this.totalPassengerCapacity) 
			return true;
		return false;
	}
	

	// happiness manipulation
	public void setPassengerHappiness(float increment) {
		// Each passenger's happiness shifts by the increment; a positive increment also plays a
		// particle on each passenger and one UI effect.
		for (int i = 0; i < this.passenger.Count; i++) {
			this.passenger[i].setHappiness(this.passenger[i].getHappiness() + increment);
			if (increment > 0) {
				this.passenger[i].playParticleOnPool("Efx_BoosterPickMood", this.passenger[i].transform.parent, this.passenger[i].transform.position, this.passenger[i].transform);	
			}
		}
		if (increment > 0) {
			this.gameManager.playHappinessUIParticleEffect();
		}
	}

	// stamina manipulation
	public void incrementStamina(float increment, bool playEfx = true) {
		// Clamped to totalStamina from above only.
		this.stamina += increment;
		if (this.stamina > this.totalStamina) {
			this.stamina = this.totalStamina;
		}
		// A zero increment takes the non-positive branch and plays the UI effect with false.
		if (playEfx) {
			if (increment > 0) {
				this.playParticleOnPool("Efx_BoosterPickEnergy", transform, transform.position, null);
				this.gameManager.playStaminaUIParticleEffect(true);
			} else {
				this.gameManager.playStaminaUIParticleEffect(false);	
            }
		}
	}

	public bool hasDropOffOrientationHudIcon(int destId) {
		// True only for a known id whose count is above zero.
		if (this.hudDropoffOrientationIconAlive.ContainsKey(destId)) {
			if (this.hudDropoffOrientationIconAlive[destId] > 0) {
				return true;
			}
			return false;
		} else {
			return false;
		}
	}

	public void setDropOffOrientationHudIconTracker(int destId, bool isAddToTracker, HudDropOffOrientationIcon gObj = null) {
		// Reference count per destination: adding twice gives 2, removing once gives 1 and keeps
		// the icon, removing again gives 0 and destroys it. A first removal of an unknown id
		// records 0.
		if (this.hudDropoffOrientationIconAlive.ContainsKey(destId)) {
			if (isAddToTracker) {
				this.hudDropoffOrientationIconAlive[destId] += 1;
			} else {
				this.hudDropoffOrientationIconAlive[destId] = Mathf.Max(this.hudDropoffOrientationIconAlive[destId] - 1, 0);
			}
		} else {
			if (isAddToTracker) {
				this.hudDropoffOrientationIconAlive.Add(destId, 1);
			} else {
				this.hudDropoffOrientationIconAlive.Add(destId, 0);
			}
		}

		// A given icon is stored before the count check, so it is destroyed at once if the count
		// is zero.
		if (gObj != null) {
			this.setDropOffOrientationIcon(destId, gObj);
		}

		if (this.hudDropoffOrientationIconAlive[destId] <= 0) {
			if (this.hudDropoffOrientationIcons != null) {
				if (this.hudDropoffOrientationIcons.ContainsKey(destId) && this.hudDropoffOrientationIcons[destId] != null) {
					Destroy(this.hudDropoffOrientationIcons[destId].gameObject);
					this.hudDropoffOrientationIcons[destId] = null;
				} 
			}	
		}
	}

	private void setDropOffOrientationIcon(int destId, HudDropOffOrientationIcon gObj) {
		// Any icon already stored for the id is destroyed before the new one replaces it.
		if (this.hudDropoffOrientationIcons == null) {
			this.hudDropoffOrientationIcons = new Dictionary<int, HudDropOffOrientationIcon>();	
		}
		if (this.hudDropoffOrientationIcons.ContainsKey(destId)) {
			if (this.hudDropoffOrientationIcons[destId] != null) {
				Destroy(this.hudDropoffOrientationIcons[destId].gameObject);
			}
			this.hudDropoffOrientationIcons[destId] = gObj;
		} else {
			this.hudDropoffOrientationIcons.Add(destId, gObj);
		}
	}
}
