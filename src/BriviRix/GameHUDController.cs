/*
 * Drives the in-match heads-up display: a match driver calls the Visualization_ methods at each
 * stage (set-up, intro, kickoff, turns, goals, celebrations, replays, full time), and each one
 * updates labels, tween groups, sounds and camera behaviours. The set-up calls store the
 * simulation, match and team data in fields that ShowMenu, Update and later calls read, so
 * Visualization_SetUpHUD and Visualization_TeamData must run before ShowMenu, and Setup before
 * Visualization_PlayerDetailsReceived. While enabled, Update redraws the m:ss match clock, polls
 * taps for the skip prompt and hides player identity markers on any key press. A small skip state
 * machine, armed only when a skip callback is supplied, lets two taps skip the intro, celebration
 * or replay.
 */
using UnityEngine;
using IxmeZa;
using BriviRix.Physics2D;
using BriviRix.FixedMath.UnityExtension;

namespace BriviRix
{
  /// <summary>
  /// The widgets named PlayerA or PlayerOne always show the local player and PlayerB or PlayerTwo
  /// the opponent, whichever of Match.PlayerID A or B the local player is. The score, turn prompt,
  /// active-team and timer-flash methods below all map ids to sides this way.
  /// </summary>
  public class GameHUDController : UIScreen
  {
    public enum PromptPosition
    {
      Left,
      Right,
      Center
    }

    #region Const
    /// <summary>
    /// Local skip progress: Hidden until the first tap, Show after it while the prompt is visible,
    /// and Skipped once the skip callback has run or the intro timed out. FinishSkip returns it to
    /// Hidden.
    /// </summary>
    private enum eSkipState
    {
      Hidden,
      Show,
      Skipped,
    }

    [Header("- Goal Display -")]
    [SerializeField] LetterByLetter m_GoalLetters;
    [SerializeField] FFSoundMarker m_GoalSound;
    [SerializeField] FFSoundMarker m_FinalWhistle;
    [SerializeField] FFSoundMarker m_WhistleSound;

    [Header("- Player Displays -")]
    [SerializeField, Tooltip("The local player")]
    MatchmakingTile m_PlayerTile;
    [SerializeField, Tooltip("The remote player (or BOT)")]
    MatchmakingTile m_OpponentTile;
    [SerializeField] UISprite m_PlayerOneTimer;
    [SerializeField] UISprite m_PlayerTwoTimer;
    [SerializeField] UISprite m_TimeBar;
    [SerializeField] UILabel m_TimeBarShotLabel;
    [SerializeField] UILabel m_TimeBarNudgeLabel;
    [SerializeField] UISprite m_StopWatch;
    [SerializeField, Tooltip("The remote player (or BOT)")]
    MatchmakingTile m_OpponentLineupTile;
    [SerializeField] ScoreCard m_PlayerAScore;
    [SerializeField] ScoreCard m_PlayerBScore;
    [SerializeField] TurnInfoPrompt m_PlayerATurnPrompt;
    [SerializeField] TurnInfoPrompt m_PlayerBTurnPrompt;

    [Header("- Tutorial - ")]
    [SerializeField] TutorialUtility m_Tutorial;

    [Header("- Scorer Prompt -")]
    [SerializeField] GameObject m_ScorerPromptObject;
    [SerializeField] UILabel m_ScorerNameLabel;
    [SerializeField] UILabel m_ScorerTeamLabel;
    [SerializeField] UIBadgeDisplay m_ScorerTeamBadge;

    [Header("- Misc. -")]
    [SerializeField] TauntController m_TauntController;
    [SerializeField] FancyLabel m_ReplayPrompt;
    [SerializeField] GameObject m_HideDuringReplay;
    [SerializeField] TweenGroupController m_TweenController;
    [SerializeField] GameObject m_HideInTutorial;
    [SerializeField] GameObject m_PreMatchUI;
    [SerializeField] UILabel m_MatchTimerLabel;
    [SerializeField] UILabel m_MatchStateLabel;
    [SerializeField] UILabel m_BriviRixBannerLabel;
    [SerializeField] UILabel m_CountdownLabel;
    [SerializeField] IdentifiablePlayerScreen m_IdentityInfo;
    [SerializeField] UISkipIndicator m_SkipIndicator;
    [SerializeField] InGamePlayerInfo m_PlayerInfo;
    [SerializeField] TimeWarning m_TimeWarning;


    #endregion


    #region Private Fields

    private Match.Phase m_CurrentMatchPhase;
    /// <summary>
    /// Phase last announced by the banner; DisplayGameStateChange compares the match's current
    /// phase against it.
    /// </summary>
    private Match.Phase m_PreviousMatchPhase;

    private bool m_ButtonsEnabled;
    /// <summary>
    /// Set by the first goal event of a turn so repeated goal events are ignored; the next
    /// Visualization_TurnStart clears it instead of redoing the turn display.
    /// </summary>
    private bool m_GoalScored;
    private bool m_FlashToggled;
    /// <summary>
    /// False from Visualization_SetUpHUD until the next ShowMenu; it is passed along with every
    /// skip indicator call.
    /// </summary>
    private bool m_IntroFinished;
    /// <summary>
    /// Armed only while a skip callback was supplied for the intro, celebration or replay; every
    /// turn start disarms it.
    /// </summary>
    private bool m_AbleToSkip;

