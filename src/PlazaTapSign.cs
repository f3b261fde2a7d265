/*
 * Bobs a UI sign up 10 units and back in an endless loop, and fades its canvas group in or out on
 * request over 1.2 s.
 */
using UnityEngine;
using DG.Tweening;

public class PlazaTapSign : MonoBehaviour {

	public CanvasGroup canvasGroup;

	private Sequence seq;

	// Use this for initialization
	void Start () {
	
		animate();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void animate()
	{
		RectTransform rect = (RectTransform)this.gameObject.transform;

		// start is captured when animate runs, so every loop returns to that spot. One pass is 0.7
		// s up, 0.35 s down, then a 1 s pause.
		Vector3 start = new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, 0);
		Vector3 end = new Vector3(rect.anchoredPosition.x + 0, rect.anchoredPosition.y + 10, 0);

		seq = DOTween.Sequence ();
		seq.SetLoops (-1);
		seq.Append (rect.DOAnchorPos (end, 0.7f).SetEase (Ease.OutBack) );
		seq.Append (rect.DOAnchorPos (start, 0.35f).SetEase (Ease.InSine) );

		seq.AppendInterval(1f);

		seq.Play ();
	}

	public void animateVisible(bool isVisible)
	{
		if(!isVisible)
		{
			canvasGroup.DOFade(0, 1.2f);
		}
		else
		{
			canvasGroup.DOFade(1, 1.2f);
		}
	}
}
