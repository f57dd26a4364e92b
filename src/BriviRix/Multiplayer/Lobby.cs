/*
 * Holds at most one active LobbyMatch and relays that match's lifecycle to outside listeners.
 * SetupMatch subscribes to the match's events, and each private handler re-raises them with the
 * current match attached. Update and the suspend/resume calls pass through to the match only while
 * one is set. When the match reports its end, listeners are told first; then the lobby
 * unsubscribes and drops the match, so HasActiveMatch turns false. Player details coming from the
 * match are cached as LocalPlayer and OpponentPlayer.
 */
using System;

namespace BriviRix.Multiplayer
{
    public class Lobby : ISuspendable
    {
        private LobbyPlayer m_LocalPlayer;
        private LobbyPlayer m_OpponentPlayer;
        private LobbyMatch m_LobbyMatch;

        public event Action<LobbyPlayer, LobbyPlayer> OnPlayerDetailsReceived;
        public event Action<LobbyMatch> OnMatchBegin;
        public event Action<LobbyMatch> OnMatchConfirmedAndLoading;
        public event Action<LobbyMatch, LobbyMatch.MatchEndType> OnMatchEnd;

        public LobbyMatch LobbyMatch { get { return m_LobbyMatch; } }

        public LobbyPlayer LocalPlayer { get { return m_LocalPlayer; } }
        public LobbyPlayer OpponentPlayer { get { return m_OpponentPlayer; } }

        public bool HasActiveMatch { get { return m_LobbyMatch != null; } }

        public void SetupMatch(LobbyMatch lLobbyMatch)
        {
            // A null match is ignored, and any match already held stays in place.
            if (lLobbyMatch != null)
            {
                m_LobbyMatch = lLobbyMatch;

                //subscribe to LobbyMatch events.
                m_LobbyMatch.Ev_OnPlayerDetailsReceived += LobbyMatchEvent_OnPlayerDetailsReceived;
                m_LobbyMatch.Ev_OnMatchBegin += NotifyMatchBegin;
                m_LobbyMatch.Ev_OnMatchConfirmedAndLoading += NotifyMatchConfirmedAndLoading;
                m_LobbyMatch.Ev_OnMatchEnd += NotifyMatchEnd;
            }
        }

        public void Update(float lElapsedTime)
        {
            if (m_LobbyMatch != null)
            {
                // Passes itself so the match's OnUpdate hook can reach the lobby.
                m_LobbyMatch.Update(this, lElapsedTime);
            }
        }

        private void NotifyMatchBegin()
        {
            if (OnMatchBegin != null)
            {
                OnMatchBegin(m_LobbyMatch);
            }
        }

        private void NotifyMatchConfirmedAndLoading()
        {
            if (OnMatchConfirmedAndLoading != null)
            {
                OnMatchConfirmedAndLoading(m_LobbyMatch);
            }
        }

        private void NotifyMatchEnd(LobbyMatch.MatchEndType lEndType)
        {
            // Listeners run before the match is cleared, so inside their handlers LobbyMatch is
            // still set and HasActiveMatch is still true.
            if (OnMatchEnd != null)
            {
                OnMatchEnd(m_LobbyMatch, lEndType);
            }

            if (m_LobbyMatch != null)
            {
                //unsubscribe from LobbyMatch events.
                m_LobbyMatch.Ev_OnPlayerDetailsReceived -= LobbyMatchEvent_OnPlayerDetailsReceived;
                m_LobbyMatch.Ev_OnMatchBegin -= NotifyMatchBegin;
                m_LobbyMatch.Ev_OnMatchConfirmedAndLoading -= NotifyMatchConfirmedAndLoading;
                m_LobbyMatch.Ev_OnMatchEnd -= NotifyMatchEnd;
                m_LobbyMatch = null;
            }
        }

        private void LobbyMatchEvent_OnPlayerDetailsReceived(LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer)
        {
            // The players are cached before listeners run, so handlers can also read them through
            // LocalPlayer and OpponentPlayer.
            m_LocalPlayer = lLocalPlayer;
            m_OpponentPlayer = lOpponentPlayer;

            if (OnPlayerDetailsReceived != null)
            {
                OnPlayerDetailsReceived(m_LocalPlayer, m_OpponentPlayer);
            }
        }

        public void OnSuspend(bool lFullSuspend)
        {
            // Without a match, suspend and resume do nothing.
            if (m_LobbyMatch != null)
            {
                m_LobbyMatch.OnSuspend(lFullSuspend);
            }
        }

        public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
        {
            if (m_LobbyMatch != null)
            {
                m_LobbyMatch.OnResume(lFullSuspend, lDurationOfSuspend, lWillTriggerRestart);
            }
        }
    }
}