    private eSkipState m_PlayerSkippedState = eSkipState.Hidden;
    /// <summary>
    /// Supplied by the intro, celebration or replay start. It is invoked at most once, on the
    /// second tap, and then cleared so a later tap cannot fire it again.
    /// </summary>
    private System.Action m_SkipCallback;

    private float m_HoldTimer;
    private const float m_SKIPTHRESHOLD = 0.5f;
    private string m_Player1Name;

    private CameraBehaviour_Celebration m_Celebehaviour;
    private CameraBehaviour_Intro m_IntroBehaviour;
    private CameraBehaviour_Replay m_ReplayBehaviour;
    private CameraBehaviour_MatchCam m_MatchCam;

    private Color[] m_DefaultFontGradiants;

    private int m_CountdownCount;
    /// <summary>
    /// Side that scored the last goal; the replay camera receives it.
    /// </summary>
    private Match.PlayerID m_ScoredID;

    /// <summary>
    /// Set from Match.ActivePlayer at each turn start that follows no goal. PromptScorerInfo reads
    /// it to pick the scoring team's name and badge.
    /// </summary>
    private Match.PlayerID m_CurrentPlayer;

    // Match / Team variables
    private ISimulation m_Simulation;
    private Match m_Match;

    private Teams.TeamData m_TeamDataA;
    private Teams.TeamData m_TeamDataB;

    private System.Collections.Generic.ICollection<Visual.Puck> m_TeamAPucks;
    private System.Collections.Generic.ICollection<Visual.Puck> m_TeamBPucks;

    private int m_TeamAID;
    private string m_TeamAKit;

    private int m_TeamBID;
    private string m_TeamBKit;

    private MatchmakingTileController m_MatchmakingTileController;

    /// <summary>
    /// Reused by ShowMenu and UpdateMatchTimeText; each one clears it with Length = 0 before
    /// formatting.
    /// </summary>
    private System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder(6); //string builder for match timer
    /// <summary>
    /// Last whole second written to the clock; the label is only rewritten when this changes.
    /// ShowMenu sets -1 so the next Update redraws the clock for any non-negative time.
    /// </summary>
    private int m_OldMatchTimeSecs;


    #endregion

    #region Public Properties

    public TutorialUtility Tutorial { get { return m_Tutorial; } }

    protected override string m_ScreenName
    {
      get
      {
        return "GameHUDInner";
      }
    }

    public UILabel CountdownLabel { get { return m_CountdownLabel; } }

    public UILabel MatchTimerLabel { get { return m_MatchTimerLabel; } }

    #endregion

    public override void Awake()
    {
      base.Awake();
    }

    /// <summary>
    /// Resets every per-match display to its starting state: tween groups, flags, skip prompt,
    /// clock, scorer and goal prompts, and timer fills. It reads m_Match and the team puck lists,
    /// so the set-up calls must already have run.
    /// </summary>
    public override void ShowMenu()
    {
      base.ShowMenu();

      m_DefaultFontGradiants = new Color[2];

      m_ButtonsEnabled = true;

      m_TweenController.Reset("MatchModePrompt");
      m_TweenController.Reset("FullTimePrompt");
      m_TweenController.Reset("HUDButtons");
      m_TweenController.Reset("Countdown");

      m_TweenController.PlayTweenGroupForward("HUDButtons", false, true);
      m_TweenController.PlayTweenGroupForward("PlayerNames", false, true);
      m_TweenController.Reset("SuddenDeath");

      m_CountdownCount = 0;
      m_MatchTimerLabel.gameObject.SetActive(true);

      m_IdentityInfo.InitialiseTeams(m_TeamAPucks, m_TeamBPucks);
      m_AbleToSkip = false;
      m_IntroFinished = true;
      m_GoalScored = false;
      m_FlashToggled = false;
      m_OldMatchTimeSecs = -1;

      m_HideDuringReplay.SetActive(true);

      FinishSkip();

      m_StringBuilder.Length = 0;
      const long Whole_One = 65536;
      // RemainingTime is a fixed-point value with 16 fractional bits. Dividing the raw value by
      // 65536 and truncating gives whole seconds; for example, raw 7,864,320 gives 120.
      int timeInSec = (int)(m_Match.RemainingTime.rawValue * (1.0 / Whole_One));
      if (timeInSec > 0)
      {
        // Writes minutes, then seconds padded to two digits: 65 seconds gives 1:05 and 120 gives
        // 2:00. Zero or negative time shows 0:00.
        m_StringBuilder.AppendFormat("{0}:{1:D2}", (int)(timeInSec / 60f), (int)(timeInSec % 60f));
      }
      else
      {
        m_StringBuilder.AppendFormat("0:00");
      }
      m_MatchTimerLabel.text = m_StringBuilder.ToString();
 
      PromptScorerInfo(false);

      HideGoalLetters();

      if (m_ReplayPrompt != null)
        m_ReplayPrompt.HideImmediate();

      m_PreviousMatchPhase = Match.Phase.Normal;

      m_PlayerOneTimer.fillAmount = 1.0f;
      m_PlayerTwoTimer.fillAmount = 1.0f;

      if (m_TauntController != null)
        m_TauntController.RefreshDisplay();

      m_TimeWarning.SetPlayerSide(m_Match.LocalPlayer == Match.PlayerID.A);
    }

    /// <summary>
    /// Stops this component's coroutines and resets the skip state to Hidden, then re-enables
    /// m_HideInTutorial for the next time the screen is shown.
    /// </summary>
    public override void HideMenu()
    {
      base.HideMenu();
      StopAllCoroutines();
      FinishSkip();

      m_HideInTutorial.SetActive(true);
    }

