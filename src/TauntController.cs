/*
 * Unity UI component for in-match taunts. When the player presses an emoji or text taunt button,
 * the taunt is shown in the player's slot and sent to the opponent as a type (emoji or text) plus
 * an index over the match socket. Taunts received from the match are shown in the opponent's slot.
 * While the player's saved TauntingDisabled flag is set, taunts are neither sent nor shown, and
 * opening the selection drawer turns taunting back on. The receive handler is attached when
 * matchmaking reports InMatch and detached on Idle, and tween groups drive the drawer slide and
 * the disabled look.
 */
using BriviRix;
using BriviRix.Multiplayer;
using ZenveVio;
using ServerData;
using UnityEngine;

public class TauntController : MonoBehaviour
{
	/// <summary>
	/// Type codes that are sent over the socket and read back by OnTauntReceived.
	/// </summary>
	private const int TAUNT_TYPE_EMOJI = 0;

	private const int TAUNT_TYPE_TEXT = 1;

	/// <summary>
	/// Index of the tween group in m_TweenController that shows the disabled look.
	/// </summary>
	private const int TAUNT_DISABLED_TWEEN_INDEX = 34;

	private const int TAUNT_SELECTION_SLIDER_TWEEN_INDEX = 35;

	[SerializeField]
	private GameObject m_TauntsRoot;

	[SerializeField]
	private GameObject[] m_EmojiTaunts;

	[SerializeField]
	private GameObject[] m_TextTaunts;

	/// <summary>
	/// Parallel to m_TextTaunts: entry i is the value shown for text button i. It may be shorter,
	/// so every use is bounds-checked.
	/// </summary>
	[SerializeField]
	private string[] m_TextTauntEnums;

	[SerializeField]
	private UITaunt m_PlayerTaunt;

	[SerializeField]
	private UITaunt m_OpponentTaunt;

	[SerializeField]
	private GameObject m_TauntSelectionWindow;

	[SerializeField]
	private GameObject m_EnableTauntsIndicator;

	[SerializeField]
	private TweenGroupController m_TweenController;

	private LobbyManager m_LobbyManager;

	/// <summary>
	/// ToggleTauntMenu picks the tween direction from this flag, so the flag must always match the
	/// drawer's actual position.
	/// </summary>
	private bool m_SelectionMenuVisible;

	private void Start()
	{
		// The matchmaking event is static, so the handler can be hooked before the lobby instance
		// has been found.
		LobbyManager.OnMatchmakingMessageChanged += OnMatchmakingStateChanged;
		RefreshDisplay();
	}

	public void RefreshDisplay()
	{
		// Found lazily here. SendTaunt and OnMatchmakingStateChanged use this reference, so
		// RefreshDisplay must run first, which Start ensures.
		if (m_LobbyManager == null)
		{
			m_LobbyManager = (m_LobbyManager = Object.FindObjectOfType<LobbyManager>());
		}
		// Without player data, the flag-driven visuals are skipped, but the drawer is still reset
		// below.
		if (Singleton<ServerDataController>.Instance.PlayerData != null)
		{
			bool tauntingDisabled = Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled;
			// Sampling jumps straight to the end state without animating: 1 shows the disabled
			// look and 0 the enabled look.
			m_TweenController.Sample(TAUNT_DISABLED_TWEEN_INDEX, (!tauntingDisabled) ? 0f : 1f);
			m_EnableTauntsIndicator.SetActive(!tauntingDisabled);
			// The taunt UI is shown only after the training camp is completed.
			m_TauntsRoot.SetActive(Singleton<ServerDataController>.Instance.PlayerData.Data.TrainingCampCompleted);
		}
		m_SelectionMenuVisible = false;
		m_TweenController.Sample(TAUNT_SELECTION_SLIDER_TWEEN_INDEX, 0f);
	}

	public void OnEmojiTauntSelected()
	{
		if (!Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled)
		{
			int lTauntIndex = -1;
			// Every emoji button calls this same handler, so the pressed button is found by
			// reference through UIButton.current.
			GameObject lPressedButton = UIButton.current.gameObject;
			for (int i = 0; i < m_EmojiTaunts.Length; i++)
			{
				if (m_EmojiTaunts[i] == lPressedButton)
				{
					lTauntIndex = i;
					break;
				}
			}
			if (lTauntIndex >= 0)
			{
				m_PlayerTaunt.ShowTaunt(lTauntIndex);
			}
			// An index of -1, from a button that is not in the array, is still sent; the receiving
			// side ignores negative indices.
			SendTaunt(TAUNT_TYPE_EMOJI, lTauntIndex);
		}
		// After any pick, the drawer closes whether or not taunting is enabled.
		if (m_SelectionMenuVisible)
		{
			ToggleTauntMenu();
		}
	}

