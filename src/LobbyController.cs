/*
 * Runs matchmaking and the lobby handshake for a two-player match. FindMatch asks the matchmaker
 * for a match. On success it subscribes OnMessageReceived, starts the PreparePlayers coroutine and
 * arms a PREPARE_TIMEOUT timer; a failure with an empty error creates a bot opponent instead.
 * Incoming messages are unwrapped from ClientMessageContainer: a player data pack creates the
 * remote Opponent and sends a ready reply, a ready message marks the opponent ready, and a physics
 * state is either adopted or compared with the local simulation. The ready timestamps decide
 * PrimaryPlayer, and CreateMatchForActiveLobby uses that flag to decide which player takes team 0.
 */
using EvneDor;
using EvneDor.RealtimeChannel.Server.Channel;
using BrivaRo.MiniJSON;
using BrivaRo.Physics2D;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSparks.RT;
using System;
using System.Text;
using UnityEngine.SceneManagement;

public class LobbyController : SingletonMonoBehaviour<LobbyController>, IPostLoadInitializer
{
    #region Constants
    /// <summary>
    /// Seconds given to Invoke before Invoke_PreparationTimeout fails the search, unless
    /// PreparePlayers cancels the timer first.
    /// </summary>
    public const float PREPARE_TIMEOUT = 5f;
    #endregion

    #region Fields
    /// <summary>
    /// Handle to the running PreparePlayers coroutine. Invoke_PreparationTimeout acts only while
    /// this is set, and it clears the handle before calling CancelFind, so the coroutine is stopped
    /// only once.
    /// </summary>
    private Coroutine m_MatchPrepRoutine;
    /// <summary>
    /// Set when the opponent's data pack first arrives. PreparePlayers compares it with the remote
    /// timestamp to choose the primary device, and FindMatch resets it to -1.
    /// </summary>
    private long m_LocalReadyTimestamp;
    /// <summary>
    /// Taken from the first ReadyToPlayMessage of a remote opponent. FindMatch resets it to -1.
    /// </summary>
    private long m_RemoteReadyTimestamp;
    /// <summary>
    /// Passed as lFixSync for every physics state a non-spectator receives. While it is true, a
    /// mismatch makes a secondary device adopt the received state.
    /// </summary>
    private bool m_SyncPostShotData = true;
    #endregion

    #region Types
    /// <summary>
    /// Values sent through OnMatchmakingStateChanged. The order is Idle, then Searching in
    /// FindMatch, WaitingForPlayers in PreparePlayers, and InMatch once both sides are ready or a
    /// bot is created. Failed comes from the timeout and is followed at once by Idle from
    /// CancelFind.
    /// </summary>
    public enum eMatchState
    {
        Idle,
        Searching,
        WaitingForPlayers,
        InMatch,
        Failed
    }

    /// <summary>
    /// Result passed to the callback given to FindMatch.
    /// </summary>
    public enum eSearchResult
    {
        Success,
        Failed,
        Error
    }
    #endregion

    #region Delegates
    public delegate void StateChangedDelegate(eMatchState lState);
    public delegate void LobbyMessageReceivedDelegate(ClientMessageContainer lMessageContainer);
    public delegate void CreateMatchForLobbyDelegate(TeamController lBlueTeam, TeamController lRedTeam, bool lIsBlueLocal);
    public delegate void PlayerDisconnectedDelegate(PlayerBase lPlayer);
    #endregion

