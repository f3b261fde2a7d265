/*
 * Places a pointer over a target and plays a looping swipe or point motion chosen by pointType.
 * Each frame, alignToUIWorld either projects a world-space target onto the canvas or reparents the
 * pointer onto a UI target.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenPointer : MonoBehaviour {

	public enum PointerType
	{
		SWIPE_LEFT,
		SWIPE_RIGHT,
		SWIPE_UP,
		SWIPE_DOWN,
		POINT_AT
	}


	public PointerType pointType;

	public Transform pointToTarget;
	public Camera worldCam;
	public RectTransform canvasRect;

	/// <summary>
	/// The swipe modes need obj[1], and POINT_AT needs obj[0].
	/// </summary>
	public GameObject[] obj; // because we seem to be using 2 sprites here

	public bool isUITarget;

	// Use this for initialization
	void Start () {
	
		animate();
	}
	
	// Update is called once per frame
	void Update () {

		alignToUIWorld();
	}

	public void alignToUIWorld()
	{
		// Move in the same direction to follow the target transform
		if(!isUITarget)
		{
			if(pointToTarget == null)
				return;

			Vector3 viewportPos = worldCam.WorldToViewportPoint(pointToTarget.position);
			// Viewport coordinates run from 0 to 1, so the result is measured from the canvas
			// centre. For example, viewport x 0.75 on an 800-wide canvas gives 0.75 × 800 − 400 =
			// 200.
			Vector2 finalPos = new Vector2(viewportPos.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewportPos.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
			((RectTransform)this.transform).anchoredPosition = finalPos;
		}
		else
		{
			// Copy parent
			this.transform.parent = pointToTarget.transform;
			// Reparenting every frame and zeroing the offsets keeps the pointer on the UI target
			// even as the target moves.
			this.transform.localPosition = Vector3.zero;
			((RectTransform)this.transform).anchoredPosition = Vector3.zero;
		}
	}

	void animate()
	{
		switch(pointType)
		{
		// Swipes restart from −35 to +35, or the reverse, every 0.75 s. POINT_AT instead bobs down
		// 16 units and back using Yoyo.
		case PointerType.SWIPE_UP:
			((RectTransform)obj[1].transform).anchoredPosition = new Vector2(0, -35);
			((RectTransform)obj[1].transform).DOLocalMoveY(35, 0.75f).SetLoops(-1, LoopType.Restart);
			break;
		case PointerType.SWIPE_DOWN:
			((RectTransform)obj[1].transform).anchoredPosition = new Vector2(0, 35);
			((RectTransform)obj[1].transform).DOLocalMoveY(-35, 0.75f).SetLoops(-1, LoopType.Restart);
			break;
		case PointerType.SWIPE_LEFT:
			((RectTransform)obj[1].transform).anchoredPosition = new Vector2(35, 0);
			((RectTransform)obj[1].transform).DOLocalMoveX(-35, 0.75f).SetLoops(-1, LoopType.Restart);
			break;
		case PointerType.SWIPE_RIGHT:
			((RectTransform)obj[1].transform).anchoredPosition = new Vector2(-35, 0);
			((RectTransform)obj[1].transform).DOLocalMoveX(35, 0.75f).SetLoops(-1, LoopType.Restart);
			break;

		case PointerType.POINT_AT:
			((RectTransform)obj[0].transform).anchoredPosition = new Vector2(0, 0);
			((RectTransform)obj[0].transform).DOLocalMoveY(-16, 0.75f).SetLoops(-1, LoopType.Yoyo);
			
			break;
		}
	}


}
