using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Slides two logos across the splash screen in turn, then loads the "main" scene.
/// </summary>
public class LogoSplash : MonoBehaviour {
	
	public RectTransform logoDrariVo;
	public RectTransform logoMDA;

	// Use this for initialization
	void Start () {
		// Both logos start off screen at -1800 so neither shows before its tween.
		logoDrariVo.anchoredPosition = new Vector2(-1800f, 0f);
		logoMDA.anchoredPosition = new Vector2(-1800f, 0f);
		StartCoroutine(animate());
	}

	void Update () {

	}

	public IEnumerator animate() {
		logoSequence(logoMDA);
		// Each sequence runs 4.5 s; the second starts 2.5 s later and ends at 7 s, when the scene
		// loads.
		logoSequence(logoDrariVo, 2.5f);
		yield return new WaitForSeconds(7f);
		Application.LoadLevel("main");
	}

	private Sequence logoSequence(RectTransform logoRect, float prependDelay = 0) {
		Sequence seq = DOTween.Sequence();
		seq.Append(logoRect.DOAnchorPos(new Vector2(0f, 0f), 2f).SetEase(Ease.OutBounce));
		seq.Append(logoRect.DOAnchorPos(new Vector2(1800f, 0f), 2f).SetEase(Ease.OutBounce).SetDelay(0.5f));
		// Prepended so the delay runs before the whole sequence rather than between its steps.
		seq.PrependInterval(prependDelay);
		return seq;
	}
}
