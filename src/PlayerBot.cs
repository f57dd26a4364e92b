/*
 * Drives a computer-controlled team in a turn-based puck match. Each turn, TakeTurn rolls a
 * difficulty tier from league percentages and starts a shot coroutine on the MatchController. That
 * coroutine reads ball and puck positions, the penalty-box triggers and raycasts to choose
 * m_BotSelectedPuck and a target, and AttackingMovement or DefensiveMovement turns the target into
 * a force. DisplayShot then animates a charge-up on the force display, sometimes preceded by a
 * rewound fake charge on a random puck, and the completion callback hands the force to
 * ProcessTurnCallback. The bot's own goal lies on the positive-x side and the goal it attacks is
 * near x = -20; EndTurn stops both coroutines and the audio, while StartNudgeWindow and the skip
 * timer cover the time between turns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BrivaRo.Physics2D;

/// <summary>
/// Coroutines for this bot run on the MatchController singleton, so they are also stopped through
/// it; EndTurn does this with the handles kept in m_ShotCoroutine and m_DisplayRoutine.
/// </summary>
public class PlayerBot : PlayerBase
{
    //general settings for shots
    private static readonly FpVector2 m_AimForGoalThresholdPosition = new FpVector2(0.0f, 5.0f);
    /// <summary>
    /// The y value marks the sideline bands (|y| &gt; 10) and the x value marks the deep opposition
    /// end (x &lt; -15). IsBallByThePitchEdge accepts either condition, while
    /// ArePlayersByThePitchEdge requires both.
    /// </summary>
    private static readonly FpVector2 m_OnEdgeThresholdPosition = new FpVector2(-15.0f, 10.0f);
    /// <summary>
    /// Shot target near the goal the bot attacks. The shot code jitters it by up to ±1 in x and
    /// ±1.75 in y through m_AimForGoalRandomRange, then turns it into a contact point with
    /// CalculateAimingPoint.
    /// </summary>
    private static readonly FpVector2 m_GoalAimPosition = new FpVector2(-20.0f, 0.0f);
    private static readonly FpVector2 m_OwnGoalPosition01 = new FpVector2(20.0f, 3.0f);
    private static readonly FpVector2 m_OwnGoalPosition02 = new FpVector2(20.0f, -3.0f);
    /// <summary>
    /// Spot just in front of the bot's own goal at x = 20. Defensive branches send a puck here
    /// after ErrorRangeOnPosition adds up to ±1.25 on each axis, and the nudge code builds vectors
    /// for its first two pucks relative to it.
    /// </summary>
    private static readonly FpVector2 m_GoalkeeperPosition = new FpVector2(17.5f, 0.0f);
    /// <summary>
    /// Two clearing targets in the opposition corners. They pass through
    /// GetRandomSpotWithinRangeOfPosition with zero ranges, which returns them unchanged, and the
    /// shot code keeps whichever resulting contact point is nearer to the selected puck.
    /// </summary>
    private static readonly FpVector2 m_ClearBallPosition01 = new FpVector2(-19.0f, -10.0f);
    private static readonly FpVector2 m_ClearBallPosition02 = new FpVector2(-19.0f, 10.0f);
    /// <summary>
    /// Kick-off corner targets. A puck on the positive-y side aims at the y = -10 corner and a puck
    /// on the other side aims at y = 10, each with ±1 x and ±1.5 y jitter.
    /// </summary>
    private static readonly FpVector2 m_KickOffAimPosition01 = new FpVector2(-18.0f, -10.0f);
    private static readonly FpVector2 m_KickOffAimPosition02 = new FpVector2(-18.0f, 10.0f);
    /// <summary>
    /// Serves both as a target and as a threshold. Clearing checks treat a ball with x above 9 as
    /// deep in the bot's own half, and CanPlayerAimForGoal needs the ball below x = 9 (above -9 for
    /// opponents).
    /// </summary>
    private static readonly FpVector2 m_ClearBallAimPosition = new FpVector2(9.0f, 0.0f);
    /// <summary>
    /// Half-widths rather than a point: x and y give the ± jitter used for goal aims and for the
    /// own-box repositioning spot.
    /// </summary>
    private static readonly FpVector2 m_AimForGoalRandomRange = new FpVector2(1.0f, 1.75f);
    /// <summary>
    /// Half-widths of ±6 in x and ±10 in y around a repositioning target.
    /// </summary>
    private static readonly FpVector2 m_PlayerRepositionRandomRange = new FpVector2(6.0f, 10);
    private static readonly FpVector2 m_ClearShotRandomRange = new FpVector2(1.0f, 1.5f);
    /// <summary>
    /// IsBallUnclearable reports a ball with x &gt; -18 and |y| &lt; 3.25. GetPlayerWithAnAngle
    /// uses the same 3.25 to pick pucks outside that central strip.
    /// </summary>
    private static readonly FpVector2 m_UnclearableRange = new FpVector2(-18.0f, 3.25f);
    private static readonly FpValue m_ClearingRandomRange = new FpValue(0.1f);
    private IntelligenceLevel m_CurrentIntelLevel;
    /// <summary>
    /// Charge length in scaled seconds. ShowForceDisplay advances its timer by deltaTime times a
    /// random 1–2 speed, so the real charge lasts about 0.375 to 0.75 seconds; elapsed time divided
    /// by this value gives the 0–1 animation progress.
    /// </summary>
    private const float CHARGE_DURATION = 0.75f;
    /// <summary>
    /// Force cap for RandomShot. A longer vector is normalized and scaled to exactly 50.
    /// </summary>
    private const float MAX_SHOT_FORCE = 50.0f;
    /// <summary>
    /// Radius, in position units, inside which GetClosestPlayerWithinDistance keeps its pick before
    /// deferring to GetClosestPlayer.
    /// </summary>
    private const float DISTANCE_FROM_BALL = 15.0f;
    private const float CLOSEST_BALL_DISTANCE = 2.5f;
    /// <summary>
    /// Random nudge components are drawn from [-0.5, 0.5]. SetNudge normalizes the vector
    /// afterwards, so only its direction survives.
    /// </summary>
    private const float NUDGE_RANGE = 0.5f;
    /// <summary>
    /// Maximum ray distance for the line-of-sight and goal checks. A goal farther than 22.5 units
    /// from the ray origin counts as not hit.
    /// </summary>
    private const float RAYCAST_LENGTH = 22.5f;
    /// <summary>
    /// PlayerReachPosition stops simulating once the squared magnitude of 2·v falls to 0.095 or
    /// below, which is a speed of about 0.154 (sqrt(0.095) / 2).
    /// </summary>
    private const float EPSILON = 0.095f;
    /// <summary>
    /// Slack of 1.5 units for the defensive-side tests: a puck counts if its x is at least the
    /// ball's x − 1.5. The same constant is reused as the attacking m_ForcePercentage and as the
    /// rewind speed multiplier in the fake shots.
    /// </summary>
    private const float POSITION_LEEWAY = 1.5f;
    private const float ANGLE_LEEWAY = 3.5f;
    /// <summary>
    /// Jitter radius passed to GetPointOnBall and ErrorRangeOnPosition by all four tiers and the
    /// kick-off. The final branch of the Intermediate tier uses INTERMEDIATE_ERROR_MARGIN instead.
    /// </summary>
    private const float NOVICE_ERROR_MARGIN = 1.25f;
    private const float INTERMEDIATE_ERROR_MARGIN = 0.75f;
    private const float ADVANCED_ERROR_MARGIN = 0.35f;
    /// <summary>
    /// StartSkipOppertunity draws the skip delay from this 0.5–4 second float range.
    /// </summary>
    private const float BOT_SKIP_TIMER_MIN = 0.5f;
    private const float BOT_SKIP_TIMER_MAX = 4f;
    /// <summary>
    /// ShowForceDisplay waits at least a tenth of the turn time, and at most that plus 2 seconds,
    /// before charging.
    /// </summary>
    private const float PRE_SHOT_DELAY_RANGE = 2.0f;
    // Difficulty Settings
    private int m_AttackPriority;
    private int m_DefencePriority;
    /// <summary>
    /// SetupBot casts its integer argument to this enum, so the declared order maps 0 to Basic
    /// through 3 to Advanced. TakeTurn switches on the value to pick a shot coroutine.
    /// </summary>
    public enum IntelligenceLevel
    {
        Basic,
        Novice,
        Intermediate,
        Advanced
    }
    /// <summary>
    /// Handle of the shot coroutine running on the MatchController. The shot callback and EndTurn
    /// set it back to null, and the Intermediate and Advanced tiers replace it when they restart as
    /// a Basic shot.
    /// </summary>
    private Coroutine m_ShotCoroutine;
    /// <summary>
    /// Handle of the display coroutine that is currently running. When a fake shot completes, this
    /// is overwritten with the ShowForceDisplay coroutine, so EndTurn stops whichever stage is
    /// active.
    /// </summary>
    private Coroutine m_DisplayRoutine;
    /// <summary>
    /// Filled by AcquireTriggers: m_PenaltyBox belongs to the bot's team and m_OppositionBox to the
    /// other team. The box helpers dereference both, so AcquireTriggers must run first, as TakeTurn
    /// and StartNudgeWindow do.
    /// </summary>
    private PhysicsBox m_PenaltyBox;
    private PhysicsBox m_OppositionBox;

    //BotStuff
    private List<int> m_ShotChances = new List<int>();
    /// <summary>
    /// Puck chosen for the current shot. The shot coroutines set it, and AttackingMovement,
    /// DefensiveMovement, PlayerReachPosition and ShowForceDisplay read it instead of taking a puck
    /// argument, so it must be set before those run. EndTurn clears it.
    /// </summary>
    protected Puck m_BotSelectedPuck;
    /// <summary>
    /// Tier percentages reloaded from the league settings by GetIntelligenceLevel each time
    /// TakeTurn plays a bot move.
    /// </summary>
    private int BasicThreshold;
    private int NoviceThreshold;
    private int IntermediateThreshold;
    private int AdvancedThreshold;
    /// <summary>
    /// Set by SetupBot to the last MatchTeams entry that differs from m_PlayerTeam. The opposition
    /// checks read its pucks and its goal.
    /// </summary>
    private TeamController m_OppositionTeam;
    /// <summary>
    /// Set by StartSkipOppertunity and cleared by EndSkipOppertunity; Update invokes it when the
    /// timer runs out.
    /// </summary>
    private Action m_BotSkipCallback;
    /// <summary>
    /// Seconds left before Update fires the skip callback. Zero or less halts the countdown.
    /// </summary>
    private float m_SkipTimer = 3f;
    /// <summary>
    /// Written by MovementForce: 1.5 for attacking moves, or the length of the per-axis scale
    /// vector for defensive ones. ShowForceDisplay multiplies it by CHARGE_DURATION to decide how
    /// far the drawn force grows.
    /// </summary>
    private float m_ForcePercentage = 1f;
    /// <summary>
    /// Toggled from the debug menu registered in SetUpDebugUtils. When true, _PlayBasicShot skips
    /// its attacking branch.
    /// </summary>
    private bool m_MoveDefensively;
    /// <summary>
    /// Charge-up sound shared by ShowForceDisplay and the fake shots. CancelBotAudio stops it and
    /// nulls it, so the next charge asks AIController for a fresh source.
    /// </summary>
    private AudioSource m_ChargeupSource;
    /// <summary>
    /// Handle of the running shot coroutine, or null when no bot shot is pending.
    /// </summary>
    public Coroutine ShotCoroutine
    {
        get
        {
            return m_ShotCoroutine;
        }
    }

    /// <summary>
    /// Only forwards the id and name. Team, formation and intelligence come later from SetupBot.
    /// </summary>
    public PlayerBot(string lClientID, string lName)
        : base(lClientID, lName)
    {
    }

    /// <summary>
    /// Returns the level range AIController holds for the current league index. SetupBot uses it to
    /// generate the bot's random team.
    /// </summary>
    public Vector2 CalculateBotLevelRange(int lOverrideLeague = -1)
    {
        int currentIndex = LeagueConfigUtility.GetCurrentLeagueIndex();
        Vector2 levelRange = SingletonMonoBehaviour<AIController>.Instance.GetLeagueLevelRange(currentIndex);
        return levelRange;
    }

    // Used to setup the Bot with the proper levels and Commentators
    public void SetupBot(int lInteligenceLevel = -1, int lFormation = -1)
    {
        // Falls back to the second match team when no team was assigned.
        if (m_PlayerTeam == null)
        {
            m_PlayerTeam = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[1];
        }

        // Integer Random.Range excludes its upper bound, so any formation index from 0 to Count −
        // 1 can be chosen.
        Formation chosenFormation = SingletonMonoBehaviour<FormationController>.Instance.GetFormationFromList(UnityEngine.Random.Range(0, SingletonMonoBehaviour<FormationController>.Instance.FormationList.Count));
        Vector2 levelRange = CalculateBotLevelRange();

        PlayerDataPack lPlayerDataPack = new PlayerDataPack();
        // Builds a random team within the league range for the chosen formation. Its combined puck
        // stats are computed and stored in the pack before SetDataPack receives it.
        PlayerDataPack.CreateRandomGenericTeam(lPlayerDataPack, levelRange, chosenFormation);

        LevelStats levelStats = default(LevelStats);
        SingletonMonoBehaviour<TeamManagementController>.Instance.CalculateBotTeamPuckStats(ref levelStats, lPlayerDataPack.CardDataPackList);
        lPlayerDataPack.TeamStats = levelStats;

        SetDataPack(lPlayerDataPack);
        SetFormation(chosenFormation);

        SetUpDebugUtils();

        m_AttackPriority = 2;
        m_DefencePriority = 1;

        //Intelligence
        m_CurrentIntelLevel = lInteligenceLevel == -1 ? IntelligenceLevel.Advanced : (IntelligenceLevel)lInteligenceLevel;

        // With two match teams this picks the team that isn't the bot's; with more teams, the last
        // non-matching entry wins.
        for (int i = 0; i < SingletonMonoBehaviour<MatchController>.Instance.MatchTeams.Length; i++)
        {
            if (SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[i] != m_PlayerTeam)
            {
                m_OppositionTeam = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[i];
            }
        }

        //Ready
        SetReadyToPlay(true);
    }

    /// <summary>
    /// Runs the skip countdown after the base update. The callback fires on the frame the timer
    /// first reaches zero or below; after that the timer test fails, so it does not repeat until
    /// StartSkipOppertunity resets the timer.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (m_BotSkipCallback != null && m_SkipTimer > 0f)
        {
            m_SkipTimer -= Time.deltaTime;
            if (m_SkipTimer <= 0f)
            {
                m_BotSkipCallback();
            }
        }
    }

    /// <summary>
    /// Arms a random 0.5–4 second delay before the bot takes the skip.
    /// </summary>
    public override void StartSkipOppertunity(Action lSkipCallback)
    {
        m_SkipTimer = UnityEngine.Random.Range(BOT_SKIP_TIMER_MIN, BOT_SKIP_TIMER_MAX);
        m_BotSkipCallback = lSkipCallback;
    }

    /// <summary>
    /// Disarms the countdown so Update stops calling the callback.
    /// </summary>
    public override void EndSkipOppertunity()
    {
        m_SkipTimer = 0;
        m_BotSkipCallback = null;
    }

    /// <summary>
    /// The trigger boxes are found first because the shot coroutines query them. The base turn
    /// starts before the shot coroutine, and when MatchController.BotMoveStopped is set no shot
    /// coroutine starts.
    /// </summary>
    public override void TakeTurn(Action<ShotData> lOnShotTaken)
    {
        AcquireTriggers();
        base.TakeTurn(lOnShotTaken);

        //Start shot calculation
        if (!SingletonMonoBehaviour<MatchController>.Instance.BotMoveStopped)
        {
            //Work out the current intel level
            m_CurrentIntelLevel = GetIntelligenceLevel();

            // A kick-off uses its own routine whatever tier was just rolled.
            if (SingletonMonoBehaviour<MatchController>.Instance.IsKickOff)
            {
                m_ShotCoroutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(_PlayKickOffShot());
            }
            else
            {
                // The tier rolled above replaces the level set in SetupBot, so difficulty is
                // chosen afresh each turn.
                switch (m_CurrentIntelLevel)
                {
                    case IntelligenceLevel.Basic:
                        m_ShotCoroutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(_PlayBasicShot());
                        break;

                    case IntelligenceLevel.Novice:
                        m_ShotCoroutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(_PlayNoviceShot());
                        break;
                        
                    case IntelligenceLevel.Intermediate:
                        m_ShotCoroutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(_PlayIntermediateShot());
                        break;
                        
                    case IntelligenceLevel.Advanced:
                        m_ShotCoroutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(_PlayAdvancedShot());
                        break;
                }
            }
        }
    }
    #region ShotCalculation
    /// <summary>
    /// Acquire the trigger boxes for calculations.
    /// It can be improved by having references to the trigger boxes instead of calling an expensive FindObjectOfType
    /// </summary>
    private void AcquireTriggers()
    {
        //Get references to the penalty box and the opposition penalty box
        if (m_PenaltyBox == null || m_OppositionBox == null)
        {
            // Expects two NearMissTrigger objects and assigns them by comparing the first one's
            // Team with the bot's team. The lookup is skipped once both boxes are cached.
            NearMissTrigger[] nearMissTriggers = UnityEngine.Object.FindObjectsOfType<NearMissTrigger>();
            if (nearMissTriggers[0].Team == m_PlayerTeam.Team)
            {
                m_PenaltyBox = nearMissTriggers[0].TriggerBox;
                m_OppositionBox = nearMissTriggers[1].TriggerBox;
            }
            else
            {
                m_OppositionBox = nearMissTriggers[0].TriggerBox;
                m_PenaltyBox = nearMissTriggers[1].TriggerBox;
            }
        }
    }

    /// <summary>
    /// Stopping the coroutines here means a shot whose display has not finished never reaches
    /// ProcessTurnCallback. Audio is cancelled and the selected puck cleared, so the next turn
    /// starts from null.
    /// </summary>
    public override void EndTurn()
    {
        base.EndTurn();
        CancelBotAudio();
        m_BotSelectedPuck = null;
        if (m_ShotCoroutine != null)
        {
            SingletonMonoBehaviour<MatchController>.Instance.StopCoroutine(m_ShotCoroutine);
            m_ShotCoroutine = null;
        }
        if (m_DisplayRoutine != null)
        {
            SingletonMonoBehaviour<MatchController>.Instance.StopCoroutine(m_DisplayRoutine);
            m_DisplayRoutine = null;
        }
    }

    /// <summary>
    /// Kick-off routine: waits 0.1–1 seconds, picks a random puck that can see the ball, chooses an
    /// aim, then shows the shot.
    /// </summary>
    public IEnumerator _PlayKickOffShot()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1.0f));

        List<Puck> lTeamPucks = new List<Puck>(UserTeam.Players);
        // The integer range starts at 1, so the first puck in team order is excluded from this
        // first pick.
        int lRandomPuck = UnityEngine.Random.Range(1, lTeamPucks.Count);
        m_BotSelectedPuck = UserTeam.Players[lRandomPuck];
        try {
            // A puck that cannot see the ball is removed from the copy and another is drawn at
            // random. If the copy empties, the indexing throws, the catch logs the counts, and the
            // last examined puck stays selected.
            while (!CanSeePoint(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck))
            {
                // The copy starts in team order, so on the first pass the index drawn from
                // UserTeam.Players points at the same puck in the copy.
                lTeamPucks.RemoveAt(lRandomPuck);
                lRandomPuck = UnityEngine.Random.Range(0, lTeamPucks.Count);
                m_BotSelectedPuck = lTeamPucks[lRandomPuck];
            }
        }
        catch {
            Debug.Log("lTeamPucks count: " + lTeamPucks.Count);
            Debug.Log("lRandomPuck: " + lRandomPuck);
        }
        if (m_BotSelectedPuck == null &&UserTeam.Players.Length > 0)
        {
            m_BotSelectedPuck = UserTeam.Players[UserTeam.Players.Length - 1];
        }

        FpVector2 lRandomBallPoint = new FpVector2();
        // About 65% of kick-offs aim at a corner, 8.75% (35% × 25%) aim at the goal, and the
        // remaining 26.25% aim at a random point on or near the ball.
        bool lWillAim = UnityEngine.Random.value < 0.65f;

        if (lWillAim)
        {
            // A puck above y = 0 aims the ball toward the y = -10 corner, and any other puck aims
            // toward y = 10.
            if (m_BotSelectedPuck.Position.y > 0)
            {
                lRandomBallPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_KickOffAimPosition01, m_ClearShotRandomRange.x, m_ClearShotRandomRange.y));
            }
            else
            {
                lRandomBallPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_KickOffAimPosition02, m_ClearShotRandomRange.x, m_ClearShotRandomRange.y));
            }
        }
        else
        {
            lWillAim = UnityEngine.Random.value < 0.25f;
            if (lWillAim)
            {
                lRandomBallPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
            }
            else
            {
                // Fallback aim: a random point within the ball radius plus up to 1.25.
                lRandomBallPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);
            }
        }

        // lDiff drives only the on-screen aiming and points at the ball centre, while the force
        // from AttackingMovement points at the chosen contact point.
        FpVector2 lDiff = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - m_BotSelectedPuck.Position;
        ShotSelection lShot = AttackingMovement(lRandomBallPoint);
        // The completion callback submits the force and clears m_ShotCoroutine, which marks the
        // bot's shot as done.
        DisplayShot(lDiff, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
    }

    /// <summary>
    /// Basic tier: hits the ball when the team has players back, otherwise sends a puck toward its
    /// own goal area or moves to block the ball.
    /// </summary>
    public IEnumerator _PlayBasicShot()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.45f));

        // Cleared so that the null checks below mean no puck has been chosen yet this turn.
        m_BotSelectedPuck = null;
        // Default aim: a random point within the ball radius plus up to 1.25.
        FpVector2 lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);
        // The attacking branch needs the debug toggle off and at least two pucks in the own half
        // (x > 0). It also needs one of these: a puck on the defensive side of the ball, a
        // defensive-side puck within 5 world units of the ball, or a puck inside the own box.
        if (!m_MoveDefensively && PlayersInOwnHalf() && (PlayersOnDefensiveSideOfBall() 
            || PlayersWithinDistanceOfBall(5.0f, BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)) 
            || PlayersInsideBox()))
        {
            // If the ball's near any of our players or they're within the ball we want to move away or hit it
            // If the ball's in an no attack zone play a defensive shot
            if (IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position))
            {
                // For a ball in the central unclearable strip, a wide puck is preferred: own half,
                // |y| > 3.25 and within 10 units. The result may be null.
                m_BotSelectedPuck = GetPlayerWithAnAngle(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players);
                lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);
            }
            // Also reached when the central-strip check found no wide puck.
            if (m_BotSelectedPuck == null)
            {
                //Get the closest player to our ball.
                List<Puck> lTempList = new List<Puck>(UserTeam.Players);
                // Candidates are tried nearest to the ball first from a shrinking copy. A puck is
                // dropped if it would aim toward its own goal or sits ahead of the ball, and the
                // loop ends with null once the copy is empty.
                while (m_BotSelectedPuck == null && lTempList.Count > 0)
                {
                    m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, lTempList, true);
                    if (IsPlayerAimingTowardsItsOwnGoal(m_BotSelectedPuck, SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position))
                    {
                        lTempList.Remove(m_BotSelectedPuck);
                        m_BotSelectedPuck = null;
                    }
                    else if (!IsPlayerOnDefensiveSideOfBall(m_BotSelectedPuck))
                    {
                        lTempList.Remove(m_BotSelectedPuck);
                        m_BotSelectedPuck = null;
                    }
                }
            }

            // No suitable attacker, so the bot switches to a defensive move toward a jittered spot
            // in front of its goal.
            if (m_BotSelectedPuck == null)
            {
                // Up to ±1.25 on each axis around (17.5, 0).
                lRandomAimPoint = ErrorRangeOnPosition(m_GoalkeeperPosition, NOVICE_ERROR_MARGIN);
                m_BotSelectedPuck = null;
                List<Puck> lTempList = new List<Puck>(UserTeam.Players);
                while (m_BotSelectedPuck == null && lTempList.Count > 0)
                {
                    // Takes the nearest remaining puck to that spot and keeps it only if its
                    // straight path does not run into the ball first.
                    m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, lTempList, true);
                    // CanReachPointWithoutHittingBall passes without a raycast when the target is
                    // farther away than the ball.
                    if (!CanReachPointWithoutHittingBall(lRandomAimPoint, m_BotSelectedPuck))
                    {
                        lTempList.Remove(m_BotSelectedPuck);
                        m_BotSelectedPuck = null;
                    }
                }
                
                if (m_BotSelectedPuck == null)
                {
                    // When no puck can get there cleanly, the nearest puck is sent 10 units along
                    // x from the ball: toward +x when the ball's x is 0 or more, toward -x
                    // otherwise. A ball at (4, 2) gives a target of (14, 2).
                    m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, m_PlayerTeam.Players, true);
                    if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x >= 0f)
                    {
                        lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position + new FpVector2(10f, 0f);
                    }
                    else
                    {
                        lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - new FpVector2(10f, 0f);
                    }
                }

               
                //The opposition has a clear shot on goal, move everyone here to aim for goal and shot away.
                FpVector2 lRandomDiff = lRandomAimPoint - m_BotSelectedPuck.Position;
                // DefensiveMovement scales the force down so the puck slides to roughly this point
                // rather than past it.
                ShotSelection lDefensiveShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRandomDiff, () => { ProcessTurnCallback(lDefensiveShot.puck, lDefensiveShot.forceX, lDefensiveShot.forceZ); m_ShotCoroutine = null; });
            }
            else
            {
                //Check line of sight for our ball
                //Play a shot towards the goal or see if we have the advantage and try and score
                FpVector2 lRequiredForce = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - m_BotSelectedPuck.Position;
                // This attacking shot drives straight at the ball centre, and the display uses the
                // same vector.
                ShotSelection lShot = AttackingMovement(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
        }
        else
        {
            //The opposition is in our half
            lRandomAimPoint = ErrorRangeOnPosition(m_GoalkeeperPosition, NOVICE_ERROR_MARGIN);
            // Defensive case: the puck nearest a jittered goal-front spot, preferring pucks no
            // more than 1.5 units ahead of it.
            m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, m_PlayerTeam.Players, true);
            FpVector2 lDiff = lRandomAimPoint - m_BotSelectedPuck.Position;
            //If it's inside the box, it's not safe and they're close we want to get it out of the box
            if (IsPlayerInsideBox(m_BotSelectedPuck.Position))
            {
                //We want to remove our guy from inside the box because it's not safe
                Puck lOppositionPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_OppositionTeam.Players, false);
                // If that puck is already inside the own box, the target becomes the opponent
                // nearest the ball, jittered by up to ±1.25, and the mover becomes the bot puck
                // nearest that point.
                lRandomAimPoint = ErrorRangeOnPosition(lOppositionPuck.Position, NOVICE_ERROR_MARGIN);
                m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, m_PlayerTeam.Players, true);
                lDiff = lRandomAimPoint - m_BotSelectedPuck.Position;

            }
            else if (IsBallInsideBox())
            {
                //Let's try and get the ball by blocking the shooting angle and moving back
                if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x >= 0f)
                {
                    // With the ball in the own box, the target sits 7.5 units below the ball when
                    // its x is 0 or more, or 7.5 units above it otherwise.
                    lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - new FpVector2(0f, 7.5f);
                }
                else
                {
                    lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position + new FpVector2(0f, 7.5f);
                }
            }
            else
            {
                // Otherwise the goal-front target chosen above is kept.
                Debug.Log("Basic Shot: STICKING WITH MOVING THE PLAYER BACK INTO THE BOX ");
            }
            ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
            DisplayShot(lDiff, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
        }
    }

    /// <summary>
    /// Novice tier: attacks through ball contact or goal aims when players are back, plays the ball
    /// when it is near an edge, and otherwise clears the box or retreats.
    /// </summary>
    public IEnumerator _PlayNoviceShot()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.45f));

        // Reset so the candidate loop below starts searching.
        m_BotSelectedPuck = null;

        // Attack needs at least two pucks in the own half and one on the defensive side of the
        // ball. Unlike Basic, the 5-unit and own-box alternatives are not accepted.
        if (PlayersInOwnHalf() && PlayersOnDefensiveSideOfBall())
        {
            FpVector2 lRandomAimPoint = new FpVector2();
            List<Puck> lTempList = new List<Puck>(UserTeam.Players);

            //If it's not possible to reach this point, send a puck to a random point around ball
            if (IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position))
            {
                // For a ball in the central strip, a wide puck plays a point on the ball; if none
                // qualifies, the search loop below runs instead.
                m_BotSelectedPuck = GetPlayerWithAnAngle(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players);
                lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);
            }
            // Each pass takes the nearest remaining puck to the ball. It aims at a random point on
            // the ball, or at a goal-side contact point when CanPlayerAimForGoal allows, and drops
            // the puck if the shot points back toward the own goal.
            while ( m_BotSelectedPuck == null && lTempList.Count > 0)
            {
                m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, lTempList, true);

                // Recomputed for each candidate, so each puck gets its own random aim.
                lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);

                //If you're close and have a clear shot get it on target
                if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck.Position) == true)
                {
                    lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
                }
                //If we're aiming at our own goal, don't do it
                if (IsPlayerAimingBack(m_BotSelectedPuck, lRandomAimPoint) || IsPlayerAimingTowardsItsOwnGoal(m_BotSelectedPuck, lRandomAimPoint))
                {
                    lTempList.Remove(m_BotSelectedPuck);
                    m_BotSelectedPuck = null;
                }
            }
            // No candidate survived, so the nearest defensive-side puck is used anyway with the
            // same aim rule.
            if (m_BotSelectedPuck == null)
            {
                //Get the closest player to our ball.
                m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players, true);

                lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);

                //If you're close and have a clear shot get it on target
                if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck.Position) == true)
                {
                    lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
                }

            }
            
            //Check line of sight for our ball
            //Play a shot towards the goal or see if we have the advantage and try and score
            FpVector2 lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
            ShotSelection lShot = AttackingMovement(lRandomAimPoint);
            DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ);  m_ShotCoroutine = null; });
        }
        else if (IsBallByThePitchEdge())
        {
            // Ball near a sideline or deep in the opposition end: the nearest defensive-side puck
            // plays a random point on the ball.
            m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players, true);
            FpVector2 lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);
            //Play a shot towards the goal or see if we have the advantage and try and score
            FpVector2 lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
            ShotSelection lShot = AttackingMovement(lRandomAimPoint);
            DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
        }
        else
        {
            FpVector2 lRandomAimPoint = new FpVector2();
            FpVector2 lRequiredForce = new FpVector2();
            // Ball inside the own box: clear it toward an opposition corner.
            if (IsBallInsideBox())
            {
                m_BotSelectedPuck = GetPlayerWithAnAngle(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players);
                // No wide puck: the target is 5 units below the ball (ball x ≥ 0) or 5 units above
                // it. The mover is a nearby puck no more than 5 units ahead of that target in x.
                if (m_BotSelectedPuck == null)
                {
                    if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x >= 0)
                    {
                        lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - new FpVector2(0f, 5f);
                    }
                    else
                    {
                        lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position + new FpVector2(0f, 5f);
                    }
                    // Slack of 5 units in x instead of the usual 1.5.
                    m_BotSelectedPuck = GetPlayerADistanceFromTarget(lRandomAimPoint, 5f, m_PlayerTeam.Players);
                }
                else
                {
                    // A provisional target; the corner choice below replaces it.
                    lRandomAimPoint = m_GoalkeeperPosition;
                }
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                FpVector2 lTopPos = GetRandomSpotWithinRangeOfPosition(m_ClearBallPosition01, FpValue.zero, FpValue.zero);
                FpVector2 lBottomPos = GetRandomSpotWithinRangeOfPosition(m_ClearBallPosition02, FpValue.zero, FpValue.zero);
                FpVector2 lTopPosAiming = CalculateAimingPoint(lTopPos);
                FpVector2 lLowPosAiming = CalculateAimingPoint(lBottomPos);
                // Compares the two corner contact points by distance from the puck and keeps the
                // nearer one.
                if ((lTopPosAiming - m_BotSelectedPuck.Position).magnitude < (lLowPosAiming - m_BotSelectedPuck.Position).magnitude)
                {
                    lRandomAimPoint = lTopPosAiming;
                }
                else
                {
                    lRandomAimPoint = lLowPosAiming;
                }

                // Recomputed because the target changed to the corner contact point.
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else
            {
                // Ball outside the box: the mover is the puck nearest a jittered goal-front spot,
                // with no side filter.
                lRandomAimPoint = ErrorRangeOnPosition(m_GoalkeeperPosition, NOVICE_ERROR_MARGIN);
                m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, UserTeam.Players, false);
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                //If it's inside the box, it's not safe and they're close we want to get it out of the box
                if (IsPlayerInsideBox(m_BotSelectedPuck.Position))
                {
                    //We want to remove our guy from inside the box because it's not safe
                    Puck lOppositionPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_OppositionTeam.Players, false);
                    // A puck already inside the box instead moves toward the opponent nearest the
                    // ball.
                    lRandomAimPoint = ErrorRangeOnPosition(lOppositionPuck.Position, NOVICE_ERROR_MARGIN);
                    m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, m_PlayerTeam.Players, true);
                    lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                }
                else
                {
                    // Re-jitters the goal-front spot and looks for the nearest defensive-side puck
                    // whose path avoids the ball, falling back to the 10-unit move along x when
                    // none does.
                    lRandomAimPoint = ErrorRangeOnPosition(m_GoalkeeperPosition, NOVICE_ERROR_MARGIN);
                    m_BotSelectedPuck = null;
                    List<Puck> lTempList = new List<Puck>(UserTeam.Players);
                    // Rejected pucks are removed from the copy, so the loop ends after at most one
                    // pass per puck.
                    while (m_BotSelectedPuck == null && lTempList.Count > 0)
                    {
                        m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, lTempList, true);
                        if (!CanReachPointWithoutHittingBall(lRandomAimPoint, m_BotSelectedPuck))
                        {
                            lTempList.Remove(m_BotSelectedPuck);
                            m_BotSelectedPuck = null;
                        }
                    }

                    if (m_BotSelectedPuck == null)
                    {
                        m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, m_PlayerTeam.Players, true);
                        if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x >= 0f)
                        {
                            lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position + new FpVector2(10f, 0f);
                        }
                        else
                        {
                            lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - new FpVector2(10f, 0f);
                        }
                    }
                }
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
        }
    }

    /// <summary>
    /// Intermediate tier: attacks with goal aims and clearances, and otherwise clears, repositions
    /// or intercepts based on the own box and opponent shooting lanes.
    /// </summary>
    public IEnumerator _PlayIntermediateShot()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.45f));
        
        // Attack also triggers when the ball is in the opposition box, whatever the team's shape.
        if ((PlayersOnDefensiveSideOfBall() && PlayersInOwnHalf()) || IsBallInsideOppositionBox())
        {
            // Provisional goal-side contact point; the search below overwrites it.
            FpVector2 lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
            //If it's not possible to reach this point, send a puck to a random point around ball
            List<Puck> lTempList = new List<Puck>(UserTeam.Players);
            // m_BotSelectedPuck is not reset here, so this search depends on EndTurn having
            // cleared it; a puck left over from before skips the loop.
            while ( m_BotSelectedPuck == null && lTempList.Count > 0)
            {
                m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, lTempList, true);

                lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);

                //If you're close and have a clear shot get it on target
                if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck.Position, false) == true)
                {
                    lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
                }
                //If we're aiming at our own goal, don't do it
                if (IsPlayerAimingBack(m_BotSelectedPuck, lRandomAimPoint) || IsPlayerAimingTowardsItsOwnGoal(m_BotSelectedPuck, lRandomAimPoint))
                {
                    lTempList.Remove(m_BotSelectedPuck);
                    m_BotSelectedPuck = null;
                }
                // Pucks more than 1.5 units ahead of the ball are dropped as well.
                if (!IsPlayerOnDefensiveSideOfBall(m_BotSelectedPuck))
                {
                    lTempList.Remove(m_BotSelectedPuck);
                    m_BotSelectedPuck = null;
                }
            }
            // Same fallback as Novice: the nearest defensive-side puck with the same aim rule.
            if (m_BotSelectedPuck == null)
            {
                //Get the closest player to our ball.
                m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players, true);

                lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);

                //If you're close and have a clear shot get it on target
                if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck.Position, false) == true)
                {
                    lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
                }
            }

            // Deep ball (x > 9) with nobody in the own box: aim through a contact point toward a
            // jittered (9, 0). Otherwise, if the selected puck is inside the own box, aim toward
            // (9, 0) exactly.
            if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x > m_ClearBallAimPosition.x && !PlayersInsideBox())
            {
                lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_ClearBallAimPosition, m_ClearShotRandomRange.x, m_ClearShotRandomRange.y));
            }
            else if (IsPlayerInsideBox(m_BotSelectedPuck.Position))
            {
                lRandomAimPoint = CalculateAimingPoint(m_ClearBallAimPosition);
            }
            // CalculateAimingPoint returns zero when its second stage throws. A zero target is
            // treated as a failed calculation, and the turn is replayed as a Basic shot whose
            // handle replaces m_ShotCoroutine.
            if (lRandomAimPoint != FpVector2.zero)
            {
                FpVector2 lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = AttackingMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else
            {
                //There was an error
                Debug.LogError("Taking basic shot because there was an error with the shot calculation");
                m_ShotCoroutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(_PlayBasicShot());
            }
        }
        else
        {
            FpVector2 lRandomAimPoint = new FpVector2();
            FpVector2 lRequiredForce = new FpVector2();
            FpVector2 lPosition = new FpVector2();
            // Default puck for the defensive branches: the one nearest the own box centre.
            m_BotSelectedPuck = GetClosestPlayer(m_PenaltyBox.Position, m_PlayerTeam.Players, false);
            // Clear the ball when it is in the own box, or when it is in the central scoring lane
            // with nobody in the box.
            if (IsBallInsideBox() || IsGoalScorableByOpposition(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position))
            {
                // A contact point aimed at the origin plays the ball toward the centre of the
                // pitch.
                lRandomAimPoint = CalculateAimingPoint(FpVector2.zero);
                // A wide puck within 10 units takes the clearance; null hands over to the
                // goal-front fallback.
                m_BotSelectedPuck = GetPlayerWithAnAngle(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players);
                bool lForward = false;
                if (m_BotSelectedPuck != null)
                {
                    lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                    // With no puck on the defensive side of the ball, the wide puck instead hits
                    // toward the nearer opposition corner, and lForward makes this a full-power
                    // attacking move.
                    if (!PlayersOnDefensiveSideOfBall())
                    {
                        lForward = true;
                        FpVector2 lTopPos = GetRandomSpotWithinRangeOfPosition(m_ClearBallPosition01, FpValue.zero, FpValue.zero);
                        FpVector2 lBottomPos = GetRandomSpotWithinRangeOfPosition(m_ClearBallPosition02, FpValue.zero, FpValue.zero);
                        FpVector2 lTopPosAiming = CalculateAimingPoint(lTopPos);
                        FpVector2 lLowPosAiming = CalculateAimingPoint(lBottomPos);
                        if ((lTopPosAiming - m_BotSelectedPuck.Position).magnitude < (lLowPosAiming - m_BotSelectedPuck.Position).magnitude)
                        {
                            lRandomAimPoint = lTopPosAiming;
                        }
                        else
                        {
                            lRandomAimPoint = lLowPosAiming;
                        }
                    }
                }
                // Same goal-front fallback as the Basic tier.
                if (m_BotSelectedPuck == null)
                {
                    lRandomAimPoint = ErrorRangeOnPosition(m_GoalkeeperPosition, NOVICE_ERROR_MARGIN);
                    m_BotSelectedPuck = null;
                    List<Puck> lTempList = new List<Puck>(UserTeam.Players);
                    while (m_BotSelectedPuck == null && lTempList.Count > 0)
                    {
                        m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, lTempList, true);
                        if (!CanReachPointWithoutHittingBall(lRandomAimPoint, m_BotSelectedPuck))
                        {
                            lTempList.Remove(m_BotSelectedPuck);
                            m_BotSelectedPuck = null;
                        }
                    }

                    if (m_BotSelectedPuck == null)
                    {
                        m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, m_PlayerTeam.Players, true);
                        if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x >= 0f)
                        {
                            lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position + new FpVector2(10f, 0f);
                        }
                        else
                        {
                            lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - new FpVector2(10f, 0f);
                        }
                    }
                }
                if (m_BotSelectedPuck == null)
                {
                    //The goalkeeper cannot get it so let's just move someone towards the goal
                    m_BotSelectedPuck = GetClosestPlayer(lPosition, m_PlayerTeam.Players, false);
                    lRandomAimPoint = lPosition;
                }
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot;
                // Attacking moves use full shot power; defensive moves are scaled to stop near the
                // target.
                if (lForward)
                {
                    lShot = AttackingMovement(lRandomAimPoint);
                }
                else
                {
                    lShot = DefensiveMovement(lRandomAimPoint);
                }
                // The display uses the vector from the puck to the final target.
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else if (!PlayersInOwnHalf() && PlayersInsideBox())
            {
                //We have no one in the box, let's get them back in there
                m_BotSelectedPuck = GetClosestPlayer(FpVector2.zero, m_PlayerTeam.Players, false);
                // Fewer than two pucks in the own half while someone is in the box: the puck
                // nearest the pitch centre moves to a random point within ±6 by ±10 of (9, 0).
                lRandomAimPoint = GetRandomSpotWithinRangeOfPosition(m_ClearBallAimPosition, m_PlayerRepositionRandomRange.x, m_PlayerRepositionRandomRange.y);
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else if (!PlayersInsideBox())
            {
                // Nobody in the own box: the puck nearest its centre moves to a point jittered by
                // ±1 in x and ±1.75 in y around that centre.
                m_BotSelectedPuck = GetClosestPlayer(m_PenaltyBox.Position, m_PlayerTeam.Players, false);
                FpVector2 lPenaltyPosition = GetRandomSpotWithinRangeOfPosition(m_PenaltyBox.Position, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y);
                lRandomAimPoint = new FpVector2(lPenaltyPosition.x, lPenaltyPosition.y);
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else if (DoesOppositionHaveClearShotOnGoal(out lPosition) && !CanReachPoint(m_GoalkeeperPosition, m_BotSelectedPuck))
            {
                // An opponent has a clear shot and the goal-front spot fails CanReachPoint. The
                // puck plays a contact point toward the shooter when CanReachPoint allows it,
                // otherwise it moves to the midpoint between shooter and ball.
                if (CanReachPoint(lPosition, m_BotSelectedPuck))
                {
                    lRandomAimPoint = CalculateAimingPoint(lPosition);
                }
                else
                {
                    lRandomAimPoint = FindMidpointBetweenTwoPoints(lPosition, SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position);
                }
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else
            {
                // Fallback: the nearest defensive-side puck plays a random point within the ball
                // radius plus up to 0.75.
                m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players, true);
                FpVector2 lRandomPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, INTERMEDIATE_ERROR_MARGIN);
                if (lRandomPoint != FpVector2.zero)
                {
                    FpVector2 lRequiredAttackingForce = lRandomPoint - m_BotSelectedPuck.Position;
                    ShotSelection lShot = AttackingMovement(lRandomPoint);
                    DisplayShot(lRequiredAttackingForce, () => {ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
                }
                
            }
        }
    }

    /// <summary>
    /// Advanced tier: like Intermediate, but first looks for a puck with a raycast-confirmed shot
    /// on goal, also treats an open opposition shot as a reason to clear, and adds a pitch-edge
    /// repositioning case.
    /// </summary>
    public IEnumerator _PlayAdvancedShot()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

        //If in Attack, we're going to set up a clear shot on goal.
        if ((PlayersOnDefensiveSideOfBall() && PlayersInOwnHalf()) || IsBallInsideOppositionBox())
        {
            // We're in a good position to attack
            m_BotSelectedPuck = GetPlayerWithClearShot();
            // Provisional target. A shooter found by GetPlayerWithClearShot aims at the opposition
            // goal centre instead, and the search below sets its own target.
            FpVector2 lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
            if (m_BotSelectedPuck == null)
            {
                //If it's not possible to reach this point, send a puck to a random point around ball
                List<Puck> lTempList = new List<Puck>(UserTeam.Players);
                // Same candidate search as Intermediate, used when no puck has a clear shot.
                while (m_BotSelectedPuck == null && lTempList.Count > 0)
                {
                    m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, lTempList, true);

                    lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);

                    //If you're close and have a clear shot get it on target
                    if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck.Position, false) == true)
                    {
                        lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
                    }
                    //If we're aiming at our own goal, don't do it
                    if (IsPlayerAimingBack(m_BotSelectedPuck, lRandomAimPoint) || IsPlayerAimingTowardsItsOwnGoal(m_BotSelectedPuck, lRandomAimPoint))
                    {
                        lTempList.Remove(m_BotSelectedPuck);
                        m_BotSelectedPuck = null;
                    }
                    if (!IsPlayerOnDefensiveSideOfBall(m_BotSelectedPuck))
                    {
                        lTempList.Remove(m_BotSelectedPuck);
                        m_BotSelectedPuck = null;
                    }
                }

                if (m_BotSelectedPuck == null)
                {
                    //Get the closest player to our ball.
                    m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players, true);

                    lRandomAimPoint = GetPointOnBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, NOVICE_ERROR_MARGIN);

                    //If you're close and have a clear shot get it on target
                    if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck.Position, false) == true)
                    {
                        lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y));
                    }
                }

            }
            else
            {
                // If we've found a puck with a clear shot on goal, take it.
                lRandomAimPoint = CalculateAimingPoint(m_OppositionTeam.Goal.Position);
            }
            // Final override: a puck placed to aim at goal gets a freshly jittered goal contact
            // point; otherwise the deep-ball and own-box clearances apply as in Intermediate.
            if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_BotSelectedPuck.Position, false) == true)
            {
                //If you're close and have a clear shot get it on target
                FpVector2 lPosition02 = GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y);
                lRandomAimPoint = CalculateAimingPoint(lPosition02);
            }
            else if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x > m_ClearBallAimPosition.x && !PlayersInsideBox())
            {
                lRandomAimPoint = CalculateAimingPoint(GetRandomSpotWithinRangeOfPosition(m_ClearBallAimPosition, m_ClearShotRandomRange.x, m_ClearShotRandomRange.y));
            }
            else if (IsPlayerInsideBox(m_BotSelectedPuck.Position))
            {
                lRandomAimPoint = CalculateAimingPoint(m_ClearBallAimPosition);
            }
            // A zero target means CalculateAimingPoint failed, and the turn falls back to the
            // Basic routine.
            if (lRandomAimPoint != FpVector2.zero)
            {
                FpVector2 lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = AttackingMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else
            {
                //There was an error
                Debug.LogError("Taking basic shot because there was an error with the shot calculation");
                m_ShotCoroutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(_PlayBasicShot());
            }
        }
        else
        {
            FpVector2 lRandomAimPoint = new FpVector2();
            FpVector2 lRequiredForce = new FpVector2();
            FpVector2 lPosition = new FpVector2();
            // Nearest puck to the own box centre; the later reposition and interception branches
            // use it unless they pick another.
            m_BotSelectedPuck = GetClosestPlayer(m_PenaltyBox.Position, m_PlayerTeam.Players, false);

            // If we know they'll be shooting straight on target into our goal or they're about to score let's clear it or aim away
            if (IsBallInsideBox() || IsGoalScorableByOpposition(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position) || DoesOppositionHaveClearShotOnGoal(out lPosition))
            {
                // The opposition-shot test is short-circuited when the ball is already in the box
                // or scorable, which leaves lPosition at zero.
                lRandomAimPoint = CalculateAimingPoint(FpVector2.zero);
                m_BotSelectedPuck = GetPlayerWithAnAngle(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players);
                if (m_BotSelectedPuck != null)
                {
                    lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                    if (!PlayersOnDefensiveSideOfBall())
                    {
                        FpVector2 lTopPos = GetRandomSpotWithinRangeOfPosition(m_ClearBallPosition01, FpValue.zero, FpValue.zero);
                        FpVector2 lBottomPos = GetRandomSpotWithinRangeOfPosition(m_ClearBallPosition02, FpValue.zero, FpValue.zero);
                        FpVector2 lTopPosAiming = CalculateAimingPoint(lTopPos);
                        FpVector2 lLowPosAiming = CalculateAimingPoint(lBottomPos);
                        if ((lTopPosAiming - m_BotSelectedPuck.Position).magnitude < (lLowPosAiming - m_BotSelectedPuck.Position).magnitude)
                        {
                            lRandomAimPoint = lTopPosAiming;
                        }
                        else
                        {
                            lRandomAimPoint = lLowPosAiming;
                        }
                    }
                }
                if (m_BotSelectedPuck == null)
                {
                    lRandomAimPoint = ErrorRangeOnPosition(m_GoalkeeperPosition, NOVICE_ERROR_MARGIN);
                    m_BotSelectedPuck = null;
                    List<Puck> lTempList = new List<Puck>(UserTeam.Players);
                    while (m_BotSelectedPuck == null && lTempList.Count > 0)
                    {
                        m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, lTempList, true);
                        if (!CanReachPointWithoutHittingBall(lRandomAimPoint, m_BotSelectedPuck ))
                        {
                            lTempList.Remove(m_BotSelectedPuck );
                            m_BotSelectedPuck = null;
                        }
                    }

                    if (m_BotSelectedPuck == null)
                    {
                        m_BotSelectedPuck = GetClosestPlayer(lRandomAimPoint, m_PlayerTeam.Players, true);
                        if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x >= 0f)
                        {
                            lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position + new FpVector2(10f, 0f);
                        }
                        else
                        {
                            lRandomAimPoint = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - new FpVector2(10f, 0f);
                        }
                    }   
                }
                if (m_BotSelectedPuck == null)
                {
                    //The goalkeeper cannot get it so let's just move someone towards the goal
                    m_BotSelectedPuck = GetClosestPlayer(lPosition, m_PlayerTeam.Players, false);
                    lRandomAimPoint = lPosition;
                }
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;

                //The opposition has a clear shot on goal, move everyone here to aim for goal and shot away.
                ShotSelection lShot;
                // Inside the central strip the move is scaled defensively; elsewhere it is hit at
                // full power.
                if (IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position))
                {
                    lShot = DefensiveMovement(lRandomAimPoint);
                }
                else
                {
                    lShot = AttackingMovement(lRandomAimPoint);
                }
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else if (!PlayersInOwnHalf() && PlayersInsideBox())
            {
                //We have no one in the box, let's get them back in there
                m_BotSelectedPuck = GetClosestPlayer(FpVector2.zero, m_PlayerTeam.Players, false);
                // Same reposition as Intermediate: a random point within ±6 by ±10 of (9, 0).
                lRandomAimPoint = GetRandomSpotWithinRangeOfPosition(m_ClearBallAimPosition, m_PlayerRepositionRandomRange.x, m_PlayerRepositionRandomRange.y);
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });

            }
            else if (!PlayersInsideBox())
            {
                // Sends the puck nearest the box to a point jittered around the box centre.
                FpVector2 lPenaltyPosition = GetRandomSpotWithinRangeOfPosition(m_PenaltyBox.Position, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y);
                lRandomAimPoint = new FpVector2(lPenaltyPosition.x, lPenaltyPosition.y);
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else if (DoesOppositionHaveClearShotOnGoal(out lPosition) && !CanReachPoint(m_GoalkeeperPosition, m_BotSelectedPuck))
            {
                // Same interception rule as Intermediate: toward the shooter when CanReachPoint
                // allows it, otherwise to the midpoint between shooter and ball.
                if (CanReachPoint(lPosition, m_BotSelectedPuck))
                {
                    lRandomAimPoint = CalculateAimingPoint(lPosition);
                }
                else
                {
                    lRandomAimPoint = FindMidpointBetweenTwoPoints(lPosition, SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position);
                }
                lRequiredForce = lRandomAimPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomAimPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else if (ArePlayersByThePitchEdge(out m_BotSelectedPuck))
            {
                // ArePlayersByThePitchEdge supplied the first puck with |y| > 10 and x < -15. That
                // puck is sent to a point within ±6 by ±10 of the pitch centre.
                FpVector2 lRandomPoint = GetRandomSpotWithinRangeOfPosition(FpVector2.zero, m_PlayerRepositionRandomRange.x, m_PlayerRepositionRandomRange.y);
                lRequiredForce = lRandomPoint - m_BotSelectedPuck.Position;
                ShotSelection lShot = DefensiveMovement(lRandomPoint);
                DisplayShot(lRequiredForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
            }
            else
            {
                // ArePlayersByThePitchEdge set m_BotSelectedPuck to null when it returned false,
                // so it is reassigned here.
                m_BotSelectedPuck = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players, true);
                // The nearest defensive-side puck plays a contact point aimed at the opposition
                // goal centre.
                FpVector2 lRandomPoint = CalculateAimingPoint(m_OppositionTeam.Goal.Position);
                if (lRandomPoint != FpVector2.zero)
                {
                    FpVector2 lRequiredAttackingForce = lRandomPoint - m_BotSelectedPuck.Position;
                    ShotSelection lShot = AttackingMovement(lRandomPoint);
                    DisplayShot(lRequiredAttackingForce, () => { ProcessTurnCallback(lShot.puck, lShot.forceX, lShot.forceZ); m_ShotCoroutine = null; });
                }
            }
        }
    }

    //Please do not use
    public ShotSelection RandomShot()
    {
        // Chooses a random puck and pushes it straight at the ball.
        int lIndex = UnityEngine.Random.Range(0, UserTeam.Players.Length);
        Puck selectedPuck = UserTeam.Players[lIndex];
        FpVector2 force = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - selectedPuck.Position;
        FpValue lShotAdjustmentMultiplier = new FpValue();

        FpValue lShotMag = force.magnitude;
        LevelStats lLevelStats = selectedPuck.Stats;
        lShotAdjustmentMultiplier = new FpValue(lLevelStats.ShotPower.FloatValue);

        // ShotPower scales the vector only when it is at least 1, and the result is capped at 50.
        // With a distance of 10 and power 3 the force is 30; with power 6 it would be 60 and is
        // cut to 50.
        if (lShotAdjustmentMultiplier >= 1)
        {
            force *= lShotAdjustmentMultiplier.FloatValue;
        }

        if (force.magnitude > MAX_SHOT_FORCE)
        {
            force = force.normalized * MAX_SHOT_FORCE;
        }
        // The 2D y component goes into the force-z slot of ShotSelection.
        return new ShotSelection(selectedPuck, force.x, force.y);
    }

    //Make one of our players approach the position
    public ShotSelection AttackingMovement(FpVector2 lTargetPosition)
    {
        // Reads m_BotSelectedPuck, so a puck must be selected first. The force has full shot power
        // toward the target.
        FpVector2 force = MovementForce(m_BotSelectedPuck, lTargetPosition);

        return new ShotSelection(m_BotSelectedPuck, force.x, force.y);
    }

    public ShotSelection DefensiveMovement(FpVector2 lTargetPosition)
    {
        // The defensive flag makes MovementForce shrink each axis so that the simulated slide ends
        // near the target.
        FpVector2 force = MovementForce(m_BotSelectedPuck, lTargetPosition, true);

        return new ShotSelection(m_BotSelectedPuck, force.x, force.y);
    }

    //Useful for when you want someone to go after the ball
    public Puck GetClosestPuckAndTurn()
    {
        // Turns the nearest puck to face the ball; the 2D y difference becomes the world z
        // component of the facing vector.
        Puck lCloestPuck = UserTeam.GetClosestPlayerToBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall);
        lCloestPuck.TurnToDirection(new Vector3((SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x - lCloestPuck.Position.x).FloatValue, 0.0f, (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.y - lCloestPuck.Position.y).FloatValue), false);
        return lCloestPuck;
    }

    public Puck GetClosestPuckWithHighestStatAndTurn(FpValue lStatToCompare)
    {
        // Same nearest-to-ball lookup and turn as GetClosestPuckAndTurn.
        Puck lCloestPuck = UserTeam.GetClosestPlayerToBall(SingletonMonoBehaviour<MatchController>.Instance.MatchBall);
        lCloestPuck.TurnToDirection(new Vector3((SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x - lCloestPuck.Position.x).FloatValue, 0.0f, (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.y - lCloestPuck.Position.y).FloatValue), false);
        return lCloestPuck;
    }

    //Useful for when you want to find someone to go and defend
    public Puck GetClosestPlayer(FpVector2 lTargetPosition, Puck[] lPlayers, bool lIsOnDefensiveSide)
    {
        // Starts from the first puck, so that puck is returned when no nearer one qualifies, even
        // if it lies ahead of the target. An empty array throws here.
        Puck lHoldPuck = lPlayers[0];
        FpValue lDiff = (lTargetPosition - lHoldPuck.Position).sqrMagnitude;
        
        // Squared distances avoid square roots; on a tie the earlier puck is kept.
        for (int i = 1; i < lPlayers.Length; ++i)
        {
            FpValue lDiff2 = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
            // With the defensive flag, a nearer puck replaces the current one only if its x + 1.5
            // exceeds the target's x. For a target at x = 4, a puck at x = 3 qualifies (4.5 > 4)
            // and a puck at x = 2 does not.
            if (lIsOnDefensiveSide)
            {
                if (lDiff2 < lDiff)
                {
                    if (lPlayers[i].Position.x + POSITION_LEEWAY > lTargetPosition.x)
                    {
                        lHoldPuck = lPlayers[i];
                        lDiff = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
                    }
                }
            }
            else
            {
                if (lDiff2 < lDiff)
                {
                    lHoldPuck = lPlayers[i];
                    lDiff = (lTargetPosition - lHoldPuck.Position).sqrMagnitude;
                }
            }
        }
        return lHoldPuck;
    }

    /// <summary>
    /// List overload with the same rules, used with the shrinking candidate copies in the shot
    /// routines; an empty list throws.
    /// </summary>
    public Puck GetClosestPlayer(FpVector2 lTargetPosition, List<Puck> lPlayers, bool lIsOnDefensiveSide)
    {
        Puck lHoldPuck = lPlayers[0];
        FpValue lDiff = (lTargetPosition - lHoldPuck.Position).sqrMagnitude;

        for (int i = 1; i < lPlayers.Count; ++i)
        {
            FpValue lDiff2 = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
            if (lIsOnDefensiveSide)
            {
                if (lDiff2 < lDiff)
                {
                    if (lPlayers[i].Position.x + POSITION_LEEWAY > lTargetPosition.x)
                    {
                        lHoldPuck = lPlayers[i];
                        lDiff = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
                    }
                }
            }
            else
            {
                if (lDiff2 < lDiff)
                {
                    lHoldPuck = lPlayers[i];
                    lDiff = (lTargetPosition - lHoldPuck.Position).sqrMagnitude;
                }
            }
        }
        return lHoldPuck;
    }

    /// <summary>
    /// Same nearest search with a caller-chosen x slack instead of the 1.5 leeway. With a slack of
    /// 5, a puck at x = 0 qualifies for a target at x = 4.
    /// </summary>
    public Puck GetPlayerADistanceFromTarget(FpVector2 lTargetPosition, float lMinDistance, Puck[] lPlayers)
    {
        Puck lHoldPuck = lPlayers[0];
        FpValue lDiff = (lTargetPosition - lHoldPuck.Position).sqrMagnitude;
        for (int i = 1; i < lPlayers.Length; ++i)
        {
            FpValue lDiff2 = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
            if (lDiff2 < lDiff)
            {
                if (lPlayers[i].Position.x + lMinDistance > lTargetPosition.x)
                {
                    lHoldPuck = lPlayers[i];
                    lDiff = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
                }
            }
        }
        return lHoldPuck;
    }

    /// <summary>
    /// List overload with the same rules.
    /// </summary>
    public Puck GetPlayerADistanceFromTarget(FpVector2 lTargetPosition, float lMinDistance, List<Puck> lPlayers)
    {
        Puck lHoldPuck = lPlayers[0];
        FpValue lDiff = (lTargetPosition - lHoldPuck.Position).sqrMagnitude;
        for (int i = 1; i < lPlayers.Count; ++i)
        {
            FpValue lDiff2 = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
            if (lDiff2 < lDiff)
            {
                if (lPlayers[i].Position.x + lMinDistance > lTargetPosition.x)
                {
                    lHoldPuck = lPlayers[i];
                    lDiff = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
                }
            }
        }
        return lHoldPuck;
    }

    /// <summary>
    /// Prefers pucks within DISTANCE_FROM_BALL of the target. If the chosen puck ends up farther
    /// than that, the plain GetClosestPlayer result is returned instead.
    /// </summary>
    public Puck GetClosestPlayerWithinDistance(FpVector2 lTargetPosition, Puck[] lPlayers, bool lIsOnDefensiveSide)
    {
        Puck lHoldPuck = lPlayers[0];
        FpValue lDiff = (lTargetPosition - lHoldPuck.Position).magnitude;
        // RadiusRange.x from the MatchController widens the second defensive-side test.
        FpVector2 lRadiusRange = SingletonMonoBehaviour<MatchController>.Instance.RadiusRange;
        for (int i = 1; i < lPlayers.Length; ++i)
        {
            FpValue lDiff2 = (lTargetPosition - lPlayers[i].Position).magnitude;
            FpVector2 lMoveTowards = lTargetPosition - lPlayers[i].Position;

            //Near and within
            if (lDiff2.FloatValue < DISTANCE_FROM_BALL)
            {
                if (lIsOnDefensiveSide)
                {
                    if (lDiff2 < lDiff)
                    {
                        if (lPlayers[i].Position.x > lTargetPosition.x)
                        {
                            lHoldPuck = lPlayers[i];
                            continue;
                        }
                    }
                    if (lDiff2 < lDiff)
                    {
                        if (lPlayers[i].Position.x + lRadiusRange.x >= lTargetPosition.x)
                        {
                            lHoldPuck = lPlayers[i];
                        }
                    }
                }
                else
                {
                    if (lDiff2 < lDiff)
                    {
                        lHoldPuck = lPlayers[i];
                    }
                }
            }
        }

        // Final 15-unit check that triggers the GetClosestPlayer fallback.
        FpValue lDiff3 = (lTargetPosition - lHoldPuck.Position).magnitude;
        if (lDiff3.FloatValue > DISTANCE_FROM_BALL)
        {
            lHoldPuck = GetClosestPlayer(lTargetPosition, lPlayers, lIsOnDefensiveSide);
        }

        return lHoldPuck;
    }

    /// <summary>
    /// Returns the first puck in team order whose shot on goal passes all the checks below, or
    /// null.
    /// </summary>
    public Puck GetPlayerWithClearShot()
    {
        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            // Cheap positional filter applied before the raycasts.
            if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players[i].Position, false) == true)
            {
                // Each candidate gets its own jittered goal point, which both the sight check and
                // the goal ray use.
                FpVector2 lAimPos = GetRandomSpotWithinRangeOfPosition(m_GoalAimPosition, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y);
                FpVector2 lPointToHit = CalculateAimingPoint(lAimPos);
                // Rejects the puck when another puck blocks its view of the contact point.
                if (CanSeePoint(lPointToHit, m_PlayerTeam.Players[i]))
                {
                    //CHEKCING if we can smack it into goal
                    RaycastHit lPlayerHit;
                    Vector3 lDir = BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position) - BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(m_PlayerTeam.Players[i].Position);
                    Debug.DrawRay(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(m_PlayerTeam.Players[i].Position), lDir * RAYCAST_LENGTH, Color.magenta);

                    // A ray from the puck toward the ball must first strike a collider tagged
                    // "Ball" within 22.5 units. A second ray from the ball toward the jittered
                    // goal point must then strike one tagged "Goal".
                    if (Physics.Raycast(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(m_PlayerTeam.Players[i].Position), lDir, out lPlayerHit, RAYCAST_LENGTH))
                    {
                        if (lPlayerHit.collider.tag == "Ball")
                        {
                            lDir = BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimPos) - BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position);
                            Debug.DrawRay(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position), lDir * RAYCAST_LENGTH, Color.yellow);

                            RaycastHit lBallHit;
                            if (Physics.Raycast(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position), lDir, out lBallHit, RAYCAST_LENGTH))
                            {
                                if (lBallHit.collider.tag == "Goal")
                                {
                                    return m_PlayerTeam.Players[i];
                                }
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    public Puck GetPlayerWithAnAngle(FpVector2 lTargetPosition, Puck[] lPlayers)
    {
        Puck lHoldPuck = null;
        // 100 is a squared distance, so candidates must lie within 10 units of the target.
        FpValue lDiff = new FpValue(100.0f);
        // The loop starts at index 1, so the first puck is never returned.
        for (int i = 1; i < lPlayers.Length; ++i)
        {
            // A candidate must be in the own half (x > 0) and outside the central strip (|y| >
            // 3.25).
            if (m_PlayerTeam.Players[i].Position.x > 0)
            {
                if (m_PlayerTeam.Players[i].Position.y < -m_UnclearableRange.y || m_PlayerTeam.Players[i].Position.y > m_UnclearableRange.y)
                {
                    FpValue lDiff2 = (lTargetPosition - lPlayers[i].Position).sqrMagnitude;
                    if (lDiff2 < lDiff)
                    {
                        lHoldPuck = lPlayers[i];
                        lDiff = (lTargetPosition - lHoldPuck.Position).sqrMagnitude;
                    }
                }
            }
        }
        return lHoldPuck;
    }

    /// <summary>
    /// Turns a target into a force along the straight line from the puck, with the puck's ShotPower
    /// as magnitude.
    /// </summary>
    public FpVector2 MovementForce(Puck lPlayerPuck, FpVector2 lPosition, bool lDefensiveMovement = false)
    {
        // Raw offset from puck to target; lDifference keeps it for the per-axis ratios below.
        FpVector2 force = lPosition - lPlayerPuck.Position;

        FpVector2 lDifference = lPosition - lPlayerPuck.Position;

        try
        {
            FpValue lMag = force.magnitude;
            FpValue lShotAdjustmentMultiplier = new FpValue();
            LevelStats lLevelStats = lPlayerPuck.Stats;
            lShotAdjustmentMultiplier = new FpValue(lLevelStats.ShotPower.FloatValue);

            // Unit direction times ShotPower: with ShotPower 12, the result has length 12 whatever
            // the distance.
            force = force.normalized * lShotAdjustmentMultiplier.FloatValue;

            if (lDefensiveMovement)
            {
                // PlayerReachPosition simulates the slide from m_BotSelectedPuck, so these ratios
                // describe lPlayerPuck when it is that puck, as in AttackingMovement and
                // DefensiveMovement.
                FpVector2 lReachPosition = PlayerReachPosition(force, lPosition);
                FpVector2 lTestDiff = lReachPosition - lPlayerPuck.Position;
                FpVector2 lMultiplier = new FpVector2();
                // Each axis is scaled by wanted displacement over simulated displacement, clamped
                // to [0, 1]. Wanted (4, 2) against a simulated stop (10, 8) away gives a
                // multiplier of (0.4, 0.25). A negative ratio clamps to 0 and drops that axis.
                lMultiplier = new FpVector2(Mathf.Clamp01(lDifference.x.FloatValue / lTestDiff.x.FloatValue), Mathf.Clamp01(lDifference.y.FloatValue / lTestDiff.y.FloatValue));
                force *= lMultiplier;
                // Length of the multiplier, from 0 to about 1.41; for (0.4, 0.25) it is about
                // 0.47.
                m_ForcePercentage = lMultiplier.magnitude.FloatValue;
            }
            else
            {
                // Attacking moves store 1.5, so the force display grows for the whole charge.
                m_ForcePercentage = POSITION_LEEWAY;
            }
            return force;
        }
        catch (Exception)
        {
            Debug.LogError("Movement Force Error, Possible Arithmetic Error!");
            Debug.LogError("Position Difference: " + force);
            // The error is logged and rethrown, which ends the calling shot coroutine.
            throw;
        }
    }

    //Bot Nudge Functions
    public override void StartNudgeWindow()
    {
        // Nudges are set only when the base enabled them. The triggers are fetched first because
        // the box checks below need them.
        base.StartNudgeWindow();
        AcquireTriggers();
        int leagueIndex = LeagueConfigUtility.GetCurrentLeagueIndex();
        if (m_NudgeEnabled)
        {
            int lNudgeCount = 1;
            if(m_Nudges == null)
            {
                m_Nudges = new NudgeData();
            }
            // Nudge vectors are built relative to the ball, the goal-front spot or the origin,
            // depending on the league and the puck.
            FpVector2 lCircleCentre = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position;
            float lXDiff = 0.0f;
            float lYDiff = 0.0f;
            int lIndex = 0;
            Puck lSelectedPuck = m_PlayerTeam.Players[1];

            // League index selects the nudge policy; indexes other than 1, 2 and 3 use the last
            // case.
            switch (leagueIndex) {
                //Bronze
                case 1:
                    // The nudge count runs from the league minimum up to one less than the team
                    // size, because the integer upper bound is exclusive. Indexes are drawn with
                    // repetition, so one puck can be picked more than once.
                    lNudgeCount = UnityEngine.Random.Range(SingletonMonoBehaviour<AIController>.Instance.GetLeagueNudgeMin(leagueIndex), m_PlayerTeam.Players.Length);
                    for (int i = 0; i < lNudgeCount; ++i)
                    {
                        //Find a random puck
                        lIndex = UnityEngine.Random.Range(0, m_PlayerTeam.Players.Length);
                        lSelectedPuck = m_PlayerTeam.Players[lIndex];
                        // A puck with no nudge, while the ball is outside the central strip, gets
                        // a vector from the ball toward itself. Otherwise the puck nearest the
                        // ball gets a small random vector.
                        if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) && (!IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)))
                        {
                            //If it's not currently using a nudge, and the ball isn't near
                            lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - lCircleCentre.x.FloatValue, -100.0f, 100.0f);
                            lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - lCircleCentre.y.FloatValue, -100.0f, 100.0f);
                        }
                        else
                        {
                            //Use a completely random puck and apply a random nudge.

                            lSelectedPuck = GetClosestPlayer(lCircleCentre, m_PlayerTeam.Players, false);
                            // Random components; only the direction matters after SetNudge
                            // normalizes them.
                            lXDiff = UnityEngine.Random.Range(-NUDGE_RANGE, NUDGE_RANGE);
                            lYDiff = UnityEngine.Random.Range(-NUDGE_RANGE, NUDGE_RANGE);
                        }

                        // lXDiff and lYDiff are not reset between iterations. SetNudge normalizes
                        // whatever they hold, and removes the puck's nudge when both are zero.
                        SetNudge(lSelectedPuck, lXDiff, lYDiff);
                    }
                    break;

                //Silver
                case 2:
                    //We want to set nudges on areas within 5 units of the ball, and players inside the box
                    lNudgeCount = UnityEngine.Random.Range(SingletonMonoBehaviour<AIController>.Instance.GetLeagueNudgeMin(leagueIndex), m_PlayerTeam.Players.Length);
                    for (int i = 0; i < lNudgeCount; ++i)
                    {
                        //Find a random puck
                        lIndex = UnityEngine.Random.Range(0, m_PlayerTeam.Players.Length);
                        lSelectedPuck = m_PlayerTeam.Players[lIndex];
                        // The first two pucks: outside the own box they get a vector from the
                        // goal-front spot toward the puck. Inside it they get a vector from the
                        // ball toward the puck, provided the ball is outside the central strip.
                        if(lIndex == 0 || lIndex == 1)
                        {
                            //If it's the goal keeper or the second player.
                            if (!IsPlayerInsideBox(lSelectedPuck.Position))
                            {
                                //if they're not inside the box
                                //If it's not currently using a nudge 
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) )
                                {
                                    //move near to the goalkeeper
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - m_GoalkeeperPosition.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - m_GoalkeeperPosition.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                            else
                            {
                                //if they are inside the box
                                //If it's not currently using a nudge, and the ball isn't near
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) && (!IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)))
                                {
                                    //If we can press, get out of the box

                                    //If we can reach the ball, just put them under it
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - lCircleCentre.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - lCircleCentre.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                        }
                        else
                        {
                            //if it's not goalkeeper or the player, the gamers shouldn't nudge if the ball is near the edge
                            if (!IsBallByThePitchEdge())
                            {
                                //If it's not currently using a nudge, and the ball isn't near
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) && (!IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)))
                                {
                                    //If we can reach the ball, just put them under it
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - lCircleCentre.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - lCircleCentre.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                            else
                            {
                                //if the ball is by the edge, just punt em in the corner
                                //If it's not currently using a nudge and the ball is by the line
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)))
                                {
                                    //If we can reach the ball, just put them under it
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue, -100.0f, 100.0f);
                                    // With the ball near an edge, the puck's own position serves
                                    // as the vector, pointing from the origin toward the puck.
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                        }
                        SetNudge(lSelectedPuck, lXDiff, lYDiff);
                    }
                    break;

                //Gold
                case 3:
                    //We want to set nudges on areas within 5 units of the ball, and players inside the box
                    lNudgeCount = UnityEngine.Random.Range(SingletonMonoBehaviour<AIController>.Instance.GetLeagueNudgeMin(leagueIndex), m_PlayerTeam.Players.Length);
                    for (int i = 0; i < lNudgeCount; ++i)
                    {
                        //Find a random puck
                        lIndex = UnityEngine.Random.Range(0, m_PlayerTeam.Players.Length);
                        lSelectedPuck = m_PlayerTeam.Players[lIndex];
                        // Gold adds a rule for the puck at index 2: without an existing nudge it
                        // gets the origin-based vector.
                        if(lIndex == 0 || lIndex == 1)
                        {
                            //If it's the goal keeper or second player.
                            if (!IsPlayerInsideBox(lSelectedPuck.Position))
                            {
                                //if they're not inside the box
                                //If it's not currently using a nudge 
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) )
                                {
                                    //move near to the goalkeeper
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - m_GoalkeeperPosition.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - m_GoalkeeperPosition.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                            else
                            {
                                //if they are inside the box
                                //If it's not currently using a nudge, and the ball isn't near
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) && (!IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)))
                                {
                                    //If we can press, get out of the box

                                    //If we can reach the ball, just put them under it
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - lCircleCentre.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - lCircleCentre.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                        }
                        else if(lIndex == 2)
                        {
                            //if it's the defensive one
                            //Put them on the goal
                            if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)))
                            {
                                //If we can reach the ball, just put them under it
                                lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue, -100.0f, 100.0f);
                                lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue, -100.0f, 100.0f);
                            }
                        }
                        else
                        {
                            //if it's not goalkeeper or defensive, the gamers shouldn't nudge if the ball is near the edge
                            if (!IsBallByThePitchEdge())
                            {
                                //If it's not currently using a nudge, and the ball isn't near
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) && (!IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)))
                                {
                                    //If we can reach the ball, just put them under it, or if the ball is far away
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - lCircleCentre.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - lCircleCentre.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                            else
                            {
                                //if the ball is by the edge, just punt em in the corner
                                //If it's not currently using a nudge and the ball is by the line
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)))
                                {
                                    //If we can reach the ball, just put them under it
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                        }
                        SetNudge(lSelectedPuck, lXDiff, lYDiff);
                    }
                    break;
                //Platinum
                default:
                    //We want to set nudges on areas within 5 units of the ball, and players inside the box
                    lNudgeCount = UnityEngine.Random.Range(SingletonMonoBehaviour<AIController>.Instance.GetLeagueNudgeMin(leagueIndex), m_PlayerTeam.Players.Length);
                    for (int i = 0; i < lNudgeCount; ++i)
                    {
                        //Find a random puck
                        lIndex = UnityEngine.Random.Range(0, m_PlayerTeam.Players.Length);
                        lSelectedPuck = m_PlayerTeam.Players[lIndex];
                        // Same rules as Gold.
                        if(lIndex == 0 || lIndex == 1)
                        {
                            //If it's the goal keeper or second player.
                            if (!IsPlayerInsideBox(lSelectedPuck.Position))
                            {
                                //if they're not inside the box
                                //If it's not currently using a nudge 
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) )
                                {
                                    //move near to the goalkeeper
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - m_GoalkeeperPosition.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - m_GoalkeeperPosition.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                            else
                            {
                                //if they are inside the box
                                //If it's not currently using a nudge, and the ball isn't near
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) && (!IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)))
                                {
                                    //If we can press, get out of the box

                                    //If we can reach the ball, just put them under it
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - lCircleCentre.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - lCircleCentre.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                        }
                        else if(lIndex == 2)
                        {
                            //if it's the defensive one
                            //Put them on the goal
                            if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)))
                            {
                                //If we can reach the ball, just put them under it
                                lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue, -100.0f, 100.0f);
                                lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue, -100.0f, 100.0f);
                            }
                        }
                        else
                        {
                            //if it's not goalkeeper or defensive, the gamers shouldn't nudge if the ball is near the edge
                            if (!IsBallByThePitchEdge())
                            {
                                //If it's not currently using a nudge, and the ball isn't near
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)) && (!IsBallUnclearable(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position)))
                                {
                                    //If we can reach the ball, just put them under it, or if the ball is far away
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue - lCircleCentre.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue - lCircleCentre.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                            else
                            {
                                //if the ball is by the edge, just punt em in the corner
                                //If it's not currently using a nudge, and the ball is by the line
                                if (!Nudges.DoesNudgeExist(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck)))
                                {
                                    //If we can reach the ball, just put them under it, or if the ball is far away
                                    lXDiff = Mathf.Clamp(lSelectedPuck.Position.x.FloatValue, -100.0f, 100.0f);
                                    lYDiff = Mathf.Clamp(lSelectedPuck.Position.y.FloatValue, -100.0f, 100.0f);
                                }
                            }
                        }
                        SetNudge(lSelectedPuck, lXDiff, lYDiff);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Random point inside a disc around the ball. The disc radius is the ball radius plus a random
    /// 0 to lErrorRange: with radius 0.5 and error 1.25, points land up to 1.75 from the centre,
    /// anywhere inside, since insideUnitCircle fills the disc.
    /// </summary>
    private FpVector2 GetPointOnBall(FpVector2 lCircleCentre, float lErrorRange)
    {
        FpValue lRadius = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Radius;
        float lRandomError = UnityEngine.Random.Range(0.0f, lErrorRange);
        Vector2 lRandomCircle = UnityEngine.Random.insideUnitCircle * (lRadius.FloatValue + lRandomError);
        FpVector2 lRandomPointOnCircle = lCircleCentre + new FpVector2(lRandomCircle.x, lRandomCircle.y);
        return lRandomPointOnCircle;
    }

    private FpVector2 ErrorRangeOnPosition(FpVector2 lPosition, float lErrorRange)
    {
        // Independent uniform offsets of ±lErrorRange on each axis, so the jitter fills a square
        // rather than a circle.
        return (FpVector2)new Vector2(UnityEngine.Random.Range(-lErrorRange, lErrorRange) + lPosition.x.FloatValue, UnityEngine.Random.Range(-lErrorRange, lErrorRange) + lPosition.y.FloatValue);
    }

    private void SetNudge(Puck lSelectedPuck, float lXForce, float lYForce)
    {
        FpVector2 lCircleDiff = new FpVector2(lXForce, lYForce);
        // A zero vector removes the puck's nudge. Otherwise the vector is normalized and scaled by
        // GetNudgePower, so only its direction matters.
        if (lCircleDiff.sqrMagnitude <= FpValue.zero)
        {
            if (m_Nudges != null)
            {
                m_Nudges.RemoveNudge(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck));
            }
        }
        else
        {
            lCircleDiff = lCircleDiff.normalized * GetNudgePower(lSelectedPuck);
            if (m_Nudges == null)
            {
                m_Nudges = new NudgeData();
            }
            // Nudges are keyed by team index and puck index.
            m_Nudges.AddNudge(UserTeam.TeamIndex, UserTeam.GetPuckIndex(lSelectedPuck), lCircleDiff, false);
        }
    }

    /// <summary>
    /// Decides how the shot is presented before the real charge-up runs.
    /// </summary>
    private void DisplayShot(FpVector2 lDifference, Action lOnComplete = null)
    {
        float lChance = 0.15f;
        float lRandomiser = UnityEngine.Random.value;
        // 15% of shots get a fake charge on a random puck first. 40% of those (6% overall) are a
        // plain fake and the other 60% (9% overall) a fake with aiming.
        if (lRandomiser < lChance)
        {
            lChance = 0.4f;
            bool lChosenOutcome = UnityEngine.Random.value < lChance;
            // The decoy can be the same puck that takes the real shot.
            int lRandomPuck = UnityEngine.Random.Range(0, m_PlayerTeam.Players.Length);
            if (lChosenOutcome)
            {
                // Chains the real display after the fake and stores its handle, so EndTurn stops
                // whichever stage is active.
                m_DisplayRoutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(PlayFakeShot(m_PlayerTeam.Players[lRandomPuck], () =>
                {
                    m_DisplayRoutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(ShowForceDisplay(lDifference, lOnComplete, false));
                }));
            }
            else
            {
                m_DisplayRoutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(PlayFakeShotWithAiming(m_PlayerTeam.Players[lRandomPuck], () =>
                {
                    m_DisplayRoutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(ShowForceDisplay(lDifference, lOnComplete, false));
                }));
            }
        }
        else
        {
            m_DisplayRoutine = SingletonMonoBehaviour<MatchController>.Instance.StartCoroutine(ShowForceDisplay(lDifference, lOnComplete, false));
        }

    }

    /// <summary>
    /// Animates the real shot in stages: an optional delay, a charge that grows the display toward
    /// lDifference with a small direction error, a 0.5 second correction toward the exact
    /// direction, then the completion callback.
    /// </summary>
    protected IEnumerator ShowForceDisplay(FpVector2 lDifference, Action lOnComplete = null, bool lSkipDelay = false)
    {
        //Start the animation
        if (!lSkipDelay)
        {
            float lPlayerTurnTime = 0.1f;
            // GetTurnTime may overwrite the 0.1 default, and a tenth of the result is the minimum
            // wait. With a 20 second turn the wait is 2 to 4 seconds.
            SingletonMonoBehaviour<MatchController>.Instance.GetTurnTime(ref lPlayerTurnTime);
            lPlayerTurnTime *= 0.1f;
            yield return new WaitForSeconds(UnityEngine.Random.Range(lPlayerTurnTime, lPlayerTurnTime + PRE_SHOT_DELAY_RANGE));
        }

        UserTeam.ForceDisplay.MoveToTarget(m_BotSelectedPuck.transform);
        // Random charge speed; CHARGE_DURATION is reached in 0.375 to 0.75 seconds.
        float lDisplaySpeed = UnityEngine.Random.Range(1.0f, 2.0f);
        float lElapsed = 0;
        float lAimingElapsed = 0;
        bool lAiming = false;
        // On a one-in-four roll (Range(1, 5) == 1), each axis gets an integer offset of -1, 0 or
        // 1, which is the initial aiming error.
        float lXProgress = lDifference.x.FloatValue + (UnityEngine.Random.Range(1, 5) == 1 ? UnityEngine.Random.Range(-1, 2) : 0);
        float lYProgress = lDifference.y.FloatValue + (UnityEngine.Random.Range(1, 5) == 1 ? UnityEngine.Random.Range(-1, 2) : 0);
        m_BotSelectedPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), true);

        // A charge-up source is requested from AIController when none is held; the uses below
        // check it for null.
        if(m_ChargeupSource == null)
        {
            m_ChargeupSource = SingletonMonoBehaviour<AIController>.Instance.ChargeUpAudio.Play();
        }

        if(m_ChargeupSource != null){
            m_ChargeupSource.volume = 1f;
        }
        while (lElapsed < CHARGE_DURATION)
        {
            if(m_ChargeupSource != null){
                // Pitch rises from 0 to about 1.5 over the charge.
                m_ChargeupSource.pitch = lElapsed * 2;
            }
            // 0 to 1 progress fed to the dash anticipation animation.
            float lProgress = lElapsed / CHARGE_DURATION;
            m_BotSelectedPuck.PlayerAnimator.SetDashAnticipation(lProgress);
            UserTeam.ForceDisplay.MoveToTarget(m_BotSelectedPuck.transform);
            // The drawn force grows only while progress is below m_ForcePercentage × 0.75.
            // Attacking moves (1.5 gives 1.125) grow for the whole charge; a defensive move with
            // m_ForcePercentage 0.47 stops growing at progress of about 0.35.
            if (lProgress < m_ForcePercentage * CHARGE_DURATION)
            {
                UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), lProgress, m_BotSelectedPuck);
            }
            m_BotSelectedPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), false);
            lElapsed += Time.deltaTime * lDisplaySpeed;
            yield return null;
        }
        if (!lAiming)
        {
            // Correction phase: for 0.5 seconds the displayed direction is lerped toward the exact
            // lDifference, with a factor that grows over time and removes the initial error.
            while (lAimingElapsed < 0.5)
            {
                lXProgress = Mathf.Lerp(lXProgress, lDifference.x.FloatValue, lAimingElapsed);
                lYProgress = Mathf.Lerp(lYProgress, lDifference.y.FloatValue, lAimingElapsed);
                // During the correction the display holds at m_ForcePercentage × CHARGE_DURATION.
                UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), m_ForcePercentage * CHARGE_DURATION, m_BotSelectedPuck);
                m_BotSelectedPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), true);
                lAimingElapsed += Time.deltaTime;
                yield return null;

            }
        }
        // Display and sound end before the callback. The shot sound plays only when a callback
        // exists, and the callback submits the force.
        UserTeam.ForceDisplay.Disable();
        CancelBotAudio();
        if (lOnComplete != null)
        {
            SingletonMonoBehaviour<AIController>.Instance.ChargeShoot.Play();
            lOnComplete();
        }

    }

    /// <summary>
    /// Fake charge on a decoy: swings from (-1, 0) toward the ball, charges for 0.1–0.65 units of
    /// elapsed time, pauses 0.1–0.3 seconds, rewinds, then runs lOnComplete.
    /// </summary>
    private IEnumerator PlayFakeShot(Puck lDecoyPuck, Action lOnComplete = null)
    {
        if(m_ChargeupSource == null)
        {
            m_ChargeupSource = SingletonMonoBehaviour<AIController>.Instance.ChargeUpAudio.Play();
        }

        if(m_ChargeupSource != null){
            m_ChargeupSource.volume = 1f;
        }
        FpVector2 lBallDirection = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - lDecoyPuck.Position;

        UserTeam.ForceDisplay.MoveToTarget(lDecoyPuck.transform);

        float lFakeChargeDuration = UnityEngine.Random.Range(0.1f, 0.65f);

        float lXProgress = -1.0f;
        float lYProgress = 0.0f;
        lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), true);
        float lElapsed = 0;
        while (lElapsed < lFakeChargeDuration)
        {
            if(m_ChargeupSource != null){
                m_ChargeupSource.pitch = lElapsed;
            }
            float lProgress = lElapsed / CHARGE_DURATION;
            lDecoyPuck.PlayerAnimator.SetDashAnticipation(lProgress);
            UserTeam.ForceDisplay.MoveToTarget(lDecoyPuck.transform);
            // Lerp takes lElapsed directly as its factor, so the direction ends less than 65% of
            // the way from (-1, 0) to the ball vector.
            lXProgress = Mathf.Lerp(-1.0f, lBallDirection.x.FloatValue, lElapsed);
            lYProgress = Mathf.Lerp(0.0f, lBallDirection.y.FloatValue, lElapsed);
            UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), lProgress, m_BotSelectedPuck);
            lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), true);
            // Elapsed time grows at one or two times real time, re-rolled every frame.
            lElapsed += Time.deltaTime * UnityEngine.Random.Range(1, 3);
            yield return null;
        }
        //wait a bit and then rewind
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
        // Rewinds at 1.5 times real time back to zero, with the direction held where the charge
        // stopped.
        while (lElapsed > 0)
        {
            float lProgress = lElapsed / CHARGE_DURATION;
            lDecoyPuck.PlayerAnimator.SetDashAnticipation(lProgress);
            UserTeam.ForceDisplay.MoveToTarget(lDecoyPuck.transform);
            UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), lProgress, m_BotSelectedPuck);
            lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), true);
            lElapsed -= Time.deltaTime * POSITION_LEEWAY;
            yield return null;
        }
        UserTeam.ForceDisplay.Disable();
        CancelBotAudio();
        if (lOnComplete != null)
        {
            lOnComplete();
        }
    }

    /// <summary>
    /// Play a fake shot but into the other direction, aiming back and forth across the ball
    /// </summary>
    private IEnumerator PlayFakeShotWithAiming(Puck lDecoyPuck, Action lOnComplete = null)
    {
        // Opens like PlayFakeShot, then swings the aim around where the charge stopped before
        // rewinding.
        FpVector2 lBallDirection = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position - lDecoyPuck.Position;

        UserTeam.ForceDisplay.MoveToTarget(lDecoyPuck.transform);

        float lFakeChargeDuration = UnityEngine.Random.Range(0.1f, 0.65f);

        float lXProgress = -1.0f;
        float lYProgress = 0.0f;
        lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), true);
        float lProgress = 0.0f;
        float lElapsed = 0;

        if(m_ChargeupSource == null)
        {
            m_ChargeupSource = SingletonMonoBehaviour<AIController>.Instance.ChargeUpAudio.Play();
        }

        if(m_ChargeupSource != null){
            m_ChargeupSource.volume = 1f;
        }

        while (lElapsed < lFakeChargeDuration)
        {
            if(m_ChargeupSource != null){
                m_ChargeupSource.pitch = lElapsed;
            }
            lProgress = lElapsed / CHARGE_DURATION;
            lDecoyPuck.PlayerAnimator.SetDashAnticipation(lProgress);
            UserTeam.ForceDisplay.MoveToTarget(lDecoyPuck.transform);
            lXProgress = Mathf.Lerp(-1.0f, lBallDirection.x.FloatValue, lElapsed);
            lYProgress = Mathf.Lerp(0.0f, lBallDirection.y.FloatValue, lElapsed);
            UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), lProgress, m_BotSelectedPuck);
            lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), true);
            lElapsed += Time.deltaTime * UnityEngine.Random.Range(1, 3);
            yield return null;
        }

        //Random ping pong in the other directions
        float lPingPongElapsed = 0;
        float lPingPongProgress = CHARGE_DURATION;
        // Swing targets sit 0.5 units to either side on both axes of where the fake charge
        // stopped.
        Vector2 lLerpPlus = new Vector2(lXProgress + 0.5f, lYProgress + 0.5f);
        Vector2 lLerpMinus = new Vector2(lXProgress - 0.5f, lYProgress - 0.5f);
        // Integer Range(0, 2) returns 0 or 1, which picks the plus or minus target.
        float lRandomiser = UnityEngine.Random.Range(0, 2);

        yield return new WaitForSeconds(0.01f);

        // The first switch happens once elapsed passes 0.75: the side is re-rolled, the routine
        // waits 0.15 seconds, and the timer restarts with a threshold of 2. The loop then exits
        // after one more second with no further switch.
        while (lPingPongElapsed < 1)
        {
            if (lRandomiser == 0)
            {
                // The Lerp factor is the elapsed time, so the aim eases toward the swing target
                // faster as time passes.
                lXProgress = Mathf.Lerp(lXProgress, lLerpPlus.x, lPingPongElapsed);
                lYProgress = Mathf.Lerp(lYProgress, lLerpPlus.y, lPingPongElapsed);
                UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), lProgress, m_BotSelectedPuck);
                lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), false);
            }
            else
            {
                lXProgress = Mathf.Lerp(lXProgress, lLerpMinus.x, lPingPongElapsed);
                lYProgress = Mathf.Lerp(lYProgress, lLerpMinus.y, lPingPongElapsed);
                UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), lProgress, m_BotSelectedPuck);
                lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), false);
            }
            if (lPingPongElapsed > lPingPongProgress)
            {
                lRandomiser = UnityEngine.Random.Range(0, 2);
                lPingPongElapsed = 0;
                lPingPongProgress = 2;
                yield return new WaitForSeconds(0.15f);
            }
            lPingPongElapsed += Time.deltaTime;
            yield return null;
        }

        //wait a bit and then rewind
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1.0f));
        // Rewinds at 1.5 times real time after the random pause.
        while (lElapsed > 0)
        {
            lProgress = lElapsed / CHARGE_DURATION;
            lDecoyPuck.PlayerAnimator.SetDashAnticipation(lProgress);
            UserTeam.ForceDisplay.MoveToTarget(lDecoyPuck.transform);
            UserTeam.ForceDisplay.SetForce(new Vector3(lXProgress, 0.0f, lYProgress), lProgress, m_BotSelectedPuck);
            lDecoyPuck.TurnToDirection(new Vector3(lXProgress, 0.0f, lYProgress), false);
            lElapsed -= Time.deltaTime * POSITION_LEEWAY;
            yield return null;
        }
        UserTeam.ForceDisplay.Disable();
        CancelBotAudio();
        if (lOnComplete != null)
        {
            lOnComplete();
        }
    }
    #endregion
    #region AttackingMovementHelpers
    /// <summary>
    /// With no puck given, the one nearest the ball is used. The ray from the puck toward its own
    /// goal must meet a "Goal" collider within 22.5 units before the reach test runs.
    /// </summary>
    private bool CanReachPoint(FpVector2 lAimPoint, Puck lAimingPlayer)
    {

        if (lAimingPlayer == null)
        {
            lAimingPlayer = GetClosestPlayer(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_PlayerTeam.Players, false);
        }
        RaycastHit lPlayerHit;
        //CHEKCING if we can smack it into goal
        Vector3 lDir = new Vector3 (m_PlayerTeam.Goal.Position.x.FloatValue, 0.0f, m_PlayerTeam.Goal.Position.y.FloatValue) - lAimingPlayer.transform.position;

        // DefensiveMovement acts on m_BotSelectedPuck and writes m_ForcePercentage, so calling
        // this check changes the percentage the next display uses.
        PlayerBase.ShotSelection lDefensiveShot = DefensiveMovement(ErrorRangeOnPosition(m_GoalkeeperPosition, 0.75f));

        // The ray starts at the puck's transform position rather than at its converted physics
        // position.
        if (Physics.Raycast(lAimingPlayer.transform.position, lDir, out lPlayerHit, RAYCAST_LENGTH))
        {
            if (lPlayerHit.collider.tag == "Goal")
            {
                {
                    FpVector2 lPlayerReachPos = PlayerReachPosition(new FpVector2(lDefensiveShot.forceX * lAimingPlayer.PhysicsMaterial.AngularDrag, lDefensiveShot.forceZ * lAimingPlayer.PhysicsMaterial.AngularDrag), lAimPoint);
                    if(lPlayerReachPos.x > lAimPoint.x && lPlayerReachPos.x < lAimPoint.x && lPlayerReachPos.y < lAimPoint.y && lPlayerReachPos.y > lAimPoint.y) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Line of sight from a puck to a point. Only points no farther away than the ball are tested,
    /// and a first hit tagged "Pucks" fails the check; a point beyond the ball, or a ray that hits
    /// nothing, passes.
    /// </summary>
    private bool CanSeePoint(FpVector2 lAimPoint, Puck lAimingPlayer)
    {
        RaycastHit lPlayerHit;

        //Work out a direction from our Player and see if it will hit anything before the ball
        Vector3 lDir = BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimPoint) - BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position);
        // Both distances are measured in world space.
        float lDistancetoPoint = Vector3.Distance(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimPoint), BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position));
        float lDistanceToBall = Vector3.Distance(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position), BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position));

        if (lDistancetoPoint <= lDistanceToBall)
        {
            Debug.DrawRay(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position), lDir * RAYCAST_LENGTH, Color.red);
            if (Physics.Raycast(lAimingPlayer.transform.position, lDir, out lPlayerHit, RAYCAST_LENGTH))
            {
                //If it hits something else before it.. no dice.
                if (lPlayerHit.collider.tag == "Pucks")
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Same test as CanSeePoint, but it fails when the first hit is the ball.
    /// </summary>
    private bool CanReachPointWithoutHittingBall(FpVector2 lAimPoint, Puck lAimingPlayer)
    {
        RaycastHit lPlayerHit;

        //Work out a direction from our Player and see if it will hit anything before the ball
        Vector3 lDir = BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimPoint) - BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position);
        float lDistancetoPoint = Vector3.Distance(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimPoint), BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position));
        float lDistanceToBall = Vector3.Distance(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position), BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position));

        if (lDistancetoPoint <= lDistanceToBall)
        {
            Debug.DrawRay(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimingPlayer.Position), lDir * RAYCAST_LENGTH, Color.red);
            if (Physics.Raycast(lAimingPlayer.transform.position, lDir, out lPlayerHit, RAYCAST_LENGTH))
            {
                if (lPlayerHit.collider.tag == "Ball")
                {
                    //If it hits the ball.. no dice.
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True when at least two pucks have x &gt; 0, the bot's own half.
    /// </summary>
    private bool PlayersInOwnHalf()
    {
        int lHalfCount = 0;
        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            if (m_PlayerTeam.Players[i].Position.x > 0)
            {
                lHalfCount += 1;
            }
        }
        if (lHalfCount >= 2)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region DefensiveMovementHelpers
    /// <summary>
    /// True as soon as one puck has x ≥ the ball's x − 1.5. With the ball at x = 3, a puck at x =
    /// 1.6 counts.
    /// </summary>
    private bool PlayersOnDefensiveSideOfBall()
    {
        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            if (m_PlayerTeam.Players[i].Position.x >= SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x - POSITION_LEEWAY)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Null counts as not on the defensive side, which the candidate loops reach after clearing a
    /// puck.
    /// </summary>
    private bool IsPlayerOnDefensiveSideOfBall(Puck lSelectedPuck)
    {
        if (lSelectedPuck != null)
        {
            if (lSelectedPuck.Position.x >= SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x - POSITION_LEEWAY)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts only defensive-side pucks, measured in world space from lBallPos against the given
    /// distance.
    /// </summary>
    private bool PlayersWithinDistanceOfBall(float lDistance, Vector3 lBallPos)
    {
        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            if (m_PlayerTeam.Players[i].Position.x >= SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position.x - POSITION_LEEWAY)
            {
                Vector3 lPlayerPos = BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(m_PlayerTeam.Players[i].Position);
                if (Vector3.Distance(lBallPos, lPlayerPos) < lDistance)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when any puck lies inside the own box bounds.
    /// </summary>
    private bool PlayersInsideBox()
    {
        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            if (m_PenaltyBox.Bounds.Contains(m_PlayerTeam.Players[i].Position))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsPlayerInsideBox(FpVector2 lPlayerPosition)
    {
        if (m_PenaltyBox.Bounds.Contains(lPlayerPosition))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests the ball position against the own box bounds.
    /// </summary>
    private bool IsBallInsideBox()
    {
        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            if (m_PenaltyBox.Bounds.Contains(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests the ball position against the opposition box bounds.
    /// </summary>
    private bool IsBallInsideOppositionBox()
    {
        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            if (m_OppositionBox.Bounds.Contains(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A ball at (5, 2) is unclearable; balls at (5, 4) and at (-19, 0) are not.
    /// </summary>
    private bool IsBallUnclearable(FpVector2 lBallPos)
    {
        if (lBallPos.x > m_UnclearableRange.x)
        {
            if (lBallPos.y < m_UnclearableRange.y)
            {
                if (lBallPos.y > -m_UnclearableRange.y)
                {
                    return true;
                }
            }
        }

        return false;
    }
    #endregion
    #region AdvancedApproximationHelpers
    /// <summary>
    /// Dot product of puck-to-ball and puck-to-own-goal (20, 0). It is positive when the ball lies
    /// broadly toward the own goal as seen from the puck.
    /// </summary>
    private FpValue GetDotProduct(Puck lSelectedPlayer, FpVector2 lBallPos)
    {
        FpVector2 lGoalPos = new FpVector2(20.0f, 0.0f);
        FpVector2 lVec01 = lBallPos - lSelectedPlayer.Position;
        FpVector2 lVec02 = lGoalPos - lSelectedPlayer.Position;
        FpValue lResult = FpVector2.Dot(lVec01, lVec02);

        return lResult;
    }

    /// <summary>
    /// Shot direction as a unit vector; +x points toward the bot's own goal.
    /// </summary>
    private bool IsPlayerAimingBack(Puck lSelectedPlayer, FpVector2 lAimingPosition)
    {
        FpVector2 lVec01 = lAimingPosition - lSelectedPlayer.Position;
        FpVector2 lNormalizedPosition = lVec01.normalized;
        // A normalized x above 0.5 means the shot lies within 60 degrees of the +x axis.
        if (lNormalizedPosition.x > 0.5f)
        {
            if (lVec01.normalized.y > -0.7f || lVec01.normalized.y < 0.7f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cross product of the aim direction and the direction to the own goal at (20, 0), tested only
    /// when IsPlayerAimingBack reports a backward shot.
    /// </summary>
    private bool IsPlayerAimingTowardsItsOwnGoal(Puck lSelectedPlayer, FpVector2 lAimingPosition)
    {
        FpVector2 lGoalPos = new FpVector2(20.0f, 0.0f);
        FpVector2 lVec01 = lAimingPosition - lSelectedPlayer.Position;
        FpVector2 lVec02 = lGoalPos - lSelectedPlayer.Position;
        FpValue lResult = FpVector2.Cross(lVec01, lVec02);
        if(IsPlayerAimingBack(lSelectedPlayer, lAimingPosition)) {
            if (lResult < 25 ||
                lResult > -25)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// In-place quicksort of pucks in descending order of Attack, or of Defence when
    /// lPriorityAttack is false. Pucks with equal values may change order.
    /// </summary>
    private static void QuickSort(Puck[] lPlayers, int lStart, int lEnd, bool lPriorityAttack)
    {
        //Used to Sort them in order
        if (lStart < lEnd)
        {
            int lIntermediate = 0;
            lIntermediate = Partition(lPlayers, lStart, lEnd, lPriorityAttack);
            QuickSort(lPlayers, lStart, lIntermediate - 1, lPriorityAttack);
            QuickSort(lPlayers, lIntermediate + 1, lEnd, lPriorityAttack);
        }
    }
    
    /// <summary>
    /// Lomuto partition with the last element as pivot. Elements with a value at least the pivot's
    /// move to the front, and the pivot lands at the returned index: Attack values [3, 7, 5] become
    /// [7, 5, 3] and 1 is returned.
    /// </summary>
    private static int Partition(Puck[] lPlayers, int lStart, int lEnd, bool lPriorityAttack)
    {
        //Used for QuickSort();
        Puck lHold = lPlayers[lEnd];
        int i = lStart;

        for (int j = lStart; j < lEnd; ++j)
        {
            if (lPriorityAttack)
            {
                if (lPlayers[j].Attack >= lHold.Attack)
                {
                    Puck lNextHold = lPlayers[j];
                    lPlayers[j] = lPlayers[i];
                    lPlayers[i] = lNextHold;
                    i++;
                }
            }
            else
            {
                if (lPlayers[j].Defence >= lHold.Defence)
                {
                    Puck lNextHold = lPlayers[j];
                    lPlayers[j] = lPlayers[i];
                    lPlayers[i] = lNextHold;
                    i++;
                }
            }
        }

        Puck lHoldBuilder = lPlayers[i];
        lPlayers[i] = lPlayers[lEnd];
        lPlayers[lEnd] = lHoldBuilder;

        return i;
    }

    /// <summary>
    /// Predicts where m_BotSelectedPuck stops when launched with lVelocity. Each physics step
    /// removes 2·v·TimeStep from the velocity and moves the position by what remains; with a step
    /// of 0.02, speed keeps 96% per step until it falls below EPSILON's limit.
    /// </summary>
    private FpVector2 PlayerReachPosition(FpVector2 lVelocity, FpVector2 lAimPoint)
    {
        FpVector2 lCurrentPosition = m_BotSelectedPuck.Position;
        FpVector2 lIterativeVelocity = new FpVector2(lVelocity.x, lVelocity.y);
        FpValue lTotalTime = FpValue.zero;
        FpVector2 lAcceleration = lIterativeVelocity;
        while (lAcceleration.sqrMagnitude > (FpValue)EPSILON)
        {
            // Frame time is added up to count out physics steps. The loop does not yield, so the
            // whole simulation finishes within one call.
            lTotalTime += Time.deltaTime;
            if (lTotalTime >= SingletonMonoBehaviour<BrivaRo.Physics2D.PhysicsManager>.Instance.TimeStep)
            {
                lTotalTime -= SingletonMonoBehaviour<BrivaRo.Physics2D.PhysicsManager>.Instance.TimeStep;
                lAcceleration = lIterativeVelocity * 2;
                lIterativeVelocity = lIterativeVelocity - (lAcceleration * SingletonMonoBehaviour<BrivaRo.Physics2D.PhysicsManager>.Instance.TimeStep);

                if (lIterativeVelocity.sqrMagnitude > FpValue.zero)
                {
                    // Position advances only while the velocity is non-zero.
                    lCurrentPosition = lCurrentPosition + lIterativeVelocity * SingletonMonoBehaviour<BrivaRo.Physics2D.PhysicsManager>.Instance.TimeStep;
                }
            }
        }

        return lCurrentPosition;
    }

    /// <summary>
    /// Returns a point behind the ball from which a puck can strike it toward lPositionToAim. The
    /// line through the ball centre and target is intersected with the ball circle, the point
    /// farther from the target is kept, that point's circle is intersected again, and the larger-x
    /// result is returned. Ball (0, 0), radius 0.5 and target (-20, 0) give (0.5, 0), then (1, 0)
    /// and (0, 0), so (1, 0).
    /// </summary>
    private FpVector2 CalculateAimingPoint(FpVector2 lPositionToAim)
    {
        FpVector2 lIntersectionPointA = new FpVector2();
        FpVector2 lIntersectionPointB = new FpVector2();

        FpValue lRadius = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Radius;
        // This is the ball centre, the point the line passes through.
        FpVector2 lLineAB = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position;

        // Slope of the ball-to-target line; the y-intercept below works out to ball.y −
        // slope·ball.x.
        FpValue lSlope = (lPositionToAim.y - lLineAB.y) / (lPositionToAim.x - lLineAB.x);

        // Get the y intercept.
        FpValue lYIntercept = lSlope * -lLineAB.x - lLineAB.y * -1;

        // Calculate delta.
        FpValue lDelta = CalculateDelta(lRadius, lSlope, lYIntercept, lLineAB);

        // Get Intercept points for X & Y
        lIntersectionPointA = IntersectionEquation(lYIntercept, lLineAB, lSlope, lDelta, true);
        // The + and − roots give the two points where the line crosses the ball circle.
        lIntersectionPointB = IntersectionEquation(lYIntercept, lLineAB, lSlope, lDelta, false);
        try
        {
            // Get the X most point.
            if ((lIntersectionPointA - lPositionToAim).magnitude > (lIntersectionPointB - lPositionToAim).magnitude)
            {
                // For a point on the line, the squared term in CalculateDelta is zero, so delta is
                // r²(1 + slope²) again.
                FpValue lDelta2 = CalculateDelta(lRadius, lSlope, lYIntercept, lIntersectionPointA);
                FpVector2 lIntersection2A = IntersectionEquation(lYIntercept, lIntersectionPointA, lSlope, lDelta2, true);
                FpVector2 lIntersection2B = IntersectionEquation(lYIntercept, lIntersectionPointA, lSlope, lDelta2, false);

                // Keeps the candidate with the larger x.
                if (lIntersection2A.x > lIntersection2B.x)
                {
                    return lIntersection2A;
                }

                return lIntersection2B;
            }
            else
            {
                // Delta is taken at the first point, but the second point lies on the same line,
                // so the value is identical.
                FpValue lDelta2 = CalculateDelta(lRadius, lSlope, lYIntercept, lIntersectionPointA);
                FpVector2 lIntersection2A = IntersectionEquation(lYIntercept, lIntersectionPointB, lSlope, lDelta2, true);
                FpVector2 lIntersection2B = IntersectionEquation(lYIntercept, lIntersectionPointB, lSlope, lDelta2, false);

                if (lIntersection2A.x > lIntersection2B.x)
                {
                    return lIntersection2A;
                }

                return lIntersection2B;
            }
        }
        catch (Exception)
        {
            // A failure here returns zero, which the shot routines treat as a failed aim.
            Debug.LogError("Exception in the calculating of the AI Shot");
            return FpVector2.zero;
        }
    }

    /// <summary>
    /// Closed-form line-circle intersection: x = (cx + cy·m − b·m ± √delta) / (1 + m²), with y
    /// taken from the line. Centre (0.5, 0), m = 0, b = 0 and delta = 0.25 give x = 1 and x = 0.
    /// </summary>
    private FpVector2 IntersectionEquation(FpValue lYIntersect, FpVector2 lLineAB, FpValue lSlope, FpValue lDelta, bool lAdd)
    {
        FpVector2 lXYIntercept = new FpVector2();

        if (lAdd)
        {
            lXYIntercept.x = (lLineAB.x + lLineAB.y * lSlope - lYIntersect * lSlope + Mathf.Sqrt(lDelta.FloatValue)) / (1.0f + Mathf.Pow(lSlope.FloatValue, 2));
            lXYIntercept.y = lSlope * lXYIntercept.x + lYIntersect;
        }
        else
        {
            lXYIntercept.x = (lLineAB.x + lLineAB.y * lSlope - lYIntersect * lSlope - Mathf.Sqrt(lDelta.FloatValue)) / (1.0f + Mathf.Pow(lSlope.FloatValue, 2));
            lXYIntercept.y = lSlope * lXYIntercept.x + lYIntersect;
        }

        return lXYIntercept;
    }

    /// <summary>
    /// Discriminant r²(1 + m²) − (cy − m·cx − b)². The second term is the squared vertical gap
    /// between the centre and the line, which is zero when the centre lies on the line.
    /// </summary>
    private FpValue CalculateDelta(FpValue lRadius, FpValue lSlope, FpValue lYIntercept, FpVector2 lLineAB)
    {
        return (FpValue)(Mathf.Pow(lRadius.FloatValue, 2) * (1.0f + Mathf.Pow(lSlope.FloatValue, 2)) - Mathf.Pow((lLineAB.y - lSlope * lLineAB.x - lYIntercept).FloatValue, 2));
    }
    #endregion
    #region DifficultyHelpers
    /// <summary>
    /// Positional test for a shot on goal. For the bot, the ball must be below x = 9. A ball within
    /// |y| &lt; 5 only needs the puck at larger x; a wider ball also needs the puck in the outer
    /// band on the same side, no nearer the centre than the ball. Ball (0, 7) with puck (3, 8)
    /// passes; puck (3, 4) fails.
    /// </summary>
    private bool CanPlayerAimForGoal(FpVector2 lBallPosition, FpVector2 lPlayerPosition, bool IsOppositionPlayer = false)
    {
        if (!IsOppositionPlayer)
        {
            if (lBallPosition.x < m_ClearBallAimPosition.x)
            {
                if (lBallPosition.y.FloatValue > -m_AimForGoalThresholdPosition.y && lBallPosition.y.FloatValue < m_AimForGoalThresholdPosition.y)
                {
                    if (lPlayerPosition.x > lBallPosition.x)
                    {
                        return true;
                    }
                }
                else
                {
                    if (lPlayerPosition.x > lBallPosition.x)
                    {
                        if ((lPlayerPosition.y > m_AimForGoalThresholdPosition.y && lPlayerPosition.y >= lBallPosition.y) || (lPlayerPosition.y < -m_AimForGoalThresholdPosition.y && lPlayerPosition.y <= lBallPosition.y))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else
        {
            // Opposition version, mirrored on x: the ball must be above x = -9 and the shooter at
            // smaller x than the ball, with the same y rules.
            if (lBallPosition.x > -m_ClearBallAimPosition.x)
            {
                if (lBallPosition.y.FloatValue > -m_AimForGoalThresholdPosition.y && lBallPosition.y.FloatValue < m_AimForGoalThresholdPosition.y)
                {
                    if (lPlayerPosition.x < lBallPosition.x)
                    {
                        return true;
                    }
                }
                else
                {
                    if (lPlayerPosition.x < lBallPosition.x)
                    {
                        if ((lPlayerPosition.y > m_AimForGoalThresholdPosition.y && lPlayerPosition.y >= lBallPosition.y) || (lPlayerPosition.y < -m_AimForGoalThresholdPosition.y && lPlayerPosition.y <= lBallPosition.y))
                        {
                            return true;
                        }
                    }
                }
            }
        }


        return false;
    }

    /// <summary>
    /// Finds the first puck in a sideline band (|y| &gt; 10) that is also deep in the opposition
    /// end (x &lt; -15). lChosenPuck is null when none qualifies.
    /// </summary>
    private bool ArePlayersByThePitchEdge(out Puck lChosenPuck)
    {
        lChosenPuck = null;

        for (int i = 0; i < m_PlayerTeam.Players.Length; ++i)
        {
            if (m_PlayerTeam.Players[i].Position.y.FloatValue < -m_OnEdgeThresholdPosition.y ||
                m_PlayerTeam.Players[i].Position.y.FloatValue > m_OnEdgeThresholdPosition.y)
            {
                if (m_PlayerTeam.Players[i].Position.x < m_OnEdgeThresholdPosition.x)
                {
                    lChosenPuck = m_PlayerTeam.Players[i];

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike the player version, either condition alone is enough: a sideline band or the deep
    /// opposition end.
    /// </summary>
    private bool IsBallByThePitchEdge()
    {
        FpVector2 lBallPos = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position;
        if (lBallPos.y.FloatValue < -m_OnEdgeThresholdPosition.y ||
            lBallPos.y.FloatValue > m_OnEdgeThresholdPosition.y)
        {
            return true;
        }

        if (lBallPos.x < m_OnEdgeThresholdPosition.x)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The opposition can score when the ball is between the halfway line and the own box's x, or
    /// inside the box, within the central |y| &lt; 5 lane, and no bot puck is in the box.
    /// </summary>
    private bool IsGoalScorableByOpposition(FpVector2 lBallPosition)
    {
        if ((lBallPosition.x > 0 && lBallPosition.x < m_PenaltyBox.Position.x) || m_PenaltyBox.Bounds.Contains(lBallPosition))
        {
            if (lBallPosition.y.FloatValue > -m_AimForGoalThresholdPosition.y && lBallPosition.y.FloatValue < m_AimForGoalThresholdPosition.y)
            {
                if (!PlayersInsideBox())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks opponents in team order and reports the first whose shot passes the positional test,
    /// line of sight and both raycasts. lPlayerPosition stays zero when none does.
    /// </summary>
    private bool DoesOppositionHaveClearShotOnGoal(out FpVector2 lPlayerPosition)
    {
        lPlayerPosition = new FpVector2();
        for (int i = 0; i < m_OppositionTeam.Players.Length; ++i)
        {
            if (CanPlayerAimForGoal(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position, m_OppositionTeam.Players[i].Position, true) == true)
            {
                // The target is the bot's own goal, jittered like the bot's own goal aims.
                FpVector2 lAimPosition = GetRandomSpotWithinRangeOfPosition(m_PlayerTeam.Goal.Position, m_AimForGoalRandomRange.x, m_AimForGoalRandomRange.y);
                FpVector2 lCalculatedAimPos = CalculateAimingPoint(lAimPosition);
                //See if the player position is to the left of the lCalculatedPointToHit enough to actually hit the ball.
                if (CanSeePoint(lCalculatedAimPos, m_OppositionTeam.Players[i]))
                {
                    //CHEKCING if we can smack it into goal
                    RaycastHit lPlayerHit;
                    Vector3 lDir = BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position) - BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(m_OppositionTeam.Players[i].Position);
                    if (Physics.Raycast(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(m_OppositionTeam.Players[i].Position), lDir, out lPlayerHit, RAYCAST_LENGTH))
                    {
                        if (lPlayerHit.collider.tag == "Ball")
                        {
                            lDir = BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(lAimPosition) - BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position);
                            RaycastHit lBallHit;
                            if (Physics.Raycast(BrivaRo.Physics2D.PhysicsUtils.ToWorldVector(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.Position), lDir, out lBallHit, RAYCAST_LENGTH))
                            {
                                if (lBallHit.collider.tag == "Goal")
                                {
                                    lPlayerPosition = m_OppositionTeam.Players[i].Position;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    private FpVector2 FindMidpointBetweenTwoPoints(FpVector2 lPositionA, FpVector2 lPositionB)
    {
        return new FpVector2((lPositionA.x + lPositionB.x) / 2, (lPositionA.y + lPositionB.y) / 2);
    }

    /// <summary>
    /// Uniform point in a rectangle of ±lRangeX by ±lRangeY around lPosition; zero ranges return
    /// the position itself.
    /// </summary>
    private FpVector2 GetRandomSpotWithinRangeOfPosition(FpVector2 lPosition, FpValue lRangeX, FpValue lRangeY)
    {
        FpValue lXPosition = (FpValue)UnityEngine.Random.Range(lPosition.x.FloatValue - lRangeX.FloatValue, lPosition.x.FloatValue + lRangeX.FloatValue);
        FpValue lYPosition = (FpValue)UnityEngine.Random.Range(lPosition.y.FloatValue - lRangeY.FloatValue, lPosition.y.FloatValue + lRangeY.FloatValue);
        return new FpVector2(lXPosition, lYPosition);
    }
    #endregion
    /// <summary>
    /// Rolls this turn's tier from the league's four percentages.
    /// </summary>
    private IntelligenceLevel GetIntelligenceLevel()
    {
        // Needs at least four entries. AdvancedThreshold is stored, but the Advanced band is
        // everything above the first three sums.
        m_ShotChances = SingletonMonoBehaviour<AIController>.Instance.GetLeagueShotDifficulties(LeagueConfigUtility.GetCurrentLeagueIndex());
        BasicThreshold = m_ShotChances[0];
        NoviceThreshold = m_ShotChances[1];
        IntermediateThreshold = m_ShotChances[2];
        AdvancedThreshold = m_ShotChances[3];

        // Integer Range(1, 101) yields 1 to 100. With [10, 20, 30, 40]: 1–10 is Basic, 11–30
        // Novice, 31–60 Intermediate and 61–100 Advanced.
        float lRandomChoice = UnityEngine.Random.Range(1, 101);

        if (lRandomChoice <= BasicThreshold)
        {
            return IntelligenceLevel.Basic;
        }
        if (lRandomChoice > BasicThreshold && lRandomChoice <= BasicThreshold + NoviceThreshold)
        {
            return IntelligenceLevel.Novice;
        }
        if (lRandomChoice > BasicThreshold + NoviceThreshold && lRandomChoice <= BasicThreshold + NoviceThreshold + IntermediateThreshold)
        {
            return IntelligenceLevel.Intermediate;
        }
        if (lRandomChoice > BasicThreshold + NoviceThreshold + IntermediateThreshold)
        {
            return IntelligenceLevel.Advanced;
        }

        return IntelligenceLevel.Intermediate;
    }

    /// <summary>
    /// Registers debug toggle 1, whose changes are written to m_MoveDefensively.
    /// </summary>
    private void SetUpDebugUtils()
    {
        MoonBug.AddToggle(1, "Bot Defensive Movement: " , m_MoveDefensively, delegate (bool value){
            m_MoveDefensively = value;
        });
    }

    /// <summary>
    /// Stops the charge-up sound and drops the source, so the next charge requests a new one.
    /// </summary>
    public void CancelBotAudio(){
        if(m_ChargeupSource != null){
            m_ChargeupSource.Stop();
            m_ChargeupSource = null;
        }
    }
}
