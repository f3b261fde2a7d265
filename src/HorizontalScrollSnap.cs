/*
 * Snaps a horizontal ScrollRect to whole pages. Start records one container position per page. The
 * drag callbacks DragBegin, OnDrag and DragEnd measure a swipe and pick a target, and Update eases
 * the container toward it. currentScreenIndex is zero-based and is updated whenever a target is
 * chosen by index or by nearest position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class HorizontalScrollSnap : MonoBehaviour
{
	[Tooltip("the container the screens or pages belong to")]
	public Transform ScreensContainer;
	[Tooltip("how many screens or pages are there within the content")]
	public int Screens = 1;
	[Tooltip("which screen or page to start on")]
	public int StartingScreen = 1;
	[Tooltip("speed which the screen or page snaps to its desired position")]
	public float snapSpeed = 5;
	public float velocityNeededToSnapNext = 200;

	private List<Vector3> m_Positions;
	private ScrollRect m_ScrollRect;

	private Vector3 m_LerpTarget;
	private bool m_Lerp;
	private RectTransform m_ScrollViewRectTrans;

	private int currentScreenIndex = 0;

	void Start()
	{
		m_ScrollRect = gameObject.GetComponent<ScrollRect>();
		m_ScrollViewRectTrans = gameObject.GetComponent<RectTransform>();
		// Inertia is off so that only the snap lerp moves the content after release.
		m_ScrollRect.inertia = false;
		m_Lerp = false;

		m_Positions = new List<Vector3>();

		currentScreenIndex = StartingScreen - 1;

		if (Screens > 0)
		{
			var start = ScreensContainer.localPosition;
			// Pages lie one view width apart toward the left; with 3 screens and width 800 the
			// container targets are x, x-800 and x-1600.
			var end = ScreensContainer.localPosition + (Vector3.left * (Screens-1) * m_ScrollViewRectTrans.rect.width);

			for (int i = 0; i < Screens; i++)
			{
				var step = Screens > 1 ? ((float)i / (float)(Screens-1)) : 0f;
				m_ScrollRect.horizontalNormalizedPosition = step;
				m_Positions.Add(Vector3.Lerp(start, end, step));
			}
		}

		// StartingScreen is one-based, so screen 2 of 3 gives 0.5; this overwrites the value left
		// by the loop.
		m_ScrollRect.horizontalNormalizedPosition = Screens > 1 ? (float)(StartingScreen-1) / (float)(Screens-1) : 0f;
	}

	void Update()
	{
		if (m_Lerp)
		{
			// Each frame closes a fraction snapSpeed*deltaTime of the gap, so motion slows near
			// the target, and the snap ends within 1 unit on x.
			ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, m_LerpTarget, snapSpeed * Time.deltaTime);
			var diff = Mathf.Abs(ScreensContainer.localPosition.x - m_LerpTarget.x);
			if (diff <= 1)
			{
				m_Lerp = false;
				OnSnapEnd();
			}
		}
	}

	public int getCurrentScreenIndex() {
		return currentScreenIndex;
	}

	public void GoScreenRight()
	{
		m_Lerp = true;
		m_LerpTarget = GetClosestAwayFrom(ScreensContainer.localPosition, m_Positions, Vector3.right);
	}

	public void GoScreenLeft()
	{
		m_Lerp = true;
		m_LerpTarget = GetClosestAwayFrom(ScreensContainer.localPosition, m_Positions, Vector3.left);
	}

	public void GoToScreen(int screenIndex)
	{
		m_Lerp = true;
		currentScreenIndex = screenIndex;
		// screenIndex must be from 0 to Screens-1.
		m_LerpTarget = m_Positions[screenIndex];
	}

	public void GoToScreenImmediate(int screenIndex) {
		currentScreenIndex = screenIndex;
		ScreensContainer.localPosition = m_Positions[screenIndex];
	}

	private float dragBeginTime;
	private Vector3 dragBeginPanelPos;

	public void DragEnd()
	{
		var t = Time.timeSinceLevelLoad - dragBeginTime;

		var distance = ScreensContainer.localPosition - dragBeginPanelPos;

		// Speed is in units per second from DragBegin to now. Below velocityNeededToSnapNext the
		// nearest page wins; otherwise the target is the page one view width from where the drag
		// began, in the swipe direction.
		var velocity = distance.x / t;

		if (m_ScrollRect.horizontal)
		{
			m_Lerp = true;

			if (Mathf.Abs(velocity) < velocityNeededToSnapNext)
			{
				m_LerpTarget = FindClosestFrom(ScreensContainer.localPosition, m_Positions);
			}
			else
			{
				if (velocity > 0)
				{
					m_LerpTarget = GetClosestAwayFrom(dragBeginPanelPos, m_Positions, Vector3.right);
				}
				else
				{
					m_LerpTarget = GetClosestAwayFrom(dragBeginPanelPos, m_Positions, Vector3.left);
				}
			}
		}
	}

	public void OnDrag()
	{
		m_Lerp = false;
	}

	public void OnSnapEnd()
	{
	}

	public void DragBegin()
	{
		dragBeginTime = Time.timeSinceLevelLoad;
		dragBeginPanelPos = ScreensContainer.localPosition;
	}

	private Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
	{
		Vector3 closest = Vector3.zero;

		var distance = Mathf.Infinity;

		for (int i = 0; i < positions.Count; i++)
		{
			var diff = start - positions[i];
			var curDistance = Mathf.Abs(diff.x);
			// The strict comparison keeps the first of equally near pages, and the chosen index is
			// also stored as currentScreenIndex.
			if (curDistance < distance)
			{
				distance = curDistance;
				closest = positions[i];
				currentScreenIndex = i;
			}
		}
		return closest;
	}

	private Vector3 GetClosestAwayFrom(Vector3 start, List<Vector3> positions, Vector3 axis)
	{
		var startingTmp = Vector3.zero; 
		if(axis == Vector3.right) {
			// Moving the container right reveals the previous page because pages are laid out
			// toward the left.
			startingTmp = new Vector3(start.x + m_ScrollViewRectTrans.rect.width, start.y, start.z);
		} else if(axis == Vector3.left) {
			startingTmp = new Vector3(start.x - m_ScrollViewRectTrans.rect.width, start.y, start.z);
		}

		return FindClosestFrom(startingTmp, positions);
	}
}
