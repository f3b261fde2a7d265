/*
 * Moves a 2D sprite character across a grid one cell at a time, using DOTween position tweens and
 * Physics2D raycasts to find walls. Each Update re-probes the four directions with a center ray
 * and two side feeler rays. In PacMan control mode it then applies a queued turn once that side
 * opens and calls move for the current direction. move(direction) picks the next cell and asks
 * PathManager for its world position, then tweens there; onMoveComplete commits nextGrid into
 * currentGrid. Only one step tween runs at a time unless an immediate move kills it, which also
 * hides the sprites until it completes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;

public class MovableCharacter : MonoBehaviour
{
	/// <summary>
	/// Steps per second: each cell tween lasts 1/speed seconds, so 2.0 gives a 0.5 s step.
	/// </summary>
	public float speed = 1.0f;
	/// <summary>
	/// Length of every wall probe; a collider on raycastLayers within this range blocks that ray.
	/// </summary>
	public float raycastDistance = 1.2f;
	/// <summary>
	/// Sideways offset of the two feeler rays from the center, so a direction only opens when a
	/// body this wide fits through.
	/// </summary>
	public float halfWidth = 0.3f;
	public bool allowNeutralDirection = false;
	/// <summary>
	/// Lets setDirection accept a turn to the exact opposite of currDirection.
	/// </summary>
	public bool allowReverseMovement = false;
	public LayerMask raycastLayers;
	/// <summary>
	/// When set, Update moves in currDirection every frame and setDirection may queue turns;
	/// otherwise setDirection only stores the direction.
	/// </summary>
	public bool isPacManControl = false;
	/// <summary>
	/// While true, Update skips queued turns and automatic stepping, but doRayCast still runs.
	/// </summary>
	public bool pauseMovement = false;

	public GameObject objectLeft;
	public GameObject objectRight;
	public GameObject objectUp;
	public GameObject objectDown;
	public GameObject objectIdle;

	public SpriteRenderer[] leftSprites;
	public SpriteRenderer[] rightSprites;
	public SpriteRenderer[] upSprites;
	public SpriteRenderer[] downSprites;
	public SpriteRenderer[] idleSprites;
	/// <summary>
	/// getSpriteRenderers does not fill this array; teleports set its alpha to 0 and later back to
	/// 0.36.
	/// </summary>
	public SpriteRenderer[] shadowSprites;

	public Animator[] leftAnimator;
	public Animator[] rightAnimator;
	public Animator[] upAnimator;
	public Animator[] downAnimator;
	public Animator[] idleAnimator;

	protected PlayerDirection prevDirection = PlayerDirection.NULL;
    protected PlayerDirection currDirection = PlayerDirection.NULL;
    /// <summary>
    /// Turn requested while that side was closed; Update applies it once the side becomes
    /// traversable.
    /// </summary>
    protected PlayerDirection queuedDirection = PlayerDirection.NULL;
    private float queuedMoveCurrentLifespan = 0.0f;
    /// <summary>
    /// A queued turn is dropped after waiting this many seconds, about 90 frames at 60 fps.
    /// </summary>
    private float queuedMoveTotalLifespan = 1.5f;

	public CharacterState characterState;

	/// <summary>
	/// Center-ray results from doRayCast, drawn red by OnDrawGizmos when set.
	/// </summary>
	private bool isBlockedUp = false;
	private bool isBlockedDown = false;
	private bool isBlockedLeft = false;
	private bool isBlockedRight = false;
	/// <summary>
	/// True only when the center ray and both feelers are clear; these flags, not the blocked ones,
	/// gate movement.
	/// </summary>
	private bool isTraversableUp = false;
	private bool isTraversableDown = false;
	private bool isTraversableLeft = false;
	private bool isTraversableRight = false;

	/// <summary>
	/// Cell the character occupies, updated from nextGrid only when a step tween completes.
	/// </summary>
	public int currentGridX = 0;
	public int currentGridY = 0;
	/// <summary>
	/// Target cell of the current or last step; the axis a move does not touch keeps its old value.
	/// </summary>
	public int nextGridX = 0;
	public int nextGridY = 0;

	public MovableCharacter frontPassenger;
	public MovableCharacter backPassenger;

	/// <summary>
	/// Set by onTeleportBegin so that onMoveComplete knows to restore sprite alpha.
	/// </summary>
	protected bool isTeleportBegun = false;
	protected Tweener tween = null;
	/// <summary>
	/// Latest end time among overlapping pauses, compared by each pause coroutine.
	/// </summary>
	private float pauseMovementEndTime = 0f;
		
	public bool logMessage = false;

	public virtual void Start()
	{
		getSpriteRenderers();
	}

	/// <summary>
	/// Activates each direction object first because GetComponentsInChildren skips inactive
	/// children by default, then caches their renderers and animators.
	/// </summary>
	private void getSpriteRenderers()
	{
		objectLeft.gameObject.SetActive( true );
		objectRight.gameObject.SetActive( true );
		objectUp.gameObject.SetActive( true );
		objectDown.gameObject.SetActive( true );
		
		if( objectIdle != null )
		{
			objectIdle.gameObject.SetActive( true );
		}

		leftSprites = objectLeft.GetComponentsInChildren<SpriteRenderer>();
		rightSprites = objectRight.GetComponentsInChildren<SpriteRenderer>();
		upSprites = objectUp.GetComponentsInChildren<SpriteRenderer>();
		downSprites = objectDown.GetComponentsInChildren<SpriteRenderer>();
		
		if( objectIdle != null )
		{
			idleSprites = objectIdle.GetComponentsInChildren<SpriteRenderer>();
		}

		leftAnimator = objectLeft.GetComponentsInChildren<Animator>();
		rightAnimator = objectRight.GetComponentsInChildren<Animator>();
		upAnimator = objectUp.GetComponentsInChildren<Animator>();
		downAnimator = objectDown.GetComponentsInChildren<Animator>();
		
		if( objectIdle != null )
		{
			idleAnimator = objectIdle.GetComponentsInChildren<Animator>();
		}

		// With currDirection still NULL, no case matches and all four direction objects stay
		// active.
		changeDirectionSprite( currDirection );
	}

	public void setGridXY( int x, int y )
	{
		currentGridX = x;
		currentGridY = y;
	}

	public void setNextGridXY( int x, int y )
	{
		nextGridX = x;
		nextGridY = y;
	}
	
	public PlayerDirection getCurrDirection() { return currDirection; }

	protected virtual void Update()
	{
		// Flags are refreshed before any decision so that traversability reflects the current
		// position.
		doRayCast();

		if( !pauseMovement )
		{
			if( isPacManControl )
			{
				if( queuedDirection != PlayerDirection.NULL )
				{
					// The queued turn fires as soon as that side opens, for example when the
					// character reaches a junction.
					if( getTraversableFlag( queuedDirection ) )
					{
						onDirectionChanged( currDirection, queuedDirection );
						currDirection = queuedDirection;
						queuedDirection = PlayerDirection.NULL;
						queuedMoveCurrentLifespan = 0;
					}
					else
					{
						// Age accumulates only on frames where the queued turn stays blocked.
						queuedMoveCurrentLifespan += Time.deltaTime;
						if( queuedMoveCurrentLifespan >= queuedMoveTotalLifespan )
						{
							queuedDirection = PlayerDirection.NULL;
							queuedMoveCurrentLifespan = 0;
						}
					}	
				}
				// Called every frame; move returns early while a step tween plays, so a new step
				// starts only after the last one ends.
				move( currDirection );
			}
		}
	}
	
	protected virtual void FixedUpdate()
	{
		// Animator state names must match CharacterState value names, because the enum's ToString
		// is the state passed to Play.
		playAnimation( characterState );
	}

	/// <summary>
	/// Draws the center probes red when blocked and yellow when clear, plus both side feelers for
	/// each traversable direction.
	/// </summary>
	void OnDrawGizmos()
    {
		drawRayCastLine( transform.position, transform.position + ( Vector3.up * raycastDistance ), isBlockedUp );
		drawRayCastLine( transform.position, transform.position - ( Vector3.up * raycastDistance ), isBlockedDown );
		drawRayCastLine( transform.position, transform.position + ( Vector3.right * raycastDistance ), isBlockedRight );
		drawRayCastLine( transform.position, transform.position - ( Vector3.right * raycastDistance ), isBlockedLeft );

		if( isTraversableUp == true )
		{
			Vector3 leftFeeler = transform.position;
			Vector3 rightFeeler = transform.position;
			leftFeeler -= new Vector3( halfWidth, 0, 0 );
			rightFeeler += new Vector3( halfWidth, 0, 0 );
			drawRayCastLine( leftFeeler, leftFeeler + ( Vector3.up * raycastDistance ), false );
			drawRayCastLine( rightFeeler, rightFeeler + ( Vector3.up * raycastDistance ), false );
		}

		if( isTraversableDown == true )
		{
			Vector3 leftFeeler = transform.position;
			Vector3 rightFeeler = transform.position;
			leftFeeler += new Vector3( halfWidth, 0, 0 );
			rightFeeler -= new Vector3( halfWidth, 0, 0 );
			drawRayCastLine( leftFeeler, leftFeeler - ( Vector3.up * raycastDistance ), false );
			drawRayCastLine( rightFeeler, rightFeeler - ( Vector3.up * raycastDistance ), false );
		}

		if( isTraversableLeft == true )
		{
			Vector3 leftFeeler = transform.position;
			Vector3 rightFeeler = transform.position;
			leftFeeler -= new Vector3( 0, halfWidth, 0 );
			rightFeeler += new Vector3( 0, halfWidth, 0 );
			drawRayCastLine( leftFeeler, leftFeeler - ( Vector3.right * raycastDistance ), false );
			drawRayCastLine( rightFeeler, rightFeeler - ( Vector3.right * raycastDistance ), false );
		}

		if( isTraversableRight == true )
		{
			Vector3 leftFeeler = transform.position;
			Vector3 rightFeeler = transform.position;
			leftFeeler += new Vector3( 0, halfWidth, 0 );
			rightFeeler -= new Vector3( 0, halfWidth, 0 );
			drawRayCastLine( leftFeeler, leftFeeler + ( Vector3.right * raycastDistance ), false );
			drawRayCastLine( rightFeeler, rightFeeler + ( Vector3.right * raycastDistance ), false );
		}
    }

	private void drawRayCastLine( Vector3 from, Vector3 to, bool isActive )
	{
		Gizmos.color = isActive ? Color.red : Color.yellow;
		Gizmos.DrawLine( from, to );
	}

	/// <summary>
	/// Returns false for NULL, NEUTRAL, PRESERVE or any other non-cardinal value.
	/// </summary>
	public bool getTraversableFlag( PlayerDirection dir )
	{
		switch( dir )
		{
		case PlayerDirection.UP : return isTraversableUp;
		case PlayerDirection.DOWN : return isTraversableDown;
		case PlayerDirection.LEFT : return isTraversableLeft;
		case PlayerDirection.RIGHT : return isTraversableRight;
		}

		return false;
	}

	/// <summary>
	/// With currDirection NULL the opposite is NEUTRAL, so any cardinal direction passes
	/// setDirection's reverse check.
	/// </summary>
	public PlayerDirection getOppositeDirection( PlayerDirection dir )
	{
		switch( dir )
		{
		case PlayerDirection.UP : return PlayerDirection.DOWN;
		case PlayerDirection.DOWN : return PlayerDirection.UP;
		case PlayerDirection.LEFT : return PlayerDirection.RIGHT;
		case PlayerDirection.RIGHT : return PlayerDirection.LEFT;
		}
		
		return PlayerDirection.NEUTRAL;
	}

	/// <summary>
	/// The third argument is a ray direction. The side is open only when neither feeler hits
	/// anything on raycastLayers within raycastDistance.
	/// </summary>
	protected bool isDirectionTraversable( Vector2 leftFeeler, Vector2 rightFeeler, Vector3 to )
	{
		RaycastHit2D leftHit = Physics2D.Raycast( leftFeeler, to, raycastDistance, raycastLayers );
		RaycastHit2D rightHit = Physics2D.Raycast( rightFeeler, to, raycastDistance, raycastLayers );

		if( leftHit.collider == null && rightHit.collider == null )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Works on x and y only. The side feelers are cast only when the center ray is clear, so a
	/// blocked side costs one ray.
	/// </summary>
	protected void doRayCast()
	{
		Vector2 pos = new Vector2( transform.position.x, transform.position.y );
		RaycastHit2D upHit = Physics2D.Raycast( pos, Vector2.up, raycastDistance, raycastLayers );
		RaycastHit2D downHit = Physics2D.Raycast( pos, -Vector2.up, raycastDistance, raycastLayers );
		RaycastHit2D rightHit = Physics2D.Raycast( pos, Vector2.right, raycastDistance, raycastLayers );
		RaycastHit2D leftHit = Physics2D.Raycast( pos, -Vector2.right, raycastDistance, raycastLayers );

		isBlockedUp = upHit.collider != null ? true : false;
		isBlockedDown = downHit.collider != null ? true : false;
		isBlockedLeft = leftHit.collider != null ? true : false;
		isBlockedRight = rightHit.collider != null ? true : false;
		
		if( isBlockedUp == false )
		{
			Vector2 leftFeeler = pos;
			Vector2 rightFeeler = pos;
			// Vertical probes offset the feelers horizontally; with halfWidth 0.3 at x = 2 they
			// start at x = 1.7 and x = 2.3.
			leftFeeler -= new Vector2( halfWidth, 0 );
			rightFeeler += new Vector2( halfWidth, 0 );

			isTraversableUp = isDirectionTraversable( leftFeeler, rightFeeler, Vector2.up );
		}
		else
		{
			isTraversableUp = false;
		}

		if( isBlockedDown == false )
		{
			Vector2 leftFeeler = pos;
			Vector2 rightFeeler = pos;
			leftFeeler += new Vector2( halfWidth, 0 );
			rightFeeler -= new Vector2( halfWidth, 0 );
			
			isTraversableDown = isDirectionTraversable( leftFeeler, rightFeeler, -Vector2.up );
		}
		else
		{
			isTraversableDown = false;
		}

		if( isBlockedLeft == false )
		{
			Vector2 leftFeeler = pos;
			Vector2 rightFeeler = pos;
			// Horizontal probes offset the feelers vertically instead.
			leftFeeler -= new Vector2( 0, halfWidth );
			rightFeeler += new Vector2( 0, halfWidth );
			
			isTraversableLeft = isDirectionTraversable( leftFeeler, rightFeeler, -Vector2.right );
		}
		else
		{
			isTraversableLeft = false;
		}

		if( isBlockedRight == false )
		{
			Vector2 leftFeeler = pos;
			Vector2 rightFeeler = pos;
			leftFeeler += new Vector2( 0, halfWidth );
			rightFeeler -= new Vector2( 0, halfWidth );

			isTraversableRight = isDirectionTraversable( leftFeeler, rightFeeler, Vector2.right );
		}
		else
		{
			isTraversableRight = false;
		}
	}

	/// <summary>
	/// Returns at once while a step animates, and sets Idle when the side is not traversable. At a
	/// grid edge the bounds check leaves next unchanged, so the tween targets the last next cell.
	/// UP decrements the row index.
	/// </summary>
	public virtual void move( PlayerDirection direction )
	{
		if( isAnimatingStep() == true ) return;
		if( !getTraversableFlag( direction ) )
		{
			characterState = CharacterState.Idle;
			return;
		}
		
		switch( direction )
		{
			case PlayerDirection.UP: 	if( ( currentGridY - 1 ) >= 0 )									nextGridY = currentGridY - 1; 	break;
			case PlayerDirection.DOWN: 	if( ( currentGridY + 1 ) < PathManager.Instance.getGridSizeY() ) nextGridY = currentGridY + 1; 	break;
			case PlayerDirection.LEFT: 	if( ( currentGridX - 1 ) >= 0 ) 								nextGridX = currentGridX - 1; 	break;
			case PlayerDirection.RIGHT: if( ( currentGridX + 1 ) < PathManager.Instance.getGridSizeX() ) nextGridX = currentGridX + 1; 	break;
		}

		// Moving LEFT from cell (3,4) with nextGridY already 4 gives next (2,4) and tweens to its
		// world position.
		Vector3 dest = PathManager.Instance.getGridVector( nextGridX, nextGridY );
		move( dest );
	}

	/// <summary>
	/// Zeroes alpha on every directional, idle and shadow sprite, keeping their RGB, and flags the
	/// teleport for onMoveComplete.
	/// </summary>
	protected virtual void onTeleportBegin()
	{
		for( int i = 0; i < leftSprites.Length; i++ ) leftSprites[i].color = new Color( leftSprites[i].color.r, leftSprites[i].color.g, leftSprites[i].color.b, 0.0f ); 
		for( int i = 0; i < rightSprites.Length; i++ ) rightSprites[i].color = new Color( rightSprites[i].color.r, rightSprites[i].color.g, rightSprites[i].color.b, 0.0f ); 
		for( int i = 0; i < upSprites.Length; i++ ) upSprites[i].color = new Color( upSprites[i].color.r, upSprites[i].color.g, upSprites[i].color.b, 0.0f ); 
		for( int i = 0; i < downSprites.Length; i++ ) downSprites[i].color = new Color( downSprites[i].color.r, downSprites[i].color.g, downSprites[i].color.b, 0.0f ); 
		for( int i = 0; i < idleSprites.Length; i++ ) idleSprites[i].color = new Color( idleSprites[i].color.r, idleSprites[i].color.g, idleSprites[i].color.b, 0.0f ); 
		for( int i = 0; i < shadowSprites.Length; i++ ) shadowSprites[i].color = new Color( shadowSprites[i].color.r, shadowSprites[i].color.g, shadowSprites[i].color.b, 0.0f ); 
		isTeleportBegun = true;
	}
	
	/// <summary>
	/// An immediate move kills any running step and hides the character, but still tweens linearly
	/// over 1/speed seconds rather than snapping. An ordinary move is ignored while a step plays.
	/// </summary>
	public virtual void move( Vector3 to, bool isImmediate = false )
	{
		if( isImmediate == true )
		{
			// A killed tween does not run its OnComplete, so only the new tween commits the grid
			// position.
			if( tween != null ) tween.Kill();

			characterState = CharacterState.Move;
			onMoveStart();
			onTeleportBegin();
			tween = transform.DOMove( to, 1.0f / speed ).SetEase( Ease.Linear ).OnComplete( onMoveComplete );
		}
		else
		{
			if( isAnimatingStep() == false )
			{
				characterState = CharacterState.Move;
				onMoveStart();
				tween = transform.DOMove( to, 1.0f / speed ).SetEase( Ease.Linear ).OnComplete( onMoveComplete );
			}
		}
	}

	/// <summary>
	/// Hook for subclasses, run just before each step tween starts; empty here.
	/// </summary>
	protected virtual void onMoveStart()
	{
	}

	/// <summary>
	/// Commits the step by copying nextGrid into currentGrid. After a teleport it restores full
	/// alpha, and shadows return to 0.36.
	/// </summary>
	protected virtual void onMoveComplete()
	{
		currentGridX = nextGridX;
		currentGridY = nextGridY;

		if( isTeleportBegun == true )
		{
			for( int i = 0; i < leftSprites.Length; i++ ) leftSprites[i].color = new Color( leftSprites[i].color.r, leftSprites[i].color.g, leftSprites[i].color.b, 1.0f ); 
			for( int i = 0; i < rightSprites.Length; i++ ) rightSprites[i].color = new Color( rightSprites[i].color.r, rightSprites[i].color.g, rightSprites[i].color.b, 1.0f ); 
			for( int i = 0; i < upSprites.Length; i++ ) upSprites[i].color = new Color( upSprites[i].color.r, upSprites[i].color.g, upSprites[i].color.b, 1.0f ); 
			for( int i = 0; i < downSprites.Length; i++ ) downSprites[i].color = new Color( downSprites[i].color.r, downSprites[i].color.g, downSprites[i].color.b, 1.0f ); 
			for( int i = 0; i < idleSprites.Length; i++ ) idleSprites[i].color = new Color( idleSprites[i].color.r, idleSprites[i].color.g, idleSprites[i].color.b, 1.0f ); 
			for( int i = 0; i < shadowSprites.Length; i++ ) shadowSprites[i].color = new Color( shadowSprites[i].color.r, shadowSprites[i].color.g, shadowSprites[i].color.b, 0.36f ); 
			isTeleportBegun = false;
		}
	}

	/// <summary>
	/// Stops the step without running onMoveComplete, so currentGrid stays at the cell the step
	/// began from.
	/// </summary>
	public virtual void destroyMoveTween()
	{
		if( tween != null ) tween.Kill();
	}

	/// <summary>
	/// False when no tween exists; a finished or killed tween reports not playing, which lets the
	/// next step start.
	/// </summary>
	public bool isAnimatingStep()
	{
		if( tween == null ) return false;
		return tween.IsPlaying();
	}

	/// <summary>
	/// Pauses for 2 s and then 1 s, both at time 10, keep movement paused until 12, because the 1 s
	/// coroutine ends at 11, below the stored 12.
	/// </summary>
	public void pauseMovementForSeconds( float secs )
	{
		pauseMovement = true;
		// Each call starts its own coroutine; only the one ending last clears pauseMovement.
		pauseMovementEndTime = Mathf.Max( pauseMovementEndTime, Time.time + secs );
		StartCoroutine( pauseMovementCoroutine( secs ) );
	}

	private IEnumerator pauseMovementCoroutine( float secs )
	{
		float endTime = Time.time + secs;
		yield return new WaitForSeconds( secs );
		// A tie counts as ending last, so the coroutine whose end equals the stored maximum clears
		// the flag.
		if( endTime >= pauseMovementEndTime ) pauseMovement = false;
	}

	public virtual void setDirection( PlayerDirection dir )
	{
		setDirection( dir, false );
	}

	/// <summary>
	/// PRESERVE reuses currDirection. A reversal passes only with allowReverseMovement or
	/// ignoreReverseRestriction; every other direction passes. In PacMan mode an open direction
	/// turns and steps at once and a blocked one is queued; otherwise the direction is only stored.
	/// </summary>
	public virtual void setDirection( PlayerDirection dir, bool ignoreReverseRestriction )
	{
		if( dir == PlayerDirection.PRESERVE )
		{
			dir = currDirection;
		}

		if( ( dir != getOppositeDirection( currDirection ) || allowReverseMovement ) 
			|| ( dir == getOppositeDirection( currDirection ) && ignoreReverseRestriction ) )
		{
			if( isPacManControl )
			{
				if( getTraversableFlag( dir ) )
				{
					// Called before currDirection is reassigned.
					onDirectionChanged( currDirection, dir );
					currDirection = dir;
					move( currDirection );
					// A successful turn discards any pending queued turn.
					queuedDirection = PlayerDirection.NULL;
				}
				else
				{
					queuedDirection = dir;
				}
			}
			else
			{
				currDirection = dir;
			}
		}
	}

	/// <summary>
	/// Hook called before currDirection changes in PacMan-mode turns; empty in this class.
	/// </summary>
	public virtual void onDirectionChanged( PlayerDirection from, PlayerDirection to )
	{
	}

	/// <summary>
	/// Shows exactly one of the four direction objects. Any other value, including NULL and
	/// NEUTRAL, leaves them unchanged, and objectIdle is never toggled here.
	/// </summary>
	public virtual void changeDirectionSprite( PlayerDirection to )
	{
		switch( to )
		{
			case PlayerDirection.LEFT: 
				objectLeft.gameObject.SetActive( true ); 
				objectRight.gameObject.SetActive( false ); 
				objectUp.gameObject.SetActive( false ); 
				objectDown.gameObject.SetActive( false );
				break;
			case PlayerDirection.RIGHT: 
				objectLeft.gameObject.SetActive( false ); 
				objectRight.gameObject.SetActive( true ); 
				objectUp.gameObject.SetActive( false ); 
				objectDown.gameObject.SetActive( false );
				break;
			case PlayerDirection.UP: 
				objectLeft.gameObject.SetActive( false ); 
				objectRight.gameObject.SetActive( false ); 
				objectUp.gameObject.SetActive( true ); 
				objectDown.gameObject.SetActive( false );
				break;
			case PlayerDirection.DOWN: 
				objectLeft.gameObject.SetActive( false ); 
				objectRight.gameObject.SetActive( false ); 
				objectUp.gameObject.SetActive( false ); 
				objectDown.gameObject.SetActive( true );
				break;
		}
	}

	/// <summary>
	/// Plays the same state on every animator, including those under hidden direction objects.
	/// </summary>
	public void playAnimation( CharacterState state )
	{
    	for( int i = 0; i < leftAnimator.Length; i++ ) leftAnimator[i].Play( state.ToString() );
    	for( int i = 0; i < rightAnimator.Length; i++ ) rightAnimator[i].Play( state.ToString() );
    	for( int i = 0; i < upAnimator.Length; i++ ) upAnimator[i].Play( state.ToString() );
    	for( int i = 0; i < downAnimator.Length; i++ ) downAnimator[i].Play( state.ToString() );
    	for( int i = 0; i < idleAnimator.Length; i++ ) idleAnimator[i].Play( state.ToString() );
	}

	/// <summary>
	/// Picks the 90-degree sector holding the target; Atan2 gives degrees in -180 to 180. An offset
	/// of (1, 2) gives about 63.4 degrees, which is UP. Exactly 45 is UP and exactly -45 is RIGHT,
	/// and a zero offset gives 0, which is RIGHT.
	/// </summary>
	public PlayerDirection getDirectionToTargetPosition( Vector3 targetPos )
	{
		Vector3 diff = targetPos - transform.position;

		float angle = Mathf.Atan2( diff.y, diff.x ) * Mathf.Rad2Deg;

		PlayerDirection dir = PlayerDirection.NEUTRAL;

		if( angle >= -45f && angle < 45f )
		{
			dir = PlayerDirection.RIGHT;
		}
		else if( angle >= 45f && angle < 135f )
		{
			dir = PlayerDirection.UP;
		}
		else if( angle >= 135f || angle < -135f )
		{
			dir = PlayerDirection.LEFT;
		}
		else if( angle >= -135f && angle < -45f )
		{
			dir = PlayerDirection.DOWN;
		}

		return dir;
	}

	/// <summary>
	/// Passes when the offset is within 0.05 on both x and y, a square test rather than a distance;
	/// z is ignored.
	/// </summary>
	public bool isObjectNearEnough( Vector3 objVec )
	{
		Vector3 separation = objVec - transform.position;
        if( Mathf.Abs( separation.x ) <= 0.05f && Mathf.Abs( separation.y ) <= 0.05f )
        {
          	 	return true;
         }
         return false;
     }

	/// <summary>
	/// Prefixes the seconds since level load in brackets, and logs only when logMessage is set.
	/// </summary>
	protected void log( string str )
	{
		if( logMessage ) MojoHelper.Log( "[" + Time.timeSinceLevelLoad + "] " + str );
	}

	/// <summary>
	/// Builds the path from Prefabs/ParticleEffects/ plus prefabName for MojoHelper's
	/// createGameObjectPrefab. It starts the GameParticleEffect if one exists and returns every
	/// ParticleSystem under the object.
	/// </summary>
	public ParticleSystem[] playParticle( string prefabName, Transform parent, Vector3 initPos, Transform targetConstraint = null )
	{
		GameObject go;

		if( targetConstraint != null )
		{
			go = MojoHelper.Instance.createGameObjectPrefab( "Prefabs/ParticleEffects/" + prefabName, parent, initPos, true );
			// With constrainPosition set, the constraint makes the effect track targetConstraint's
			// position.
			TransformConstraint constraint = go.AddComponent<TransformConstraint>();
			constraint.target = targetConstraint;
			constraint.constrainPosition = true;
		}
		else
		{
			go = MojoHelper.Instance.createGameObjectPrefab( "Prefabs/ParticleEffects/" + prefabName, parent, initPos, true );
		}

		ParticleSystem[] fx = go.GetComponentsInChildren<ParticleSystem>();
		GameParticleEffect effect = go.GetComponent<GameParticleEffect>();

		if( effect != null ) effect.play();

		return fx;
	}

	/// <summary>
	/// Takes the object from the GamePool pool by prefab name instead of a path; the unconstrained
	/// branch also sets the world position to initPos after spawning.
	/// </summary>
	public ParticleSystem[] playParticleOnPool( string prefabName, Transform parent, Vector3 initPos, Transform targetConstraint = null )
	{
		GameObject go;
		
		if( targetConstraint != null )
		{
			go = MojoHelper.Instance.createGameObjectPrefabFromPool( prefabName, "GamePool", parent, initPos, true );
			TransformConstraint constraint = go.AddComponent<TransformConstraint>();
			constraint.target = targetConstraint;
			constraint.constrainPosition = true;
		}
		else
		{
			go = MojoHelper.Instance.createGameObjectPrefabFromPool( prefabName, "GamePool", parent, initPos, true );
			go.transform.position = initPos;
		}
		
		ParticleSystem[] fx = go.GetComponentsInChildren<ParticleSystem>();
		GameParticleEffect effect = go.GetComponent<GameParticleEffect>();

		if( effect != null ) effect.play();
		
		return fx;
	}
}
