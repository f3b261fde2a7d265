/*
 * A trigger pick-up that changes the player's stamina by staminaPoints, and it needs no
 * passengers. While a player not in warp stays inside, the points are applied once. Positive
 * points raise one game manager counter and play the pick-up sound. Zero or negative points raise
 * another counter, play a different sound and burst a particle effect. Each claim shows floating
 * text above the player and fades the icon. Positive points then wait out a cooldown counted in
 * Update, after which the icon fades back in. Other values can be claimed again after any exit
 * from the trigger.
 */
using UnityEngine;
using DG.Tweening;

public class PowerupStamina : MonoBehaviour {
    public int staminaPoints;
    public float cooldown;
    private bool isClaimed;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// The timer counts down only for positive points, and while it is above zero every claim is
    /// refused.
    /// </summary>
    public float cooldownTimer;
    public ParticleSystem particleEffectNegative;
    private Tweener spriteTween;
    private AudioBank audioBank;

	// Use this for initialization
	void Start () {
        audioBank = AudioManager.Instance.getAudioBank();
	}
	
	// Update is called once per frame
	void Update () {
	    // When the timer reaches zero, the icon fades back to full over one second.
	    if(staminaPoints > 0 && cooldownTimer > 0f){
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
        
        if(cooldownTimer > 0 && staminaPoints > 0){
            return;
        }
        
        if(other != null){
            PlayerMovement playerMvt = other.gameObject.GetComponent<PlayerMovement>();
            if(playerMvt != null){
                if(playerMvt.isInWarp){
                    return;
                }                
                playerMvt.incrementStamina(staminaPoints, true);
                // Zero takes this branch too, so a zero-point pick-up plays the negative effects.
                if(staminaPoints > 0){
                    playerMvt.getGameManager().powerupStaminaGet++;
                    AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxPowerupPickup);
                }else{
                    playerMvt.getGameManager().erpUsage++;
                    AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxStaminaERP);
                    particleEffectNegative.Play();
                }
                isClaimed = true;
                cooldownTimer = cooldown;

                GameObject floatyText = MojoHelper.Instance.createGameObjectPrefabFromPool("FloatyText", "GamePool", playerMvt.transform);
                PathologicalGames.TransformConstraint constraint = floatyText.GetComponent<PathologicalGames.TransformConstraint>();
                if(constraint != null){
                    Destroy(constraint);
                }
                floatyText.transform.localScale = new Vector3(0.032f, 0.032f, 1f);
                // anchoredPosition sets only x and y, so zeroing the local position first also
                // clears any leftover z offset.
                floatyText.transform.localPosition = Vector3.zero;
                (floatyText.transform as RectTransform).anchoredPosition = new Vector2(0, 1.3f);
                FloatyText floatTextObj = floatyText.GetComponent<FloatyText>();
                if(staminaPoints > 0){
                    floatTextObj.setAndPlay(getRandomStaminaUpText(), new Color(1f, 0.85f, 0.24f));
                }else{
                    floatTextObj.setAndPlay(getRandomStaminaDownText(), Color.red);
                }
                setIconVisible(false, false);
            }
        }
    }
	
	/// <summary>
	/// Any collider leaving clears the flag, not only the player.
	/// </summary>
	void OnTriggerExit2D(Collider2D other) {
	    isClaimed = false;
	}
    
    private string getRandomStaminaUpText(){
        string[] randomTexts = new string[]{"GOOD TO GO!", "FEELING GREAT!", "ONWARDS!", "MORE ENERGY!"};    
        // The int overload of Random.Range excludes its upper bound, so each of the four texts can
        // be picked.
        return randomTexts[Random.Range(0, randomTexts.Length)];
    }
    private string getRandomStaminaDownText(){
        string[] randomTexts = new string[]{"ARGH!", "UH OH", "HMMPH", "OH SNAP!"};    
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
            // When hidden, positive points dim the icon to 0.3 alpha during the cooldown, and
            // other values fade it out fully.
            float val = 0.3f;
            if(staminaPoints <= 0){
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
