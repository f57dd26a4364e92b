/*
 * Drives one match participant's team of pucks. It turns received shot and nudge data into forces
 * on those pucks and tidies the pucks up after each shot. PrepareForGame binds the team, zeroes
 * goals and the whole-game nudge count, re-applies the formation and registers this player as the
 * team's controller. During a turn, TakeTurn stores a callback, subclasses report their choice
 * through ProcessTurnCallback, and EndTurn clears the callback. ActOnShot and ActOnNudges apply
 * data to the team's pucks, and PostShotProcessing recovers pucks from goal zones and resets
 * animations and trigger boxes. SetDataPack must run before any SetFormation call with a non-null
 * formation, because SetFormation writes into DataPack.
 */
using System.Collections.Generic;
using UnityEngine;
using BrivaRo.Physics2D;

public abstract class PlayerBase : MatchmakingPlayer
{
  
    /// <summary>
    /// Static, so it is shared by every player; GetNudgePower negates the nudge power while it is
    /// true.
    /// </summary>
    public static bool USE_OLD_NUDGE_MODE = true;
    
    /// <summary>
    /// Groups a chosen puck with the two force components of a shot on the X/Z plane.
    /// </summary>
    public struct ShotSelection
    {
        public Puck puck;
        public FpValue forceX;
        public FpValue forceZ;

        public ShotSelection(Puck lPuck, FpValue lForceX, FpValue lForceZ)
        {
            puck = lPuck;
            forceX = lForceX;
            forceZ = lForceZ;
        }
    }

    //--Member variables:
    
    //--Team and Player information:
    protected TeamController m_PlayerTeam;
	protected Formation m_PlayerFormation;

    //--Player information:
    protected string m_UserName;
    public PlayerDataPack DataPack { get; private set; }
    public bool ReadyToPlay { get; private set; }
    public bool CanUseChipMechanics { get { return false; } }
    public bool Forfeited { get; private set; }

    //--Turn and nudge data:
    protected NudgeData m_Nudges;
    protected System.Action<ShotData> m_OnTurnTaken;
    private int m_NudgeCountForWholeGame;

    //--Nudge data:
    public NudgeData Nudges { get { return m_Nudges; } }
    /// <summary>
    /// Written only by StartNudgeWindow and CloseNudgeWindow, and readable only from this class and
    /// subclasses.
    /// </summary>
    protected bool m_NudgeEnabled { get; private set; }

    //--Constructors&Destructors:
    public PlayerBase(string lClientID, string lName)
        : base(lClientID)
    {
        // At construction DataPack is still null, so only m_UserName is set. The name reaches
        // DataPack only if UserName is assigned again after SetDataPack.
        this.UserName = lName;
    }
    
    public string UserName
    {
        set
        {
            m_UserName = value;
            if (this.DataPack != null)
            {
                this.DataPack.userName = value;
            }
        }

        get { return m_UserName; }
    }

	public TeamController UserTeam
    {
        set { m_PlayerTeam = value; }
        get { return m_PlayerTeam; }
    }

	public bool HasNudges
    {
        get { return m_Nudges != null; }
    }

    public int NudgeCountForWholeGame
    {
        get { return m_NudgeCountForWholeGame; }
    }

	public Formation TeamFormation
    {
        set { m_PlayerFormation = value; }
        get { return m_PlayerFormation; }
    }
	
    //--Public Methods:
    public void SetReadyToPlay(bool lReady)
    {
        ReadyToPlay = lReady;
    }

	public void MarkAsForfeited()
	{
		Forfeited = true;
	}

    /// <summary>
    /// The team is bound before SetFormation runs, so the push to the team can succeed. If no
    /// formation has been set, SetFormation only logs an error and the team keeps its own
    /// formation.
    /// </summary>
    public void PrepareForGame(TeamController lTeam)
    {
        Forfeited = false;
        m_PlayerTeam = lTeam;
		m_PlayerTeam.GoalsScored = 0;
        m_NudgeCountForWholeGame = 0;
        SetFormation(m_PlayerFormation, true);
        lTeam.SetControllingPlayer(this);
	}
	
