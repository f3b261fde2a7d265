/*
 * Bobs a UI element 16 units along the enabled axes and back with no end, 0.75 s each way. The
 * default is down and left, and the reverse flags flip it to up and right. With neither axis set,
 * the element stays still.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenPointerSimple : MonoBehaviour {

	public bool moveY;
	public bool moveX;
	public bool isReverseY;
	public bool isReverseX;

	// Use this for initialization
	void Start () {
		RectTransform rect = (RectTransform)this.gameObject.transform;
		
		Vector2 end = rect.anchoredPosition;
		if(moveY)
		{
			if(!isReverseY)
			{
				end = end + new Vector2(0, -16);
			}
			else
			{
				end = end + new Vector2(0, 16);
			}
		}

		if(moveX)
		{
			if(!isReverseX)
			{
				end = end + new Vector2(-16, 0);
			}
			else
			{
				end = end + new Vector2(16, 0);
			}
		}

		rect.DOAnchorPos(end, 0.75f).SetLoops (-1, LoopType.Yoyo);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