    /// <summary>
    /// The clock only redraws while the simulation is running, and the skip check only acts while
    /// skipping is armed.
    /// </summary>
    void Update()
    {
      UpdateMatchTimeText();
      UpdateSkipPrompt();

      UpdateIdentifiablePlayerScreenHideCheck();
    }

    #region Visualization Methods

    public void Visualization_ShowMenu()
    {
      ShowMenu();
    }

    /// <summary>
    /// Looks up the camera behaviours by name, makes the intro hand over to the match camera when
    /// it completes, zeroes both score cards and stores the simulation and match that the rest of
    /// this class reads. It also marks the intro as unfinished, and the skip indicator receives
    /// that value until ShowMenu sets it back to true.
    /// </summary>
    public void Visualization_SetUpHUD(ISimulation lSimulation, Match lMatch)
    {
      m_Celebehaviour = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("Celebration") as CameraBehaviour_Celebration;
      m_IntroBehaviour = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("Intro") as CameraBehaviour_Intro;
      m_ReplayBehaviour = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("ReplayCam") as CameraBehaviour_Replay;

      //detect portrait devices
      float ratio = (float)Screen.width / (float)Screen.height;
      // A width-to-height ratio below 0.55 picks the tall-screen camera. A 1080x2340 portrait
      // screen gives about 0.46 and gets it, while 1080x1920 gives 0.5625 and keeps the standard
      // camera.
      if (ratio < 0.55f) //tall phones
      {
        m_MatchCam = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("MatchPerspective9.19") as CameraBehaviour_MatchCam; //change camera
      }
      else
      {
        m_MatchCam = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("MatchPerspective") as CameraBehaviour_MatchCam;
      }

      m_IntroBehaviour.OnCompleteBehaviour = m_MatchCam;
      m_MatchCam.SetInput(lMatch.Input);

      m_IntroFinished = false;
      m_SkipIndicator.Setup(this);
      m_PlayerAScore.OnScoreChanged(0);
      m_PlayerBScore.OnScoreChanged(0);
      m_Simulation = lSimulation;
      m_Match = lMatch;
    }

    public void Visualization_TeamData(Teams.TeamData lTeamDataA, System.Collections.Generic.ICollection<Visual.Puck> lTeamAPucks, int lTeamAID, string lTeamAKit,
                                       Teams.TeamData lTeamDataB, System.Collections.Generic.ICollection<Visual.Puck> lTeamBPucks, int lTeamBID, string lTeamBKit)
    {
      m_TeamDataA = lTeamDataA;
      m_TeamAPucks = lTeamAPucks;
      m_TeamDataB = lTeamDataB;
      m_TeamBPucks = lTeamBPucks;
      m_TeamAID = lTeamAID;
      m_TeamAKit = lTeamAKit;
      m_TeamBID = lTeamBID;
      m_TeamBKit = lTeamBKit;
    }

    /// <summary>
    /// Needs Setup to have created m_MatchmakingTileController first. It also passes the opponent
    /// to the lineup display under the pre-match UI, searching inactive children too.
    /// </summary>
    public void Visualization_PlayerDetailsReceived(Multiplayer.LobbyPlayer lLocalPlayer, Multiplayer.LobbyPlayer lOpponentPlayer)
    {
      m_MatchmakingTileController.SetupPlayerDetails(lLocalPlayer, lOpponentPlayer);
      m_PreMatchUI.GetComponentInChildren<UILineupDisplay>(true).SetupOpponentMatchmakingTile(lOpponentPlayer);
    }

    /// <summary>
    /// Arms skipping only when a skip callback is given. It records the current phase as both
    /// current and previous, so the first turn plays no banner for the phase the match started in.
    /// </summary>
    public void Visualization_BeginMatchIntro(System.Action lSkipCallback)
    {
      m_SkipCallback = lSkipCallback;

      if (m_SkipCallback != null)
        m_AbleToSkip = true;
      else
        m_AbleToSkip = false;

      m_TweenController.PlayTweenGroupForward("HUDButtons", false, true);
      m_TweenController.PlayTweenGroupForward("PlayerNames", false, true);

      m_CurrentMatchPhase = m_Match.CurrentPhase;
      m_PreviousMatchPhase = m_Match.CurrentPhase;
    }

    public void Visualization_EndMatchIntro()
    {
      FinishSkip();
    }

    public void Visualization_SelectedPuckChanged(Visual.Puck lPuck)
    {
      m_Celebehaviour.SetActivePuck(lPuck);
      m_MatchCam.SelectedPuckChanged(lPuck);
    }

    /// <summary>
    /// Clears the goal letters, skip indicator and replay prompt before showing the full-time
    /// prompt, then plays the final whistle and stops the crowd cheer.
    /// </summary>
    public void Visualization_MatchEnded()
    {
      m_HideDuringReplay.SetActive(true);
      HideGoalLetters();
      m_SkipIndicator.ShowSkipIndicator(UISkipIndicator.eSkipState.Hidden, m_IntroFinished);

      if (m_ReplayPrompt != null)
        m_ReplayPrompt.HideImmediate();

      DisplayFullTimeChange();
      m_FinalWhistle.Play(null);

      SingletonMonoBehaviour<CrowdController>.Instance.StopCheer();
    }

