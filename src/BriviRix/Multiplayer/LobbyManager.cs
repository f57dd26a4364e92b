/*
 * Runs matchmaking on GameSparks: public calls start a standard, friendly, tutorial or resumed
 * match, and each builds a Lobby and pushes command objects onto a queue that Update drains every
 * frame. Find commands ask the server or the matchmaker for a match, then enqueue a create command
 * that builds a LobbyMatch inside the current lobby; a failed PvP search falls back to a bot
 * match. Lobby events stop the timeout timers, log metrics and broadcast state changes to static
 * listeners, and a match end tears the lobby down. Timers started with Invoke show a
 * connection-lost dialog if no match is confirmed in time, and suspension cancels pending
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriviRix.FixedMath;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace BriviRix.Multiplayer
{
  public class LobbyManager : MonoBehaviour, ISuspendable
  {
    /// <summary>
    /// Matchmaking states sent to OnMatchmakingMessageChanged listeners; BroadcastMatchmakingMsg
    /// keeps the latest one so a repeat of the same state is not sent again.
    /// </summary>
    public enum eMatchmakingMsg
    {
      Idle = 0,
      Searching = 1,
      WaitingForMatchData = 2,
      HasPlayerDetails = 3,
      InMatch = 4,
      Failed = 5,
      Failed_ResponseServerError = 6,
      InMatch_FatalError = 7,
    }

    /// <summary>
    /// Delay before Invoke_ResumeFallback fires after ResumeMatch; the fresh-search timeout in
    /// StartFallback is a separate literal of 20 seconds.
    /// </summary>
    private const int RESUME_MATCH_TIMEOUT_SECONDS = 10;

    /// <summary>
    /// Static, so listeners subscribe without a manager reference; raised only when the state
    /// actually changes.
    /// </summary>
    public static event Action<eMatchmakingMsg> OnMatchmakingMessageChanged;

    /// <summary>
    /// Raised only for a Result end, with the local and opposing lobby players read before the
    /// lobby is destroyed.
    /// </summary>
    public static event Action<LobbyMatchResults, LobbyPlayer, LobbyPlayer> OnMatchEndedWithResult;

    public Lobby CurrentLobby
    {
      get
      {
        return m_CurrentLobby;
      }
    }

    public Responses.FenmevoMatchData ActiveMatch { get; set; }

    public LeagueConfig ActiveLeagueConfig { get; private set; }

    /// <summary>
    /// Joined to m_MatchmakingGroupName as "{group}_{version}" for standard matches and appended to
    /// friendly group names, so clients set to different versions search in different groups.
    /// </summary>
    [SerializeField]
    private int                                 m_MatchmakingVersion;

    [SerializeField]
    private string                              m_MatchmakingGroupName;

    [SerializeField]
    private FTUXRequest m_FTUXRequest_FirstMatchComplete;

    /// <summary>
    /// Drained once per frame in Update; every command in this file is run through it rather than
    /// called directly.
    /// </summary>
    private CommandQueue                     m_CommandQueue                 = new CommandQueue();

    /// <summary>
    /// Set by CreateLobby and cleared by DestroyLobby; while set it is ticked every frame and
    /// receives suspend and resume calls.
    /// </summary>
    private Lobby                            m_CurrentLobby                 = null;

    private bool                             m_ForcedBotMatch               = false;

    private eMatchmakingMsg                  m_CurrentMatchmakingMessage;

    /// <summary>
    /// The pending search; a bot fallback replaces it, and LobbyEvent_OnMatchBegin reads its
    /// TimeTaken before clearing it.
    /// </summary>
    private ICommand                         m_CurrentFindMatchCommand      = null;
    /// <summary>
    /// Non-null from ResumePvpMatch until the match begins or is cancelled, which is what
    /// IsResumingMatch reports.
    /// </summary>
    private ICommand                         m_CurrentResumeMatchCommand    = null;
    /// <summary>
    /// The pending match creation; each new create request cancels and replaces it, so at most one
    /// is tracked.
    /// </summary>
    private ICommand                         m_CreateMatchCommand           = null;

    /// <summary>
    /// Read when the connection-lost button is pressed, so a match that began after the dialog
    /// opened does not restart the game.
    /// </summary>
    private bool m_FallbackActive;
    /// <summary>
    /// Checked when Invoke_ResumeFallback fires, in addition to the CancelInvoke in
    /// CancelResumeFallback.
    /// </summary>
    private bool m_ResumeFallbackActive;

    public bool IsResumingMatch
    {
      get
      {
        return m_CurrentResumeMatchCommand != null;
      }
    }

    #region Lifecycle

    /// <summary>
    /// Starts Idle so the first broadcast of any other state reaches listeners; registering makes
    /// OnSuspend and OnResume get called.
    /// </summary>
    private void Start()
    {
      m_CurrentMatchmakingMessage = eMatchmakingMsg.Idle;
      SingletonMonoBehaviour<SuspensionController>.Instance.Register(this);
    }

    private void Update()
    {
      // Commands run before the lobby tick, so a match created this frame is updated in the same
      // frame.
      m_CommandQueue.ExecuteCommands();

      if (m_CurrentLobby != null)
        m_CurrentLobby.Update(Time.deltaTime);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Nothing is searched until the validity check replies; all matchmaking setup happens inside
    /// that callback.
    /// </summary>
    public void FindMatch(LeagueConfig lCurrentLeagueConfig, String lChallengeID, String lFriendInstanceID)
    {
      new LogEventRequest_CheckServerValidity().Set_appversion(Application.version).Set_os("android").Send((resp) =>
      {
        if (resp.HasErrors)
        {
          // An upgrade flag leads to the update screen only when an update string came back and
          // the screen exists; otherwise it falls through to the connectivity message.
          if(resp.Errors.GetBoolean("upgrade").HasValue)
          {
            var upgradeString = resp.ScriptData.GetString("updateandroid");

            if (!String.IsNullOrEmpty(upgradeString))
            {
              var updateScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<UpdateRequired>();
              if (updateScreen != null)
              {
                updateScreen.ShowMenu(upgradeString);
                return;
              }
            }
          }else if (resp.Errors.GetBoolean("maintenance").HasValue)
          {
            var menu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MaintenaceMode>();
            if (menu != null)
            {
              menu.ShowMenu();
              return;
            }
          }

          var msgWindow = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
          msgWindow.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_Connectivity));
        }
        else
        {

          BrivaRo.Metrics.FenmevoMetrics.Instance.LogMatch_FindStart();

          ActiveLeagueConfig = lCurrentLeagueConfig;

          // Broadcast before the lobby and command exist; listeners must not expect CurrentLobby
          // during this callback.
          BroadcastMatchmakingMsg(eMatchmakingMsg.Searching);

          CreateLobby();

          // An empty friend id means a standard search, which may carry a challenge id; otherwise
          // a friendly match is searched.
          if (String.IsNullOrEmpty(lFriendInstanceID))
          {
            QueueFindMatchCommand(lChallengeID);
          }
          else
          {
            QueueFriendMatchCommand(lFriendInstanceID);
          }

          // Arms the 20-second connection-lost dialog, which stops only when the match is
          // confirmed, begins or is cancelled.
          StartFallback();
        }
      });
    }

    /// <summary>
    /// The match type picks the resume path, and the 10-second resume timer runs for either type.
    /// </summary>
    public void ResumeMatch(Responses.FenmevoMatchData lMatchData, LeagueConfig lCurrentLeagueConfig)
    {
      ActiveLeagueConfig = lCurrentLeagueConfig;

      if (lMatchData.Type == Responses.FenmevoMatchData.MatchType.PvP)
      {
        ResumePvpMatch(lMatchData);
      }
      else
      {
        ResumeBotMatch(lMatchData);
      }

      StartResumeFallback();
    }

    /// <summary>
    /// A tutorial match skips the search and goes straight to creation, with no validity check and
    /// no fallback timer.
    /// </summary>
    public void CreateFtuxMatch()
    {
      CreateLobby();
      BroadcastMatchmakingMsg(eMatchmakingMsg.WaitingForMatchData);

      // The factory is called only when the command runs and the lobby has no active match, not
      // here.
      m_CreateMatchCommand = new CreateMatchCommand(this, () => new FtuxLobbyMatch());
      m_CommandQueue.Enqueue(m_CreateMatchCommand);
    }

    public void ResumeBotMatch(Responses.FenmevoMatchData lMatchData)
    {
      Debug.Log("Resuming bot match" + lMatchData);
    }

    /// <summary>
    /// Any running search is cancelled first so its reply cannot also create a match in the new
    /// lobby.
    /// </summary>
    public void ResumePvpMatch(Responses.FenmevoMatchData lMatchData)
    {
      Debug.Log("Resuming pvp match" + lMatchData);

      CancelFindMatchCommand();
      CreateLobby();
      // Storing the command makes IsResumingMatch true, which stops LobbyEvent_OnMatchBegin from
      // logging a fresh match start.
      m_CommandQueue.Enqueue(m_CurrentResumeMatchCommand = new ResumePvpMatchCommand(this, lMatchData));
    }

    /// <summary>
    /// Stops both timers, cancels all three commands and drops the lobby before going Idle; the
    /// failure paths in the find commands call it after broadcasting their own error state.
    /// </summary>
    public void CancelFindMatch()
    {
      BrivaRo.Metrics.FenmevoMetrics.Instance.LogMatch_MatchmakingCancelBegin();

      CancelFallback();

      CancelResumeFallback();

      CancelFindMatchCommand();
      CancelCreateMatchCommand();
      CancelResumeMatchCommand();
      DestroyLobby();

      BroadcastMatchmakingMsg(eMatchmakingMsg.Idle);
      BrivaRo.Metrics.FenmevoMetrics.Instance.LogMatch_MatchmakingCancelComplete();
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Each lobby event is routed to a handler here; DestroyLobby removes the same four so a
    /// dropped lobby no longer reaches the manager.
    /// </summary>
    private void CreateLobby()
    {
      m_CurrentLobby = new Lobby();
      m_CurrentLobby.OnPlayerDetailsReceived += LobbyEvent_OnPlayerDetailsReceived;
      m_CurrentLobby.OnMatchBegin += LobbyEvent_OnMatchBegin;
      m_CurrentLobby.OnMatchConfirmedAndLoading += LobbyEvent_OnMatchConfirmedAndLoading;
      m_CurrentLobby.OnMatchEnd += LobbyEvent_OnMatchEnd;
    }

    /// <summary>
    /// Before training is finished (or during the first-match tutorial request) a bot match is
    /// searched instead of PvP. For PvP the trophy count is the skill, and with group "Arena" and
    /// version 3 the group is "Arena_3".
    /// </summary>
    private void QueueFindMatchCommand(String lChallengeID)
    {
      CancelFindMatchCommand();

      if (IsLocal())
      {
        m_CurrentFindMatchCommand = new FindBotStandardMatchCommand(this, lChallengeID);

      }
      else
      {
        int trophies = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount;

        m_CurrentFindMatchCommand = new FindPvpStandardMatchCommand(this, "PrototypeMatch2", String.Format("{0}_{1}", m_MatchmakingGroupName, m_MatchmakingVersion), lChallengeID, null, trophies);
      }

      m_CommandQueue.Enqueue(m_CurrentFindMatchCommand);
    }

    /// <summary>
    /// Friendly groups are keyed by the friend instance id, so id "abc" at version 3 gives
    /// "Friendly_abc_3"; skill is a fixed 600 rather than trophies.
    /// </summary>
    private void QueueFriendMatchCommand(String lFriendInstanceId)
    {
      CancelFindMatchCommand();

      if (IsLocal())
      {
        m_CurrentFindMatchCommand = new FindBotStandardMatchCommand(this, null);
      }
      else
      {
        m_CurrentFindMatchCommand = new FindPvpStandardMatchCommand(this, "FriendlyMatch", String.Format("Friendly_{0}_{1}", lFriendInstanceId, m_MatchmakingVersion), null, lFriendInstanceId, 600);
      }

      m_CommandQueue.Enqueue(m_CurrentFindMatchCommand);
    }

    /// <summary>
    /// Safe to call with no lobby; the field is cleared either way.
    /// </summary>
    private void DestroyLobby()
    {
      if (m_CurrentLobby != null)
      {
        m_CurrentLobby.OnPlayerDetailsReceived -= LobbyEvent_OnPlayerDetailsReceived;
        m_CurrentLobby.OnMatchBegin -= LobbyEvent_OnMatchBegin;
        m_CurrentLobby.OnMatchConfirmedAndLoading -= LobbyEvent_OnMatchConfirmedAndLoading;
        m_CurrentLobby.OnMatchEnd -= LobbyEvent_OnMatchEnd;
      }

      m_CurrentLobby = null;
    }

    /// <summary>
    /// Cancels then forgets the command, so a second call does nothing.
    /// </summary>
    private void CancelFindMatchCommand()
    {
      if (m_CurrentFindMatchCommand != null)
      {
        m_CurrentFindMatchCommand.Cancel();
        m_CurrentFindMatchCommand = null;
      }
    }

    private void CancelCreateMatchCommand()
    {
      if (m_CreateMatchCommand != null)
      {
        m_CreateMatchCommand.Cancel();
        m_CreateMatchCommand = null;
      }
    }

    private void CancelResumeMatchCommand()
    {
      if (m_CurrentResumeMatchCommand != null)
      {
        m_CurrentResumeMatchCommand.Cancel();
        m_CurrentResumeMatchCommand = null;
      }
    }

    /// <summary>
    /// The stored state is updated even with no listeners, so a later identical state is still
    /// suppressed: Searching twice in a row notifies once.
    /// </summary>
    private void BroadcastMatchmakingMsg(eMatchmakingMsg lNewMessage)
    {
      eMatchmakingMsg oldMessage = m_CurrentMatchmakingMessage;
      m_CurrentMatchmakingMessage = lNewMessage;

      if (OnMatchmakingMessageChanged != null && oldMessage != lNewMessage)
      {
        OnMatchmakingMessageChanged(lNewMessage);
      }
    }

    /// <summary>
    /// True while the first-match tutorial request is active or the training camp is not yet
    /// completed; searches then use bot commands only.
    /// </summary>
    private bool IsLocal()
    {
      if (m_FTUXRequest_FirstMatchComplete.IsRequestActive)
        return true;

      return !(ServerData.ServerDataController.Instance.PlayerData.Data.TrainingCampCompleted);
    }

    // LobbyEvent Handlers
    private void LobbyEvent_OnMatchConfirmedAndLoading(LobbyMatch lLobbyMatch)
    {
      CancelFallback();
      CancelResumeFallback();
    }

    private void LobbyEvent_OnMatchBegin(LobbyMatch lLobbyMatch)
    {
      CancelFallback();
      CancelResumeFallback();

      // A resumed match is not logged as a start. Time taken comes from the find command: 0 for
      // bot searches, and 0 when none was used, as in the tutorial path.
      if (IsResumingMatch == false)
      {
        bool isBot = lLobbyMatch is BotStandardLobbyMatch;

        long timeTaken = 0;

        if (m_CurrentFindMatchCommand != null)
        {
          timeTaken = ((FindMatchCommand)m_CurrentFindMatchCommand).TimeTaken;
        }
        BrivaRo.Metrics.FenmevoMetrics.Instance.BriviRix_LogStartMatch(CurrentLobby.LocalPlayer, isBot, ZenveVio.Singleton<FormationController>.Instance.GetActiveFormationId(), timeTaken);
      }
      // All three references are cleared so a later CancelFindMatch or OnSuspend does not cancel
      // commands belonging to a running match.
      m_CurrentFindMatchCommand = null;
      m_CurrentResumeMatchCommand = null;
      m_CreateMatchCommand = null;

      BroadcastMatchmakingMsg(eMatchmakingMsg.InMatch);
    }

    private void LobbyEvent_OnPlayerDetailsReceived(LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer)
    {
      BroadcastMatchmakingMsg(eMatchmakingMsg.HasPlayerDetails);
    }

    private void LobbyEvent_OnMatchEnd(LobbyMatch lLobbyMatch, LobbyMatch.MatchEndType lEndType)
    {
      Debug.Log("[LobbyManager]::LobbyEvent_OnMatchEnd - Match has ended with lEndType " + lEndType + ". Notifying listeners on event and destroying lobby.");

      GameController lGameController = SingletonMonoBehaviour<GameController>.Instance;
      // Popping the state is skipped on a Result end, so only Restart, FullReload and FatalError
      // ends leave the BriviRix state here.
      if (lGameController.StateStack.Peek() is GameStates.BriviRixGameState && lEndType != LobbyMatch.MatchEndType.Result)
      {
        //Must pop out of briviRix state on restart or fullReload, to avoid null reference from match becoming null while in state.
        lGameController.StateStack.PopState();
      }

      // Results go out before DestroyLobby because the handler reads the players from
      // m_CurrentLobby.
      if (OnMatchEndedWithResult != null && lEndType == LobbyMatch.MatchEndType.Result)
      {
        BrivaRo.Metrics.FenmevoMetrics.Instance.LogMatch_Results();
        OnMatchEndedWithResult(lLobbyMatch.MatchResults, m_CurrentLobby.LocalPlayer, m_CurrentLobby.OpponentPlayer);
      }

      // A fatal end sends InMatch_FatalError and then Idle, so listeners see both changes in
      // order.
      if (lEndType == LobbyMatch.MatchEndType.FatalError)
      {
        BroadcastMatchmakingMsg(eMatchmakingMsg.InMatch_FatalError);
      }

      BroadcastMatchmakingMsg(eMatchmakingMsg.Idle);

      DestroyLobby();

      // The lobby is gone before a restart; Restart passes false and FullReload passes true to
      // RestartGame.
      if (lEndType == LobbyMatch.MatchEndType.Restart)
      {
        SingletonMonoBehaviour<GameController>.Instance.RestartGame(false);
      }
      else if (lEndType == LobbyMatch.MatchEndType.FullReload)
      {
        SingletonMonoBehaviour<GameController>.Instance.RestartGame(true);
      }
    }

    #endregion

    #region ISuspendable

    /// <summary>
    /// Only the lobby is forwarded; pending commands were already cancelled in OnSuspend and are
    /// not restarted.
    /// </summary>
    public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
    {
      Debug.Log("[LobbyManager]::OnResume - Resuming.");

      if (m_CurrentLobby != null)
        m_CurrentLobby.OnResume(lFullSuspend, lDurationOfSuspend, lWillTriggerRestart);
    }

    public void OnSuspend(bool lFullSuspend)
    {
      Debug.Log("[LobbyManager]::OnSuspend - Going into suspension.");

      // Pending commands are cancelled but the lobby and both fallback timers are left as they
      // are.
      CancelFindMatchCommand();
      CancelCreateMatchCommand();
      CancelResumeMatchCommand();

      if (m_CurrentLobby != null)
        m_CurrentLobby.OnSuspend(lFullSuspend);
    }

    /// <summary>
    /// Cancelling first ensures only one pending Invoke_Fallback, so each new search restarts the
    /// 20-second count.
    /// </summary>
    private void StartFallback()
    {
      CancelFallback();        
      m_FallbackActive = true;

      Invoke("Invoke_Fallback", 20);
    }

    private void CancelFallback()
    {
      m_FallbackActive = false;
      CancelInvoke("Invoke_Fallback");
    }

    /// <summary>
    /// The dialog opens even if the flag was cleared after this fired; the button restarts the game
    /// only while the flag is still set.
    /// </summary>
    private void Invoke_Fallback()
    {
      TheNextFlow.UnityPlugins.MobileNativePopups.OpenAlertDialog(
        SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ConnectionLost_Title),
        SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ConnectionLost_Description),
        SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ConnectionLost_Button), () =>
        {
          if (m_FallbackActive)
          {
            SingletonMonoBehaviour<GameController>.Instance.RestartGame(false);
          }
        });
    }

    private void StartResumeFallback()
    {
      CancelResumeFallback();
      m_ResumeFallbackActive = true;

      Invoke("Invoke_ResumeFallback", RESUME_MATCH_TIMEOUT_SECONDS);
    }

    private void CancelResumeFallback()
    {
      m_ResumeFallbackActive = false;
      CancelInvoke("Invoke_ResumeFallback");
    }

    /// <summary>
    /// Reports a fatal error, cancels any match the lobby holds and shows the connection-lost
    /// dialog, whose button does nothing further.
    /// </summary>
    private void Invoke_ResumeFallback()
    {
      if(m_ResumeFallbackActive)
      {
        BroadcastMatchmakingMsg(LobbyManager.eMatchmakingMsg.InMatch_FatalError);

        // The match is cancelled only when the lobby exists and holds one.
        if (m_CurrentLobby != null && m_CurrentLobby.LobbyMatch != null)
          m_CurrentLobby.LobbyMatch.CancelMatch();

        TheNextFlow.UnityPlugins.MobileNativePopups.OpenAlertDialog(
          SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ConnectionLost_Title),
          SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ConnectionLost_Description),
          SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ConnectionLost_Button), () =>
          {
          });
      }
    }
    #endregion

    #region Commands
    /// <summary>
    /// Builds a LobbyMatch in the manager's current lobby when run; it does its work at most once.
    /// </summary>
    public class CreateMatchCommand : ICommand
    {
      public CreateMatchCommand(LobbyManager lLobbyManager, Func<LobbyMatch> lLobbyMatchFactory, LobbyMatch.CreateMatchParameters lCreateMatchParams = null)
      {
        m_LobbyManager = lLobbyManager;
        m_LobbyMatchFactory = lLobbyMatchFactory;
        m_CreateMatchParams = lCreateMatchParams;
      }

      /// <summary>
      /// Marks the command done so a later Execute skips creation.
      /// </summary>
      public void Cancel()
      {
        m_HasBeenProcessed = true;
      }

      public bool Execute()
      {
        // do nothing on processed
        if (!m_HasBeenProcessed)
        {
          CreateMatchForLobby(m_LobbyMatchFactory, m_CreateMatchParams);
          m_HasBeenProcessed = true;
        }

        // Returns true after the first run or a cancel, whether or not a match was actually made.
        return m_HasBeenProcessed;
      }

      private void CreateMatchForLobby(Func<LobbyMatch> lLobbyMatchFactory, LobbyMatch.CreateMatchParameters lCreateMatchParams = null)
      {
        // The lobby is read when the command runs, not when it was made, so if the lobby was
        // destroyed or already has a match nothing is created.
        if (m_LobbyManager.CurrentLobby != null && m_LobbyManager.CurrentLobby.HasActiveMatch == false && lLobbyMatchFactory != null)
        {
          LobbyMatch newMatch = lLobbyMatchFactory();
          newMatch.Create(lCreateMatchParams);
          m_LobbyManager.CurrentLobby.SetupMatch(newMatch);
        }
      }

      private LobbyManager                     m_LobbyManager                 = null;
      private Func<LobbyMatch>                 m_LobbyMatchFactory            = null;
      private LobbyMatch.CreateMatchParameters m_CreateMatchParams            = null;

      private bool                             m_HasBeenProcessed             = false;
    }

    /// <summary>
    /// Shared base for search commands: subclasses start a search when Ready and hand success to
    /// CreateMatchForLobby.
    /// </summary>
    public abstract class FindMatchCommand : ICommand
    {
      public abstract long TimeTaken
      {
        get;
      }

      public abstract void Cancel();
      public abstract bool Execute();
      protected FindMatchCommand(LobbyManager lLobbyManager)
      {
        m_LobbyManager = lLobbyManager;
      }

      /// <summary>
      /// Replaces any pending create command with a new one, so only the latest search result
      /// builds a match.
      /// </summary>
      protected void CreateMatchForLobby(Func<LobbyMatch> lLobbyMatchFactory, LobbyMatch.CreateMatchParameters lCreateMatchParams = null)
      {
        m_LobbyManager.CancelCreateMatchCommand();
        m_LobbyManager.m_CreateMatchCommand = new CreateMatchCommand(m_LobbyManager, lLobbyMatchFactory, lCreateMatchParams);
        m_LobbyManager.m_CommandQueue.Enqueue(m_LobbyManager.m_CreateMatchCommand);
      }

      /// <summary>
      /// Searches wait while GameSparksUserData still has queued requests; Execute polls this each
      /// frame until it passes.
      /// </summary>
      protected bool Ready()
      {
        return !GameSparksUserData.HasQueuedRequests();
      }

      private LobbyManager m_LobbyManager;
    }

    /// <summary>
    /// Asks the server to create a bot match and builds a BotStandardLobbyMatch from the returned
    /// match data and bot settings.
    /// </summary>
    public class FindBotStandardMatchCommand : FindMatchCommand
    {
      public FindBotStandardMatchCommand(LobbyManager lLobbyManager, String lChallengeId) : base(lLobbyManager)
      {
        m_Started = false;
        m_LobbyManager = lLobbyManager;
        m_ChallengeId = lChallengeId;
      }

      public override long TimeTaken
      {
        get
        {
          // Bot searches report no time taken, so a match begun through a PvP-to-bot fallback logs
          // 0.
          return 0;
        }
      }

      /// <summary>
      /// Only marks the command processed; a request already sent still replies, and that reply is
      /// then ignored.
      /// </summary>
      public override void Cancel()
      {
        m_HasBeenProcessed = true;
      }

      public override bool Execute()
      {
        // Starts the request once; later calls only report whether the reply has been handled.
        if (!m_Started && Ready())
        {
          m_Started = true;
          FindMatch();
        }

        return m_HasBeenProcessed;
      }

      private void FindMatch()
      {
        new LogEventRequest_CreateBotMatch().Set_challengeEventId(m_ChallengeId).Send(lResponse => ProcessCreateBotMatchResponse(m_LobbyManager, lResponse));
      }

      private void ProcessCreateBotMatchResponse(LobbyManager lLobbyManager, LogEventResponse lResponse)
      {
        // The flag makes the first reply, or a cancel, final, so a reply after Cancel changes
        // nothing.
        if (!m_HasBeenProcessed)
        {
          m_HasBeenProcessed = true;

          if (lResponse.HasErrors)
          {
            Debug.LogError("[LobbyManager]::FindMatch - Request_CreateBotMatch - Returned error: " + lResponse.Errors.JSON);
            lLobbyManager.BroadcastMatchmakingMsg(eMatchmakingMsg.Failed_ResponseServerError);
            // CancelFindMatch broadcasts Idle after the error state, so listeners see
            // Failed_ResponseServerError then Idle.
            lLobbyManager.CancelFindMatch();
          }
          else
          {
            GSData matchDataJson = lResponse.ScriptData.GetGSData("MatchData");
            String jsonString = matchDataJson.JSON;
            if (string.IsNullOrEmpty(jsonString))
            {
              Debug.LogError("[LobbyManager]::FindMatch - Request_CreateBotMatch - Server returned null or empty MatchData");
              lLobbyManager.BroadcastMatchmakingMsg(eMatchmakingMsg.Failed_ResponseServerError);

              BrivaRo.Metrics.FenmevoMetrics.Instance.LogMatch_MatchmakingError("Server returned null or empty MatchData");
              lLobbyManager.CancelFindMatch();
            }
            else
            {
              // Deserialisation, conversion and reading BotConfig are all inside the try, so a
              // malformed reply ends the search instead of throwing from the callback.
              try
              {
                var deserialised = BigDataUtils.DeSerialiseObject<Responses.FenmevoMatchData>(jsonString);

                OP_MATCH_DATA_DATA deserialisedMatchData = deserialised.ConvertToMatchData();

                // Bot tuning values are wrapped in FpValue, the fixed-point type imported from
                // BriviRix.FixedMath, while the nudge counts are passed as plain values.
                var createParams = new LobbyMatch.StandardBotMatchCreateParameters
                {
                  BotMatchData = deserialisedMatchData,
                  MatchId = deserialised.MatchId,
                  BotSettings = new Player_SimulatedBot.Settings
                  {
                    Accuracy = new FpValue(deserialised.BotConfig.Accuracy),
                    ShotThinkTimeMin = new FpValue(deserialised.BotConfig.ShotThinkTimeMin),
                    ShotThinkTimeMax = new FpValue(deserialised.BotConfig.ShotThinkTimeMax),
                    MaxPositionalNudges = deserialised.BotConfig.MaxPositionalNudges,
                    MaxShotBlockingNudges = deserialised.BotConfig.MaxShotBlockingNudges
                  }
                 };

                CreateMatchForLobby(() => new BotStandardLobbyMatch(), createParams);

                lLobbyManager.BroadcastMatchmakingMsg(eMatchmakingMsg.WaitingForMatchData);

              }
              catch (Exception lException)
              {
                // The inner exception is logged when present since it usually carries the
                // deserialiser's real error.
                if (lException.InnerException != null)
                {
                  Debug.LogError("[FindBotMatchCommand]::ProcessCreateBotMatchResponse - Exception has occured: " + lException.InnerException);
                }
                else
                {
                  Debug.LogError("[FindBotMatchCommand]::ProcessCreateBotMatchResponse - Exception has occured: " + lException);
                }

                Debug.LogError("[FindBotMatchCommand]::ProcessCreateBotMatchResponse - Most likely a deserialisation issue.");
                lLobbyManager.BroadcastMatchmakingMsg(eMatchmakingMsg.Failed_ResponseServerError);

                BrivaRo.Metrics.FenmevoMetrics.Instance.LogMatch_MatchmakingError(lException.Message);
                lLobbyManager.CancelFindMatch();
              }
            }
          }
        }
      }

      private LobbyManager                     m_LobbyManager                 = null;
      private String                           m_ChallengeId                  = null;

      private bool                             m_HasBeenProcessed             = false;
      private bool                             m_Started                      = false;
    }

    /// <summary>
    /// Searches the GameSparks matchmaker with a match type, group and skill, and hands a failed
    /// search to the subclass's bot fallback.
    /// </summary>
    public abstract class FindPvPMatchCommand : FindMatchCommand
    {
      protected FindPvPMatchCommand(LobbyManager lLobbyManager, String lMatchType, String lMatchGroup, String lChallengeEventId, String lFriendInstanceId, int lSkill) : base(lLobbyManager)
      {
        // Looks the GameSparksManager up in the scene when constructed, so one must exist before
        // the command is created.
        m_GSManager = UnityEngine.Object.FindObjectOfType<GameSparksManager>();
        m_GSMatchmaker = m_GSManager.GetModule<GSMatchmaking>();
        m_LobbyManager = lLobbyManager;
        m_MatchType = lMatchType;
        m_MatchGroup = lMatchGroup;
        m_ChallengeEventId = lChallengeEventId;
        m_FriendInstanceId = lFriendInstanceId;
        m_Skill = lSkill;
      }

      protected string MatchType
      {
        get
        {
          return m_MatchType;
        }
      }

      protected string MatchGroup
      {
        get
        {
          return m_MatchGroup;
        }
      }

      protected abstract LobbyMatch ConstructLobbyMatch();

      protected abstract void EnqueueFindBotMatchCommand(LobbyManager lLobbyManager);

      public override long TimeTaken
      {
        get
        {
          // Milliseconds from sending the search to its reply; with a start of 1000 and a finish
          // of 4500 it reports 3500.
          return m_FinishFindMatchTimeMillis - m_StartFindMatchTimeMillis;
        }
      }

      public override void Cancel()
      {
        // Tells the matchmaker to stop searching this type and group, and marks the command done
        // so any late reply is ignored.
        m_GSMatchmaker.CancelFindMatch(m_MatchType, m_MatchGroup, null);

        m_HasBeenProcessed = true;
      }

      public override bool Execute()
      {
        // Unlike the bot command, a command cancelled before it starts never sends its search.
        if (!m_HasBeenProcessed && !m_Started && Ready())
        {
          m_Started = true;
          FindMatch();
        }

        return m_HasBeenProcessed;
      }

      private void FindMatch()
      {
        m_StartFindMatchTimeMillis = SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp;

        // Script data stays null unless a challenge or friend id was given; with challenge "c1"
        // only it carries {"challengeEventId":"c1"}.
        GSRequestData scriptData = null;

        var data = new Dictionary<string, object>();
        if (m_ChallengeEventId != null)
        {
          data.Add("challengeEventId", m_ChallengeEventId);
        }

        if (m_FriendInstanceId != null)
        {
          data.Add("friendInstanceId", m_FriendInstanceId);
        }

        if (data.Count > 0)
        {
          var combinedData = new GSData(data);
          scriptData = new GSRequestData(combinedData);
        }

        m_GSMatchmaker.FindMatch(m_MatchType, (lResult, lError) => ProcessFindMatchResponse(m_LobbyManager, lResult, lError), m_Skill, m_MatchGroup, null, scriptData);
      }

      private void ProcessFindMatchResponse(LobbyManager lLobbyManager, GSRealtimeChannel lResult, string lError)
      {
        if (!m_HasBeenProcessed)
        {
          m_HasBeenProcessed = true;

          // Finish time is stamped on success and failure alike, so TimeTaken covers a failed
          // search too.
          m_FinishFindMatchTimeMillis = SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp;

          // Success needs both no error text and a channel; anything else goes to the bot
          // fallback.
          if (string.IsNullOrEmpty(lError) && lResult != null)
          {
            Debug.Log("[LobbyManager]::FindMatch - Found match. Creating match for lobby.");

            CreateMatchForLobby(ConstructLobbyMatch);

            lLobbyManager.BroadcastMatchmakingMsg(eMatchmakingMsg.WaitingForMatchData);
          }
          else
          {
            Debug.Log("[LobbyManager]::FindMatch - Cannot find match. Calling another request to create local match against bot for lobby.");

            EnqueueFindBotMatchCommand(lLobbyManager);
          }
        }
      }

      private LobbyManager m_LobbyManager = null;
      private GameSparksManager m_GSManager = null;
      private GSMatchmaking m_GSMatchmaker = null;

      private bool m_HasBeenProcessed = false;
      private bool m_Started = false;

      private String m_MatchType = string.Empty;
      private String m_MatchGroup = string.Empty;
      private String m_ChallengeEventId = string.Empty;
      private String m_FriendInstanceId = String.Empty;
      private int m_Skill;

      private long m_StartFindMatchTimeMillis;
      private long m_FinishFindMatchTimeMillis;
    }

    /// <summary>
    /// Standard PvP search: keeps its own copies of the challenge and friend ids because the base
    /// class holds them privately.
    /// </summary>
    public class FindPvpStandardMatchCommand : FindPvPMatchCommand
    {
      public FindPvpStandardMatchCommand(LobbyManager lLobbyManager, String lMatchType, String lMatchGroup, String lChallengeEventID, String lFriendInstanceId, int lSkill) : base(lLobbyManager, lMatchType, lMatchGroup, lChallengeEventID, lFriendInstanceId, lSkill)
      {
        m_ChallengeEventID = lChallengeEventID;
        m_FriendInstanceId = lFriendInstanceId;

      }

      protected override LobbyMatch ConstructLobbyMatch()
      {
        // A fresh search builds the match with a null channel, whereas ResumePvpMatchCommand
        // passes the reconnected channel.
        return new PvPStandardLobbyMatch(null);
      }

      protected override void EnqueueFindBotMatchCommand(LobbyManager lLobbyManager)
      {
        // A standard search falls back to a bot match with the same challenge id, replacing the
        // current find command while the lobby and Searching state stay.
        if (m_FriendInstanceId == null)
        {
          lLobbyManager.m_CurrentFindMatchCommand = new FindBotStandardMatchCommand(lLobbyManager, m_ChallengeEventID);
          lLobbyManager.m_CommandQueue.Enqueue(lLobbyManager.m_CurrentFindMatchCommand);
        }
        else
        {
          // Friendly challenges never fall back to a bot; the main menu is set to return to the
          // social panel and the whole search is cancelled.
          Debug.Log("[LobbyManager] Absorbing request for bot match, as we are in a friendly challenge.");
          var menu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
          var frozenPanel = menu.SwipeMenu.GetPanelFromType<SwipePanelSocial>();
          menu.SetReturnPanel(frozenPanel);
          lLobbyManager.CancelFindMatch();
        }
      }


      private string m_ChallengeEventID;
      private string m_FriendInstanceId;
    }

    /// <summary>
    /// Reconnects to a PvP match from saved session data and, on success, queues creation of a
    /// PvPStandardLobbyMatch on the returned channel.
    /// </summary>
    public class ResumePvpMatchCommand : ICommand
    {
      public ResumePvpMatchCommand(LobbyManager lLobbyManager, Responses.FenmevoMatchData lMatchData)
      {
        m_LobbyManager = lLobbyManager;
        m_GSManager = UnityEngine.Object.FindObjectOfType<GameSparksManager>();
        m_GSMatchmaker = m_GSManager.GetModule<GSMatchmaking>();

        // Without reconnect data the command finishes at once; the 10-second resume timer then
        // reports the fatal error.
        if (lMatchData.CanReconnect() == false)
        {
          Debug.Log("[ResumePvpMatchCommand] Not enough information to reconnect match");
          m_HasBeenProcessed = true;
        }
        else
        {
          var roomInfo = new RealtimeSessionInfo(lMatchData.Host, lMatchData.Port.Value, lMatchData.AccessToken, lMatchData.MatchId, new List<RealtimeSessionInfo.RTPlayer>());
          // The reconnect is sent from the constructor, not from Execute, so it starts as soon as
          // ResumePvpMatch builds the command.
          m_GSMatchmaker.ReconnectToMatch(roomInfo, (result, error) => ProcessResumeMatchResponse(m_LobbyManager, result, error));
        }
      }

      private void ProcessResumeMatchResponse(LobbyManager lLobbyManager, GSRealtimeChannel lResult, string lError)
      {
        if (!m_HasBeenProcessed)
        {
          m_HasBeenProcessed = true;

          if (string.IsNullOrEmpty(lError) && lResult != null)
          {
            Debug.Log("[LobbyManager]::ResumeMatch - Joined match. Creating match for lobby.");

            CreateMatchForLobby(ConstructLobbyMatch(lResult));

            lLobbyManager.BroadcastMatchmakingMsg(eMatchmakingMsg.WaitingForMatchData);
          }
          else
          {
            // Failure is only logged; the resume fallback timer is what tells the player.
            Debug.Log("[LobbyManager]::ResumeMatch - Cannot resume match." + lError);
          }
        }
      }

      /// <summary>
      /// Same replace-then-enqueue pattern as FindMatchCommand.CreateMatchForLobby, so only the
      /// latest create request is pending.
      /// </summary>
      protected void CreateMatchForLobby(Func<LobbyMatch> lLobbyMatchFactory, LobbyMatch.CreateMatchParameters lCreateMatchParams = null)
      {
        m_LobbyManager.CancelCreateMatchCommand();
        m_LobbyManager.m_CreateMatchCommand = new CreateMatchCommand(m_LobbyManager, lLobbyMatchFactory, lCreateMatchParams);
        m_LobbyManager.m_CommandQueue.Enqueue(m_LobbyManager.m_CreateMatchCommand);
      }

      /// <summary>
      /// The factory captures the reconnected channel so the match is built on it when the create
      /// command runs.
      /// </summary>
      protected Func<LobbyMatch> ConstructLobbyMatch(GSRealtimeChannel lResult)
      {
        return () =>
        {
          return new PvPStandardLobbyMatch(lResult);
        };
      }

      /// <summary>
      /// Does no work itself; it only reports whether the reconnect reply was handled or the
      /// command was cancelled.
      /// </summary>
      public bool Execute()
      {
        return m_HasBeenProcessed;
      }

      public void Cancel()
      {
        m_HasBeenProcessed = true;
      }

      private LobbyManager m_LobbyManager;
      private GameSparksManager m_GSManager;
      private GSMatchmaking m_GSMatchmaker;

      private bool m_HasBeenProcessed;
    }

    #endregion
  }
}
