/*
 * Drives the player on this device. During its own turn, a drag becomes a shot handed to the turn
 * callback. During the opponent's turn, the same drag input records nudges and jumps into
 * m_Nudges. Only the most recently constructed instance receives formation changes, through a
 * static handler slot. It also refreshes the displayed name and, when logged in to Facebook,
 * fetches a profile picture URL, raising OnPlayerNameUpdated as each arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook.Unity;

/// <summary>
/// The local player.
/// </summary>
public class PlayerLocal : PlayerBase
{
    public static event Action<PlayerLocal> OnPlayerNameUpdated;

    public event Action OnNudgeRegistered;

    /// <summary>
    /// Holds the instance whose handler is attached to InventoryEvents.OnFormationChanged, so a
    /// newly constructed local player can detach the previous handler before attaching its own.
    /// </summary>
    private static PlayerLocal s_FormationListener;

    /// <summary>
    /// A local player starts ready, and the formation subscription lasts until the next local
    /// player is created or this object is finalized.
    /// </summary>
    public PlayerLocal(string lClientID, string lName) : base(lClientID, lName) {
        SetReadyToPlay(true);
        if (s_FormationListener != null)
        {
            InventoryEvents.Instance.OnFormationChanged -= s_FormationListener.Event_OnLocalFormationSet;
        }
        InventoryEvents.Instance.OnFormationChanged += Event_OnLocalFormationSet;
        s_FormationListener = this;
    }

    /// <summary>
    /// Removes the handler on finalization in case this player is still subscribed to the static
    /// inventory events.
    /// </summary>
    ~PlayerLocal() {
        InventoryEvents.Instance.OnFormationChanged -= Event_OnLocalFormationSet;
    }

    public override void TakeTurn(Action<ShotData> lOnShotTaken)
    {
        base.TakeTurn(lOnShotTaken);
        UserTeam.ForceDisplay.SetMode(ForceDisplay.eForceMode.Normal);
        // Drag input stays enabled until a usable drag reaches ShotInputCallback or EndTurn
        // disables it.
        SingletonMonoBehaviour<DragInputController>.Instance.EnableDragInput(UserTeam, UserTeam.ForceDisplay, ShotInputCallback, null, true);
    }

    private void Event_OnLocalFormationSet(Formation lFormation)
    {
        SetFormation(lFormation,false);
    }

    void ShotInputCallback(Puck lSelectedPuck, Vector3 lInput)
    {
        // Drags shorter than 0.01 are ignored and input stays enabled, so the player can simply
        // drag again.
        if (lInput.magnitude >= 0.01f)
        {
            // Convert from screen vector to game vector
            lInput = lInput * lSelectedPuck.Stats.ShotPower.FloatValue;
            // The drag has already been scaled by the puck's shot power, and its x and z become
            // the 2D shot. For example, a drag of (0.5, 0, 0.2) with power 10 gives (5, 2).
            var shotVector = new BrivaRo.Physics2D.FpVector2(lInput.x, lInput.z);

            // Notify listeners there was a shot
            MatchEventManager.Instance.SendEvent(MatchEventManager.MatchEventType.PUCK_TAKEN_SHOT, lSelectedPuck);

            // Finally pass turn

            ProcessTurnCallback(lSelectedPuck, shotVector.x, shotVector.y);

            // Input is disabled only after the turn callback has run.
            SingletonMonoBehaviour<DragInputController>.Instance.DisableDragInput();
        }
    }

    #region Nudges

    public override void StartNudgeWindow()
    {
        base.StartNudgeWindow();
        
        // When the local player is the one shooting, its nudge window takes no input. It only
        // starts an empty NudgeData, which CloseNudgeWindow then finds non-null.
        if(SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.CurrentPlayer is PlayerLocal)
        {
            // For all routes that lead here, the local player will always be ActivePlayer, and CloseNudgeWindow will be called immediately post-game-logic (Goal, Miss etc)

            m_Nudges = new NudgeData();
        }
        else if (m_NudgeEnabled)
        {
            // Otherwise the opponent is shooting. Nudge mode shows rings on every puck of this
            // team and routes drags to NudgeInputCallback and double taps to
            // NudgeInputDoubleTapCallback.
            UserTeam.ForceDisplay.SetMode(ForceDisplay.eForceMode.Nudge);
            for (int i = 0; i < m_PlayerTeam.Players.Length; i++)
            {
                m_PlayerTeam.Players[i].SetNudgeRingVisible(true);
            }

            // The old mode passes null instead of the team's force display.
            if (USE_OLD_NUDGE_MODE)
            {
                SingletonMonoBehaviour<DragInputController>.Instance.EnableDragInput(UserTeam, null, NudgeInputCallback, NudgeInputDoubleTapCallback);
            }
            else
            {
                
                SingletonMonoBehaviour<DragInputController>.Instance.EnableDragInput(UserTeam, UserTeam.ForceDisplay, NudgeInputCallback, NudgeInputDoubleTapCallback);
            }
        }
        else
        {
            Debug.Log("Ignoring nudge window, nudge is not enabled.");
        }
    }

    public override void CloseNudgeWindow()
    {
        base.CloseNudgeWindow();

        // Input and the force display are shut off whichever branch StartNudgeWindow took.
        SingletonMonoBehaviour<DragInputController>.Instance.DisableDragInput();

        UserTeam.ForceDisplay.SetMode(ForceDisplay.eForceMode.Normal);
        UserTeam.ForceDisplay.Disable();

        if(m_Nudges == null)
        {
            // This will produce N - 1 packets, which the remote player's GameInstance will ignore as remote... 
            // m_Nudges should never be null at the point in logic on the remote players side that calls RemoteGameInstance.Shot(...) - i.e a Nudge packet is on it's way
            m_Nudges = new NudgeData();
        }
    }

    /// <summary>
    /// Pucks are keyed by UserTeam.TeamIndex and their index in UserTeam. A non-zero drag keeps
    /// only its direction and takes its length from GetNudgePower: (3, 4) with a power of 2 becomes
    /// (1.2, 1.6).
    /// </summary>
    void NudgeInputCallback(Puck lSelectedPuck, Vector3 lInput)
    {
        var nudgeVector = new BrivaRo.Physics2D.FpVector2(lInput.x, lInput.z);

        int index = UserTeam.GetPuckIndex(lSelectedPuck);

        // The fixed-point squared length must be exactly zero for an un-nudge. A puck holding a
        // jump is left untouched, since jumps are toggled only by double tap.
        if (nudgeVector.sqrMagnitude == BrivaRo.Physics2D.FpValue.zero)
        {
            // Un-nudge

            if (m_Nudges != null && !m_Nudges.DoesJumpExist(UserTeam.TeamIndex, index))
            {
                lSelectedPuck.PlayerAnimator.TriggerNudge(0, true);
                m_Nudges.RemoveNudge(UserTeam.TeamIndex, index);
                lSelectedPuck.SetNudgeIndicator(nudgeVector, false);
            }

        }
        else
        {
            // Nudge OR Replace Nudge

            nudgeVector = nudgeVector.normalized * GetNudgePower(lSelectedPuck);

            if(m_Nudges == null)
            {
                m_Nudges = new NudgeData();
            }

            lSelectedPuck.PlayerAnimator.TriggerNudge(0, true);
            lSelectedPuck.TurnToDirection(new Vector3(nudgeVector.x.FloatValue, 0, nudgeVector.y.FloatValue), true);
            m_Nudges.AddNudge(UserTeam.TeamIndex, index, nudgeVector);
            lSelectedPuck.SetNudgeIndicator(nudgeVector, false);

            // OnNudgeRegistered fires only for non-zero nudges, never for removals or jumps.
            if(OnNudgeRegistered != null)
            {
                OnNudgeRegistered();
            }
        }
    }

    /// <summary>
    /// A double tap toggles a jump for the puck, stored with zero force and the jump flag set.
    /// Nothing happens unless CanUseChipMechanics is true.
    /// </summary>
    void NudgeInputDoubleTapCallback(Puck lSelectedPuck)
    {
        if(CanUseChipMechanics)
        {
            if(m_Nudges == null)
            {
                m_Nudges = new NudgeData();
            }

            int index = UserTeam.GetPuckIndex(lSelectedPuck);

            if (m_Nudges.DoesJumpExist(UserTeam.TeamIndex, index))
            {
                m_Nudges.RemoveNudge(UserTeam.TeamIndex, index);
                lSelectedPuck.SetNudgeIndicator(BrivaRo.Physics2D.FpVector2.zero, false);
            }
            else
            {
                m_Nudges.AddNudge(UserTeam.TeamIndex, index, BrivaRo.Physics2D.FpVector2.zero, true);
                lSelectedPuck.SetNudgeIndicator(BrivaRo.Physics2D.FpVector2.zero, true);
            }
        }
    }

    #endregion

    public override void EndTurn()
    {
        base.EndTurn();
        // Drag input is disabled even when the turn ended without a shot being taken.
        SingletonMonoBehaviour<DragInputController>.Instance.DisableDragInput();
    }

    #region PlayerNamePic 

    /// <summary>
    /// Only logs until DataPack exists. The picture request is asynchronous, so OnPlayerNameUpdated
    /// fires here with the new name and fires again from ProfilePhotoCallback once the URL arrives.
    /// </summary>
    public void RefreshPlayerName()
    {
		if (DataPack != null) {
			if (FB.IsLoggedIn) {
				FB.API ("/me/picture?type=large&redirect=false", HttpMethod.GET, ProfilePhotoCallback, null);
			}

			DataPack.userName = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.PlayerName;
			UserName = DataPack.userName;
			if(OnPlayerNameUpdated != null)
			{
				OnPlayerNameUpdated(this);
			}
		}
		else
		{
			Debug.Log("RefreshPlayerName called but no data pack yet.");
		}
    }

    private void ProfilePhotoCallback(IGraphResult result) {
        // With redirect=false, the Graph API returns JSON rather than the image, so the URL is
        // read from the "data" dictionary. An error or cancellation leaves FacebookURL unchanged.
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
		{			
			var dictionary = (result.ResultDictionary["data"] as System.Collections.IDictionary);

			DataPack.FacebookURL = dictionary["url"] as string;
			if(OnPlayerNameUpdated != null)
			{
				OnPlayerNameUpdated(this);
			}
		}
		else {
			Debug.Log ("Failed to load FB profile picture.");
		}
    }

    #endregion
}
