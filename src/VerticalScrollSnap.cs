using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical sibling of HorizontalScrollSnap: snaps a ScrollRect to whole pages stacked downward.
/// Here every screen index (StartingScreen, GoToScreenIndex, getCurrentScreenIndex) is 1-based.
/// Callers set Screens and StartingScreen, then call initData.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class VerticalScrollSnap : MonoBehaviour
{
	[Tooltip("the container the screens or pages belong to")]
	public Transform ScreensContainer;
	[Tooltip("how many screens or pages are there within the content")]
	public int Screens = 1;
	[Tooltip("which screen or page to start on")]
	public int StartingScreen = 1;
	[Tooltip("speed which the screen or page snaps to its desired position")]
	public float snapSpeed = 5;

	private List<Vector3> m_Positions;
	private ScrollRect m_ScrollRect;

	private Vector3 m_LerpTarget;
	private bool m_Lerp;
	private RectTransform m_ScrollViewRectTrans;

	private int currentScreenIndex = 1;

	public void initData()
	{
		m_ScrollRect = gameObject.GetComponent<ScrollRect>();
		m_ScrollViewRectTrans = gameObject.GetComponent<RectTransform>();
		// Inertia is off so only the lerp in Update moves the content.
		m_ScrollRect.inertia = false;
		m_Lerp = false;

		m_Positions = new List<Vector3>();

		// Pages lie one view height apart; the content moves up to show a lower page, e.g. 3
		// pages 400 high give y offsets 0, 400 and 800.
		var start = ScreensContainer.localPosition;
		for (int i = 0; i < Screens; i++)
		{
			m_Positions.Add(start + (Vector3.up * i * m_ScrollViewRectTrans.rect.height));
		}

		currentScreenIndex = StartingScreen;
		ScreensContainer.localPosition = m_Positions[StartingScreen-1];
	}

	void Update()
	{
		if (m_Lerp)
		{
			ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, m_LerpTarget, snapSpeed * Time.deltaTime);
			// Stops within one unit, since a frame-rate lerp only approaches the target.
			if (Mathf.Abs(ScreensContainer.localPosition.y - m_LerpTarget.y) <= 1)
			{
				ScreensContainer.localPosition = m_LerpTarget;
				m_Lerp = false;
			}
		}
	}

	public int getCurrentScreenIndex() {
		return currentScreenIndex;
	}

	public void GoToScreenIndex(int screenIndex)
	{
		m_Lerp = true;
		currentScreenIndex = screenIndex;
		// Throws if the index is outside 1 to Screens.
		m_LerpTarget = m_Positions[screenIndex-1];
	}
}