    /// <summary>
    /// Shows the HUD first if it is not active, since ShowMenu resets all displays, then points the
    /// time warning at whichever side is about to shoot.
    /// </summary>
    public void Visualization_ReadyForKickoff()
    {
      // Show HUD if it isn't already
      if(!IsScreenActive)
      {
        ShowMenu();
      }
      
      m_WhistleSound.Play();

      m_TimeWarning.SwitchToActivePlayer(m_Match.ShotPlayer.PlayerID == m_Match.LocalPlayer, 0.0f);
    }

    /// <summary>
    /// A turn that follows a goal skips the phase banner, turn prompts and active-team switch and
    /// only clears m_GoalScored, which leaves the goal display in place. Skipping is disarmed on
    /// every turn either way.
    /// </summary>
    public void Visualization_TurnStart()
    {
      if (IsScreenActive)
        PromptPlayerInfo();

      // If a goal has been scored this turn then we don't need to re-do this now
      if (!m_GoalScored)
      {
        DisplayGameStateChange();

        // The local shooter's prompt is always the A prompt. For example, if the local player is B
        // and B shoots, m_PlayerATurnPrompt still gets the message, with id A.
        if (m_Match.ShotPlayer.PlayerID == m_Match.LocalPlayer)
        {
          m_PlayerATurnPrompt.OnTurnChangeMessage(Match.PlayerID.A);
          m_PlayerBTurnPrompt.ResetTweenOnGoalScored();
        }
        else
        {
          m_PlayerBTurnPrompt.OnTurnChangeMessage(Match.PlayerID.B);
          m_PlayerATurnPrompt.ResetTweenOnGoalScored();
        }

        m_CurrentPlayer = m_Match.ActivePlayer;

        SetActiveTeam();
        ToggleTimerFlash(false);
      }
      else
      {
        m_GoalScored = false;
      }
      m_AbleToSkip = false;
    }

    public void Visualization_ShotConfirm()
    {
      m_PlayerInfo.OnSelectedPuckChanged(null);
      m_MatchCam.SelectedPuckChanged(null);
    }

    /// <summary>
    /// Only the first goal event of a turn acts; later ones are dropped until
    /// Visualization_TurnStart clears m_GoalScored. The effect colour is the TeamA palette entry
    /// when the local player scored and TeamB otherwise, matching the local-left layout.
    /// </summary>
    public void Visualization_GoalScored(Match.PlayerID lPlayerID, int lPlayerAScore, int lPlayerBScore)
    {
      if (!m_GoalScored)
      {
        m_ScoredID = lPlayerID;
        m_GoalScored = true;
        m_ButtonsEnabled = false;

        m_PlayerATurnPrompt.ResetTweenOnGoalScored();
        m_PlayerBTurnPrompt.ResetTweenOnGoalScored();

        Color lGoalScoredEffectColour;
        if (lPlayerID == m_Match.LocalPlayer)
          lGoalScoredEffectColour = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour("TeamA");
        else
          lGoalScoredEffectColour = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour("TeamB");

        m_GoalLetters.SetLabelColor(lGoalScoredEffectColour);

        // Update score UI
        Visualization_UpdatePlayerScoreDisplay(m_Match.LocalPlayer, lPlayerAScore, lPlayerBScore);
        // Show Goal Effect

        m_GoalLetters.Show("GOAL!", lGoalScoredEffectColour);

        m_GoalSound.Play();

        if (SingletonMonoBehaviour<CrowdController>.Instance != null)
        {
          SingletonMonoBehaviour<CrowdController>.Instance.StopCrowd();
          SingletonMonoBehaviour<CrowdController>.Instance.StartCheer();
        }

        if (SingletonMonoBehaviour<GameController>.Instance)
        {
          SingletonMonoBehaviour<GameController>.Instance.MusicController.Play("Goal");
        }
      }
    }

    /// <summary>
    /// Puts the local player's score on the A card. With the local player as B and scores A=2, B=1,
    /// the A card shows 1 and the B card shows 2.
    /// </summary>
    public void Visualization_UpdatePlayerScoreDisplay(Match.PlayerID lLocalPlayer, int lPlayerAScore, int lPlayerBScore)
    {
      // Update score UI
      m_PlayerAScore.OnScoreChanged(lLocalPlayer == Match.PlayerID.A ? lPlayerAScore : lPlayerBScore);
      m_PlayerBScore.OnScoreChanged(lLocalPlayer == Match.PlayerID.A ? lPlayerBScore : lPlayerAScore);

    }

    /// <summary>
    /// Unlike Visualization_UpdatePlayerScoreDisplay, this passes the scores straight through with
    /// no local-player swap.
    /// </summary>
    public void Visualization_UpdateFTUXScoreDisplay(int lPlayerAScore, int lPlayerBScore)
    {
      // Update score UI
      m_PlayerAScore.OnScoreChanged(lPlayerAScore);
      m_PlayerBScore.OnScoreChanged(lPlayerBScore);
    }

    /// <summary>
    /// Replaces any earlier skip callback, clearing it when none is given. It then starts the
    /// celebration camera, hides m_HideDuringReplay and shows the scorer prompt for the puck.
    /// </summary>
    public void Visualization_CelebrationsStart(Visual.Puck lActivePuck, System.Action lSkipCallback)
    {
      if (lSkipCallback != null)
      {
        m_SkipCallback = lSkipCallback;
        m_AbleToSkip = true;
      }
      else
      {
        m_SkipCallback = null;
        m_AbleToSkip = false;
      }

      m_Celebehaviour.BeginUse();

      HideGoalLetters();
      m_HideDuringReplay.SetActive(false);
      m_ButtonsEnabled = false;
      m_TweenController.SetToEnd(15);
      
      PromptScorerInfo(true, lActivePuck);
    }

