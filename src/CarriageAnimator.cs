using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manages game animations of the player.
/// Direction can be up, down, left or right, which decides which sprite
/// animation should be shown.
/// </summary>
public class CarriageAnimator : MonoBehaviour {

    public SpriteRenderer spriteRenderer;
    // Reference to UI Image rather than SpriteRenderer, used in menu animations.
    public Image image;

    // Access to all sprite animations
    public CarriageAnimationDataManager carriageAnimationDataManager;
    /// <summary>
    /// Decides which sprite array setSpriteMoving reads; defaults to the left-facing set.
    /// </summary>
    public PlayerDirection orientation = PlayerDirection.LEFT;

    private int playerEquippedItemId = 0;
    private PlayerDataManager pdm;

    // Use this for initialization
    void Start()
    {
        pdm = PlayerDataManager.Instance;
        if (spriteRenderer == null)
        {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }
        carriageAnimationDataManager = CarriageAnimationDataManager.Instance;
       
        // Sprites must be loaded for the equipped carriage before frame 0 is shown, or the arrays
        // may be empty or stale.
        reloadSprite(); // Initially set which sprite animation to display
        setSpriteMoving(0); // Set default          
    }

    public void reloadSprite()
    {
        // Call again after the equipped carriage changes; the shared data manager then holds that
        // item's sprites for every animator using it.
        playerEquippedItemId = (int)PlayerDataManager.Instance.securePlayerData.itemEquippedCarriage;
        carriageAnimationDataManager.loadSprites(playerEquippedItemId); // Initially set which sprite animation to display
    }

    // Update is called once per frame
    void Update () {

	}

    public void setSpriteMoving(int index)
    {
        Sprite[] arrSpr;

        // Left and right share one sprite set; facing right relies on flipping done elsewhere.
        if (orientation == PlayerDirection.LEFT || orientation == PlayerDirection.RIGHT){
            arrSpr = carriageAnimationDataManager.spriteLeft;
        }else if(orientation == PlayerDirection.UP){
            arrSpr = carriageAnimationDataManager.spriteUp;
        }else if(orientation == PlayerDirection.DOWN){
            arrSpr = carriageAnimationDataManager.spriteDown;
        }else{
            // Any other direction value yields no sprite set and only logs a warning.
            arrSpr = null;
        }
        
        if (arrSpr != null){

            // Only the upper bound is checked, so a negative index throws rather than logging a
            // warning.
            if (index < arrSpr.Length)
            {
                // Both the world sprite and the menu Image are updated when present, so one
                // animator can drive either.
                if (spriteRenderer != null && arrSpr[index] != null)
                {
                    spriteRenderer.sprite = arrSpr[index];
                }
                if (image != null && arrSpr[index] != null)
                {
                    image.sprite = arrSpr[index];
                }                
            }
            else
            {
                MojoHelper.LogWarning("Can't find index '" + index + "' of sprite array for " + orientation.ToString() + " to SpriteRenderer '" + this.gameObject.name + "'.");
            }
            
        }
        else
        {
            MojoHelper.LogWarning("Can't find index '" + index + "' of sprite array for " + orientation.ToString() + " to SpriteRenderer '" + this.gameObject.name + "'.");
        }
    }
}
