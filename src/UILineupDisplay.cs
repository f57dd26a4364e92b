using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILineupDisplay : MonoBehaviour
{
    [SerializeField]
    TweenGroupController m_TweenGroupController = null;

    [SerializeField]
    MatchmakingTile m_OpponentTile = null;

    [SerializeField]
    List<UIPlayerCardBasic> m_Players = new List<UIPlayerCardBasic>();

    private List<Card> m_OpponentDeck = new List<Card>();

    /// <summary>
    /// Plays the intro tweens, sets the formation and tile, then fills each card slot from the
    /// squad found by FindOpponent.
    /// </summary>
    public void ShowLineup()
    {
        m_TweenGroupController.Reset(0);
        m_TweenGroupController.PlayTweenGroupForward(0);

        UIFormationDisplay formationDisplayParent = gameObject.GetComponent<UIFormationDisplay>();

        PlayerBase opponent = null;
        // FindOpponent hands back the player who is not a PlayerLocal.
        FindOpponent(MatchController.Instance.ActiveGame, ref opponent);
        formationDisplayParent.SetFormation(opponent.TeamFormation);

        MenuFunctionalCommon.SetMatchMakingTile(opponent, m_OpponentTile);

        if (m_Players != null)
        {
            // Slot i shows squad card i; squad cards beyond the number of entries in m_Players are
            // not shown.
            List<PlayerDataPack.CardDataPack> lClubSquad = opponent.DataPack.CardDataPackList;

            for (int i = 0; i < lClubSquad.Count; i++)
            {
                // Every card is built at COMMON tier, and only its level is copied from the pack.
                m_OpponentDeck.Add(new Card(lClubSquad[i].CardID, lClubSquad[i].ClubID, Card.eTier.COMMON));
                m_OpponentDeck[i].Level = lClubSquad[i].Level;
            }

            for (int i = 0; i < m_OpponentDeck.Count && i < m_Players.Count; i++)
            {
                // Null deck entries or null slots are logged and skipped rather than aborting the
                // remaining slots.
                if (m_OpponentDeck[i] != null && m_Players[i] != null)
                {
                    m_Players[i].Init(m_OpponentDeck[i]);
                    m_Players[i].RefreshDisplay();
                }
                else
                {
                    if (m_OpponentDeck[i] == null)
                    {
                        Debug.LogError("m_OpponentDeck is null: " + i);
                    }
                    if (m_Players[i] == null)
                    {
                        Debug.LogError("m_Players is null: " + i);
                    }
                }
            }
        }
        // The list is cleared after every call, so repeated calls never append onto a previous
        // lineup.
        m_OpponentDeck.Clear();
    }

    public void PlayerIntroTweens()
    {
        for (int i = 0; i < m_Players.Count; i++)
        {
        }
    }

    public void PlayContractTweens()
    {
        m_TweenGroupController.Reset(1);
        m_TweenGroupController.PlayTweenGroupForward(1);
    }

    #region Utilties

    /// <summary>
    /// The match side that is not a PlayerLocal is written to lOpponent.
    /// </summary>
    void FindOpponent(MatchBase lMatch, ref PlayerBase lOpponent)
    {
        if (lMatch.PlayerOne is PlayerLocal)
        {
            lOpponent = lMatch.PlayerTwo;
        }
        else
        {
            lOpponent = lMatch.PlayerOne;
        }
    }
    /// <summary>
    /// Runs lAction after lDelay seconds, or in the same frame when lDelay is zero or negative; a
    /// null action is ignored.
    /// </summary>
    private IEnumerator _DelayAction(float lDelay, Action lAction)
    {
        if (lDelay > 0f)
        {
            yield return new WaitForSeconds(lDelay);
        }
        if (lAction != null)
        {
            lAction();
        }
    }

    #endregion
}
