/*
 * Shows a heading and message prompt at a chosen height, optionally behind a full-screen blocker
 * that stays up until Hide, which then runs the supplied callback once.
 */
using System;
using UnityEngine;

public class UICharacterPrompt : MonoBehaviour
{
	[SerializeField]
	private TweenGroupController m_TweenController;

	[SerializeField]
	private GameObject m_FullBlocker;

	[SerializeField]
	private GameObject m_PromptRoot;

	[SerializeField]
	private UILabel m_PromptLabel;

	[SerializeField]
	private UILabel m_HeadingLabel;

	private Action m_BlockingCallback;

	private const float m_TOP_YPOS = 312f;

	private const float m_CENTRE_YPOS = 95f;

	private void Awake()
	{
		m_PromptRoot.SetActive(false);
	}

	/// <summary>
	/// lCentre wins over lTop: centre gives y 95, otherwise top gives 312 and bottom -312.
	/// </summary>
	public void ShowPromptMessage(string lHeading, string lMessage, bool lTop = true, bool lCentre = false, Action lBlockingCallback = null)
	{
		float lMessageYHeight = 0f;
		if (!lCentre)
		{
			lMessageYHeight = ((!lTop) ? (-m_TOP_YPOS) : m_TOP_YPOS);
		}
		else
		{
			lMessageYHeight = m_CENTRE_YPOS;
		}
		ShowPromptMessage(lHeading, lMessage, lMessageYHeight, lBlockingCallback);
	}

	public void ShowPromptMessage(string lHeading, string lMessage, float lYHeight, Action lBlockingCallback = null)
	{
		Vector3 localPosition = m_PromptRoot.transform.localPosition;
		localPosition.y = lYHeight;
		m_PromptRoot.transform.localPosition = localPosition;
		m_BlockingCallback = lBlockingCallback;
		// The blocker appears only when a callback is given, so only prompts awaiting a callback
		// block input.
		m_FullBlocker.SetActive(m_BlockingCallback != null);
		m_TweenController.PlayTweenGroupForward("TextPromptShow", false, true);
		if (m_PromptLabel != null)
		{
			m_PromptLabel.text = lMessage;
		}
		if (m_HeadingLabel != null)
		{
			m_HeadingLabel.text = lHeading;
		}
		m_PromptRoot.SetActive(true);
	}

	public void Hide()
	{
		m_TweenController.Reset("TextPromptShow");
		m_PromptRoot.SetActive(false);
		m_FullBlocker.SetActive(false);
		if (m_BlockingCallback != null)
		{
			// The field is cleared before invoking, so a Hide from inside the callback will not
			// run it again, and a prompt shown from inside it keeps its new callback.
			Action lRef = m_BlockingCallback;
			m_BlockingCallback = null;
			lRef.Invoke();
		}
	}

	/// <summary>
	/// Only toggles the root; the blocker, pending callback and tween stay as they were.
	/// </summary>
	public void QuickHide()
	{
		m_PromptRoot.SetActive(false);
	}

	public void QuickShow()
	{
		m_PromptRoot.SetActive(true);
	}
}
