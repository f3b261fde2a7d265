/*
 * Makes a passenger wander to random points inside its roamArea colliders, shown through either a
 * UI image or a game sprite depending on isUI. There are two movement loops. In the tween loop,
 * randomMove starts a DOTween move, onMoveComplete sets isStop, and Update waits delayPerAction
 * seconds before calling randomMove again. In the PolyNav loop, addPolyNavAgent must run before
 * doPolyNavMeshMove, which uses navAgent; on arrival OnDestinationReached waits 1 to 8 seconds and
 * moves again. Walk frames are looked up in SpriteCollection by keys built from uid.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class PassengerCharacter : MonoBehaviour {
    public int uid;
    public bool isUI;
    public Collider2D[] roamArea;
    private PolyNavAgent navAgent;
    public CharacterAnimator gameAnimator;
    public CharacterAnimator uiAnimator;
    public Animator animatorGame;
    public Animator animatorUI;
    public GameObject objGame;
    public GameObject objUI;
    public SpriteRenderer gameSprite;
    public Image uiSprite;
    private bool isRandomMovePaused;
    private Tweener moveTween;
    private bool isStop;
    private float counter;
    public float speed = 5f;
    public float delayPerAction = 2f;
    public AudioClip[] voClip = new AudioClip[1];

    void OnEnable()
    {
    }

    void Start()
    {
        // This must run before the moving[0] reads below, because it creates the moving arrays.
        setCharacterSprites();
        if (isUI)
        {
            uiSprite.sprite = uiAnimator.moving[0];
            uiSprite.color = Color.white;
            // The unused representation is hidden twice, by zero alpha and by deactivating its
            // object.
            gameSprite.color = new Color(1f, 1f, 1f, 0f);
            objUI.SetActive(true);
            objGame.SetActive(false);
        }
        else
        {
            gameSprite.sprite = gameAnimator.moving[0];
            uiSprite.color = new Color(1f, 1f, 1f, 0f);
            gameSprite.color = Color.white;
            objUI.SetActive(false);
            objGame.SetActive(true);
        }
    }

    void Update()
    {
        // Only stopRandomMove sets this flag, and only randomMove clears it, so a paused passenger
        // stays still until randomMove is called from outside.
        if (isRandomMovePaused)
            return;

        // isStop starts false, so nothing happens here until randomMove has been called once and
        // its tween has finished.
        if (isStop)
        {
            counter += Time.deltaTime;
            // For example, with delayPerAction 2, frame times add up after arrival until about 2
            // seconds have passed, then a new move starts and the counter restarts from zero.
            if (counter >= delayPerAction)
            {
                randomMove();
                counter = 0f;
            }
        }
    }

    public void setCharacterSprites()
    {
        SpriteCollection spriteCollection = SpriteCollection.Instance;
        // Both animators get the same three left-walk frames. For example, uid 7 builds the key
        // "7_LEFT_WALK_1".
        gameAnimator.moving = new Sprite[3];
        gameAnimator.moving[0] = spriteCollection.getSprite(uid + "_LEFT_WALK_1");
        gameAnimator.moving[1] = spriteCollection.getSprite(uid + "_LEFT_WALK_2");
        gameAnimator.moving[2] = spriteCollection.getSprite(uid + "_LEFT_WALK_3");
        uiAnimator.moving = new Sprite[3];
        uiAnimator.moving[0] = spriteCollection.getSprite(uid + "_LEFT_WALK_1");
        uiAnimator.moving[1] = spriteCollection.getSprite(uid + "_LEFT_WALK_2");
        uiAnimator.moving[2] = spriteCollection.getSprite(uid + "_LEFT_WALK_3");
    }

    public void randomMove()
    {
        isRandomMovePaused = false;
        isStop = false;

        // The int overload of Random.Range excludes its upper bound, so any area can be chosen;
        // roamArea must hold at least one collider.
        Collider2D area = roamArea[Random.Range(0, roamArea.Length)];
        // The point is sampled in the collider's axis-aligned bounds, so for a non-rectangular
        // shape it can fall outside the collider itself.
        float posX = Random.Range(area.bounds.min.x, area.bounds.max.x);
        float posY = Random.Range(area.bounds.min.y, area.bounds.max.y);
        // Depth follows height: y 2 gives z 0.2, so lower points get smaller z. The point is then
        // converted into the area's local space and used as this transform's target local
        // position.
        Vector3 target = new Vector3(posX, posY, posY * 0.1f);
        target = area.transform.InverseTransformPoint(target);

        // face the walking direction
        if (target.x - transform.localPosition.x > 0f)
            transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        else
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        // If the matching animator is null, no tween starts and isStop stays false, so the wander
        // loop stops here.
        if (isUI)
        {
            if (animatorUI != null)
            {
                animatorUI.Play(CharacterState.StandingMove.ToString());
                // SetSpeedBased makes speed a rate in units per second rather than a duration, so
                // longer walks take longer.
                moveTween = transform.DOLocalMove(target, speed, false).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(onMoveComplete);
            }
        }
        else if (animatorGame != null)
        {
            animatorGame.Play(CharacterState.StandingMove.ToString());
            moveTween = transform.DOLocalMove(target, speed, false).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(onMoveComplete);
        }
    }

    void onMoveComplete()
    {
        if (isUI)
            animatorUI.Play(CharacterState.Idle.ToString());
        else
            animatorGame.Play(CharacterState.Idle.ToString());

        // This restarts the Update countdown; counter was already reset to zero when this move
        // began.
        isStop = true;
    }

    public void playVO()
    {
        if (voClip != null && voClip.Length > 0)
        {
            // Every clip in voClip can be chosen.
            int index = Random.Range(0, voClip.Length);
            AudioManager.playOneShot(voClip[index]);
        }
    }

    public void stopRandomMove()
    {
        isRandomMovePaused = true;
        if (moveTween != null)
            moveTween.Kill(false);
    }

    public PolyNavAgent addPolyNavAgent()
    {
        // Any earlier agent is destroyed, so each call leaves one freshly configured agent.
        if (navAgent != null)
            Destroy(navAgent);

        navAgent = gameObject.AddComponent<PolyNavAgent>();
        navAgent.maxSpeed = 1.5f;
        navAgent.mass = 1f;
        navAgent.stoppingDistance = 0.1f;
        navAgent.slowingDistance = 0.1f;
        navAgent.decelerationRate = 20f;
        navAgent.closerPointOnInvalid = true;
        return navAgent;
    }

    public void doPolyNavMeshMove()
    {
        Collider2D area = roamArea[Random.Range(0, roamArea.Length)];
        float posX = Random.Range(area.bounds.min.x, area.bounds.max.x);
        float posY = Random.Range(area.bounds.min.y, area.bounds.max.y);
        // Unlike randomMove, the target stays in world coordinates and has no depth component.
        Vector2 target = new Vector2(posX, posY);

        // face the walking direction
        if (target.x - navAgent.nextPoint.x > 0f)
            transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        else
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        if (isUI)
            animatorUI.Play(CharacterState.StandingMove.ToString());
        else
            animatorGame.Play(CharacterState.StandingMove.ToString());

        // The agent reports through OnDestinationReached whether it arrived.
        navAgent.SetDestination(target, OnDestinationReached);
    }

    public void stopPolyNavMeshMove()
    {
        navAgent.Stop();
        // This cancels a pending delayedPolyNavMeshMove, so the loop does not restart after
        // stopping.
        StopAllCoroutines();
    }

    public void OnDestinationReached(bool isArrived)
    {
        // When the agent did not arrive, the character keeps its walk animation and no further
        // move is scheduled.
        if (isArrived)
        {
            if (isUI)
                animatorUI.Play(CharacterState.Idle.ToString());
            else
                animatorGame.Play(CharacterState.Idle.ToString());

            // The float overload of Random.Range picks any wait from 1 to 8 seconds.
            StartCoroutine(delayedPolyNavMeshMove(Random.Range(1f, 8f)));
        }
    }

    public IEnumerator delayedPolyNavMeshMove(float secs)
    {
        yield return new WaitForSeconds(secs);
        doPolyNavMeshMove();
    }

    public void OnPreRender()
    {
        Vector3 pos = transform.position;
        // This applies the same depth rule as randomMove, z = y × 0.1, to the current world
        // position.
        pos.z = pos.y * 0.1f;
        transform.position = pos;
        Debug.Log(" Pre Render ");
    }
}
