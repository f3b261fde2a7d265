/*
 * Bobs this UI element forever: 10 units up over 0.7 s, back over 0.35 s, then a 1 s pause, about
 * 2.05 s per cycle, starting from the anchored position that animate captures.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialTapSign : MonoBehaviour
{
    private Sequence seq;

	void Start ()
    {
        this.animate();
    }
    
	void Update ()
    {

	}

    public void animate()
    {
        var rect = this.gameObject.transform as RectTransform;
        var initialPos = rect.anchoredPosition;
        var endPos = rect.anchoredPosition + new Vector2(0.0f, 10.0f);

        this.seq = DOTween.Sequence();
        this.seq.SetLoops (-1);
        this.seq.Append ( rect.DOAnchorPos (endPos, 0.7f) .SetEase (Ease.OutExpo) );
        this.seq.Append ( rect.DOAnchorPos (initialPos, 0.35f).SetEase (Ease.InOutExpo) );
        this.seq.AppendInterval ( 1.0f );
        this.seq.Play ();

    }
}
