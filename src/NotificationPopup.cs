/*
 * Shows queued text messages one at a time in a popup widget, in the order they arrive. ShowPopup
 * queues a message and, if the popup is idle, displays it at once through _TriggerNext. When the
 * tween group subscribed to in Start finishes, _TweenGroupComplete shows the next queued message a
 * frame later, or hides the widget once the queue is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationPopup : SingletonMonoBehaviour<NotificationPopup>
{
	[SerializeField] private UIWidget m_childWidget;

	[SerializeField] private UILabel  m_NoteLabel;

	[SerializeField] private TweenGroupController m_TweenController;

	/// <summary>
	/// Set when a message is shown and cleared only when a tween finishes with nothing queued, so
	/// ShowPopup won't restart display mid-message.
	/// </summary>
	private bool           					m_Activated;

	private List<string>				m_PopupOrder = new List<string>();

	void Start()
	{
		m_Activated = false;

		m_TweenController.OnTweenGroupFinished += _TweenGroupComplete;
	}
	
	public void ShowPopup(string lMessage)
	{
		if(m_TweenController != null)
		{
			m_TweenController.PlayTweenGroupForward("Notify", false);
		}
		
		m_PopupOrder.Add(lMessage);

		// With three quick calls, the first is shown and dequeued, and the other two wait for the
		// tween.
		if(m_PopupOrder.Count == 1 && !m_Activated)
		{
			_TriggerNext();
		}
	}

	public void HidePopUp(string lMessage)
	{
		// Only still-queued messages can be removed, because the one on screen was already
		// dequeued.
		if(m_PopupOrder.Contains(lMessage))
		{
			m_PopupOrder.Remove(lMessage);
		}
	}

	public void HideAllPopups()
	{
		m_childWidget.gameObject.SetActive(false);
		m_PopupOrder.Clear();
	}

	private void _TriggerNext()
	{
		m_Activated = true;

		m_childWidget.gameObject.SetActive(true);

		// Index 0 is the oldest message, giving first-in, first-out order.
		m_NoteLabel.text = m_PopupOrder[0];

		m_PopupOrder.RemoveAt(0);

		m_TweenController.PlayTweenGroupForward("Notify", false);
	}
	
	private void _TweenGroupComplete(int lGroup, string lGroupName, TweenGroupController.Direction lDirection)
	{
		if(m_PopupOrder.Count > 0)
		{
			// The next message starts one frame later instead of inside the completion callback.
			StartCoroutine(_FrameDelay(1, () => {
				_TriggerNext();
				}));
		}
		else
		{
			m_Activated = false;

			m_childWidget.gameObject.SetActive(false);
		}
	}

	private System.Collections.IEnumerator _FrameDelay(int lFrames, Action lOnComplete)
	{
		while(lFrames > 0) { --lFrames; yield return null; }

		if(lOnComplete != null)
		{
			lOnComplete();
		}
	}

	[ContextMenu("Test Toast")]
	private void _Test()
	{
		ShowPopup("Test One.");
		ShowPopup("Test Two.");
		ShowPopup("Test Three.");
	}
}
