/*
 * A reusable popup that shows a text message with either a single-button group or a yes/no group,
 * an optional icon, and a normal or error sound. Each Display call resets the callbacks and the
 * response flag, then opens the popup. The buttons go through OnConfirm and OnCancel, which set
 * the response flag before hiding. As a result, HideMenu runs the default callback only when the
 * popup is closed some other way; that default is the simple callback or the "no" callback.
 */
using System;
using BriviRix;
using IxmeZa;
using UnityEngine;

public class GenericMessage : UIPopup
{
	[Header("- Buttons -")]
	[SerializeField]
	private GameObject m_SimpleGroup;

	[SerializeField]
	private GameObject m_YesNoGroup;

	[SerializeField]
	private UITexture m_MessageIcon;

	[Header("Miscellaneous")]
	[SerializeField]
	private TweenedPopupMarker m_MessagePopUpMarker;

	[Header("- Labels -")]
	[SerializeField]
	private UILabel m_MessageLabel;

	[Header("- Audio -")]
	[SerializeField]
	private global::IxmeZa.FFSoundMarker m_NormalSound;

	[SerializeField]
	private global::IxmeZa.FFSoundMarker m_ErrorSound;

	private Action m_ConfirmCallback;

	private Action m_CancelCallback;

	private Action m_DefaultCallback;

	/// <summary>
	/// Set when a button is pressed for the current message and cleared by each Display call.
	/// </summary>
	private bool m_GotButtonResponse;

	private CameraBehaviour_MatchCam m_PerspectiveMatchCam;

	protected override string m_ScreenName
	{
		get
		{
			return "GenericMessageInner";
		}
	}

	public CameraBehaviour_MatchCam MatchCamera
	{
		get
		{
			// The camera behaviour is looked up on first access and cached; if the cast fails the
			// field stays null and the lookup runs again next time.
			if (m_PerspectiveMatchCam == null)
			{
				m_PerspectiveMatchCam = CameraController.Instance.FindBehaviour("MatchPerspective") as CameraBehaviour_MatchCam;
			}
			return m_PerspectiveMatchCam;
		}
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
	}

	public override void HideMenu()
	{
		// This guard stops the default callback from firing when the popup is already hidden.
		if (IsScreenActive)
		{
			base.HideMenu();
			if (!m_GotButtonResponse && m_DefaultCallback != null)
			{
				m_DefaultCallback();
			}
		}
	}

	public void DisplaySimpleMessage(string lMessage, Action lCallback = null, Texture2D lIcon = null, bool lError = false, bool lShowButtons = true, bool lClickOutsideWindowDisabled = false)
	{
		_PlaySound(lError);
		_DisableAllButtonSets();
		m_SimpleGroup.SetActive(lShowButtons);
		// When no buttons are shown, clicking outside is disabled whatever the caller passed.
		if (!lShowButtons)
		{
			lClickOutsideWindowDisabled = true;
		}
		m_MessagePopUpMarker.ClickOutsideWindowDisabled = lClickOutsideWindowDisabled;
		m_MessageLabel.text = lMessage;
		m_ConfirmCallback = lCallback;
		// Confirm and default are the same action, so closing without the button still runs it,
		// and only once.
		m_DefaultCallback = lCallback;
		m_GotButtonResponse = false;
		SetMessageIcon(lIcon);
		ShowMenu();
	}

	public void DisplayYesNoMessage(string lMessage, Action lYesCallback, Action lNoCallback = null, Texture2D lIcon = null, bool lError = false)
	{
		_PlaySound(lError);
		_DisableAllButtonSets();
		// Unlike the simple message, this leaves the click-outside setting at whatever value was
		// set last.
		m_YesNoGroup.SetActive(true);
		m_MessageLabel.text = lMessage;
		m_ConfirmCallback = lYesCallback;
		m_CancelCallback = lNoCallback;
		m_DefaultCallback = lNoCallback;
		m_GotButtonResponse = false;
		SetMessageIcon(lIcon);
		ShowMenu();
	}

	public void SetMessageIcon(Texture2D lTexture)
	{
		if (lTexture != null && m_MessageIcon != null)
		{
			m_MessageIcon.mainTexture = lTexture;
			m_MessageIcon.gameObject.SetActive(true);
		}
		else if (m_MessageIcon != null)
		{
			m_MessageIcon.gameObject.SetActive(false);
		}
	}

	private void _PlaySound(bool lError)
	{
		if (lError)
		{
			m_ErrorSound.Play();
		}
		else
		{
			m_NormalSound.Play();
		}
	}

	public void OnConfirm()
	{
		// The flag is set before hiding so HideMenu skips the default. The confirm callback runs
		// after the hide, so it can show a new message on this popup without that state being
		// overwritten.
		m_GotButtonResponse = true;
		HideMenu();
		if (m_ConfirmCallback != null)
		{
			m_ConfirmCallback();
		}
	}

	public void OnCancel()
	{
		m_GotButtonResponse = true;
		HideMenu();
		if (m_CancelCallback != null)
		{
			m_CancelCallback();
		}
	}

	private void _DisableAllButtonSets()
	{
		m_SimpleGroup.SetActive(false);
		m_YesNoGroup.SetActive(false);
	}

	/// <summary>
	/// Editor context-menu helpers for previewing both message layouts.
	/// </summary>
	[ContextMenu("Test Simple Message")]
	private void TestSimpleMessage()
	{
		DisplaySimpleMessage("This is a big long test message. Check it all out", delegate
		{
			Debug.Log("[Message] Test Result: You selected Yes");
		});
	}

	[ContextMenu("Test YesNo Message")]
	private void TestYesNoMessage()
	{
		DisplayYesNoMessage("This is a big long test message. Check it all out", delegate
		{
			Debug.Log("[Message] Test Result: You selected Yes");
		}, delegate
		{
			Debug.Log("[Message] Test Result: You selected No");
		});
	}
}