    /// <summary>
    /// A null pack is ignored and the previous pack is kept.
    /// </summary>
    public void SetDataPack(PlayerDataPack lDataPack)
    {
        if (lDataPack != null)
        {
            this.DataPack = lDataPack;
        }
    }
    
    public virtual void Update()
    {
        //--Empty
    }

    /// <summary>
    /// A non-null formation is stored and its name copied into DataPack, which must not be null.
    /// The formation is forwarded to the team only when lPushToTeam is true.
    /// </summary>
    public void SetFormation(Formation lFormation, bool lPushToTeam = false)
    {
        if (lFormation != null)
        {
			m_PlayerFormation = lFormation;
			DataPack.teamFormation = m_PlayerFormation.FormationName;
            if (lPushToTeam)
            {
                if (m_PlayerTeam != null)
                {
                    m_PlayerTeam.SetFormation(m_PlayerFormation, true);
                }
                else
                {
                    Debug.LogError("m_PlayerTeam not set, unable to set formation.");
                }
            }
        }
        else
        {
            Debug.LogError("Null formation set.");
        }
    }

    public void SetHeadMeshAndKit(List<PlayerDataPack.CardDataPack> lCardDataPackList)
    {
        // The store is chosen from the first card's ClubID alone, so every card is looked up in
        // that one store.
        int itemStoreIndex = BigDataUtils.TestAssetBundleDownloadedForClubID(lCardDataPackList[0].ClubID);
        ItemDataStore<CardData> theCardDataStore = BigDataUtils.FindCardDataStoreFromClubID(itemStoreIndex);
        int cardCount = m_PlayerTeam.Players.Length;
        // Card i dresses puck i, so the list needs at least as many entries as the team has pucks.
        for (int i = 0; i < cardCount; i++)
        {
            PlayerDataPack.CardDataPack theCard = lCardDataPackList[i];
            CardData theCardData = theCardDataStore.Retrieve(theCard.CardID);
            Puck currentPuck = m_PlayerTeam.Players[i];
            currentPuck.BuildCharacter(theCardData);
        }
    }

	#region Match Related
    #region Turn related Overrideables:
    public virtual void TakeTurn(System.Action<ShotData> lOnShotTaken)
    {
        m_OnTurnTaken = lOnShotTaken;
    }

    public virtual void StartNudgeWindow()
    {
        // Nudging is allowed except at a kickoff whose game disallows it. For example, IsKickOff
        // true with CanNudgeOnKickoff false gives false.
        m_NudgeEnabled = SingletonMonoBehaviour<MatchController>.Instance.IsKickOff == false ||
            SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.CanNudgeOnKickoff;
        // Clears any nudge data left from an earlier window, so HasNudges stays false until new
        // data arrives.
        m_Nudges = null;
    }

    public virtual void CloseNudgeWindow()
    {
        m_NudgeEnabled = false;
        // Hides the nudge indicator and ring on every puck of the team.
        for (int playerIndex = 0; playerIndex < m_PlayerTeam.Players.Length; playerIndex++)
        {
            m_PlayerTeam.Players[playerIndex].SetNudgeIndicator(FpVector2.zero, false);
            m_PlayerTeam.Players[playerIndex].SetNudgeRingVisible(false);
        }
    }

    public virtual void StartSkipOppertunity(System.Action lSkipCallback)
    {
        //--Nothing base class
    }

    public virtual void EndSkipOppertunity()
    {
        //--Nothing base class
    }

    public virtual void AllowGoalKeeperNudge(System.Action<Puck> lOnNudgeTaken)
    {
        //--do nothing in base class.
    }

    public virtual void EndTurn()
    {
        m_OnTurnTaken = null;
    }