    /// <summary>
    /// The seed has to be equal on both devices of a lobby, so it is built only from the shared
    /// match identifier. For example, an identifier "AB" gives 65 + 66 = 131. Characters outside
    /// ASCII are encoded as '?' and add 63 each.
    /// </summary>
    public int LobbyBasedSeed
    {
        get
        {
            // Without a lobby the seed is the current millisecond, 0 to 999, and is not shared
            // with anyone.
            int lSeed = System.DateTime.Now.Millisecond;

            if (HasActiveLobby)
            {
                // Reset so that the seed depends only on the identifier bytes and not on the time.
                lSeed = 0;

                byte[] lMatchIdData = ASCIIEncoding.ASCII.GetBytes(MatchProvider.ActiveMatch.Identifier);

                for (var lCurrentChar = 0; lCurrentChar < lMatchIdData.Length; lCurrentChar++)
                {
                    lSeed += Convert.ToInt32(lMatchIdData[lCurrentChar]);
                }
            }

            return lSeed;
        }
    }

    #region Properties
    public event StateChangedDelegate OnMatchmakingStateChanged;
    /// <summary>
    ///     Gets a boolean indicating if this device is currently in a lobby.
    /// </summary>
    public bool HasActiveLobby
    {
        // MatchProvider is assigned only in PostLoadInit, so reading this before that call throws
        // a NullReferenceException.
        get { return MatchProvider.ActiveMatch != null; }
    }

    /// <summary>
    /// When true, a received physics state is adopted directly instead of being compared once the
    /// simulation has stopped.
    /// </summary>
    public bool IsSpectator { get; set; }

    /// <summary>
    /// Gets whether this device is the primary controller of the match.
    /// </summary>
    public bool PrimaryPlayer { get; private set; }
    public event LobbyMessageReceivedDelegate OnLobbyMessageReceived;
    public event CreateMatchForLobbyDelegate OnCreateMatchForLobby;

    public PlayerBase LocalPlayer
    {
        get;
        private set;
    }

    /// <summary>
    /// Null until a remote data pack arrives or a bot is created. CancelFind and ClearLobby clear
    /// it, and the message handler checks for null so that only the first pack creates an opponent.
    /// </summary>
    public PlayerBase Opponent
    {
        get;
        private set;
    }
    public IMatchmaker MatchProvider
    {
        get;
        private set;
    }

    /// <summary>
    /// Set by FindMatch and cleared by CancelFind. PreparePlayers reads its ConfigName, so it must
    /// still be set when preparation finishes.
    /// </summary>
    public LeagueConfig ActiveConfig
    {
        get;
        private set;
    }

    #endregion

    #region Methods
    /// <summary>
    /// Must run before any other member is used, because it creates MatchProvider and LocalPlayer.
    /// The local player gets the anonymous identifier and the localised "You" text as its name, and
    /// then a data pack holding the saved formation name and fresh LevelStats.
    /// </summary>
    public void PostLoadInit()
    {
        MatchProvider = new GameSparksMatchmaker();

        string localization = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.You);

        Debug.Log("LobbyController building local player data.");

        LocalPlayer = new PlayerLocal(AnonymousIdentifierManager.AnonymousIdentifier, localization);

        LocalPlayer.SetDataPack(new PlayerDataPack());
        // DataPack is accessed here, so SetDataPack must come first.
        LocalPlayer.DataPack.teamFormation = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.UserFormation.FormationName;

        LocalPlayer.DataPack.TeamStats = new LevelStats();

