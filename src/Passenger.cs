/*
 * A passenger that waits on the map, boards the player's rickshaw when the player's collider
 * overlaps it, rides in a chain behind the player and then leaves. It leaves either when dropped
 * off for score or when its patience runs out. Unity drives it through Awake, Start, Update,
 * FixedUpdate and the 2D trigger callbacks. setGameManager must be called before Update runs
 * unpaused, and Start must run before any sound plays, because it fetches the audio bank. Boarding
 * links the passenger into the frontPassenger/backPassenger chain and the player's list.
 * disembarkRickshaw unlinks it, scores normal passengers, then destroys them or hands rascals back
 * to the spawner.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

using Random = UnityEngine.Random;

public class Passenger : MovableCharacter
{
	/// <summary>
	/// Selects which impatient voice set playImpatientVO draws from.
	/// </summary>
	public enum Gender
	{
		FEMALE,
		MALE
	}

	public string uid;
	public PassengerType passengerType;
	public Gender gender;

	public bool isVip;
	/// <summary>
	/// Only normal passengers get a starting value (100 in Start); setHappiness caps it at 100.
	/// </summary>
	private float happiness;
	/// <summary>
	/// Happiness lost per second while onboard; Start picks it at random.
	/// </summary>
	private float happinessDecayRate;
	/// <summary>
	/// Counts down only for VIPs while onboard; its start value comes from setVipStayTimer.
	/// </summary>
	private float vipStayTimer;
	/// <summary>
	/// Rascal seat timer, reset from GameConfig in Start for rascals.
	/// </summary>
	public float seatHogDuration;

	public Collider2D pickupCollider;
	public Collider2D normalCollider;

	public Sprite portraitSprite;

	public SpriteRenderer pickupArea;
	public SpriteRenderer questIcon;

	public bool isOnboard;
	public int dropoffPoint;

	/// <summary>
	/// True while the player's collider overlaps this passenger; onSingleTap needs it to allow
	/// pickup.
	/// </summary>
	private bool isTriggered;

	private GameManager gameManager;
	private PlayerMovement player;

	public CharacterAnimator charAnimatorLeft { get; private set; }
	public CharacterAnimator charAnimatorRight { get; private set; }
	public CharacterAnimator charAnimatorUp { get; private set; }
	public CharacterAnimator charAnimatorDown { get; private set; }
	public CharacterAnimator charAnimatorIdle { get; private set; }

	public HudPickUpOrientationIcon pickUpOrientationIcon;
	public HudDropOffOrientationIcon dropOffOrientationIcon;

	private DropOffDestination dropOffPointIcon;
	public Color colorCode;

	private bool isAngrySfxPlayed;
	private bool isCapacityFullSfxPlayed;
	/// <summary>
	/// Created the first time happiness falls to 20 or below, replayed on later drops and destroyed
	/// on disembark.
	/// </summary>
	private ParticleSystem[] unhappyParticleEfxs;

	public AudioClip[] voClip = new AudioClip[1];
	public PickupPoint.ShowCondition showCondition;
	public string originPickupId;
	public PickupPoint attachedPickupPoint;

	public bool isFrozen;
	public float timeLeftToUnfreeze;
	public float pickupChargeTime = 0.25f;
	/// <summary>
	/// Looping blink tween, created once while a freeze countdown runs and killed when it ends.
	/// </summary>
	private DG.Tweening.Sequence frozenSeq;

	protected AudioBank audioBank;

	public SpriteRenderer colourCircle;

	public void Awake()
	{
		// Pickup is refused until setFrozenStatus clears this flag or a positive
		// timeLeftToUnfreeze runs out in Update.
		isFrozen = true;
	}
	//--------------------------------------------------------
	// Unity
	public override void Start ()
	{
		base.Start ();
		charAnimatorLeft = objectLeft.GetComponentInChildren<CharacterAnimator> ();
		charAnimatorRight = objectRight.GetComponentInChildren<CharacterAnimator> ();
		charAnimatorUp = objectUp.GetComponentInChildren<CharacterAnimator> ();
		charAnimatorDown = objectDown.GetComponentInChildren<CharacterAnimator> ();
		charAnimatorIdle = objectIdle.GetComponentInChildren<CharacterAnimator> ();

		if(passengerType == PassengerType.NORMAL)
		{
			happiness = 100f;
			// Random.Range with ints excludes the upper bound, so r is 0, 1 or 2 and the rate is
			// 2, 3 or 4. At rate 4 the passenger reaches the angry threshold of 20 after 20
			// seconds and leaves at 0 after 25.
			int r = Random.Range (0, 3);
			switch(r)
			{
				case 0:
					happinessDecayRate = 2f;
					break;
				case 1:
					happinessDecayRate = 3f;
					break;
				case 2:
					happinessDecayRate = 4f;
					break;
				default:
					happinessDecayRate = 2f;
					break;
			}

			// Only normal passengers are re-skinned from uid; other types keep the sprites they
			// already have.
			setCharacterSprites();
		}
		else if(passengerType == PassengerType.RASCAL)
		{
			seatHogDuration = GameConfig.RASCAL_SEAT_HOG_DURATION;
		}

		if (isOnboard && frontPassenger != null)
		{
			// A passenger spawned already onboard faces the same way as the one ahead of it.
			currDirection = frontPassenger.getCurrDirection();
		}

		// Makes the colliders and visible sprite objects match the starting isOnboard value.
		setBoarding(isOnboard);

		audioBank = AudioManager.Instance.getAudioBank ();
	}

	public void setFrozenStatus(bool status, float timer)
	{
		timeLeftToUnfreeze = timer;
		isFrozen = status;
	}

	/// <summary>
	/// Frame keys are built by appending suffixes to uid. The right animator takes the same LEFT
	/// keys as the left one. Must run after Start has cached the animators.
	/// </summary>
	public void setCharacterSprites()
	{
		SpriteCollection spriteCollection = SpriteCollection.Instance;

		charAnimatorLeft.moving = new Sprite[2];
		charAnimatorLeft.moving[0] = spriteCollection.getSprite(uid + "_SIT_LEFT_1");
		charAnimatorLeft.moving[1] = spriteCollection.getSprite(uid + "_SIT_LEFT_2");

		charAnimatorRight.moving = new Sprite[2];
		charAnimatorRight.moving[0] = spriteCollection.getSprite(uid + "_SIT_LEFT_1");
		charAnimatorRight.moving[1] = spriteCollection.getSprite(uid + "_SIT_LEFT_2");

		charAnimatorUp.moving = new Sprite[2];
		charAnimatorUp.moving[0] = spriteCollection.getSprite(uid + "_SIT_UP_1");
		charAnimatorUp.moving[1] = spriteCollection.getSprite(uid + "_SIT_UP_2");

		charAnimatorDown.moving = new Sprite[2];
		charAnimatorDown.moving[0] = spriteCollection.getSprite(uid + "_SIT_DOWN_1");
		charAnimatorDown.moving[1] = spriteCollection.getSprite(uid + "_SIT_DOWN_2");

		charAnimatorIdle.moving = new Sprite[3];
		charAnimatorIdle.moving[0] = spriteCollection.getSprite(uid + "_LEFT_WALK_1");
		charAnimatorIdle.moving[1] = spriteCollection.getSprite(uid + "_LEFT_WALK_2");
		charAnimatorIdle.moving[2] = spriteCollection.getSprite(uid + "_LEFT_WALK_3");

		portraitSprite = spriteCollection.getSprite(uid + "_PORTRAIT");
	}
	//--------------------------------------------------------
	// character states

	protected override void onTeleportBegin()
	{
		// Hides the colour ring through alpha and turns off mood particles during a teleport;
		// onMoveComplete turns them back on.
		colourCircle.color = new Color(colourCircle.color.r, colourCircle.color.g, colourCircle.color.b, 0f);
		if (unhappyParticleEfxs != null)
		{
			for (int i = 0; i < unhappyParticleEfxs.Length; i++)
			{
				if (unhappyParticleEfxs[i] != null)
				{
					unhappyParticleEfxs [i].gameObject.SetActive (false);
				}
			}
		}
		base.onTeleportBegin();
	}

	protected override void onMoveComplete()
	{
		// Restores the ring at full alpha and reactivates particles only if a teleport had begun.
		if (isTeleportBegun)
		{
			colourCircle.color = new Color(colourCircle.color.r, colourCircle.color.g, colourCircle.color.b, 1f);
			if (unhappyParticleEfxs != null)
			{
				for (int i = 0; i < unhappyParticleEfxs.Length; i++)
				{
					if (unhappyParticleEfxs[i] != null)
					{
						unhappyParticleEfxs [i].gameObject.SetActive (true);
					}
				}
			}
		}

		base.onMoveComplete();
	}

	//--------------------------------------------------------
	protected override void Update ()
	{
		if(pauseMovement)
		{
			// While paused, every timer below is skipped, so happiness, VIP and rascal timers hold
			// their values.
			characterState = CharacterState.Idle;
			return;
		}

		// unfreeze Idle passenger
		if((gameManager.getFreezeTimeStatus() == false && timeLeftToUnfreeze > 0) || (timeLeftToUnfreeze > 0  && gameManager.getTutorialStatus()))
		{
			
			timeLeftToUnfreeze -= Time.deltaTime;
			// Unfreezes only once the timer crosses strictly below zero.
			if(timeLeftToUnfreeze < 0)
			{				
				isFrozen = false;

				// reset alpha to solid
				frozenSeq.Kill(false);
				SpriteRenderer idleSprite = charAnimatorIdle.gameObject.GetComponent<SpriteRenderer>();
				idleSprite.color = Color.white;
			}
			else
			{
				if(frozenSeq == null)
				{
					// Fades to half alpha and back over 0.2 s each, a 0.4 s cycle repeated without
					// end.
					frozenSeq = DOTween.Sequence();
					frozenSeq.SetLoops(-1);

					SpriteRenderer idleSprite = charAnimatorIdle.gameObject.GetComponent<SpriteRenderer>();
					frozenSeq.Append(idleSprite.DOFade(0.5f, 0.2f));
					frozenSeq.Append(idleSprite.DOFade(1f, 0.2f));				
				}
			}
		}

		if(isTriggered && !isOnboard)
		{
			pickupChargeTime -= Time.deltaTime;
		}

		if(isOnboard)
		{
			// During freeze time happiness does not drain, and the VIP timer only ticks if the
			// tutorial is on.
			if(passengerType == PassengerType.NORMAL)
			{
				if(gameManager.getFreezeTimeStatus() == false)
				{
					happiness -= happinessDecayRate * Time.deltaTime;

					if(isVip)
					{
						vipStayTimer -= Time.deltaTime;
					}
				}
				else if(gameManager.getTutorialStatus() && isVip)
				{
					vipStayTimer -= Time.deltaTime;
					if(PlayerDataManager.Instance.tempStageNumToLoad == 0)
					{
						// In stage 0 the VIP timer is held at 0.1 or above, so it cannot expire
						// while time is frozen.
						vipStayTimer = Mathf.Max(0.1f, vipStayTimer);
					}
				}

				// Fires once per drop below 20; only setHappiness above 20 re-arms it.
				if(happiness <= 20f && !isAngrySfxPlayed)
				{
					if(unhappyParticleEfxs == null)
					{
						unhappyParticleEfxs = playParticle("Efx_PassengerBadMood", transform.parent, gameObject.transform.position, gameObject.transform);
					}

					for (int i = 0; i < unhappyParticleEfxs.Length; i++)
					{
						if (unhappyParticleEfxs [i] != null)
						{
							unhappyParticleEfxs [i].Play ();
						}
					}
						
					AudioManager.playOneShot(audioBank.sfxPassengerMoodAngry);

					isAngrySfxPlayed = true;
				}

				// Running out of happiness or VIP time makes the passenger leave without scoring,
				// using the abandon effect.
				if(happiness <= 0 || (isVip && vipStayTimer <= 0))
				{
					playImpatientVO();
					disembarkRickshaw(player, false, true);
				}
			}
			else if(passengerType == PassengerType.RASCAL)
			{
				if(gameManager.getFreezeTimeStatus() == false)
				{					
					seatHogDuration -= Time.deltaTime;
				}

				// A rascal's seat timer pauses during freeze time. When it reaches zero, the
				// rascal leaves without scoring; disembarkRickshaw plays the disappear sound.
				if(seatHogDuration <= 0)
				{
					// Rascals always leave unscored; disembarkRickshaw plays their disappear
					// sound.
					disembarkRickshaw(player, false, true);
				}
			}
		}
	}

	protected override void FixedUpdate ()
	{
		// Animation frames advance on the physics step rather than per rendered frame.
		playAnimation(characterState);
	}
	//--------------------------------------------------------
	public void setGameManager(GameManager gManager)
	{
		gameManager = gManager;
	}
	//--------------------------------------------------------
	public void setVip(bool status)
	{
		isVip = status;
	}

	public bool getVip()
	{
		return isVip;
	}

	public float getVipStayTimer()
	{
		return vipStayTimer;
	}

	public void setVipStayTimer(float t)
	{
		vipStayTimer = t;
	}

	//--------------------------------------------------------
	public float getHappiness()
	{
		return happiness;
	}

	/// <summary>
	/// Raising happiness above 20 re-arms the angry sound and stops the mood particles. Values over
	/// 100 are capped, so 130 becomes 100; values below zero are kept.
	/// </summary>
	public void setHappiness(float v)
	{
		happiness = v;
		if(happiness > 20)
		{
			isAngrySfxPlayed = false;
			if(unhappyParticleEfxs != null)
			{
				for (int i = 0; i < unhappyParticleEfxs.Length; i++)
				{
					if (unhappyParticleEfxs [i] != null)
					{
						unhappyParticleEfxs[i].Stop ();
					}
				}
			}
		}

		if(happiness > 100)
		{
			
			happiness = 100;
		}
	}
	//--------------------------------------------------------
	public void setBoarding(bool isBoarded)
	{
		// Onboard, only the down-facing seated object and the ring show, and the normal collider
		// replaces the pickup collider. Waiting reverses this and shows the idle object.
		if (isBoarded)
		{
			isOnboard = true;

			if(pickupCollider != null)
				pickupCollider.enabled = false;

			if(normalCollider != null)
				normalCollider.enabled = true;

			if(objectIdle != null)
				objectIdle.SetActive(false);

			objectLeft.gameObject.SetActive(false);
			objectRight.gameObject.SetActive(false);
			objectUp.gameObject.SetActive(false);

			objectDown.gameObject.SetActive(true);

			colourCircle.gameObject.SetActive(true);
		}
		else
		{
			isOnboard = false;

			if(pickupCollider != null)
				pickupCollider.enabled = true;

			if(normalCollider != null)
				normalCollider.enabled = false;

			if(objectIdle != null)
				objectIdle.SetActive(true);

			objectLeft.gameObject.SetActive(false);
			objectRight.gameObject.SetActive(false);
			objectUp.gameObject.SetActive(false);
			objectDown.gameObject.SetActive(false);

			colourCircle.gameObject.SetActive(false);
		}
	}

	public void setColorCode(Color col)
	{
		colorCode = col;
		pickupArea.color = col;
		if(passengerType == PassengerType.NORMAL)
		{
			questIcon.color = col;
		}

		// The ring keeps the colour but at 0.85 alpha. Only normal passengers tint their quest
		// icon.
		colourCircle.color = new Color(col.r, col.g, col.b, 0.85f);
	}
	//--------------------------------------------------------
	public override void setDirection(PlayerDirection dir)
	{
		// Passes the current direction along so the base class can switch sprite objects from old
		// to new.
		onDirectionChanged(currDirection, dir);
	}

	/// <summary>
	/// OnTriggerStay2D calls this every frame of an overlap, so the guards run repeatedly until
	/// pickup succeeds or the overlap ends.
	/// </summary>
	public void onSingleTap()
	{
		if(isFrozen)
			return;
		
		if(isTriggered && player != null && isOnboard == false)
		{
			// A full rickshaw shows the label on every call but plays its sound only once per
			// overlap; OnTriggerExit2D re-arms it.
			if(player.isPassengerCapacityMax() == true)
			{
				player.showCapacityFullLabel();

				if(isCapacityFullSfxPlayed == false)
				{
					AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxCapacityFull);
					isCapacityFullSfxPlayed = true;
				}

				return;
			}

			if(player.isInWarp == true)
			{
				return;
			}

			gameManager.setPickMeUp(false, Vector3.zero);
			// boardRickshaw links and positions the passenger first; setBoarding then swaps
			// colliders and sprites.
			boardRickshaw(player);
			setBoarding(true);
					
			if(passengerType == PassengerType.RASCAL)
			{
				AudioManager.playOneShot(audioBank.sfxRascalPickup);
			}
			else
			{
				// For normal passengers, a drop-off arrow is created only if the player has none
				// for this point id. dropOffPointIcon must have been set through setDropoffMarker.
				if(player.hasDropOffOrientationHudIcon(dropOffPointIcon.pointId) == false)
				{
					setDropOffOrientationIcon(player);
				}

				player.setDropOffOrientationHudIconTracker(dropOffPointIcon.pointId, true, dropOffOrientationIcon);

				AudioManager.playOneShot(audioBank.sfxPassengerPickup);
			}
		
			if(isVip == false)
			{
				// Pooled text may already carry a TransformConstraint from earlier use, so one is
				// added only if missing.
				GameObject floatyTextGameObj = MojoHelper.Instance.createGameObjectPrefabFromPool("FloatyText", "GamePool", transform.parent);
				floatyTextGameObj.transform.localScale = new Vector3(0.032f, 0.032f, 1f);				
				FloatyText floatyText = floatyTextGameObj.GetComponent<FloatyText>();

				if(passengerType != PassengerType.RASCAL)
				{					
					floatyText.setAndPlay("THANKS!", Color.white);				
				}
				else
				{
					floatyText.setAndPlay("HEHEHE!", new Color(0.62f, 0.33f, 0.9f));
				}
					
				PathologicalGames.TransformConstraint transConst = floatyTextGameObj.GetComponent<PathologicalGames.TransformConstraint>();
				if(transConst == null)
				{
					transConst = floatyTextGameObj.AddComponent<PathologicalGames.TransformConstraint>();
				}

				transConst.target = gameObject.transform;
				transConst.constrainPosition = true;
				// The text follows the passenger on X only, starting 1.5 units above it.
				transConst.outputPosY = false;

				floatyTextGameObj.transform.position = transform.position + new Vector3(0, 1.5f, 0);
			}
		}
	}
	//--------------------------------------------------------
	// collision detection
	private void OnTriggerEnter2D(Collider2D other)
	{
		log(gameObject.name + " passenger enter " + other.gameObject.name);

		// Only the player's touch counts; other colliders, such as riders, do not.
		PlayerMovement p = other.gameObject.GetComponent<PlayerMovement>();
		if(p != null)
		{
			isTriggered = true;
			player = p;
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		if(other.gameObject.GetComponent<PlayerMovement>() == null)
			return;

		isTriggered = true;

		onSingleTap();
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		// Clears the pickup state and re-arms the capacity sound. A waiting passenger also clears
		// the pick-me-up prompt.
		isTriggered = false;
		isCapacityFullSfxPlayed = false;
		if(!isOnboard)
		{
			gameManager.setPickMeUp(false, Vector3.zero);
		}
		log(gameObject.name + " passenger exit " + other.gameObject.name);
	}
	//--------------------------------------------------------
	public void boardRickshaw(PlayerMovement player)
	{	
		// The passenger joins at the tail. With two riders, passenger[1] becomes its front and it
		// snaps to moveList[2]. With none, the player is its front and it snaps to moveList[0].
		// The index is taken before addPassenger changes the count.
		int immediateIndex = 0;

		if(player.passenger != null && player.passenger.Count > 0)
		{
			Passenger clostestPassenger = player.passenger[player.passenger.Count - 1];
			clostestPassenger.backPassenger = this;
			immediateIndex = player.passenger.Count;

			frontPassenger = clostestPassenger;
		}
		else
		{
			immediateIndex = 0;
			frontPassenger = player;
		}

		player.addPassenger(this);

		if(player.moveList != null && player.moveList.Length > immediateIndex)
		{
			MoveInfo info = player.moveList[immediateIndex];

			if(info != null)
			{
				Vector3 pos = PathManager.Instance.getGridVector(info.gridX, info.gridY);
				transform.position = pos;
				setDirection(info.direction);

				playParticleOnPool("Efx_CarriageBoard", transform.parent, gameObject.transform.position, gameObject.transform);
			}
		}

		// The boarding voice plays one second later.
		StartCoroutine (playBoardVOQueued ());

		gameManager.updatePassengerStatusPanel();

		if(passengerType == PassengerType.NORMAL)
		{
			gameManager.onPassengerBoard(this);
		}
		else if(passengerType == PassengerType.RASCAL)
		{
			gameManager.onRascalBoard(this);
		}

		// Once boarded, the pooled pickup arrow is returned.
		if(pickUpOrientationIcon != null)
		{			
			MojoHelper.Instance.removeGameObjectFromPool(pickUpOrientationIcon.gameObject, "GamePool");
			pickUpOrientationIcon = null;
		}
	}

	public int disembarkRickshaw(PlayerMovement player, bool isScoring = false, bool playEfx = false)
	{
		// Stays -1 unless a normal passenger is dropped off with isScoring set.
		int scoreGain = -1;

		// Joins the neighbours so the chain stays linked without this passenger.
		if(frontPassenger != null)
		{
			frontPassenger.backPassenger = backPassenger;
		}

		if(backPassenger != null)
		{
			backPassenger.frontPassenger = frontPassenger;
		}

		player.removePassenger(this);
		gameManager.updatePassengerStatusPanel();

		if(passengerType == PassengerType.NORMAL)
		{
			player.setDropOffOrientationHudIconTracker(dropOffPointIcon.pointId, false, null);

			int berryBonusCount = 0;
			if(isScoring)
			{
				float multiplier = 1f;
				// Score is happiness times a tier multiplier times the player's multiplier: 61 and
				// up gives ×10 and 3 berries, 21 to under 61 gives ×5 and 2, below 21 gives ×3 and
				// 1. For example, happiness 70 with player multiplier 2 gives 1400. The cast
				// truncates the fraction.
				if(happiness >= 61f)
				{
					multiplier = 10f;
					berryBonusCount = 3;
				}
				else if(happiness >= 21f && happiness < 61f)
				{
					multiplier = 5f;
					berryBonusCount = 2;
				}
				else if(happiness < 21f)
				{
					multiplier = 3f;
					berryBonusCount = 1;
				}

				float currScore = (happiness * multiplier) * player.scoreMultiplier;

				scoreGain =  (int) currScore;

				AudioManager.playOneShot(audioBank.sfxPassengerDropoff);				

				if(playEfx)
				{
					playParticleOnPool("Efx_DropOff", transform.parent, gameObject.transform.position, null);
				}
			}
			else
			{
				if(playEfx)
				{
					playParticleOnPool("Efx_CarriageAbandon", transform.parent, gameObject.transform.position, null);
				}
			}

			if(unhappyParticleEfxs != null)
			{
				for (int i = unhappyParticleEfxs.Length - 1; i >= 0; i--)
				{
					if(unhappyParticleEfxs[i] != null)
					{
						unhappyParticleEfxs[i].Stop();
						unhappyParticleEfxs[i].Clear();
						Destroy(unhappyParticleEfxs[i].gameObject);
					}
				}
			}
				
			// berryBonusCount is 0 when not scoring.
			gameManager.onPassengerDisembarked(this, isScoring, berryBonusCount, isVip);
		}
		else if(passengerType == PassengerType.RASCAL)
		{
			AudioManager.playOneShot(audioBank.sfxRascalDisappear);

			if(playEfx)
			{
				playParticleOnPool("Efx_CarriageAbandon", transform.parent, gameObject.transform.position, null);
			}
		}

		if(pickUpOrientationIcon != null)
		{
			MojoHelper.Instance.removeGameObjectFromPool(pickUpOrientationIcon.gameObject, "GamePool");
			pickUpOrientationIcon = null;
		}

		// Normal passengers are destroyed here; rascals are handed back to the spawner instead.
		if(passengerType == PassengerType.NORMAL)
		{
			Destroy(gameObject);
		}
		else if(passengerType == PassengerType.RASCAL)
		{			
			gameManager.rascalSpawner.dropoffRascal(this);	
		}

		return scoreGain;
	}

	private IEnumerator delayDestroy()
	{		
		gameObject.SetActive(false);
		yield return new WaitForSeconds(1);

		if(this != null)
			Destroy(gameObject);
	}

	public void setDropoffMarker(DropOffDestination marker)
	{
		dropOffPointIcon = marker;
	}

	private void setDropOffOrientationIcon(PlayerMovement player)
	{
		// No arrows are made on night stages.
		if(gameManager.isNightStage)
			return;

		// Any older arrow is returned to the pool before a new one is made, so only one exists per
		// passenger.
		if(dropOffOrientationIcon != null)
		{			
			MojoHelper.Instance.removeGameObjectFromPool(dropOffOrientationIcon.gameObject, "GamePool");
			dropOffOrientationIcon = null;
		}

		// The arrow is parented to the player and points at the drop-off object in the passenger's
		// colour.
		GameObject hudIconFromPool = MojoHelper.Instance.createGameObjectPrefabFromPool("HudDropOffOrientationIcon", "GamePool", player.transform);
		dropOffOrientationIcon = hudIconFromPool.GetComponent<HudDropOffOrientationIcon>();

		if(dropOffOrientationIcon != null && dropOffPointIcon != null)
		{			
			dropOffOrientationIcon.targetDropOff = dropOffPointIcon.dropOffGameObject.transform;
			dropOffOrientationIcon.setArrowColor(colorCode);
		}
	}

	public void setPickUpOrientationIcon(PlayerMovement player)
	{
		if(gameManager.isNightStage)
			return;

		// A passenger already onboard needs no pickup arrow.
		if(isOnboard)
			return;
		
		if(pickUpOrientationIcon != null)
		{			
			MojoHelper.Instance.removeGameObjectFromPool(pickUpOrientationIcon.gameObject, "GamePool");
			pickUpOrientationIcon = null;
		}

		// The arrow is parented to the player and points from the player to this passenger.
		GameObject hudIconFromPool = MojoHelper.Instance.createGameObjectPrefabFromPool("HudPickUpOrientationIcon", "GamePool", player.transform);
		pickUpOrientationIcon = hudIconFromPool.GetComponent<HudPickUpOrientationIcon>();

		if(pickUpOrientationIcon != null)
		{
			pickUpOrientationIcon.targetOrigin = player.transform;
			pickUpOrientationIcon.targetDestination = transform;
			pickUpOrientationIcon.pickUpCollider = pickupCollider;
		}
	}

	/// <summary>
	/// The arrows live under the player, so they are toggled separately from this object.
	/// </summary>
	public void setVisible(bool isVisible)
	{
		if(pickUpOrientationIcon != null)
		{
			pickUpOrientationIcon.gameObject.SetActive(isVisible);
		}

		if(dropOffOrientationIcon != null)
		{
			dropOffOrientationIcon.gameObject.SetActive(isVisible);
		}

		this.gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Toggles only the arrows and leaves the passenger itself as it is.
	/// </summary>
	public void setWidgetsVisible(bool isVisible)
	{
		if(pickUpOrientationIcon != null)
		{
			pickUpOrientationIcon.gameObject.SetActive(isVisible);
		}

		if(dropOffOrientationIcon != null)
		{
			dropOffOrientationIcon.gameObject.SetActive(isVisible);
		}
	}

	public void playVO()
	{
		if(voClip != null)
		{
			// Random.Range with ints excludes the upper bound, so the index covers the whole
			// array.
			int index = Random.Range(0, voClip.Length);
			AudioManager.playOneShot(voClip[index]);
		}
	}

	public void playImpatientVO()
	{
		AudioClip[] arr;
		if(gender == Gender.FEMALE)
		{
			arr = audioBank.sfxPassengerImpatientVOFemale;
		}
		else
		{
			arr = audioBank.sfxPassengerImpatientVOMale;
		}


		if(arr != null)
		{
			int index = Random.Range(0, arr.Length);
			AudioManager.playOneShot(arr[index]);
		}
	}

	public void playBoardVO()
	{
		if(audioBank.sfxPassengerPickupVO != null)
		{
			int index = Random.Range(0, audioBank.sfxPassengerPickupVO.Length);
			AudioManager.playOneShot(audioBank.sfxPassengerPickupVO[index]);
		}
	}

	/// <summary>
	/// Started from boardRickshaw so the voice plays one second after boarding.
	/// </summary>
	public IEnumerator playBoardVOQueued()
	{
		yield return new WaitForSeconds (1f);
		playBoardVO ();
	}
}