    /// <summary>
    /// Converts the selected puck into its index within the team and reads the shot type from its
    /// BallController. lForceY is passed as the second force component.
    /// </summary>
    protected void ProcessTurnCallback(Puck lSelectedPuck, FpValue lForceX, FpValue lForceY)
    {
        if (m_OnTurnTaken != null)
        {
            m_OnTurnTaken(new ShotData(lForceX, lForceY, this.UserTeam.TeamIndex, this.UserTeam.GetPuckIndex(
            lSelectedPuck), lSelectedPuck.BallController.ShotType, false));
        }
        else
        {
            // Reached when no turn is pending, for example after EndTurn has cleared the callback.
            Debug.LogError("ProcessTurnCallback Called but no callback is specified.");
        }
    }
    #endregion
    
    public void ActOnShot(ShotData lShot)
    {
        // The puck index comes from received data and is checked against the team size before it
        // is used.
        if (lShot.puckIndex < 0 || lShot.puckIndex >= this.UserTeam.Players.Length)
        {
            Debug.LogError("Bad shot data, puck index invalid.");
            return;
        }

        Puck turnTaker = this.UserTeam.Players[lShot.puckIndex];

        //--Call Reset on internal clocks
        SingletonMonoBehaviour<PhysicsManager>.Instance.ResetSimulationFrameCount();

        //--Preventor
        Puck.SelectedPuck = null;

        // Snapshots are kept during highlight playback and reset before every other shot.
        if (SingletonMonoBehaviour<MatchController>.Instance.IsHighlight == false)
        {
            SingletonMonoBehaviour<PhysicsSnapshotUtility>.Instance.ResetSnapshots();
        }
        
        // The puck is faced toward the ball, made the active puck and given a recorded
        // StaticPosition, all before the force is applied.
        SingletonMonoBehaviour<MatchController>.Instance.BetweenTurnResets();

        //--Direction puck based on ball location.
        turnTaker.TurnToDirection(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.transform.position -
            turnTaker.transform.position, true);
        Puck.ActivePuck = turnTaker;
        Puck.ActivePuck.StaticPosition = Puck.ActivePuck.transform.position;
        turnTaker.ApplyForce(new FpVector2(lShot.X_Force, lShot.Z_Force), false);
    }

    public void ActOnNudges(NudgeData lNudges)
    {
        if (lNudges != null)
        {
            // Every entry is counted, including ones rejected below for bad indexes.
            m_NudgeCountForWholeGame += lNudges.nudges.Count;
            for (int nudgeIndex = 0; nudgeIndex < lNudges.nudges.Count; nudgeIndex++)
            {
                NudgeData.Nudge currentNudge = lNudges.nudges[nudgeIndex];
                // A nudge needs a puck index inside the team. The team index is only checked
                // against -1.
                if (currentNudge.puckIndex >= 0 && currentNudge.puckIndex < this.UserTeam.Players.Length &&
                    currentNudge.teamIndex != -1)
                {
                    Puck currentPuck = this.UserTeam.Players[currentNudge.puckIndex];
                    // A plain nudge faces the puck along its force and pushes it, playing
                    // TriggerNudge with 1. A jump nudge only prepares the jump and plays
                    // TriggerNudge with 0.
                    if (currentNudge.jump == false)
                    {
                        //--Turn puck to direction.
                        currentPuck.TurnToDirection(PhysicsUtils.ToWorldVector(currentNudge.force), true);
                        currentPuck.ApplyForce(currentNudge.force, true);

                        //--Animation
                        currentPuck.PlayerAnimator.TriggerNudge(1f, true);
                    }
                    else
                    {
                        currentPuck.PrepareToJumpNudge();

                        //--Animation
                        currentPuck.PlayerAnimator.TriggerNudge(0f, true);
                    }
                }
                else
                {
                    Debug.LogError("Bad nudge data, team and or puck index invalid.");
                }
            }
        }
    }

