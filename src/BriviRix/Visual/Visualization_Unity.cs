/*
 * Drives the Unity presentation of a puck match from simulation and match events: it builds the
 * scene objects, forwards state to the HUD, camera, crowd and transitions, and shows input
 * feedback on the pucks. Load must run first; it creates the inactive match root, the ball and
 * both teams' pucks as the team asset bundles arrive, and reports completion only once both teams
 * and the level step are done. After that, the IVisualization and IVisualizationSimulation event
 * methods look pucks up by ID in the two team lists and call into them and the HUD. Timed effects
 * run as coroutines on a hidden MonoBehaviour, because this class is not a component. Subscribers
 * to the public events are told about intro, kickoff, celebration, replay, transition, simulation
 * end and resync moments.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BrivaRo;
using BrivaRo.Metrics;
using BriviRix.Multiplayer;
using BriviRix.Visual;

namespace BriviRix.Visual
{
public class Visualization_Unity : IVisualization, IVisualizationSimulation
{
    /// <summary>
    /// Empty component that exists only to host coroutines such as LockInNudges_Async, since a
    /// plain class cannot start them.
    /// </summary>
    private class CoroutineRunner : MonoBehaviour { }
    private CoroutineRunner m_CoroutineRunner;

    //-----------------------------------------------------------------------
    // IVisualization
    //-----------------------------------------------------------------------
    #region IVisualization
    public ICollection<Puck> TeamAPucks { get; private set; }
    /// <summary>
    /// Both team lists start as empty arrays, so the loops over them do nothing before loading and
    /// never meet a null collection; OnAssetBundleLoaded replaces each with five pucks.
    /// </summary>
    public ICollection<Puck> TeamBPucks { get; private set; }

    /// <summary>
    /// Held from Load until OperationDone sees every loading step finished, then invoked once and
    /// cleared.
    /// </summary>
    private System.Action m_OnLoadedCallback;
    private System.Action m_OnCameraIntroBegin;

    /// <summary>
    /// Events raised at fixed points in the match flow; each is checked for null before raising, so
    /// having no subscribers is allowed.
    /// </summary>
    public event System.Action OnBeginIntro;
    public event System.Action<Match.PlayerID> OnCelebrationStart;
    public event System.Action OnCelebrationEnd;
    public event System.Action<bool> OnTransitionCovered;
    public event System.Action OnReplayEnd;
    public event System.Action OnReadyForKickOff;
    public event System.Action OnSimulationEnd;
    public event System.Action OnEndResync;

    private Transform m_MatchObjectsRoot;
    private BriviRix.Teams.TeamData m_TeamDataA;
    private BriviRix.Teams.TeamData m_TeamDataB;
    public BriviRix.Teams.TeamData TeamDataA { get { return m_TeamDataA; } }
    public BriviRix.Teams.TeamData TeamDataB { get { return m_TeamDataB; } }
    
    private Puck m_ActivePuck;
    private Ball m_BallObject;
    private LookingForOpponentScreen m_LookingForOpponentScreen;
    /// <summary>
    /// Last countdown value written to the rejoin label, so the label is rebuilt only when the
    /// whole-second value changes; it starts at 0.
    /// </summary>
    private int m_LastRejoinLabelUpdateSeconds;
    /// <summary>
    /// Seconds the rejoin countdown starts from; Event_UpdateRejoinTimer subtracts the elapsed
    /// resync time from it.
    /// </summary>
    private const int AVERAGE_RESYNC_DURATION = 40;

    private GameHUDController m_GameHUDController;
    private BriviRix.Multiplayer.LobbyPlayer m_LocalPlayer;
    private BriviRix.Multiplayer.LobbyPlayer m_OpponentPlayer;

    /// <summary>
    /// One completion flag per asynchronous loading step; _Count sizes the flag array, so a new
    /// step added before _Count is waited for automatically.
    /// </summary>
    private enum LoadingOps
    {
        Level = 0, // assume in progress
        TeamA,
        TeamB,
        _Count,
    };
    private bool[] m_LoadingOps = new bool[(int) LoadingOps._Count];

    private Match.PlayerID m_LocalPlayerID;

    public Visualization_Unity()
    {
        // Fill arrays
        TeamAPucks = new Puck[0];
        TeamBPucks = new Puck[0];

        // Create a runner obj
        var go = new GameObject("Runner");
        // The runner lives on its own GameObject until Load re-parents it under the match root.
        m_CoroutineRunner = go.AddComponent<CoroutineRunner>();
    }

    ~Visualization_Unity()
    {
        
    }

    /// <summary>
    /// Starts loading and returns at once; the team bundles and the finish step report back through
    /// callbacks, and lOnComplete fires after all three LoadingOps flags are set. Each player-ID
    /// array must hold at least five entries, one per puck.
    /// </summary>
    public void Load( ISimulation lSimulation, Match lMatch, MatchSocket lMatchSocket, Team lTeamA, Team lTeamB, int[] lTeamAPlayerIds, int[] lTeamBPlayerIds, string lTeamAKit, string lTeamBKit, int lTeamAEventLevel, int lTeamBEventLevel, System.Action lOnComplete )
    {
        // reset op array:
        m_LoadingOps = new bool[(int) LoadingOps._Count];

        // callback:
        m_OnLoadedCallback = lOnComplete;

        // Make a container for all our viz objects
        m_MatchObjectsRoot = new GameObject("MatchObjects").transform;
        m_MatchObjectsRoot.position = Vector3.zero;
        m_MatchObjectsRoot.rotation = Quaternion.identity;
        m_MatchObjectsRoot.localScale = Vector3.one;
        // The root stays inactive while pucks are attached, so nothing in the match shows until
        // the finish callback switches it on.
        m_MatchObjectsRoot.gameObject.SetActive(false);

        // Transfer background coroutine obj to match root
        m_CoroutineRunner.transform.parent = m_MatchObjectsRoot;

        // Instantiate all match objects:
        m_BallObject = Ball.Create( lSimulation.Ball );
        m_BallObject.transform.parent = m_MatchObjectsRoot;

        // The bool passed as lBlue is true for the team that belongs to the local player, and it
        // sets how that team's pucks are created.
        TeamAssetBundles.Instance.LoadOpponentTeam(
            lTeamA.ClubAssetName + "_players",
            (BrivaRo.FFBundleManager.AssetBundleLoadedArgs lArgs) => OnAssetBundleLoaded(lArgs, lMatch, lSimulation, LoadingOps.TeamA, lMatch.LocalPlayer == Match.PlayerID.A, lTeamAPlayerIds, lTeamAKit, lTeamAEventLevel)
        );

        TeamAssetBundles.Instance.LoadOpponentTeam(
            lTeamB.ClubAssetName + "_players",
            (BrivaRo.FFBundleManager.AssetBundleLoadedArgs lArgs) => OnAssetBundleLoaded(lArgs, lMatch, lSimulation, LoadingOps.TeamB, lMatch.LocalPlayer == Match.PlayerID.B, lTeamBPlayerIds, lTeamBKit, lTeamBEventLevel)
        );

        // When loading finishes, both teams' data, pucks, club IDs and kits go to the HUD, the
        // root is shown, and the Level step is marked done.
        TeamAssetBundles.Instance.LoadOpponentFinish(() =>
        {
            m_GameHUDController.Visualization_TeamData(m_TeamDataA, TeamAPucks, lTeamA.ClubId, lTeamAKit, m_TeamDataB, TeamBPucks, lTeamB.ClubId, lTeamBKit);
            m_MatchObjectsRoot.gameObject.SetActive(true);
            OperationDone(LoadingOps.Level);
        });

        m_GameHUDController = SingletonMonoBehaviour<UI>.Instance.GetScreen<GameHUDController>();
        m_GameHUDController.Visualization_SetUpHUD(lSimulation, lMatch);
        Event_RefreshHUD(lMatch);
        m_LocalPlayerID = lMatch.LocalPlayer;

        // The camera and the corner flags are both oriented from whether the local player is side
        // A.
        SingletonMonoBehaviour<CameraController>.Instance.TrySetStartingFlipOnMatchCamera(m_LocalPlayerID == Match.PlayerID.A);
        CheckForFlippedCornerFlags(m_LocalPlayerID == Match.PlayerID.A);
    }

    /// <summary>
    /// Resets the flags to identity first, so repeated calls never pile up rotations; when the flag
    /// is false the pivot is then turned 180 degrees about Y. If no "FlagsPivot" object exists,
    /// nothing happens.
    /// </summary>
    void CheckForFlippedCornerFlags(bool lIsTrueLocalPlayer)
    {
        GameObject cornerFlags = null; 
        cornerFlags = GameObject.Find("FlagsPivot");
        if (cornerFlags != null)
        {
            cornerFlags.transform.rotation = Quaternion.identity;
        }

        if (!lIsTrueLocalPlayer && cornerFlags != null)
        {
            cornerFlags.transform.Rotate(new Vector3(0, 180f, 0));
        }
    }
    
    public void Unload()
    {
        // Tell team assets to unload opponent team, will already unload local
        TeamAssetBundles.Instance.UnloadAllOpponents();
        
        // Delete any vis objects
        if( m_MatchObjectsRoot != null )
        {
            // Destroying the root also removes the ball, every puck and the coroutine runner,
            // because Load and OnAssetBundleLoaded parent them all under it.
            Object.Destroy( m_MatchObjectsRoot.gameObject );
            m_MatchObjectsRoot = null;
        }
    }
    
    /// <summary>
    /// Handles one team's bundle: it stores the bundle's "Team" asset as that team's data, then
    /// creates five pucks bound to the matching simulation pucks.
    /// </summary>
    void OnAssetBundleLoaded(BrivaRo.FFBundleManager.AssetBundleLoadedArgs lArgs, Match lMatch, ISimulation lSimulation, LoadingOps lOp, bool lBlue, int[] lPlayerIds, string lKitName, int lEventLevel)
    {
        // we know this is ready to use
        AssetBundle assetBundle = lArgs.loadedBundle.m_AssetBundle;

        // Setup team data, literally puck models and colour stuff
        BriviRix.Teams.TeamData teamData = assetBundle.LoadAsset<BriviRix.Teams.TeamData>("Team");
        // Any op other than TeamA stores its data into team B's slot.
        if( lOp == LoadingOps.TeamA )
        {
            m_TeamDataA = teamData;
        }
        else
        {
            m_TeamDataB = teamData;
        }

        IPuck[] simPucks = lSimulation.Pucks.ToArray();

        List<Puck> pucks = new List<Puck>();

        // Simulation pucks are assumed to be ordered with team A at indices 0 to 4 and team B at 5
        // to 9. For example, team B with i = 2 uses simPucks[7] together with lPlayerIds[2].
        int pidOffset = lOp == LoadingOps.TeamA ? 0 : 5;

        for( int i = 0; i < 5; ++i )
        {
            // Get player's puck
            IPuck simPuck = simPucks[ pidOffset ];

            // is it our local player?
            int playerId = lPlayerIds[ i ];
            // Local ownership comes from the simulation puck's owner, not from the team being
            // loaded.
            bool isLocalPuck = lMatch.LocalPlayer == simPuck.PlayerId;

            // Instantiate puck
            Puck puck = Puck.CreatePuck(simPuck, lBlue, lEventLevel);

            // Setup 
            puck.Init( simPuck, lSimulation, teamData, playerId, lKitName, this, m_BallObject, isLocalPuck, lEventLevel );

            // Manual attach
            puck.transform.parent = m_MatchObjectsRoot;

            ++pidOffset;

            pucks.Add( puck );
        }

        // Pucks are only published for TeamA or TeamB, and this happens after all five exist, so
        // lookups never see a half-built list.
        if( lOp == LoadingOps.TeamA )
        {
            TeamAPucks = pucks;
        }
        else if( lOp == LoadingOps.TeamB )
        {
            TeamBPucks = pucks;
        }

        OperationDone( lOp );
    }

    /// <summary>
    /// Sets the step's flag and returns while any flag is still false; on the call that completes
    /// the set, the load callback runs and is cleared. Any later call finds it null and does
    /// nothing.
    /// </summary>
    void OperationDone( LoadingOps lOp )
    {
        m_LoadingOps[ (int) lOp ] = true;

        foreach( var op in m_LoadingOps )
        {
            // Early exit while any step is unfinished.
            if( !op ) return;
        }
        
        // fire callback
        if( m_OnLoadedCallback != null )
        {
            m_OnLoadedCallback();
            m_OnLoadedCallback = null;
        }
    }

    public void PlayerDetailsReceived(LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer)
    {
        m_GameHUDController.Visualization_PlayerDetailsReceived(lLocalPlayer, lOpponentPlayer);
    }

    /// <summary>
    /// Puck positions are forced to match the simulation only when OnBeginIntro has subscribers,
    /// right before that event is raised.
    /// </summary>
    public void Event_BeginMactchIntro(  System.Action lOnCovered, System.Action lOnComplete, System.Action lSkipIntro = null )
    {
        if (OnBeginIntro != null)
        {
            // Force positions of all pucks to sync with Simulation
            ForceUpdateMatchObjectPositionsFromSimulation();
            OnBeginIntro();
        }

        CameraBehaviour_Intro intro = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("Intro") as CameraBehaviour_Intro;
        intro.PlayIntro(lOnCovered, lOnComplete);

        if(GameController.Instance != null)
        {
            GameController.Instance.MusicController.Stop(false);
        }

        // The explicit bool conversion uses Unity's object test, which also treats a destroyed
        // CrowdController as absent.
        if((bool) CrowdController.Instance)
        {
            CrowdController.Instance.StartCrowd();
        }

        FenmevoMetrics.Instance.LogMatch_IntroStarted();
        m_GameHUDController.Visualization_BeginMatchIntro( lSkipIntro );
    }
    
    public void Event_IntroTimeout()
    {
        m_GameHUDController.Visualization_IntroTimeout();
    }

    public void Event_EndMatchIntro()
    {
        m_GameHUDController.Visualization_EndMatchIntro();
    }

    public void Event_SkipActiveIntro()
    {
        CameraBehaviour_Intro intro = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("Intro") as CameraBehaviour_Intro;
        intro.SkipIntro();

        m_GameHUDController.Visualization_ShowMenu();
    }

    /// <summary>
    /// An unknown ID logs an error and leaves the previous active puck in place; otherwise the puck
    /// and the HUD are both told about the new selection.
    /// </summary>
    public void Event_SetActivePuck( int lPuckID )
    {
        Puck puck = GetPuckFromID(lPuckID);
        if(puck == null)
        {
            Debug.LogError("[Visualization_Unity] Could not find active puck in visualization.");
            return;
        }
        else
        {
            // Keep track of puck
            m_ActivePuck = puck;

            // Poke events/HUD to inform of change
            m_ActivePuck.VisualisationEvent_OnSelectedPuckChanged( m_ActivePuck );
            m_GameHUDController.Visualization_SelectedPuckChanged( m_ActivePuck );
        }
    }

    /// <summary>
    /// A width-to-height ratio below 0.55 picks the tall-phone camera. For example, 1080x2340 gives
    /// about 0.46 and uses "MatchPerspective9.19", while 1080x1920 gives 0.5625 and uses
    /// "MatchPerspective".
    /// </summary>
    public void SetMatchCamActive()
    {
        // We want a specific cam for tall phones with 9:19 ratio
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        if( aspectRatio < 0.55f )
        {
            SingletonMonoBehaviour<CameraController>.Instance.BeginUse( "MatchPerspective9.19", true );
        }
        else
        {
            SingletonMonoBehaviour<CameraController>.Instance.BeginUse( "MatchPerspective", true );
        }       
    }

    public void Event_ReadyForKickoff()
    {
        // intro done
        m_GameHUDController.Visualization_ReadyForKickoff();

        // Snaps pucks and ball to the simulation after the HUD update and before OnReadyForKickOff
        // is raised.
        ForceUpdateMatchObjectPositionsFromSimulation();

        if (OnReadyForKickOff != null)
        {
            OnReadyForKickOff();
        }
    }

    public void Event_TurnStart()
    {
        m_GameHUDController.Visualization_TurnStart();
    }

    public void Event_UpdateTimers( float lTimeRemaining, float lTimeFull )
    {
        m_GameHUDController.UpdateTimers( lTimeRemaining, lTimeFull );
    }

    public void Event_ShotConfirm()
    {
        m_GameHUDController.Visualization_ShotConfirm();
    }

    public void Event_SkipIntroEntirely()
    {
        SetMatchCamActive();
        m_GameHUDController.Visualization_ShowMenu();
    }
    
    public void Event_BeginMatchEnd( System.Action lOnComplete )
    {
        Debug.Log("[Visualization_Unity]::Event_BeginMatchEnd");
        m_GameHUDController.Visualization_MatchEnded();
        
        FenmevoMetrics.Instance.LogMatch_TimeUpStart();

        // Switches to the standard match camera if another behaviour is in use, so the cast below
        // finds a CameraBehaviour_MatchCam whose match-end sequence receives lOnComplete.
        if(!(SingletonMonoBehaviour<CameraController>.Instance.CurrentBehaviour is CameraBehaviour_MatchCam))
        {
            SingletonMonoBehaviour<CameraController>.Instance.BeginUse("MatchPerspective", false);
        }
        CameraBehaviour currentCB = SingletonMonoBehaviour<CameraController>.Instance.CurrentBehaviour;
        (currentCB as CameraBehaviour_MatchCam).PlayMatchEnd( lOnComplete );
    }

    public void Event_UpdateFTUXScored( int lPlayerAScore, int lPlayerBScore)
    {
        m_GameHUDController.Visualization_UpdateFTUXScoreDisplay( lPlayerAScore, lPlayerBScore );
    }

    public void Event_GoalScored( Match.PlayerID lPlayer, int lPlayerAScore, int lPlayerBScore )
    {
        // The metric's flag is true when the scorer is not the local player.
        FenmevoMetrics.Instance.LogMatch_Goal(lPlayer != m_LocalPlayerID);
        m_GameHUDController.Visualization_GoalScored( lPlayer, lPlayerAScore, lPlayerBScore );
    }

    public void Event_PlayersCelebrate( Match.PlayerID lScoringPlayer )
    {
        if (OnCelebrationStart != null)
        {
            OnCelebrationStart(lScoringPlayer);
        }
    }
    
    public void Event_DisplayWaitingForOpponent( bool lShow )
    {
        m_GameHUDController.Visualisation_DisplayWaitingForOpponent( lShow );
    }
    #endregion

    /// <summary>
    /// Teleports every non-null puck to its simulation position with override set, then moves the
    /// ball the same way.
    /// </summary>
    void ForceUpdateMatchObjectPositionsFromSimulation()
    {
        foreach( var puck in TeamAPucks )
        {
            if( puck == null ) continue;
            puck.UpdatePositionFromSimulation(lOverride:true);
        }

        foreach( var puck in TeamBPucks )
        {
            if( puck == null ) continue;
            puck.UpdatePositionFromSimulation(lOverride:true);
        }

        m_BallObject.UpdatePositionFromSimulation();
    }

    /// <summary>
    /// Searches team A and then team B in a straight line, returning the first puck with a matching
    /// PuckId, or null when neither team has it, including before loading.
    /// </summary>
    Puck GetPuckFromID(int lPuckID)
    {
        // Search team A
        foreach( var puck in TeamAPucks )
        {
            if( puck == null ) continue;
            if( puck.PuckId == lPuckID )
            {
                return puck;
            }
        }

        // Search team B
        foreach( var puck in TeamBPucks )
        {
            if(puck == null)    continue;
            if( puck.PuckId == lPuckID )
                return puck;
        }
        return null;
    }

    #region IVisualizationSimulation
    /// <summary>
    /// Only the local player's team gets feedback. If that player is the active one, its pucks show
    /// the active state; otherwise they show the nudge state. Effects are cleared first in both
    /// cases, and the HUD timers start unless suppressed.
    /// </summary>
    public void Event_BeginReadInput( Match.PlayerID lLocalPlayer, Match.PlayerID lActivePlayer, bool lSuppressTimers = false)
    {
        var teamPucks = (lLocalPlayer == Match.PlayerID.A) ? TeamAPucks : TeamBPucks;
        if(lLocalPlayer == lActivePlayer)
        {
            // active, recognise puck
            foreach(var puck in teamPucks )
            {
                puck.ClearEffects();
                puck.DisplayActive();    
            }
        }
        else
        {
            foreach(var puck in teamPucks )
            {
                puck.ClearEffects();
                puck.DisplayNudge();
            }
        }

        if( !lSuppressTimers )
        {
            m_GameHUDController.Visualization_TimersStart();
        }
    }

    public void Event_EndReadInput( bool lSuppressTimers = false)
    {
        foreach(var puck in TeamAPucks)
        {
            puck.ClearEffects();
        }
        foreach( var puck in TeamBPucks)
        {
            puck.ClearEffects();
        }

        if( !lSuppressTimers )
        {
            m_GameHUDController.Visualization_TimersStop();
        }
    }

    /// <summary>
    /// Clears effects on every puck, then shows the shot on the shooting puck as a locked preview,
    /// so the player sees their shot straight away before the turn is resolved.
    /// </summary>
    public void Event_LatencyMask(Player.Shot lTakenShot)
    {
        int pid = lTakenShot.Puck.PuckId;
        Puck puck = GetPuckFromID(pid);
        if(puck == null)
        {
            Debug.LogError("[Visualization_Unity] Could not find puck ID to apply shot to.");
            return;
        }
        else
        {
            foreach(var p in TeamAPucks)
                p.ClearEffects();
            foreach(var p in TeamBPucks)
                p.ClearEffects();
            

            // Apply shot
            puck.InputShot(lTakenShot.Force, /*lLocked:*/true, /*lForceUpdate:*/false, /*lPreview:*/true);
        }
    }

    /// <summary>
    /// Each missing puck ID becomes a zero-direction nudge, and the stagger runs in warning mode
    /// with an empty callback.
    /// </summary>
    public void Event_DisplayMissingNudgeWarning( int[] lMissingNudges )
    {
        // Flash the nudges to confirm which are missing
        NudgeData[]  nudges = new NudgeData[ lMissingNudges.Length ];
        for( int i = 0; i < lMissingNudges.Length; ++i )
        {
            nudges[i] = new NudgeData( lMissingNudges[i], BriviRix.FixedMath.FpVector2.zero );
        }
        m_CoroutineRunner.StartCoroutine( LockInNudges_Async( nudges, true, () => { } ) );
    }
    
    /// <summary>
    /// If a shot is given but its puck is not found, the method returns before the sequence starts
    /// and before the HUD confirm, so lCallback is never invoked.
    /// </summary>
    public void Event_LockInNudges( ShotData lShotData, NudgeData[] lNudgeData, System.Action lCallback )
    {
        if( lShotData != null )
        {
            // Feedback to refl the player that shot will be taken
            Puck puck = GetPuckFromID( lShotData.PuckId );
            if( puck == null )
            {
                Debug.LogError("[Visualization_Unity] Could not find puck ID to apply shot to.");
                return;
            }
            else
            {
                puck.InputShot( lShotData.Force, /*lLocked:*/true, /*lForceUpdate:*/false, /*lPreview:*/true );
            }
        }

        // Start a sequence
        m_CoroutineRunner.StartCoroutine( LockInNudges_Async( lNudgeData, false, lCallback ) );

        // Do HUD stuff
        Event_ShotConfirm();
    }

    /// <summary>
    /// A null array is treated as empty and null entries are skipped. Each puck that is found
    /// flashes and then waits 0.05 s, and a final 0.5 s wait comes before the callback. For
    /// example, three found nudges give 0.15 s plus 0.5 s, so 0.65 s before lCallback runs.
    /// </summary>
    private IEnumerator LockInNudges_Async( NudgeData[] lNudgeData, bool lWarning, System.Action lCallback )
    {
        lNudgeData = (lNudgeData == null) ? new NudgeData[0] : lNudgeData;

        // Staggered lock-in for juice
        foreach( var lNudge in lNudgeData )
        {
            if(lNudge == null)  continue;

            // Feedback to refl the player that shot will be taken
            Puck puck = GetPuckFromID( lNudge.PuckId );
            if( puck == null )
            {
                Debug.LogError("[Visualization_Unity] Trying to apply nudge to puck ID that does not exist.");
            }
            else
            {
                // Flash relevant puck
                if(lWarning)
                {
                    puck.FlashNudgeWarning();
                }
                else
                {
                    puck.NudgeFlash();
                }
                // The stagger wait applies only to pucks that were found, so a missing ID adds no
                // delay.
                yield return new WaitForSeconds( 0.05f );
            }
        }

        // After, delay on user visibility
        yield return new WaitForSeconds( 0.5f );

        // callback
        if(lCallback != null)
            lCallback();
    }

    /// <summary>
    /// Clears effects on all pucks, then starts the shot animation if there is a shot and a nudge
    /// animation for each non-null nudge. A null shot means the turn has only nudges.
    /// </summary>
    public void Event_BeginAnimTurn( ShotData lShotData, NudgeData[] lNudgeData )
    {
        // clear all vfx
        foreach( var puck in TeamAPucks )
        {
            puck.ClearEffects();
        }
        foreach( var puck in TeamBPucks )
        {
            puck.ClearEffects();
        }
        
        // Egg if null shot == nudge turn
        if( lShotData != null )
        {       
            Puck puck = GetPuckFromID( lShotData.PuckId );
            if( puck == null )
            {
                Debug.LogError("[Visualization_Unity] Could not find puck ID to animate for shot.");
            }
            else
            {
                puck.BeginAnimShot( lShotData.Force );
            }
        }

        // Unlike LockInNudges_Async, this loop does not replace a null array with an empty one.
        foreach( var nudge in lNudgeData )
        {
            if(nudge == null)   continue;

            Puck puck = GetPuckFromID( nudge.PuckId );
            if(puck == null)
            {
                Debug.LogError("[Visualization_Unity] Could not find puck ID to animate for shot.");
            }
            else
            {
                puck.BeginAnimNudge( nudge.NormalisedDirection );
            }
        }
    }
    
    /// <summary>
    /// Passes the nudge direction and release state to the matching puck; an unknown ID logs an
    /// error and changes nothing.
    /// </summary>
    public void Event_InputNudge( Player.Nudge lNudge, bool lReleased )
    {
        Puck puck = GetPuckFromID(lNudge.Puck.PuckId);
        if(puck == null)
        {
            Debug.LogError("[Visualization_Unity] Could not find puck ID to apply nudge to.");
            return;
        }
        else
        {
            puck.InputNudge( lNudge.NormalisedDirection, lReleased );
        }
    }

    /// <summary>
    /// Resets input and hides the shot indicator on every puck of both teams.
    /// </summary>
    public void Event_ClearInput()
    {
        foreach(var puck in TeamAPucks)
        {
            puck.InputClear();
            puck.HideShotIndicator();
        }
        foreach(var puck in TeamBPucks)
        {
            puck.InputClear();
            puck.HideShotIndicator();
        }
    }
    
    public void Event_HideShotIndicators()
    {
        foreach(var puck in TeamAPucks)
        {
            puck.HideShotIndicator();
        }
        foreach(var puck in TeamBPucks)
        {
            puck.HideShotIndicator();
        }
    }

    /// <summary>
    /// Every puck except the target has its indicator hidden, and this runs before the null check,
    /// so an unknown ID still hides all indicators before the error is logged. The shot is shown
    /// unlocked, with lPreview passed through.
    /// </summary>
    public void Event_InputShot( Player.Shot lShotPreviewData, bool lPreview )
    {
        // Get the puck being applied to
        Puck puck = GetPuckFromID(lShotPreviewData.Puck.PuckId);


        foreach(var p in TeamAPucks)
        {
            if( puck == p )
                continue;
            p.HideShotIndicator();
        }
        foreach(var p in TeamBPucks)
        {
            if( puck == p )
                continue;
            p.HideShotIndicator();
        }

        // Apply
        if(puck == null)
        {
            Debug.LogError("[Visualization_Unity] Could not find puck ID to apply shot to.");
            return;
        }
        else
        {
            puck.InputShot( lShotPreviewData.Force, /*lLocked:*/false, /*lForceUpdate:*/false, lPreview );
        }
    }

    /// <summary>
    /// Registers the ball and every puck with the simulation and with this visualization;
    /// Event_DetachCallbacks undoes exactly the same set, so the two are meant to be called as a
    /// pair over the same puck lists.
    /// </summary>
    public void Event_AttachCallbacks(ISimulation lSimulation)
    {
        m_BallObject.RegisterISimulationCallbacks();

        foreach( var puck in TeamAPucks )
        {
            puck.RegisterISimulationCallbacks(lSimulation);
            puck.RegisterVisualisationCallbacks( this );
        }
        foreach( var puck in TeamBPucks )
        {
            puck.RegisterISimulationCallbacks(lSimulation);
            puck.RegisterVisualisationCallbacks( this );
        }
    }
    public void Event_DetachCallbacks(ISimulation lSimulation)
    {
        m_BallObject.UnRegisterISimulationCallbacks();

        foreach( var puck in TeamAPucks )
        {
            puck.UnRegisterISimulationCallbacks(lSimulation);
            puck.UnRegisterVisualisationCallbacks( this );
        }
        foreach( var puck in TeamBPucks )
        {
            puck.UnRegisterISimulationCallbacks(lSimulation);
            puck.UnRegisterVisualisationCallbacks( this );
        }
    }

    public void Event_OnSimulationEnd()
    {
        if (OnSimulationEnd != null)
        {
            OnSimulationEnd();
        }
    }

    public void Event_RefreshHUD(Match lMatch)
    {
        m_GameHUDController.Visualization_UpdatePlayerScoreDisplay( lMatch.LocalPlayer, lMatch.PlayerAScore, lMatch.PlayerBScore );
    }

    public void Event_OpponentSkip()
    {
        m_GameHUDController.Visualization_OpponentSkip();
    }

    /// <summary>
    /// The points are copied into a new list, and ToList copies them again before they reach the
    /// line renderer.
    /// </summary>
    public void Event_InputBallSimulatePreview(List<Vector3> ballPoints)
    {
        List<Vector3> simulateBallPoints = new List<Vector3>();
        simulateBallPoints.AddRange(ballPoints);
        m_BallObject.ShotPreviewLineRenderer.SetPoints(simulateBallPoints.ToList());
    }

    public void Event_InputPuckSimulatePreview(int lPuckID, List<Vector3> lPucksPoints)
    {
        List<Vector3> simulateLPucksPoints = new List<Vector3>();
        simulateLPucksPoints.AddRange(lPucksPoints);
        // The result of the ID lookup is used directly, so the puck ID must exist.
        GetPuckFromID(lPuckID).ShotPreviewLineRenderer.SetPoints(simulateLPucksPoints.ToList());
    }

    /// <summary>
    /// Hides the preview line on every puck and on the ball.
    /// </summary>
    public void Event_StopPreviewSimulationInput()
    {
        foreach(var puck in TeamAPucks)
            puck.ShotPreviewLineRenderer.Hide();

        foreach(var puck in TeamBPucks)
            puck.ShotPreviewLineRenderer.Hide();

        m_BallObject.ShotPreviewLineRenderer.Hide();
    }

    public void Event_BeginResync()
    {
    }

    public void Event_EndResync()
    {
    }

    public void Event_BeginRejoin()
    {
        m_LookingForOpponentScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<LookingForOpponentScreen>();
        m_LookingForOpponentScreen.ShowMenu();
        m_LookingForOpponentScreen.SwitchMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.RejoiningMatch));
    }

    /// <summary>
    /// Shows the time left as 40 minus the elapsed seconds, truncated. For example, 12.7 s gives 28
    /// and the plural text, 39.2 s gives 1 and the singular text, and 40 s or more gives 0 or less
    /// and the please-wait text.
    /// </summary>
    public void Event_UpdateRejoinTimer( float lCurrentResyncDuration )
    {
        int roundSecs = AVERAGE_RESYNC_DURATION - (int) lCurrentResyncDuration;
        // Because the stored value starts at 0, a first call that already computes 0 does not
        // rewrite the label.
        if(m_LastRejoinLabelUpdateSeconds != roundSecs)
        {
            m_LastRejoinLabelUpdateSeconds = roundSecs;
            var localisedText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Seconds);
            
            if (roundSecs == 1)
            {
                localisedText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Second);
            } 
            else if (roundSecs <= 0 )
            {
                localisedText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.PleaseWait);
            }
            
            // The countdown line goes under the rejoining message, with the number given as the
            // format argument of the chosen localised text.
            m_LookingForOpponentScreen.SwitchMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.RejoiningMatch) + "\r\n" + string.Format(localisedText, roundSecs));
        }
    }

    /// <summary>
    /// Hides the same screen Event_BeginRejoin showed, fetched again, and then raises OnEndResync.
    /// </summary>
    public void Event_EndRejoin()
    {
        m_LookingForOpponentScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<LookingForOpponentScreen>();
        m_LookingForOpponentScreen.HideMenu();

        if (OnEndResync != null)
        {
            OnEndResync();
        }
    }

    /// <summary>
    /// Plays the hex transition. While the screen is covered, the HUD celebration starts for the
    /// active puck, a metric records whether the celebrating puck belongs to the opponent, and
    /// lOnCovered runs; lOnComplete runs when the transition leaves.
    /// </summary>
    public void Event_ReplayCelebrationStart( System.Action lOnCovered, System.Action lOnComplete, System.Action lSkipReplay )
    {
        SingletonMonoBehaviour<Transitions>.Instance.PlayTransition(Transitions.eTransitionTypes.HexSheet, 
        () => 
        {
            m_GameHUDController.Visualization_CelebrationsStart( m_ActivePuck, lSkipReplay );
            FenmevoMetrics.Instance.LogMatch_Celebration(m_ActivePuck.PlayerId != m_LocalPlayerID);

            if( lOnCovered != null ) lOnCovered();
        }, 
        () =>
        {
            // on out
            if( lOnComplete != null ) lOnComplete();
        });   
    }
    /// <summary>
    /// While covered, the HUD celebration ends, the crowd cheer stops, OnCelebrationEnd is raised
    /// and then lOnCovered runs; lOnComplete runs on the way out.
    /// </summary>
    public void Event_ReplayCelebrationEnd( System.Action lOnCovered, System.Action lOnComplete )
    {
        SingletonMonoBehaviour<Transitions>.Instance.PlayTransition(Transitions.eTransitionTypes.HexSheet, 
        () => 
        {
            m_GameHUDController.Visualization_CelebrationEnd();
            if((bool) CrowdController.Instance)
            {
                CrowdController.Instance.StopCheer();
            }

            if (OnCelebrationEnd != null)
                OnCelebrationEnd();

            if( lOnCovered != null ) lOnCovered();

        }, 
        () =>
        {
            // on out
            if( lOnComplete != null ) lOnComplete();
        });   
    }
    /// <summary>
    /// Raises OnTransitionCovered with false here, where the tutorial paths pass true, and then
    /// passes control to the caller's callbacks.
    /// </summary>
    public void Event_ReplayTransition( System.Action lOnCovered, System.Action lOnComplete )
    {
       SingletonMonoBehaviour<Transitions>.Instance.PlayTransition(Transitions.eTransitionTypes.HexSheet, 
       () => 
       {
           // Callback
           if (OnTransitionCovered != null)
           {
               OnTransitionCovered(false);
           }
           // Give to external fnc
           if( lOnCovered != null ) lOnCovered();
       }, 
       () =>
       {
           // on out
           if( lOnComplete != null ) lOnComplete();
       });   
    }
    public void Event_StartReplay( System.Action lSkipReplay )
    {
        // The replay is built around the last puck set by Event_SetActivePuck and the ball.
        m_GameHUDController.Visualization_ReplayStart( m_ActivePuck, m_BallObject, lSkipReplay );
    }
    
    public void Event_ReplayGoal( bool lActive )
    {
        m_BallObject.ReplayGoal( lActive );
    }

    /// <summary>
    /// Stops the music and restarts the crowd before handing the replay end to the HUD, then raises
    /// OnReplayEnd.
    /// </summary>
    public void Event_ReplayEnd( System.Action OnCovered, System.Action OnComplete )
    {
        if(GameController.Instance != null)
        {
            GameController.Instance.MusicController.Stop(false);
        }

        if((bool) CrowdController.Instance)
        {
            CrowdController.Instance.StartCrowd();
        }

        m_GameHUDController.Visualization_ReplayEnd( OnCovered, OnComplete );  

        if (OnReplayEnd != null)
        {
            OnReplayEnd();
        }
    }

    /// <summary>
    /// Like the match intro, but it first hides the loading screen, uses the tutorial camera intro,
    /// raises OnTransitionCovered(true) while covered, and shows the HUD menu before lOnComplete.
    /// </summary>
    public void Event_BeginTutorialIntro(System.Action lOnComplete)
    {
        // Tell loading screen we are finished loading
        GameController.Instance.HideLoadingScreen();

        // Force positions of all pucks to sync with Simulation
        if (OnBeginIntro != null)
        {
            // Force positions of all pucks to sync with Simulation
            ForceUpdateMatchObjectPositionsFromSimulation();
            OnBeginIntro();
        }

        CameraBehaviour_Intro intro = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("Intro") as CameraBehaviour_Intro;
        intro.PlayTutorialIntro( 
        ()=> 
        {
            // Callback
            if (OnTransitionCovered != null)
            {
                OnTransitionCovered(true);
            }
        },
        () => 
        {
            m_GameHUDController.Visualization_ShowMenu();
            if( lOnComplete != null ) 
            {
                lOnComplete();
            }
        } );

        // Stop music in bg
        if(GameController.Instance != null)
        {
            GameController.Instance.MusicController.Stop(false);
        }

        // Start crowd bg
        if(CrowdController.Instance != null)
        {
            CrowdController.Instance.StartCrowd();
        }

        // HUD
        m_GameHUDController.Visualization_BeginMatchIntro(null);
    }

    /// <summary>
    /// With lOnCover, the message appears only after a full hex transition: during the cover,
    /// OnTransitionCovered(true) is raised, the HUD ends the tutorial turn and lOnCover runs.
    /// Without lOnCover, the message appears at once. When lShow is false, the HUD gets false with
    /// null stage and puck.
    /// </summary>
    public void Event_DisplayTutorialMessage( bool lShow, FtuxController.FtuxStage lFtuxStage, IPuck lPuck, System.Action lOnCover = null )
    {
        if(lShow)
        {
            // Fade out things, particularaly shot meters hiding when turn ends
            if(lOnCover != null)
            {
                SingletonMonoBehaviour<Transitions>.Instance.PlayTransition( Transitions.eTransitionTypes.HexSheet, 
                ()=> 
                {    
                    // Callback
                    if (OnTransitionCovered != null)
                    {
                        OnTransitionCovered(true);
                    }

                    m_GameHUDController.Visualization_TutorialTurnEnd();
                    lOnCover();
                }, 
                ()=> 
                {    
                    m_GameHUDController.Visualization_DisplayTutorialMessage( lShow, lFtuxStage, lPuck );
                });
            }
            else
            {
                m_GameHUDController.Visualization_DisplayTutorialMessage( lShow, lFtuxStage, lPuck );
            }

        }
        else
        {
            m_GameHUDController.Visualization_DisplayTutorialMessage( false, null, null );
        }
    }
    #endregion
}
}
