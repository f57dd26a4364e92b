/*
 * Holds a friend's profile and the state of any challenge with them, updated through methods that
 * each record the message time, set a state or flag, and redraw the friend's panel when it is the
 * active target. Each of these methods marks the friend online and returns true only when that
 * changed them from offline, so callers can react to a friend coming back. IsFriendActive treats
 * an online friend as idle after ten minutes without a message.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class SocialFriend
{
    public string DisplayName;
    public bool IsOnline;
    public double LastSeen;
    public bool InMatch;
    public Dictionary<string, string> ExternalIds;
    public Dictionary<string, int> VersusData;
    public string GameSparksID;

    /// <summary>
    /// Measured in minutes.
    /// </summary>
    private const int IDLE_OFFILE_TIME = 10;

    private UIFriendPanel m_UIFriendPanel;
    private DateTime LastMessageTime;
    private string m_ChallengeInstanceId;
    private eFriendState m_State;

    /// <summary>
    /// Because IsOnline starts false, a new friend is marked online at construction.
    /// </summary>
    public SocialFriend()
    {
        ResetLastMessageTime();
    }

    public eFriendState State
    {
        get { return m_State; }
        set { m_State = value; }
    }

    public UIFriendPanel FriendPanel
    {
        get
        {
            return this.m_UIFriendPanel;
        }

        set
        {
            this.m_UIFriendPanel = value;
            // Setting the panel also links the panel back to this friend.
            this.m_UIFriendPanel.GetSocialFriend = this;
        }
    }

    public bool IsFriendActive
    {
        get
        {
            // An online friend whose last message was 12 minutes ago is reported as inactive.
            if(IsOnline)
                return System.DateTime.Now.Subtract(LastMessageTime).TotalMinutes < IDLE_OFFILE_TIME;
            return false;
        }
    }

    public string ChallengeInstanceId
    {
        get
        {
            return m_ChallengeInstanceId;
        }

        set
        {
            m_ChallengeInstanceId = value;
        }
    }

    public void Update(bool lIsActiveTarget)
    {
        // Inactive targets keep their new state but are not redrawn.
        if (lIsActiveTarget && m_UIFriendPanel != null)
        {
            m_UIFriendPanel.UpdateUI();
        }
    }

    public bool Waiting(string lChallengeInstanceId, bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();

        ChallengeInstanceId = lChallengeInstanceId;
        m_State = eFriendState.WaitingForFriend;
        Update(lIsActiveTarget);

        return lUpdated;
    }

    public bool Accepted(string lChallengeInstanceId, bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();

        ChallengeInstanceId = lChallengeInstanceId;
        m_State = eFriendState.StartMatch;
        Update(lIsActiveTarget);

        return lUpdated;
    }

    public bool Challenged(string lChallengeInstanceId, bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();

        ChallengeInstanceId = lChallengeInstanceId;
        m_State = eFriendState.FriendRequest;
        Update(lIsActiveTarget);
        return lUpdated;
    }

    public bool Declined(string lChallengeInstanceId, bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();

        ChallengeInstanceId = lChallengeInstanceId;
        m_State = eFriendState.Normal;
        Update(lIsActiveTarget);
        return lUpdated;
    }

    /// <summary>
    /// VersusData must already hold the "Wins" and "Losses" keys, and the matching count is
    /// incremented.
    /// </summary>
    public bool MatchResult(bool lWon, bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();
        m_State = eFriendState.Normal;

        if(lWon)
        {
            VersusData["Wins"]++;
        }
        else
        {
            VersusData["Losses"]++;
        }

        Update(lIsActiveTarget);
        return lUpdated;
    }

    public bool MatchDraw(bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();
        m_State = eFriendState.Normal;
        Update(lIsActiveTarget);

        return lUpdated;
    }

    /// <summary>
    /// The message time is reset first, which marks the friend online, and IsOnline is then
    /// overwritten. So FriendOnline(false) on an offline friend still returns true.
    /// </summary>
    public bool FriendOnline(bool lOnline, bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();
        IsOnline = lOnline;
        Update(lIsActiveTarget);
        return lUpdated;
    }

    public bool FriendInMatch(bool lInMatch, bool lIsActiveTarget)
    {
        bool lUpdated = ResetLastMessageTime();
        InMatch = lInMatch;
        Update(lIsActiveTarget);
        return lUpdated;
    }

    /// <summary>
    /// Returns true only when the friend was offline beforehand.
    /// </summary>
    private bool ResetLastMessageTime()
    {
        LastMessageTime = System.DateTime.Now;

        if (!IsOnline)
        {
            IsOnline = true;
            return true;
        }

        return false;
    }
}