    public void PostShotProcessing()
    {
        // For each puck, in order: goal-zone recovery, then animation and trigger-box state, then
        // PostShotResets.
        for (int playerIndex = 0; playerIndex < this.UserTeam.Players.Length; playerIndex++)
        {
            //--Remove from goal triggers if needed,
            if (this.UserTeam.Players[playerIndex].GoalZoneTrigger != null)
            {
                bool recovered = false;
                FpVector2 returnLocation = FpVector2.zero;
                // A puck is moved only when a recovery location is found and goalkeepers are off
                // or the puck is not the keeper.
                if (SingletonMonoBehaviour<MatchController>.Instance.GetRecoveryLocation(this.UserTeam.Players[playerIndex].Position,
                    this.UserTeam.Players[playerIndex].Radius, out returnLocation))
                {
                    if (SingletonMonoBehaviour<MatchController>.Instance.GoalKeepersOn == false ||
                        this.UserTeam.Players[playerIndex].IsGoalKeeper == false)
                    {
                        this.UserTeam.RecoverPlayer(this.UserTeam.Players[playerIndex], returnLocation);
                        recovered = true;
                    }
                }

                // A goalkeeper left in the goal zone while goalkeepers are on also lands here and
                // logs the warning.
                if (recovered == false)
                {
                    Debug.LogWarning("Failed to remove player from goal zone.");
                }
            }

            //--Goalie animation adjustments if applicable
            if (this.UserTeam.Players[playerIndex].IsGoalKeeper)
            {
                // A keeper inside its box faces the ball, plays reaction 0 and keeps its trigger
                // boxes on. A keeper outside the box has its animator reset and its boxes turned
                // off.
                if (this.UserTeam.Players[playerIndex].IsGKInsideBox())
                {
                    this.UserTeam.Players[playerIndex].TurnToDirection(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.transform.position -
                        this.UserTeam.Players[playerIndex].transform.position, true);
                    this.UserTeam.Players[playerIndex].PlayerAnimator.Reset();
                    this.UserTeam.Players[playerIndex].PlayerAnimator.PlayGkReaction(0);
                    this.UserTeam.Players[playerIndex].ToggleTriggerBoxes(true);
                }
                else
                {
                    this.UserTeam.Players[playerIndex].PlayerAnimator.Reset();
                    this.UserTeam.Players[playerIndex].ToggleTriggerBoxes(false);
                }
            }
            else
            {
                // An outfield puck still in its nudge animation is returned to idle, and its
                // trigger boxes are always turned off.
                if (this.UserTeam.Players[playerIndex].PlayerAnimator.IsInNudgeState)
                {
                    this.UserTeam.Players[playerIndex].PlayerAnimator.SetToIdle();
                }
                this.UserTeam.Players[playerIndex].ToggleTriggerBoxes(false);
            }

            this.UserTeam.Players[playerIndex].PostShotResets();
        }
    }
    #endregion

    /// <summary>
    /// The data is stored even when it is null, which leaves HasNudges false, and the nudge count
    /// is logged.
    /// </summary>
    public void SetNudgeDataFromLobby(NudgeData lData)
    {
        m_Nudges = lData;

        if (m_Nudges == null)
        {
            Debug.LogError("Nudges data is null.");
        }
        else
        {
            if (m_Nudges.nudges.Count == 0)
            {
                Debug.Log("0 nudges present.");
            }
            else
            {
                Debug.Log(m_Nudges.nudges.Count + " nudges present.");
            }
        }
    }

    /// <summary>
    /// With USE_OLD_NUDGE_MODE true, a NudgePower of 5 returns -5. Otherwise it returns 5.
    /// </summary>
    protected FpValue GetNudgePower(Puck lSelectedPuck)
    {
        if (USE_OLD_NUDGE_MODE)
        {
            return -lSelectedPuck.Stats.NudgePower;
        }
        else
        {
            return lSelectedPuck.Stats.NudgePower;
        }
    }
}
