/*
 * Shows frames from the moving or idling sprite arrays on a SpriteRenderer, a UI Image or both,
 * with the frame picked by index by the caller, since Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterAnimator : MonoBehaviour {

    public SpriteRenderer spriteRenderer;
    public Image imageRenderer;

    public Sprite[] moving;
    public Sprite[] idling;

    // Use this for initialization
    void Start () {
        // Renderers not assigned in the Inspector are looked up on this same GameObject, and
        // either may still stay null.
        if(spriteRenderer == null){
            spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        }
        if (imageRenderer == null){
            imageRenderer = this.gameObject.GetComponent<Image>();
        }

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setSpriteMoving(int index)
    {
        // A missing array returns without a warning, while an index past the end of the array logs
        // one.
        if(moving == null){
            return;
        }
        if(index < moving.Length){
            if(imageRenderer != null){
                imageRenderer.sprite = moving[index];
            }
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = moving[index];
            }
        }
        else
        {
            MojoHelper.LogWarning("Can't set 'Moving " + index + "' sprite to SpriteRenderer '" + this.gameObject.name + "' as sprite can't be found.");
        }
    }

    public void setSpriteIdling(int index)
    {
        if(idling == null){
            return;
        }

        if (index < idling.Length)
        {
            // Unlike setSpriteMoving, only one target is set here: the Image when present,
            // otherwise the SpriteRenderer.
            if (imageRenderer != null)
            {
                imageRenderer.sprite = idling[index];
            }
            else
            {
                this.spriteRenderer.sprite = idling[index];
            }
            
        }
        else
        {
            MojoHelper.LogWarning("Can't set 'Idling " + index + "' sprite to SpriteRenderer '" + this.gameObject.name + "' as sprite can't be found.");
        }
    }
}