	public void OnTextTauntSelected()
	{
		if (!Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled)
		{
			int lTauntIndex = -1;
			GameObject lPressedButton = UIButton.current.gameObject;
			for (int i = 0; i < m_TextTaunts.Length; i++)
			{
				if (m_TextTaunts[i] == lPressedButton)
				{
					lTauntIndex = i;
					break;
				}
			}
			// Unlike the emoji path, this needs a second bound because m_TextTauntEnums may be
			// shorter than the button array.
			if (lTauntIndex >= 0 && lTauntIndex < m_TextTauntEnums.Length)
			{
				m_PlayerTaunt.ShowTaunt(m_TextTauntEnums[lTauntIndex]);
			}
			SendTaunt(TAUNT_TYPE_TEXT, lTauntIndex);
		}
		if (m_SelectionMenuVisible)
		{
			ToggleTauntMenu();
		}
	}

	public void OnEmojiTauntReceived(int lTauntIndex)
	{
		if (!Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled && lTauntIndex >= 0)
		{
			m_OpponentTaunt.ShowTaunt(lTauntIndex);
		}
	}

	public void OnTextTauntReceived(int lTauntIndex)
	{
		if (!Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled && lTauntIndex >= 0 && lTauntIndex < m_TextTauntEnums.Length)
		{
			m_OpponentTaunt.ShowTaunt(m_TextTauntEnums[lTauntIndex]);
		}
	}

	public void ToggleTauntMenu()
	{
		// Opening while taunting is disabled first re-enables it and passes true, so the enable
		// step does not toggle the drawer a second time.
		if (m_SelectionMenuVisible)
		{
			m_TweenController.PlayTweenGroupReverse(TAUNT_SELECTION_SLIDER_TWEEN_INDEX, false, true);
		}
		else
		{
			if (Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled)
			{
				ToggleTauntsEnabledState(true);
			}
			m_TweenController.PlayTweenGroupForward(TAUNT_SELECTION_SLIDER_TWEEN_INDEX, false, true);
		}
		// The flag flips only after the tween has been chosen from its old value.
		m_SelectionMenuVisible = !m_SelectionMenuVisible;
	}

	public void ToggleTauntsEnabledState(bool lPreventDrawerToggle = false)
	{
		// lTauntingDisabled holds the new TauntingDisabled value: true means taunting has
		// just been turned off.
		bool lTauntingDisabled = !Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled;
		// The new flag is persisted before the visuals change, so the saved setting holds even if
		// the drawer is never opened.
		Singleton<ServerDataController>.Instance.PlayerData.Data.TauntingDisabled = lTauntingDisabled;
		Singleton<ServerDataController>.Instance.Save(Singleton<ServerDataController>.Instance.PlayerData);
		// Forward plays to the disabled look and reverse plays back to the enabled look.
		if (lTauntingDisabled)
		{
			m_TweenController.PlayTweenGroupForward(TAUNT_DISABLED_TWEEN_INDEX, false, true);
		}
		else
		{
			m_TweenController.PlayTweenGroupReverse(TAUNT_DISABLED_TWEEN_INDEX, false, true);
		}
		m_EnableTauntsIndicator.SetActive(!lTauntingDisabled);
		// When pressed from the UI with the default false, this also toggles the drawer. For
		// example, an open drawer closes after taunting is disabled.
		if (!lPreventDrawerToggle)
		{
			ToggleTauntMenu();
		}
	}

	private void OnMatchmakingStateChanged(LobbyManager.eMatchmakingMsg lNewState)
	{
		if (lNewState == LobbyManager.eMatchmakingMsg.InMatch)
		{
			if (m_LobbyManager.CurrentLobby != null && m_LobbyManager.CurrentLobby.LobbyMatch != null)
			{
				// Subscribed per match; the Idle state below removes it, so a handler is not added
				// twice across matches.
				m_LobbyManager.CurrentLobby.LobbyMatch.Ev_OnTauntReceived += OnTauntReceived;
			}
		}
		else if (lNewState == LobbyManager.eMatchmakingMsg.Idle && m_LobbyManager.CurrentLobby != null && m_LobbyManager.CurrentLobby.LobbyMatch != null)
		{
			m_LobbyManager.CurrentLobby.LobbyMatch.Ev_OnTauntReceived -= OnTauntReceived;
		}
	}

	private void OnTauntReceived(int lTauntType, int lTauntIndex)
	{
		// Any type other than the emoji code is handled as text.
		if (lTauntType == TAUNT_TYPE_EMOJI)
		{
			OnEmojiTauntReceived(lTauntIndex);
		}
		else
		{
			OnTextTauntReceived(lTauntIndex);
		}
	}

	private void SendTaunt(int lTauntType, int lTauntIndex)
	{
		// Requires a current lobby with a match, since the socket is reached through both.
		OP_TAUNT_DATA lObjectToSend = new OP_TAUNT_DATA(lTauntType, lTauntIndex);
		m_LobbyManager.CurrentLobby.LobbyMatch.MatchSocket.OP_TAUNT_SEND(lObjectToSend);
	}
}
