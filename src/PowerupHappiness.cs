/*
 * A trigger pick-up that adds happiness points to the player's passengers. While a player who is
 * not in warp and carries at least one passenger stays inside, the points are applied once, a game
 * manager counter is raised, floating text appears above the player, and the icon fades. isClaimed
 * blocks repeats until something leaves the trigger. For positive points, the cooldown must also
 * run out in Update, which then fades the icon back in. Zero or negative points have no cooldown
 * and can apply again on each new entry.
 */
using UnityEngine;
using DG.Tweening;

public class PowerupHappiness : MonoBehaviour {
    public int happinessPoints;
    public float cooldown;
    private bool isClaimed;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// The timer counts down only for positive points, and while it is above zero every claim is
    /// refused.
    /// </summary>
    public float cooldownTimer;
    private Tweener spriteTween;
    private AudioBank audioBank;

	// Use this for initialization
	void Start () {
        audioBank = AudioManager.Instance.getAudioBank();
	}
	
	// Update is called once per frame
	void Update () {
	    // When the timer reaches zero, the icon fades back to full over one second.
	    if(happinessPoints > 0 && cooldownTimer > 0f){
            cooldownTimer -= Time.deltaTime;
            if(cooldownTimer <= 0){
                setIconVisible(true, false);
            }
        }
	}
    
    void OnTriggerEnter2D(Collider2D other) {
	}
    
    void OnTriggerStay2D(Collider2D other){
        // OnTriggerStay2D fires on every physics step during contact, so this flag limits each
        // stay to one claim.
        if(isClaimed){
            return;
        }
        
        if(cooldownTimer > 0 && happinessPoints > 0){
            return;
        }
        
        if(other != null){
            PlayerMovement playerMvt = other.gameObject.GetComponent<PlayerMovement>();
            if(playerMvt != null){       
                if(playerMvt.isInWarp){
                    return;
                }
                // With no passengers the step is skipped and the pick-up stays unclaimed, so it
                // still applies once a passenger is aboard.
                if(playerMvt.passenger.Count <= 0){
                    return;
                }
                playerMvt.getGameManager().powerupHappinessGet++;
                playerMvt.setPassengerHappiness(happinessPoints);
                if(happinessPoints > 0){
                    AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxPowerupPickup);
                }
                isClaimed = true;
                cooldownTimer = cooldown;
                
                GameObject floatyText = MojoHelper.Instance.createGameObjectPrefabFromPool("FloatyText", "GamePool", playerMvt.transform);
                PathologicalGames.TransformConstraint constraint = floatyText.GetComponent<PathologicalGames.TransformConstraint>();
                if(constraint != null){
                    Destroy(constraint);
                }
                floatyText.transform.localScale = new Vector3(0.032f, 0.032f, 1f);
                (floatyText.transform as RectTransform).anchoredPosition = new Vector2(0, 1.3f);
                FloatyText floatTextObj = floatyText.GetComponent<FloatyText>();
                // Positive points show a random cheer. Other values show the number itself.
                if(happinessPoints > 0){
                    floatTextObj.setAndPlay(getRandomHappyText(), new Color(0.036f, 1f, 0f));
                }else{
                    // The value is zero or negative and carries its own sign.
                    floatTextObj.setAndPlay(happinessPoints + " Happiness", new Color(0.036f, 1f, 0f));                    
                }
                setIconVisible(false, false);

            }
        }
    }
	
	void OnTriggerExit2D(Collider2D other) {
	    // Any collider leaving clears the flag, not only the player.
	    isClaimed = false;
	}
    
    private string getRandomHappyText(){
        string[] randomTexts = new string[]{"HURRAY!", "ALRIGHT!", "LET'S GO!", "AWESOME!"};    
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to 3
        // and each text can be picked.
        return randomTexts[Random.Range(0, randomTexts.Length)];
    }
    
    public void setIconVisible(bool isVisible, bool isImmediate = false){
		if (spriteRenderer == null) {
			return;
		}
        
        // Completing the running fade first jumps it to its end alpha, so a new fade never
        // competes with an old one.
        if(spriteTween != null){
            spriteTween.Complete();
        }
        
        if(isVisible){
            if(isImmediate){
                Color c = spriteRenderer.color;
                c.a = 1f;
                spriteRenderer.color = c;
            }else{
                spriteTween = spriteRenderer.DOFade(1f, 1f);
            }
        }else{
            // When hidden, positive points dim the icon to 0.3 alpha to mark the cooldown, and
            // zero or negative points fade it out fully.
            float val = 0.3f;
            if(happinessPoints <= 0){
                val = 0f;
            }
            if(isImmediate){
                Color c = spriteRenderer.color;
                c.a = val; 
                spriteRenderer.color = c;
            }else{
                spriteTween = spriteRenderer.DOFade(val, 0.2f);
            }
        }
	} 
	
}
