/*
 * Fades the combo sprite and its spiral together with DOTween, out over two seconds and back in
 * over 0.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ComboHud : MonoBehaviour {

    public Sprite comboSprite2;
    public Sprite comboSprite3;
    public Sprite comboSprite4;

    public SpriteRenderer spriteRenderer;
    public SpriteRenderer spiral;

    DG.Tweening.Tweener sprTween;
    DG.Tweening.Tweener spiralTween;


    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void fadeOut(){
        // Killing the running tweens first stops an earlier fade from fighting the new one over
        // alpha, and Kill(false) leaves alpha where it stopped instead of jumping to the end.
        if (sprTween != null){
            sprTween.Kill(false);
        }
        if(spiralTween != null){
            spiralTween.Kill(false);
        }
        sprTween = spriteRenderer.DOFade(0, 2f);
        spiralTween = spiral.DOFade(0, 2f);
    }

    public void fadeIn(){
        if (sprTween != null)
        {
            sprTween.Kill(false);
        }
        if (spiralTween != null)
        {
            spiralTween.Kill(false);
        }
        sprTween = spriteRenderer.DOFade(1, .2f);
        spiralTween = spiral.DOFade(1, .2f);
    }

}
