/*
 * Bobs the arrow container forever, moving its local y to 22 and back with 0.35 seconds per leg.
 * playAnimation stops any running tween first, so only one loop drives the container.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HudDropOffOrientationIconHighlight : MonoBehaviour {
    public Image arrowForeground;
    public Transform arrowContainer;
    private Tweener tween;

	// Use this for initialization
	void Start (){
	
	}
	
	// Update is called once per frame
	void Update (){
	
	}
    
    public void playAnimation()
    {
        stopAnimation();
        tween = arrowContainer.DOLocalMoveY(22f, 0.35f).SetLoops(-1, LoopType.Yoyo);
    }
    
    public void stopAnimation()
    {
        if(tween != null){
            tween.Complete();
            tween.Kill();
        }
    }

}
