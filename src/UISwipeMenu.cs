using System;
using UnityEngine;

/// <summary>
/// Pages (UISwipeMenuPanel children) in a scroll view that centres on one page at a time. A page is
/// targeted as the view starts moving to it and focused once the view arrives.
/// </summary>
public class UISwipeMenu : MonoBehaviour
{
	public event Action<UISwipeMenuPanel> OnFocusChangeStarted;
	public event Action<UISwipeMenuPanel> OnFocusChangeComplete;

	[SerializeField]
	private UICenterOnChild m_CenterOnChild;

	public UISwipeMenuPanel FocusedPanel { get; private set; }
	public UISwipeMenuPanel TargetPanel { get; private set; }

	private void Awake()
	{
		if (m_CenterOnChild == null)
		{
			m_CenterOnChild = GetComponentInChildren<UICenterOnChild>(true);
		}

		if (m_CenterOnChild != null)
		{
			// A swipe ends with the view centring on the nearest page, which becomes the target.
			m_CenterOnChild.onCenter = OnCentered;
		}
	}

	public UISwipeMenuPanel GetPanelFromName(string lName)
	{
		foreach (UISwipeMenuPanel lPanel in GetComponentsInChildren<UISwipeMenuPanel>(true))
		{
			if (lPanel.name == lName)
			{
				return lPanel;
			}
		}
		return null;
	}

	public UISwipeMenuPanel GetPanelFromType<T>() where T : Component
	{
		foreach (UISwipeMenuPanel lPanel in GetComponentsInChildren<UISwipeMenuPanel>(true))
		{
			if (lPanel.GetComponent<T>() != null)
			{
				return lPanel;
			}
		}
		return null;
	}

	/// <summary>
	/// Moves the view to the page: the focused page loses focus, the new one gains targeting, and
	/// it gains focus when the view arrives.
	/// </summary>
	public void CenterOnPanel(UISwipeMenuPanel lPanel)
	{
		if (lPanel == null || lPanel == TargetPanel)
		{
			return;
		}

		if (TargetPanel != null)
		{
			TargetPanel.LostTargeting();
		}

		if (FocusedPanel != null)
		{
			FocusedPanel.LostFocus();
			FocusedPanel = null;
		}

		TargetPanel = lPanel;
		lPanel.GainedTargeting();

		if (OnFocusChangeStarted != null)
		{
			OnFocusChangeStarted(lPanel);
		}

		SpringPanel lSpring = null;
		if (m_CenterOnChild != null)
		{
			m_CenterOnChild.CenterOn(lPanel.transform);

			UIScrollView lView = m_CenterOnChild.GetComponentInParent<UIScrollView>();
			lSpring = lView != null ? lView.GetComponent<SpringPanel>() : null;
		}

		if (lSpring != null && lSpring.enabled)
		{
			lSpring.onFinished = FocusComplete;
		}
		else
		{
			FocusComplete();
		}
	}

	private void OnCentered(GameObject lCentered)
	{
		UISwipeMenuPanel lPanel = lCentered != null ? lCentered.GetComponent<UISwipeMenuPanel>() : null;

		if (lPanel != null && lPanel != TargetPanel)
		{
			CenterOnPanel(lPanel);
		}
	}

	private void FocusComplete()
	{
		if (TargetPanel == null || FocusedPanel == TargetPanel)
		{
			return;
		}

		FocusedPanel = TargetPanel;
		FocusedPanel.GainedFocus();

		if (OnFocusChangeComplete != null)
		{
			OnFocusChangeComplete(FocusedPanel);
		}
	}
}
