/*
 * Displays the trivia chest: it swaps between two sprites of the current set, restarts its unlock
 * animation and runs a colour tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TriviaChest : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Sprite[] spriteBronze;
    public Sprite[] spriteSilver;
    public Sprite[] spriteGold;
    public Sprite[] spriteEpic;
    
    private Sprite[] currentSpriteset;

    // Use this for initialization
    void OnEnable () {
        // Each enable resets to the bronze set. Index 0 is the normal sprite and index 1 the
        // alternate, so every set needs at least two sprites.
        currentSpriteset = spriteBronze;
    }
    
    // Update is called once per frame
    void Update () {
    }

    public void switchAltSprite() {
        spriteRenderer.sprite = currentSpriteset[1];
    }

    public void switchOriSprite() {
        spriteRenderer.sprite = currentSpriteset[0];
    }

    public void playUnlockAnimation () {
        // Passing layer -1 and normalized time 0 restarts the state from its beginning.
        animator.Play("TriviaChest", -1, 0.0f);
    }

    public void animateTint () {
        Sequence seq = DOTween.Sequence();
        seq.Append(spriteRenderer.DOColor(new Color(1, 1, 1), 1));
        seq.Append(spriteRenderer.DOColor(new Color(1, 1, 1), 1));
    }
}