    public void Visualization_CelebrationEnd()
    {
      PromptScorerInfo(false, null);
      SetReplayButtonsVisible(false);
    }

    /// <summary>
    /// Arms skipping the same way as the celebration start. The replay camera gets the puck, the
    /// simulation ball and the side that scored, and follows the ball's transform.
    /// </summary>
    public void Visualization_ReplayStart(Visual.Puck lActivePuck, Visual.Ball lBall, System.Action lSkipCallback)
    {
      if (lSkipCallback != null)
      {
        m_SkipCallback = lSkipCallback;
        m_AbleToSkip = true;
      }
      else
      {
        m_SkipCallback = null;
        m_AbleToSkip = false;
      }

      m_ReplayBehaviour.BeginUse(lActivePuck, lBall.SimulationBall, m_ScoredID);
      m_ReplayBehaviour.SetReplayTarget(lBall.transform);

      if (m_ReplayPrompt != null)
        m_ReplayPrompt.Show("R", string.Empty);
    }

    /// <summary>
    /// Restores the HUD inside the transition's first delegate, finishing with the skip reset and
    /// the match camera, and only then calls OnCovered. The second delegate only forwards to
    /// OnComplete.
    /// </summary>
    public void Visualization_ReplayEnd(System.Action OnCovered, System.Action OnComplete)
    {
      SingletonMonoBehaviour<Transitions>.Instance.PlayTransition(Transitions.eTransitionTypes.HexSheet,
              delegate ()
              {
                if (m_ReplayPrompt != null)
                  m_ReplayPrompt.HideImmediate();

                m_HideDuringReplay.SetActive(true);
                m_TweenController.PlayTweenGroupForward("HUDButtons", false, true);
                m_ButtonsEnabled = true;

                m_SkipIndicator.ShowSkipIndicator(UISkipIndicator.eSkipState.Hidden, m_IntroFinished);

                SetActiveTeam(false);
                ToggleTimerFlash(false);

                m_PlayerATurnPrompt.OnTurnChangeMessage(m_Match.ShotPlayer.PlayerID);
                m_PlayerBTurnPrompt.OnTurnChangeMessage(m_Match.ShotPlayer.PlayerID);

                FinishSkip();

                if(m_MatchCam != null)
                  m_MatchCam.BeginUse();

                if (OnCovered != null)
                  OnCovered();
              },
              delegate ()
              {
                if (OnComplete != null)
                  OnComplete();
              }
            );
    }

    /// <summary>
    /// Setting Show skips the first-tap stage, so one local tap now skips straight away.
    /// </summary>
    public void Visualization_OpponentSkip()
    {
      m_PlayerSkippedState = eSkipState.Show;
      m_SkipIndicator.ShowSkipIndicator(UISkipIndicator.eSkipState.RemoteSkipped, m_IntroFinished);
    }
    /// <summary>
    /// Only moves Hidden or Show to Skipped, and does not call the skip callback; a state already
    /// at Skipped is left as it is.
    /// </summary>
    public void Visualization_IntroTimeout()
    {
      switch (m_PlayerSkippedState)
      {
      case eSkipState.Hidden:
      case eSkipState.Show:
        m_SkipIndicator.ShowSkipIndicator(UISkipIndicator.eSkipState.LocalSkipped, false);
        m_PlayerSkippedState = eSkipState.Skipped;
        break;
      }
    }

    public void Visualization_TutorialTurnEnd()
    {
      HideGoalLetters();

      if (SingletonMonoBehaviour<CrowdController>.Instance != null)
      {
        SingletonMonoBehaviour<CrowdController>.Instance.StartCrowd();
        SingletonMonoBehaviour<CrowdController>.Instance.StopCheer();
      }
      if (SingletonMonoBehaviour<GameController>.Instance)
      {
        SingletonMonoBehaviour<GameController>.Instance.MusicController.Stop();
      }
    }

