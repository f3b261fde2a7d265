/*
 * Each fixed step, turns off raycast blocking once the Image alpha drops to 0.1 or below, so a
 * dimmer at alpha 0.05 lets clicks through. Above that alpha, blocking is turned back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogDimmer : MonoBehaviour {

	public Image image;
	public CanvasGroup canvasGroup;

	// Use this for initialization
	void Start () {
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		image = gameObject.GetComponent<Image>();
	}
	
	void FixedUpdate () {
		if (image != null && canvasGroup != null)
		{
			if (image.color.a <= 0.1f)
			{
				canvasGroup.blocksRaycasts = false;
			}
			else
			{
				canvasGroup.blocksRaycasts = true;
			}
		}
	}
}