        // intermediary to rename player if they have renamed their player account.
        ((LocalPlayer as PlayerLocal)).RefreshPlayerName();
        // The name is refreshed before Idle is broadcast, so listeners reacting to Idle see the
        // current name.
        BroadcastState(eMatchState.Idle);
    }

    /// <summary>
    /// Cancels the intialisation of a multiplayer game.
    /// </summary>
    public void CancelFind()
    {
        // Undoes FindMatch: leaves the match, drops the config, stops the pending timeout and the
        // preparation coroutine, then reports Idle and forgets the opponent.
        Debug.Log("[LobbyController] CancelFind");
        MatchProvider.LeaveActiveMatch();
        ActiveConfig = null;
        // Invoke and CancelInvoke match the method by this string, so renaming
        // Invoke_PreparationTimeout without updating the string leaves the timer running.
        CancelInvoke("Invoke_PreparationTimeout");

        if (m_MatchPrepRoutine != null)
        {
            StopCoroutine(m_MatchPrepRoutine);
            m_MatchPrepRoutine = null;
        }

        BroadcastState(eMatchState.Idle);
        Opponent = null;
    }

    /// <summary>
    /// Attempt to find a match for the specified matchmaking configuration.
    /// </summary>
    /// <param name="lConfig">Configuration which should be used for matching.</param>
    public void FindMatch(LeagueConfig lConfig, Action<eSearchResult> lCallback)
    {
        Debug.Log("[LobbyController] Triggering find match request.");
        // Resetting both timestamps keeps values from an earlier match out of the primary-device
        // comparison.
        m_LocalReadyTimestamp = -1;
        m_RemoteReadyTimestamp = -1;

        ActiveConfig = lConfig;

        BroadcastState(eMatchState.Searching);

        // The matchmaker calls back with either a match object or an error string.
        MatchProvider.FindMatch(lConfig.ConfigName, ((result, error) =>
        {
            if (result != null)
            {
                Debug.Log("[LobbyController] FindMatch success!");

                // success
                lCallback(eSearchResult.Success);

                // hook in to message received from channel. We now communicate with the RTEngine.
                result.OnMessageReceived += OnMessageReceived;

                // start preparation waiting. If both players aren't ready within the allowed time then
                // stop and don't initialise the match.
                m_MatchPrepRoutine = StartCoroutine(PreparePlayers());
                // Armed after the coroutine starts. If PreparePlayers has not cancelled it within
                // PREPARE_TIMEOUT seconds, the search fails.
                Invoke("Invoke_PreparationTimeout", PREPARE_TIMEOUT);
            }
            else
            {
                Debug.Log("[LobbyController] FindMatch failed.");
                // failed
                
                if (string.IsNullOrEmpty(error))
                {
                    // This branch does not call lCallback, so the caller learns of the bot match
                    // only through the InMatch state event.
                    Debug.Log("[LobbyController] FindMatch failed with no error. create game with a bot.");

                    // the find match request doesn't give us a socket or message back. We need these values so treat
                    // it as bot match. Ideally GameSparks will return a bot response, but to keep safe and secure we 
                    // can do it anyway without their confirmation.
                    CreateBotOpponent(ActiveConfig, "BOT_Player_0");
                    BroadcastState(eMatchState.InMatch);
                }
                else
                {
                    // Only this branch reports Error. The search state is not reset here.
                    Debug.Log("[LobbyController] FindMatch failed with error: " + error);
                    lCallback(eSearchResult.Error);
                }
            }
        }));
    }

    private IEnumerator FakeFind()
    {
        // The integer overload of Random.Range excludes its maximum, so Range(1, 2) always returns
        // 1 and the wait is one second.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1, 2));

        CreateBotOpponent(ActiveConfig, "BOT_Player_0");
        BroadcastState(eMatchState.InMatch);
    }


    /// <summary>
    /// Clear the active lobby if one exists.
    /// </summary>
    public void ClearLobby()
    {
        // Guards against a call made before PostLoadInit has created the matchmaker.
        if (MatchProvider != null)
        {
            if (MatchProvider.ActiveMatch != null)
            {
                // Unsubscribing before leaving stops packets from the old match from reaching
                // OnMessageReceived.
                MatchProvider.ActiveMatch.OnMessageReceived -= OnMessageReceived;
            }
            
            Debug.Log("[LobbyController] ClearLobby");
            MatchProvider.LeaveActiveMatch();

            Opponent = null;
           
            BroadcastState(eMatchState.Idle);
        }
    }

    /// <summary>
    /// Send data packet to the connected lobby.
    /// </summary>
    /// <param name="lMessage"></param>
    public void SendData(EvneDorSerialisable lMessage)
    {
        // Messages are dropped without notice when there is no lobby or when the message is null.
        if (HasActiveLobby && lMessage != null)
        {
            ClientMessageContainer wrapper = new ClientMessageContainer();
            wrapper.Message = lMessage;

            // The serialised wrapper travels under key 1 of RTData, the same key OnMessageReceived
            // reads.
            MatchProvider.ActiveMatch.SendData(new RTData().SetString(1, wrapper.Serialise()));
        }
    }
    #endregion

    #region Internal
    #region Message Receiving
    private void OnMessageReceived(object lMessage)
    {
        ClientMessageContainer lDataWrapper = null;

        RTPacket lPacket = (RTPacket)lMessage;
        // Packets with this op code carry no wrapper and only produce a warning.
        if (lPacket.OpCode == 999)
        {
            Debug.LogWarning("ALL PLAYERS CONNECTED PACKET RECEIVED.");
        }
        else
        {
            lDataWrapper = new ClientMessageContainer();
            // The string under key 1 is parsed as JSON into a dictionary, and the container
            // rebuilds its message from it.
            lDataWrapper.Deserialise(Json.Deserialize(lPacket.Data.GetString(1)) as Dictionary<string, object>);
        }

        // Each handled message type sets lDataWrapper to null so it is not forwarded. Unhandled
        // types, and physics states, still reach OnLobbyMessageReceived.
        if (lDataWrapper != null)
        {
            // The player data message is how we actually communicate between each mobile device; nothing
            // is contained in the messages but this.
            if (lDataWrapper.Message is EvneDor.MatchmakingV2.Tournament.TournamentData)
            {
                EvneDor.MatchmakingV2.Tournament.TournamentData lTournData = lDataWrapper.Message as EvneDor.MatchmakingV2.Tournament.TournamentData;
                for (int i = 0; i < lTournData.Players.Length; ++i)
                {
                    // Each bot name creates a new PlayerBot that replaces Opponent, so if there
                    // are several, only the last one remains.
                    if (lTournData.Players[i].StartsWith("BOT_Player_"))
                    {
                        CreateBotOpponent(ActiveConfig, lTournData.Players[i]);
                    }
                }

                lDataWrapper = null;
            }
            else if (lDataWrapper.Message is PlayerDataPack)
            {
                PlayerDataPack lPlayerData = lDataWrapper.Message as PlayerDataPack;

                // Ignores this device's own pack and any pack that arrives after an opponent
                // exists, so the handshake below runs once per match.
                if(lPlayerData.userID != LocalPlayer.ClientID && Opponent == null)
                {
                    Debug.Log("[LobbyController] Received player data pack and no existing opponent, creating opponent now.");
                    
                    Opponent = new PlayerRemote(lPlayerData.userID, lPlayerData.userName);
                    Opponent.SetDataPack(lPlayerData);

                    // received a packet for the opposition
                    // update our timestamps, then respond
                    m_LocalReadyTimestamp = GameController.Instance.UtcNowTimestamp;

                    // respond with our ready state
                    SendData(new ReadyToPlayMessage(m_LocalReadyTimestamp));
                    // Load the remote player's profile picture from facebook if they have one
                    if (!string.IsNullOrEmpty(lPlayerData.FacebookURL))
                    {
                        Debug.Log("Facebook URL: " + lPlayerData.FacebookURL);
                        UITexture myTexture = new UITexture();
                        // The picture loads asynchronously. The three screens are updated only in
                        // the callback, after the texture has arrived.
                        StartCoroutine(FacebookLoginManager.LoadSocialNetworkProfilePictureAsync(lPlayerData.FacebookURL, myTexture, () =>
                        {
                            UI.Instance.GetScreen<LeagueMenu>().SetRemoteProfilePicture(myTexture.mainTexture);
                            UI.Instance.GetScreen<GameHUD>().SetRemotePlayerProfilePicture(myTexture.mainTexture);
                            UI.Instance.GetScreen<EndFlowScreen>().SetRemotePlayerDisplayPicture(myTexture.mainTexture);

                           
                        }, "OpponentProfilePic"));
                    }
                    else
                    {
                        Debug.Log("Setting Default Texture");
                        UI.Instance.GetScreen<LeagueMenu>().SetRemoteProfilePicture(MatchController.Instance.DefaultProfileTexture);
                        UI.Instance.GetScreen<GameHUD>().SetRemotePlayerProfilePicture(MatchController.Instance.DefaultProfileTexture);
                        UI.Instance.GetScreen<EndFlowScreen>().SetRemotePlayerDisplayPicture(MatchController.Instance.DefaultProfileTexture);
                    }

                    // Handshake complete, now responding in the case where the sender desires a response with expected
                    // ready timestamp.
                    if (lPlayerData.expectResponse)
                    {
                        Debug.Log("[LobbyController] Responding to PlayerDataPack that expected a response.");
                        // Clearing the flag before replying stops the other side from answering
                        // again, which would otherwise bounce packs back and forth.
                        LocalPlayer.DataPack.expectResponse = false;
                        SendData(LocalPlayer.DataPack);
                    }
                    
                }

                lDataWrapper = null;
            }
            else if (lDataWrapper.Message is ReadyToPlayMessage)
            {
                // Only the first ready message from a remote opponent is used, so the remote
                // timestamp keeps its first value.
                if(Opponent != null && Opponent is PlayerRemote && Opponent.ReadyToPlay == false)
                {
                    Debug.Log("[LobbyController] Received ReadyToPlay message from opponent, marking as ready.");
                    ReadyToPlayMessage msg = lDataWrapper.Message as ReadyToPlayMessage;
                    m_RemoteReadyTimestamp = msg.timetamp;
                    Opponent.SetReadyToPlay(true);
                }

                lDataWrapper = null;
            }
            else if (lDataWrapper.Message is PhysicsStateData)
            {
                if (IsSpectator)
                {
                    PhysicsStateData lStateData = lDataWrapper.Message as PhysicsStateData;
                    // A spectator adopts the state immediately, but only if it has an entry for
                    // every player.
                    if (HasStateForAllPlayers(lStateData))
                    {
                        MatchController.Instance.AssumePhysicsState(lStateData);
                    }
                    else
                    {
                        Debug.LogError("Physics state does not cover every player, ignoring it.");
                    }
                }
                else
                {
                    // Each packet starts its own coroutine, which compares the state only after
                    // the local simulation has stopped.
                    StartCoroutine(ProcessPhysicsSyncState(lDataWrapper.Message as PhysicsStateData, m_SyncPostShotData, null));
                }
            }
        }

        // Also reached with null when a 999 packet arrives.
        if (lDataWrapper != null && OnLobbyMessageReceived != null)
        {
            OnLobbyMessageReceived(lDataWrapper);
        }
    }
    #endregion

    /// <summary>
    /// After a successful preparation the invoke is already cancelled. Listeners receive Failed and
    /// then Idle from CancelFind.
    /// </summary>
    private void Invoke_PreparationTimeout()
    {
        Debug.Log("[LobbyController] Invoke_PreparationTimeout");
        if (m_MatchPrepRoutine != null)
        {
            StopCoroutine(m_MatchPrepRoutine);
            m_MatchPrepRoutine = null;

            BroadcastState(eMatchState.Failed);

            // cancel the lobby, we failed to find a good match
            CancelFind();
        }
    }

    private void CreateBotOpponent(LeagueConfig lForConfig, string lBotID)
    {
        // Random.Range with integers gives 1000 to 99999, so names range from "Player1000" to
        // "Player99999".
        string lBotName = string.Format("Player{0}", UnityEngine.Random.Range(1000, 100000));

        Opponent = new PlayerBot(lBotID, lBotName);
        (Opponent as PlayerBot).SetupBot(3, -1);

        UI.Instance.GetScreen<LeagueMenu>().SetRemoteProfilePicture(MatchController.Instance.DefaultProfileTexture);
        UI.Instance.GetScreen<GameHUD>().SetRemotePlayerProfilePicture(MatchController.Instance.DefaultProfileTexture);
        UI.Instance.GetScreen<EndFlowScreen>().SetRemotePlayerDisplayPicture(MatchController.Instance.DefaultProfileTexture);
        // With a bot, the local device is always primary, so it takes team 0 and keeps its own
        // physics state on a mismatch.
        PrimaryPlayer = true;
    }

    /// <summary>
    /// Requires Opponent and its DataPack to be set, because its formation name is read. The local
    /// pack is refreshed with the current formation, level and trophy count before metrics are
    /// logged.
    /// </summary>
    public MatchBase CreateMatchForActiveLobby()
    {
        StandardMatch lMatch = new StandardMatch();

        // prepare local player by giving them team level and stats
        LocalPlayer.DataPack.teamFormation = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.UserFormation.FormationName;
        LocalPlayer.DataPack.ManagerLevel = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.Experience.CurrentLevel;
        LocalPlayer.DataPack.TrophiesCount = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount;

        SingletonMonoBehaviour<FenmevoMetrics>.Instance.LogStartMatch(SingletonMonoBehaviour<BigDataController>.Instance, LocalPlayer.DataPack);
     
        LocalPlayer.SetFormation(FormationController.Instance.GetFormation(LocalPlayer.DataPack.teamFormation), reverseTheFormation: false);
        Opponent.SetFormation(FormationController.Instance.GetFormation(Opponent.DataPack.teamFormation), reverseTheFormation: false);

        TeamController lBlueTeam = null;
        TeamController lRedTeam = null;
        bool lIsBlueTeamLocal = false;

        // The primary device's player always takes MatchTeams[0] and is passed first to
        // CreateGame, so both devices agree on the same side assignment. Listeners are notified
        // before PrepareForGame runs.
        if(SingletonMonoBehaviour<LobbyController>.Instance.PrimaryPlayer)
        {
            lBlueTeam = MatchController.Instance.MatchTeams[0];
            lRedTeam = MatchController.Instance.MatchTeams[1];
            lIsBlueTeamLocal = true;

            NotifyOnCreateMatchForLobby(lBlueTeam, lRedTeam, lIsBlueTeamLocal);

            LocalPlayer.PrepareForGame(MatchController.Instance.MatchTeams[0]);
            Opponent.PrepareForGame(MatchController.Instance.MatchTeams[1]);

            lMatch.CreateGame(LocalPlayer, Opponent);
        }
        else
        {
            Debug.Log("Preparing game with opponent as primary");
            lBlueTeam = MatchController.Instance.MatchTeams[1];
            lRedTeam = MatchController.Instance.MatchTeams[0];
            lIsBlueTeamLocal = false;

            NotifyOnCreateMatchForLobby(lBlueTeam, lRedTeam, lIsBlueTeamLocal);

            Opponent.PrepareForGame(MatchController.Instance.MatchTeams[0]);
            LocalPlayer.PrepareForGame(MatchController.Instance.MatchTeams[1]);

            lMatch.CreateGame(Opponent, LocalPlayer);
        }

        return lMatch;
    }

    private void NotifyOnCreateMatchForLobby(TeamController lBlueTeam, TeamController lRedTeam, bool lIsBlueTeamLocal)
    {
        if(OnCreateMatchForLobby != null)
        {
            OnCreateMatchForLobby(lBlueTeam, lRedTeam, lIsBlueTeamLocal);
        }
    }

    private void BroadcastState(eMatchState lState)
    {
        // The null check avoids a NullReferenceException when nothing is subscribed.
        if(OnMatchmakingStateChanged != null)
        {
            OnMatchmakingStateChanged(lState);
        }
    }

    /// <summary>
    /// Finishes when the opponent is marked ready, then cancels the timeout and sets PrimaryPlayer
    /// to whether the local timestamp is lower. For example, 1000 against 1200 makes this device
    /// primary, and equal timestamps leave it secondary. It then records the config name and
    /// reports InMatch.
    /// </summary>
    private IEnumerator PreparePlayers()
    {
        Debug.Log("[LobbyController] PreparePlayers routine started!");

        BroadcastState(eMatchState.WaitingForPlayers);

        // Local player needs to send their data, but only after the channel is
        // ready to receive data.
        Debug.Log("[LobbyController] Waiting for channel ready.");
        // Sending before the channel is ready would lose the data pack.
        while (MatchProvider.ActiveMatch.Ready == false)
        {
            yield return null;
        }

        // Send player state so a "ready" timestamp can be calculated when both players have the state.
        Debug.Log("[LobbyController] Communicating player data.");
        float lResendInterval = 0.5f;
        float lTimer = 0;
        while (Opponent == null || Opponent.ReadyToPlay == false)
        {
            // Once the opponent's pack is known, a ready message is sent every frame until the
            // opponent's ready message arrives.
            if(Opponent != null && Opponent.DataPack != null)
            {
                // sending out a signal to the opposition that we're ready
                SendData(new ReadyToPlayMessage(m_LocalReadyTimestamp));
            }
            else
            {
                // still sending out requests to populate each other with our data.
                lTimer += Time.deltaTime;

                if(lTimer >= lResendInterval)
                {
                    // Subtracting keeps the leftover time. With 0.2 s frames the timer reads 0.2,
                    // 0.4, 0.6, sends, and carries 0.1 forward.
                    lTimer -= lResendInterval;

                    // request the data and the opposition responds without the request.
                    LocalPlayer.DataPack.expectResponse = true;
                    SendData(LocalPlayer.DataPack);
                }
                
            }

            yield return null;
        }

        // Clear the preparation timeout
        CancelInvoke("Invoke_PreparationTimeout");

        // Got all the ready data - choose the primary controlling device (the one with the lowest timestamp)
        PrimaryPlayer = m_LocalReadyTimestamp < m_RemoteReadyTimestamp;

        Debug.Log("[LobbyController] We're ready ");

        // Recorded before InMatch is broadcast, so listeners can already read it.
        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.UnresolvedConfig = ActiveConfig.ConfigName;
        BroadcastState(eMatchState.InMatch);
    }

    /// <summary>
    /// lOnComplete runs on both the rejecting path and the normal path, so callers always get the
    /// callback once the simulation has stopped.
    /// </summary>
    public IEnumerator ProcessPhysicsSyncState(PhysicsStateData lData, bool lFixSync, Action lOnComplete)
    {
        // wait for the physics to stop
        Debug.Log("Waiting for physics simulation to stop.");
        while (PhysicsManager.Instance.SimulationStillMoving)
        {
            yield return null;
        }
        Debug.Log("Comparing physics states for errors.");

        // Checked before comparing, because CompareTeamStates indexes the arrays by player without
        // bounds checks.
        if (!HasStateForAllPlayers(lData))
        {
            Debug.LogError("Physics state does not cover every player, ignoring it.");
            if (lOnComplete != null)
            {
                lOnComplete();
            }
            yield break;
        }

        // Sums of absolute differences over all pucks and the ball, kept in fixed point.
        FpValue lPosDelta = FpValue.zero;
        FpValue lRotDelta = FpValue.zero;

        // NOTE: if this ends up taking a lot of CPU cycles we can maybe get away with comparing on a
        // team basis rather than a player, meaning we do one comparison call then drill into specifics
        // only if an error was detected (avoids inner dives).
        CompareTeamStates(0, lData.positionsTeamA, lData.rotationsTeamA, ref lPosDelta, ref lRotDelta);
        CompareTeamStates(1, lData.positionsTeamB, lData.rotationsTeamB, ref lPosDelta, ref lRotDelta);

        PhysicsBody lBall = MatchController.Instance.MatchBall;

        if (lBall.Position != lData.positionBall)
        {
            // The distance is added. For example, a ball at (3,4) against a reported (0,0) adds 5.
            lPosDelta += (lBall.Position - lData.positionBall).magnitude;
            Debug.LogError(string.Format("Sync Error: Ball positions do not match {0} vs {1}", lBall.Position.ToString(), lData.positionBall.ToString()));
        }

        if (lBall.Rotation != lData.rotationBall)
        {
            lRotDelta += FpMath.Abs(lBall.Rotation - lData.rotationBall);
            Debug.LogError(string.Format("Sync Error: Ball rotations do not match {0} vs {1}", lBall.Rotation.ToString(), lData.rotationBall.ToString()));
        }

        Debug.Log(string.Format("Total Desync: Pos {0}  ,  Rot {1}", lPosDelta.FloatValue, lRotDelta.FloatValue));

        // Equality is exact, with no tolerance, so any fixed-point difference counts as a desync.
        if (lPosDelta != FpValue.zero || lRotDelta != FpValue.zero)
        {
            if (lFixSync)
            {
                // Only the secondary device adopts the received state. The primary device keeps
                // its own state as the reference.
                if (!PrimaryPlayer)
                {
                    Debug.LogError("Seondary player, assuming primary state.");
                    // this is the device which doesn't handle goal determination but adopts the primary
                    // device (first player) state data.
                    MatchController.Instance.AssumePhysicsState(lData);
                }
                else
                {
                    Debug.LogError("Primary player, state is assumed as valid.");
                }
            }
        }

        if (lOnComplete != null)
        {
            lOnComplete();
        }
    }
  
    private bool HasStateForAllPlayers(PhysicsStateData lData)
    {
        return lData != null
            && HasStateForTeam(0, lData.positionsTeamA, lData.rotationsTeamA)
            && HasStateForTeam(1, lData.positionsTeamB, lData.rotationsTeamB);
    }

    private bool HasStateForTeam(int lTeamIndex, FpVector2[] lPositions, FpValue[] lRotations)
    {
        int lCount = MatchController.Instance.MatchTeams[lTeamIndex].Players.Length;
        // The arrays may be longer than the team; entries beyond the player count are ignored.
        return lPositions != null && lRotations != null && lPositions.Length >= lCount && lRotations.Length >= lCount;
    }

    /// <summary>
    /// Requires both arrays to have at least as many entries as the team has players, as
    /// HasStateForTeam checks.
    /// </summary>
    private void CompareTeamStates(int lTeamIndex, FpVector2[] lPositions, FpValue[] lRotations, ref FpValue lPosDelta, ref FpValue lRotDelta)
    {
        Puck[] lTeam = MatchController.Instance.MatchTeams[lTeamIndex].Players;
        for(int lPlayer = 0; lPlayer < lTeam.Length; ++lPlayer)
        {
            if(lTeam[lPlayer].Position != lPositions[lPlayer])
            {
                lPosDelta += (lTeam[lPlayer].Position - lPositions[lPlayer]).magnitude;
                Debug.LogError(string.Format("Sync Error: Team({0})-Player{1} positions do not match {2} vs {3}", lTeamIndex, lPlayer, lTeam[lPlayer].Position.ToString(), lPositions[lPlayer].ToString()));
            }

            if(lTeam[lPlayer].Rotation != lRotations[lPlayer])
            {
                lRotDelta += FpMath.Abs(lTeam[lPlayer].Rotation - lRotations[lPlayer]);
                Debug.LogError(string.Format("Sync Error: Team({0})-Player{1} rotations do not match {2} vs {3}", lTeamIndex, lPlayer, lTeam[lPlayer].Rotation.ToString(), lRotations[lPlayer].ToString()));
            }
        }
    }

    public PlayerBase FindPlayer(string lClientID)
    {
        throw new NotImplementedException("Need to implement player tracking.");
    }
    #endregion
}