    /// <summary>
    /// Localises the stage's heading and instruction and passes true as the third argument for
    /// stages that are not shooting. The finger-drag animation starts at the puck's simulation
    /// position converted to world space.
    /// </summary>
    public void Visualization_DisplayTutorialMessage(bool lShow, FtuxController.FtuxStage lFtuxStage, IPuck lPuck)
    {
      if (lShow)
      {
        Tutorial.ShowPromptMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lFtuxStage.PromptHeading), SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lFtuxStage.InstructionPrompt), !lFtuxStage.Shooting);
        Tutorial.PlayWorldFingerDrag(lPuck.Position.ToWorldSpaceVector3() , lFtuxStage.FingerDrag);
      }
      else
      {
        Tutorial.Hide();
      }
    }

    /// <summary>
    /// Searches this screen's active children for the message on each call and does nothing when
    /// none is found.
    /// </summary>
    public void Visualisation_DisplayWaitingForOpponent(bool lShow)
    {
      UIWaitingForOpponentMessage messageToShow = transform.GetComponentInChildren<UIWaitingForOpponentMessage>();

      if (messageToShow != null)
      {
        if (lShow) {
          messageToShow.Activate();
        } else {
          messageToShow.Deactivate();
        }
      }
    }

    public void Visualisation_DisplayHighPingWarning()
    {
      UIHighPingWarning messageToShow = transform.GetComponentInChildren<UIHighPingWarning>();
      messageToShow.Activate();
    }
    #endregion


    /// <summary>
    /// Builds the tile controller over the local and opponent tiles; this must happen before player
    /// details arrive.
    /// </summary>
    public override void Setup(UI lUI)
    {
      m_MatchmakingTileController = new MatchmakingTileController(m_PlayerTile, m_OpponentTile);
    }


    #region Private Methods

    private void PromptPlayerInfo()
    {
      m_IdentityInfo.ShowTeamInfo(m_Match.ShotPlayer.PlayerID);
    }

    /// <summary>
    /// The prompt stays hidden when lShow is false or no puck is given. Otherwise the team name and
    /// badge come from m_CurrentPlayer, set at the last turn start, and the scorer name comes from
    /// the puck's team data.
    /// </summary>
    private void PromptScorerInfo(bool lShow, Visual.Puck lScorerPuck = null)
    {
      if(m_ScorerTeamBadge != null)
        m_ScorerTeamBadge.TrySetup();

      m_ScorerPromptObject.SetActive(lShow);

      string lTeamName = string.Empty;
      if (lScorerPuck != null && lShow)
      {
        if (m_CurrentPlayer == Match.PlayerID.A)
        {
          lTeamName = m_TeamDataA.TeamName;
          if (m_ScorerTeamBadge != null)
            m_ScorerTeamBadge.SetBadge(m_TeamAID, m_TeamAKit);
        }
        else
        {
          lTeamName = m_TeamDataB.TeamName;
          if (m_ScorerTeamBadge != null)
            m_ScorerTeamBadge.SetBadge(m_TeamBID, m_TeamBKit);
        }

        // If the team name was changed / set as the default name for randomised 'Royal's team names; format it with either the player or opponent name
        if (lTeamName.Contains("Royal"))
          m_ScorerTeamLabel.text = (m_CurrentPlayer == m_Match.LocalPlayer ? m_PlayerTile.PlayerName : m_OpponentTile.PlayerName) + " F.C.";
        else
          m_ScorerTeamLabel.text = lTeamName;

        m_ScorerNameLabel.text = lScorerPuck.TeamData.DisplayName;

        m_TweenController.Reset("ScorerTeamPrompt");
        m_TweenController.PlayTweenGroupForward("ScorerTeamPrompt", false, true);

        m_TweenController.Reset("ScorerNamePrompt");
        m_TweenController.PlayTweenGroupForward("ScorerNamePrompt", false, true);
      }
      else
      {
        m_ScorerPromptObject.SetActive(false);
      }
    }

    /// <summary>
    /// Plays the local side's active tween forward and the other side's in reverse, based on the
    /// shooter. Passing false for isSwitching, as after a replay, leaves the time warning as it is.
    /// </summary>
    private void SetActiveTeam(bool isSwitching = true)
    {
      if (m_Match.ShotPlayer.PlayerID == m_Match.LocalPlayer)
      {
        m_TweenController.PlayTweenGroupForward("PlayerOneActive", false, true);
        m_TweenController.PlayTweenGroupReverse("PlayerTwoActive", false, true);
        if (isSwitching)
          m_TimeWarning.SwitchToActivePlayer(true, 0);
      }
      else
      {
        m_TweenController.PlayTweenGroupForward("PlayerTwoActive", false, true);
        m_TweenController.PlayTweenGroupReverse("PlayerOneActive", false, true);
        if (isSwitching)
          m_TimeWarning.SwitchToActivePlayer(false, 0);
      }
    }

    /// <summary>
    /// Uses the same fixed-point conversion and format as ShowMenu, but rewrites the label only
    /// when the whole-second value changes, for example from 61 to 60 seconds, not every frame.
    /// </summary>
    private void UpdateMatchTimeText()
    {
      if (m_Simulation != null && m_Simulation.SimulationState == SimulationState.Simulating) //only while game is active
      {
        if (m_Match != null && m_MatchTimerLabel != null)
        {

          m_StringBuilder.Length = 0; //reset stringbuilder

          long Whole_One = 65536; //65536 is Fix.Whole_One;
          int timeInSec = (int)(m_Match.RemainingTime.rawValue * (1.0 /Whole_One));

          if (m_OldMatchTimeSecs != timeInSec)
          {
            m_OldMatchTimeSecs = timeInSec;
            if (timeInSec > 0)
            {
              m_StringBuilder.AppendFormat("{0}:{1:D2}", (int)(timeInSec / 60f), (int)(timeInSec % 60f));
            } 
            else
            {
              m_StringBuilder.AppendFormat("0:00");
            }

            m_MatchTimerLabel.text = m_StringBuilder.ToString();
          }
        }
      }
    }

    /// <summary>
    /// The fill is remaining time over full time, clamped to 0..1: 3 of 10 seconds gives 0.3, which
    /// reaches the 0.3 limit and starts the flash once, guarded by m_FlashToggled. While the
    /// opponent is active the bar is forced full, so it never starts the flash, but the time
    /// warning still gets the real fraction.
    /// </summary>
    public void UpdateTimers(float lTimeRemaining, float lTimeFull)
    {
      if (m_Match != null && m_Match.ShotPlayer != null)
      {
        float lPercentageRemaining = Mathf.Clamp01(lTimeRemaining / lTimeFull);
        
        m_TimeBar.fillAmount = lPercentageRemaining;

        if (m_Match.ActivePlayer != m_Match.LocalPlayer)
          m_TimeBar.fillAmount = 1f;

        if (m_TimeBar.fillAmount <= 0.3f && !m_FlashToggled)
          ToggleTimerFlash(true);

        m_TimeWarning.SetTimeBar(lPercentageRemaining);
      }
    }

    /// <summary>
    /// Ignores taps while a transition is playing. A first tap in Hidden shows the prompt; a second
    /// tap in Show runs and clears the callback and moves to Skipped. Taps in Skipped do nothing
    /// until FinishSkip.
    /// </summary>
    private void UpdateSkipPrompt()
    {
      if (m_AbleToSkip && !SingletonMonoBehaviour<Transitions>.Instance.IsTransitioning)
      {
        if (Input.GetMouseButtonDown(0))
        {

          switch (m_PlayerSkippedState)
          {
            case eSkipState.Hidden:
              {
                m_PlayerSkippedState = eSkipState.Show;
                m_SkipIndicator.ShowSkipIndicator(UISkipIndicator.eSkipState.DelayPassed, m_IntroFinished);
                break;
              }
            case eSkipState.Show:
              {
                m_SkipIndicator.ShowSkipIndicator(UISkipIndicator.eSkipState.LocalSkipped, m_IntroFinished);
                if (m_SkipCallback != null)
                {
                  m_SkipCallback();
                  m_SkipCallback = null;
                }
                m_PlayerSkippedState = eSkipState.Skipped;
                break;
              }
          }
        }
      }
    }

    /// <summary>
    /// Acts only when the value differs from the last one shown, so repeated calls with the same
    /// second restart nothing. It hides the match clock while counting; ShowMenu shows it again and
    /// zeroes the count.
    /// </summary>
    private void UpdateCountdown(int lTime)
    {
      if (lTime != m_CountdownCount)
      {
        m_MatchTimerLabel.gameObject.SetActive(false);

        m_TweenController.Reset("Countdown");
        m_TweenController.PlayTweenGroupForward("Countdown", false, true);
        m_CountdownLabel.text = lTime.ToString();
        m_CountdownCount = lTime;
      }
    }


    /// <summary>
    /// Turning the flash on plays only the shooter's timer tween, using the first timer when the
    /// local player shoots. Turning it off stops both tweens and sets each sprite back to its
    /// tween's start colour. m_FlashToggled records the result for UpdateTimers.
    /// </summary>
    private void ToggleTimerFlash(bool lToggle)
    {
      if (lToggle)
      {
        if (m_Match.ShotPlayer.PlayerID == m_Match.LocalPlayer && m_PlayerOneTimer != null)
        {
          m_PlayerOneTimer.GetComponent<TweenColor>().PlayForward();
        }
        else if (m_PlayerTwoTimer != null)
        {
          m_PlayerTwoTimer.GetComponent<TweenColor>().PlayForward();
        }
      }
      else
      {
        if (m_PlayerOneTimer != null)
        {
          m_PlayerOneTimer.GetComponent<TweenColor>().enabled = false;
          m_PlayerOneTimer.GetComponent<TweenColor>().ResetToBeginning();
          m_PlayerOneTimer.color = m_PlayerOneTimer.GetComponent<TweenColor>().from;
        }

        if (m_PlayerTwoTimer != null)
        {
          m_PlayerTwoTimer.GetComponent<TweenColor>().enabled = false;
          m_PlayerTwoTimer.GetComponent<TweenColor>().ResetToBeginning();
          m_PlayerTwoTimer.color = m_PlayerTwoTimer.GetComponent<TweenColor>().from;
        }
      }
      m_FlashToggled = lToggle;
    }

    private void SetPreMatchLineupName(string lDisplayName)
    {
      // Labels the opponent lineup tile with the name followed by F.C.
      m_OpponentLineupTile.SetPlayerNameLabel(string.Format("{0} F.C.", lDisplayName));
    }

    /// <summary>
    /// Any key or mouse button press in this frame hides the identity markers.
    /// </summary>
    private void UpdateIdentifiablePlayerScreenHideCheck()
    {
      if (Input.anyKeyDown)
        HidePlayerIdentities();
    }
    #endregion

    #region Helper Methods

    private void HideGoalLetters()
    {
      m_GoalLetters.Hide();
    }

    private void SetReplayButtonsVisible(bool lValue)
    {
      // Shows or hides the m_HideDuringReplay group and sets the buttons flag to match.
      m_HideDuringReplay.SetActive(lValue);
      m_ButtonsEnabled = lValue;
    }

    private const int NUDGE_PROMPT_TWEENGROUP = 31;
    private const int NUDGE_PROMPT_REVERSE_TWEENGROUP = 32;

    /// <summary>
    /// True between Visualization_TimersStart and Visualization_TimersStop, so the stop tweens play
    /// only once per start.
    /// </summary>
    private bool m_TimerActive;

    /// <summary>
    /// Fills the bar, then shows the shot label and stopwatch when the local player is active and
    /// the nudge label otherwise.
    /// </summary>
    public void Visualization_TimersStart()
    {
      m_TimerActive = true;
      m_TweenController.PlayTweenGroupForward(NUDGE_PROMPT_TWEENGROUP, false, true);

      m_TimeBar.fillAmount = 1;
      m_TimeBarShotLabel.enabled = m_Match.ActivePlayer == m_Match.LocalPlayer;
      m_TimeBarNudgeLabel.enabled = m_Match.ActivePlayer != m_Match.LocalPlayer;
      m_StopWatch.gameObject.SetActive(m_TimeBarShotLabel.enabled);
    }

    /// <summary>
    /// Fades the time warning on every call, but reverses the prompt tweens only if the timers were
    /// started.
    /// </summary>
    public void Visualization_TimersStop()
    {
      m_TimeWarning.FadeOut();

      if (!m_TimerActive)
        return;

      m_TimerActive = false;
      m_TweenController.PlayTweenGroupReverse(NUDGE_PROMPT_TWEENGROUP, false, true);
      m_TweenController.PlayTweenGroupForward(NUDGE_PROMPT_REVERSE_TWEENGROUP, false, true);
    }

    private void DisplayGameStateChange()
    {
      m_CurrentMatchPhase = m_Match.CurrentPhase;

      // The banner only plays when the phase has changed. ShowMenu resets the previous phase to
      // Normal, so a match that is already in brivirix shows the banner again.
      if (m_CurrentMatchPhase != m_PreviousMatchPhase)
      {

        // For any phase other than BriviRix or SuddenDeath this stays empty, and both labels get
        // that empty text while the mode prompt still plays.
        string lPhaseText = string.Empty;
        switch (m_CurrentMatchPhase)
        {
          case Match.Phase.BriviRix:
            {
              m_TweenController.Reset("SuddenDeath");
              // When no LocalisationManager instance exists, the text falls back to a fixed
              // English string; the same applies to Sudden Death and Full Time below.
              lPhaseText = SingletonMonoBehaviour<LocalisationManager>.Instance != null ? SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.BriviRix) : "BriviRix";

              SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogMatch_BriviRix();

              break;
            }
          case Match.Phase.SuddenDeath:
            {
              m_TweenController.PlayTweenGroupForward("SuddenDeath", false, true);
              lPhaseText =
                  SingletonMonoBehaviour<LocalisationManager>.Instance != null ? SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.SuddenDeath) : "Sudden Death";

              SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogMatch_SuddenDeath();

              break;
            }
        }

        m_BriviRixBannerLabel.text = lPhaseText;

        m_MatchStateLabel.text = lPhaseText;

        m_TweenController.Reset("PlayerNames");
        m_TweenController.PlayTweenGroupForward("MatchModePrompt", false, true);

        m_PreviousMatchPhase = m_CurrentMatchPhase;
      }
    }

    /// <summary>
    /// Makes the state label's parent fully visible and moves it to x = 0, keeping the label's
    /// current y, before playing the full-time tween and hiding the identity markers.
    /// </summary>
    private void DisplayFullTimeChange()
    {
      m_MatchStateLabel.transform.parent.GetComponent<UIWidget>().alpha = 1;
      m_MatchStateLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance != null ? SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FullTime) : "Full Time";
      m_MatchStateLabel.transform.parent.position = new Vector2(0, m_MatchStateLabel.transform.position.y);
      m_TweenController.PlayTweenGroupForward("FullTimePrompt", false, true);

      m_IdentityInfo.ToggleMarkerObjects(false);
    }

    void HidePlayerIdentities()
    {
      m_IdentityInfo.ToggleMarkerObjects(false);
    }

    /// <summary>
    /// Resets local skip progress to Hidden and passes m_IntroFinished along to the indicator.
    /// </summary>
    private void FinishSkip()
    {
      m_PlayerSkippedState = eSkipState.Hidden;
      m_SkipIndicator.ShowSkipIndicator(UISkipIndicator.eSkipState.Hidden, m_IntroFinished);
    }

    public void PlayGroupControllerTween(string lTweenName, System.Action<int, string, TweenGroupController.Direction> lOnComplete=null)
    {
      m_TweenController.PlayTweenGroupForward(lTweenName);
    }
    /// <summary>
    /// Starts the group, then adds lOnComplete to the controller's finish event; nothing here
    /// removes the handler afterwards.
    /// </summary>
    public void PlayGroupControllerTween(int lTweenIndex, System.Action<int, string, TweenGroupController.Direction> lOnComplete = null)
    {
      m_TweenController.PlayTweenGroupForward(lTweenIndex);
      m_TweenController.OnTweenGroupFinished += lOnComplete;
    }

    public void ResetGroupControllerTween(int lTweenIndex)
    {
      m_TweenController.Reset(lTweenIndex);
    }

    public void SetGroupControllerTweenToEnd(int lTweenIndex)
    {
      m_TweenController.SetToEnd(lTweenIndex);
    }

    /// <summary>
    /// Does nothing until a match is set. When shown, the lineup is always the opponent's: a local
    /// A player sees team B's pucks, formation and data, and a local B player sees team A's.
    /// </summary>
    public void TogglePerMatchUI(bool lToggle)
    {
      if(m_Match != null)
      {
        m_PreMatchUI.SetActive(lToggle);

        if (lToggle)
        {
          if (m_Match.LocalPlayer == Match.PlayerID.A)
          {
            m_PreMatchUI.GetComponentInChildren<UILineupDisplay>(true).ShowLineup(m_TeamBPucks, m_Simulation.TeamBFormation, m_TeamDataB);
          }
          else
          {
            m_PreMatchUI.GetComponentInChildren<UILineupDisplay>(true).ShowLineup(m_TeamAPucks, m_Simulation.TeamAFormation, m_TeamDataA);
          }
        }
      }
    }

    #endregion

  }

}
