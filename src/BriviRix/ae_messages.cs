/*
 * Defines the message payloads exchanged over a socket during a puck match: types deriving from
 * SOCKET_DATA_CLIENT are sent by the client, and those deriving from SOCKET_DATA_SERVER come from
 * the server. Each payload is filled once through its constructor and read through getters,
 * readonly fields or private setters; CurrentTurnCount is the one exception. Turn data flows
 * through OP_SHOT_CONFIRM_DATA, which holds one ShotAggregate per player and pairs the active
 * player's shot with the opposing player's nudges. Game end confirmation builds two currency
 * snapshots, often parsed from GSData, and derives a third holding their difference. Puck ids on
 * shot and nudge messages carry range attributes, while the ready message checks its own enum
 * value in Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenveVio.Validation;
using BriviRix.FixedMath;
using BriviRix.Validation;




namespace BriviRix
{
    /// <summary>
    /// Client message announcing readiness together with the chosen shot mode; it is the only type
    /// here that implements IValidatable, adding its errors to a builder that other rules share.
    /// </summary>
    public class OP_CLIENT_READY_DATA : SOCKET_DATA_CLIENT, IValidatable
    {
        public readonly eShotMode ShotMode;

        public OP_CLIENT_READY_DATA(eShotMode lShotMode)
        {
            ShotMode = lShotMode;
        }

        /// <summary>
        /// Only checks that ShotMode is a declared member. It logs through the builder and never
        /// throws, so callers must read lResult afterwards to learn the outcome.
        /// </summary>
        public void Validate(ValidationResultBuilder lResult)
        {
            // An earlier rule may already have failed; returning here keeps that result and adds
            // no further errors on top of it.
            if (!lResult.Valid)
                return;

            // Enum.IsDefined catches a value cast from an integer outside the declared members,
            // for example an out-of-range number sent over the wire.
            if (!Enum.IsDefined(typeof(eShotMode),ShotMode))
                lResult.LogError("ShotMode is not a valid eShotMode");
        }
    }

    /// <summary>
    /// One player's part of a turn, holding at most one shot plus any number of nudges.
    /// </summary>
    public class ShotAggregate
    {
        /// <summary>
        /// Both arguments are stored as references, so the array is not copied and later writes to
        /// the caller's array show through NudgeData.
        /// </summary>
        public ShotAggregate(ShotData lShotData, NudgeData[] lNudgeData)
        {
            ShotData = lShotData;
            NudgeData = lNudgeData;
        }

        /// <summary>
        /// Null when the player made no shot this turn, so callers must check before reading it.
        /// </summary>
        public ShotData ShotData { get; private set; //nullable
        }

        /// <summary>
        /// May be an empty array when the player did not nudge.
        /// </summary>
        public NudgeData[] NudgeData { get; private set; //array can be zero
        }
    }

    /// <summary>
    /// A single shot, naming the puck that was struck and the force applied to it. Unlike the
    /// socket messages, PuckId has no range attribute here, so any int is accepted.
    /// </summary>
    public class ShotData
    {
        /// <summary>
        /// The parameter order is puck id then force, which matches the order used by ShotData in
        /// the confirm messages' callers.
        /// </summary>
        public ShotData(int lPuckId, FpVector2 lForce)
        {
            Force = lForce;
            PuckId = lPuckId;
        }

        public int PuckId { get; private set; }
        public FpVector2 Force { get; private set; }

        /// <summary>
        /// Doubled braces in the interpolated string produce literal braces, so a shot on puck 3
        /// prints as "{ PuckId: 3, Force: ... }" with the vector's own ToString text in place of
        /// the dots.
        /// </summary>
        public override string ToString()
        {
            return $"{{ PuckId: {PuckId}, Force: {Force.ToString()} }}";
        }
    }

    /// <summary>
    /// One nudge on a puck, given as a direction only, with no strength value.
    /// </summary>
    public class NudgeData
    {
        /// <summary>
        /// The direction is stored exactly as passed; nothing here rescales it or checks its
        /// length.
        /// </summary>
        public NudgeData(int lPuckId, FpVector2 lNormalisedDirection)
        {
            PuckId = lPuckId;
            NormalisedDirection = lNormalisedDirection;
        }

        public int PuckId { get; private set; }
        public FpVector2 NormalisedDirection { get; private set; }

        /// <summary>
        /// Follows the same brace pattern as ShotData.ToString but labels the vector "Dir".
        /// </summary>
        public override string ToString()
        {
            return $"{{ PuckId: {PuckId}, Dir: {NormalisedDirection.ToString()} }}";
        }
    }

    /// <summary>
    /// End of game figures for one puck. Stamina is a plain int here, whereas MatchPuck holds
    /// stamina as an FpValue.
    /// </summary>
    public class PuckStat
    {
        public PuckStat(int lIndex, int lStamina)
        {
            Index = lIndex;
            Stamina = lStamina;
        }
        
        public int Index { get; private set; }
        public int Stamina { get; private set; }
    }

    /// <summary>
    /// One player's end of game record. It is sent inside OP_GAME_END_DATA, one entry per player,
    /// and the array is stored as passed without a copy.
    /// </summary>
    public class GameEndPlayerData
    {
        public GameEndPlayerData(string lPlayerId, int lScore, PuckStat[] lPuckStats)
        {
            PlayerId = lPlayerId;
            Score = lScore;
            PuckStats = lPuckStats;
        }

        public string PlayerId { get; private set; }
        public int Score { get; private set; }
        public PuckStat[] PuckStats { get; private set; }
    }

    /// <summary>
    /// Client message reporting the end of the game, carrying the final turn index, the state
    /// string and per-player results. All values are stored without checks.
    /// </summary>
    public class OP_GAME_END_DATA : SOCKET_DATA_CLIENT
    {
        public OP_GAME_END_DATA(int lTurnIndex, string lStateData, GameEndPlayerData[] lGameEndPlayerData)
        {
            TurnIndex = lTurnIndex;
            StateData = lStateData;
            GameEndPlayerData = lGameEndPlayerData;
        }

        public int TurnIndex { get; private set; }
        public string StateData { get; private set; }
        public GameEndPlayerData[] GameEndPlayerData { get; private set; }
    }

    /// <summary>
    /// Client message sent when a player nudges one of their pucks.
    /// </summary>
    public class OP_NUDGE_DATA : SOCKET_DATA_CLIENT
    {
        /// <summary>
        /// Puck ids are checked to lie between 0 and 9 inclusive, which allows ten pucks per side.
        /// </summary>
        [GteInt(0),LteInt(9)]
        public readonly int PuckID;

        /// <summary>
        /// The direction must have a magnitude above zero, so a zero vector fails validation.
        /// </summary>
        [GtFpVector2Mag("0")]
        public readonly FpVector2 NormalizedDirection;

        /// <summary>
        /// Stored alongside the input as given. Nothing in this file reads it.
        /// </summary>
        public readonly bool IsBotInput;

        public OP_NUDGE_DATA(int lPuckID, FpVector2 lNormalizedDirection, bool lIsBotInput)
        {
            PuckID = lPuckID;
            NormalizedDirection = lNormalizedDirection;
            IsBotInput = lIsBotInput;
        }
    }

    /// <summary>
    /// Client message carrying a shot's result as a turn index plus a state string, which is passed
    /// through unparsed.
    /// </summary>
    public class OP_SHOT_OUTCOME_DATA : SOCKET_DATA_CLIENT
    {
        public OP_SHOT_OUTCOME_DATA(int lTurnIndex, string lStateData)
        {
            TurnIndex = lTurnIndex;
            StateData = lStateData;
        }

        public int TurnIndex { get; private set; }
        public string StateData { get; private set; }
    }

    /// <summary>
    /// Client message showing a shot before it is committed. Force has no attribute, so unlike a
    /// nudge direction a zero vector passes the attribute checks.
    /// </summary>
    public class OP_SHOT_PREVIEW_DATA : SOCKET_DATA_CLIENT
    {
        [GteInt(0), LteInt(9)]
        public readonly int PuckID;

        /// <summary>
        /// The force is stored as given, with no limit on its magnitude.
        /// </summary>
        public readonly FpVector2 Force;

        public readonly bool IsBotInput;

        public OP_SHOT_PREVIEW_DATA(int lPuckID, FpVector2 lForce, bool lIsBotInput)
        {
            PuckID = lPuckID;
            Force = lForce;
            IsBotInput = lIsBotInput;
        }
    }

    /// <summary>
    /// Client message committing a shot. Its fields match OP_SHOT_PREVIEW_DATA, but the two stay
    /// separate types so that each can be told apart on receipt.
    /// </summary>
    public class OP_SHOT_SUBMIT_DATA : SOCKET_DATA_CLIENT
    {
        [GteInt(0), LteInt(9)]
        public readonly int PuckID;

        public readonly FpVector2 Force;

        public readonly bool IsBotInput;

        public OP_SHOT_SUBMIT_DATA(int lPuckID, FpVector2 lForce, bool lIsBotInput)
        {
            PuckID = lPuckID;
            Force = lForce;
            IsBotInput = lIsBotInput;
        }
    }

    /// <summary>
    /// Client taunt message holding two ints, with no range checks in either constructor.
    /// </summary>
    public class OP_TAUNT_DATA : SOCKET_DATA_CLIENT
    {
        public readonly int TauntType;
        public readonly int TauntIndex;
        /// <summary>
        /// Copies both values out of the parsed real-time data object, so lTauntData must not be
        /// null.
        /// </summary>
        public OP_TAUNT_DATA(RTDataParsers.RTData_OpTauntData lTauntData)
        {
            TauntType = lTauntData.TauntType;
            TauntIndex = lTauntData.TauntIndex;
        }

        /// <summary>
        /// Builds the message directly from values, for the sending side.
        /// </summary>
        public OP_TAUNT_DATA(int lTauntType, int lTauntIndex)
        {
            TauntType = lTauntType;
            TauntIndex = lTauntIndex;
        }
    }

    /// <summary>
    /// Server message with no payload; receiving this type is itself the whole signal.
    /// </summary>
    public class OP_CLIENT_MUST_RESYNC_DATA : SOCKET_DATA_SERVER
    {
        public OP_CLIENT_MUST_RESYNC_DATA()
        {
        }
    }

    /// <summary>
    /// Server confirmation at game end, carrying currency before and after, their difference,
    /// challenge details and virtual good changes.
    /// </summary>
    public class OP_GAME_END_CONFIRM_DATA : SOCKET_DATA_SERVER
    {
        /// <summary>
        /// Used for three snapshots: old, new and the computed delta. In the delta, values can be
        /// negative.
        /// </summary>
        public class CURRENCY_CONTAINER
        {
            /// <summary>
            /// All eight parameters are ints in a fixed order, and the delta computation relies on
            /// that order. Swapping two parameters would compile but silently mix currencies.
            /// </summary>
            public CURRENCY_CONTAINER(int lCoin, int lTrophy, int lGoal, int lXP, int lCash, int lEventLife, int lEventProgress, int lEventLevel)
            {
                Coin = lCoin;
                Trophy = lTrophy;
                Goal = lGoal;
                XP = lXP;
                Cash = lCash;
                EventLife = lEventLife;
                EventProgress = lEventProgress;
                EventLevel = lEventLevel;
            }
            /// <summary>
            /// Reads each currency by its key name, so a key renamed on the sending side quietly
            /// becomes 0 instead of raising an error.
            /// </summary>
            public CURRENCY_CONTAINER(global::GameSparks.Core.GSData lCurrencyData)
            {
                // A key that is missing or holds no integer falls back to 0, so an old or new
                // snapshot never throws on absent currencies.
                Coin = lCurrencyData.ContainsKey("Coin") ? lCurrencyData.GetInt("Coin").GetValueOrDefault(0) : 0;
                Trophy = lCurrencyData.ContainsKey("Trophy") ? lCurrencyData.GetInt("Trophy").GetValueOrDefault(0) : 0;
                Goal = lCurrencyData.ContainsKey("Goal") ? lCurrencyData.GetInt("Goal").GetValueOrDefault(0) : 0;
                XP = lCurrencyData.ContainsKey("XP") ? lCurrencyData.GetInt("XP").GetValueOrDefault(0) : 0;
                Cash = lCurrencyData.ContainsKey("Cash") ? lCurrencyData.GetInt("Cash").GetValueOrDefault(0) : 0;
                EventLife = lCurrencyData.ContainsKey("EventLife") ? lCurrencyData.GetInt("EventLife").GetValueOrDefault(0) : 0;
                EventProgress = lCurrencyData.ContainsKey("EventProgress") ? lCurrencyData.GetInt("EventProgress").GetValueOrDefault(0) : 0;
                EventLevel = lCurrencyData.ContainsKey("EventLevel") ? lCurrencyData.GetInt("EventLevel").GetValueOrDefault(0) : 0;
            }

            public int Coin { get; private set; }
            public int Trophy { get; private set; }
            public int Goal { get; private set; }
            public int XP { get; private set; }
            public int Cash { get; private set; }
            public int EventLife { get; private set; }
            public int EventProgress { get; private set; }
            public int EventLevel { get; private set; }
        }

        /// <summary>
        /// One change to an owned virtual good, with a signed change amount and a resulting
        /// quantity.
        /// </summary>
        public class VIRTUAL_GOOD_CHANGE
        {
            public VIRTUAL_GOOD_CHANGE(string lShortCode, int lDelta, int lQuantity)
            {
                ShortCode = lShortCode;
                Delta = lDelta;
                Quantity = lQuantity;
            }
            /// <summary>
            /// Unlike the currency container, this constructor reads the fields without defaults,
            /// and .Value throws if Delta or Quantity is missing.
            /// </summary>
            public VIRTUAL_GOOD_CHANGE(global::GameSparks.Core.GSData lVirtualGoodChangeData)
            {
                // ShortCode is read without a ContainsKey check, unlike the currency fields.
                ShortCode = lVirtualGoodChangeData.GetString("ShortCode");
                Delta = lVirtualGoodChangeData.GetInt("Delta").Value;
                Quantity = lVirtualGoodChangeData.GetInt("Quantity").Value;
            }

            public string ShortCode { get; private set; }
            public int Delta { get; private set; }
            public int Quantity { get; private set; }
        }

        /// <summary>
        /// lCurrencyOLD and lCurrencyNEW must both be non-null, because the delta reads their
        /// fields directly and would throw a NullReferenceException.
        /// </summary>
        public OP_GAME_END_CONFIRM_DATA(CURRENCY_CONTAINER lCurrencyOLD, CURRENCY_CONTAINER lCurrencyNEW, string lChallengeID, bool lChallengeComplete, VIRTUAL_GOOD_CHANGE[] lVirtualGoodsChanges, string lChallengeShortCode, string lFriendInstanceID, int lMatchDurationSeconds)
        {
            CurrencyOLD = lCurrencyOLD;
            CurrencyNEW = lCurrencyNEW;
            ChallengeID = lChallengeID;
            FriendInstanceID = lFriendInstanceID;
            ChallengeComplete = lChallengeComplete;
            VirtualGoodsChanges = lVirtualGoodsChanges;
            // Each delta is new minus old, so a drop shows as a negative number: 120 coins before
            // and 150 after gives +30, while 10 trophies before and 7 after gives -3.
            CurrencyDelta = new CURRENCY_CONTAINER(
                CurrencyNEW.Coin - CurrencyOLD.Coin,
                CurrencyNEW.Trophy - CurrencyOLD.Trophy,
                CurrencyNEW.Goal - CurrencyOLD.Goal,
                CurrencyNEW.XP - CurrencyOLD.XP,
                CurrencyNEW.Cash - CurrencyOLD.Cash,
                CurrencyNEW.EventLife - CurrencyOLD.EventLife,
                CurrencyNEW.EventProgress - CurrencyOLD.EventProgress,
                CurrencyNEW.EventLevel - CurrencyOLD.EventLevel);
            // These two are assigned after the delta is built; the order has no effect, since the
            // delta reads only the two snapshots.
            ChallengeShortCode = lChallengeShortCode;
            MatchDurationSeconds = lMatchDurationSeconds;
        }

        public CURRENCY_CONTAINER CurrencyOLD { get; private set; }
        public CURRENCY_CONTAINER CurrencyNEW { get; private set; }
        public CURRENCY_CONTAINER CurrencyDelta { get; private set; }
        public string ChallengeID { get; private set; }
        public string FriendInstanceID { get; private set; }
        public bool ChallengeComplete { get; private set; }
        public VIRTUAL_GOOD_CHANGE[] VirtualGoodsChanges { get; private set; }
        public string ChallengeShortCode { get; private set; }
        public int MatchDurationSeconds { get; private set; }
    }

    /// <summary>
    /// Server message carrying only a numeric error code, which this file does not interpret.
    /// </summary>
    public class OP_GAME_EXCEPTION_FATAL_DATA : SOCKET_DATA_SERVER
    {
        public OP_GAME_EXCEPTION_FATAL_DATA(int lErrorCode)
        {
            ErrorCode = lErrorCode;
        }

        public int ErrorCode { get; private set; }
    }

    /// <summary>
    /// Server message describing the match at its start: both participants, a random seed, the
    /// current turn count and an instance id.
    /// </summary>
    public class OP_MATCH_DATA_DATA : SOCKET_DATA_SERVER
    {
        public OP_MATCH_DATA_DATA(MatchParticipant lA, MatchParticipant lB, int lRandomSeed, int lCurrentTurnCount, string lFriendInstanceId)
        {
            PlayerA = lA;
            PlayerB = lB;
            // Stored as given; nothing in this file draws numbers from it.
            RandomSeed = lRandomSeed;
            CurrentTurnCount = lCurrentTurnCount;
            FriendInstanceId = lFriendInstanceId;
        }

        public MatchParticipant PlayerA { get; private set; }
        public MatchParticipant PlayerB { get; private set; }
        public int RandomSeed { get; private set; }
        /// <summary>
        /// This is the only settable field in the message, so the turn count can be updated after
        /// the message is received.
        /// </summary>
        public int CurrentTurnCount { get; set; }
        public string FriendInstanceId { get; private set; }

        /// <summary>
        /// Display details of a participant, all held as strings exactly as received.
        /// </summary>
        public class ParticipantProfile
        {
            public ParticipantProfile(string lManagerName, string lTeamName, string lBadgeType, string lBadgeColour, string lBadgeSymbol)
            {
                ManagerName = lManagerName;
                TeamName = lTeamName;
                BadgeType = lBadgeType;
                BadgeColour = lBadgeColour;
                BadgeSymbol = lBadgeSymbol;
            }

            public string ManagerName { get; private set; }
            public string TeamName { get; private set; }
            public string BadgeType { get; private set; }
            public string BadgeColour { get; private set; }
            public string BadgeSymbol { get; private set; }
        }

        /// <summary>
        /// One side of the match, with identity, formation, club, pucks and profile.
        /// </summary>
        public class MatchParticipant
        {
            /// <summary>
            /// lPucks must not be null, because ToArray throws ArgumentNullException on a null
            /// source.
            /// </summary>
            public MatchParticipant(string lPlayerID, string lFormation, int lClubId, IEnumerable<MatchPuck> lPucks, string lFacebookUrl, string lUserName, int lTrophyCount, String lKitSelection, int lEventLevel, ParticipantProfile lPlayerProfile)
            {
                PlayerId = lPlayerID;
                Formation = lFormation;
                ClubId = lClubId;
                // The pucks are copied into an array, so the source sequence is enumerated only
                // once and later changes to it have no effect here.
                Pucks = lPucks.ToArray();
                FacebookUrl = lFacebookUrl;
                UserName = lUserName;
                TrophyCount = lTrophyCount;
                KitSelection = lKitSelection;
                EventLevel = lEventLevel;
                PlayerProfile = lPlayerProfile;
            }

            /// <summary>
            /// The getter exposes the sequence as IEnumerable, but the value behind it is the array
            /// built in the constructor, so it can be enumerated many times at no extra cost.
            /// </summary>
            public IEnumerable<MatchPuck> Pucks { get; private set; }
            public string PlayerId { get; private set; }
            public string Formation { get; private set; }
            public int ClubId { get; private set; }
            public string FacebookUrl { get; private set; }
            public string UserName { get; private set; }
            public int TrophyCount { get; private set; }
            public string KitSelection { get; private set; }
            public int EventLevel { get; private set; }
            public ParticipantProfile PlayerProfile { get; private set; }
        }

        /// <summary>
        /// One puck in a participant's lineup, identified by card id, with tier, level, stamina and
        /// premium flag.
        /// </summary>
        public class MatchPuck
        {
            public MatchPuck(int lCardID, string lPosition, int lTier, int lLevel, FpValue lStamina, bool lIsPremium)
            {
                CardId = lCardID;
                Position = lPosition;
                Tier = lTier;
                Level = lLevel;
                Stamina = lStamina;
                IsPremium = lIsPremium;
            }

            public int CardId { get; private set; }
            public string Position { get; private set; }
            public int Tier { get; private set; }
            public int Level { get; private set; }
            public FpValue Stamina { get; private set; }
            public bool IsPremium { get; private set; }
        }
    }

    /// <summary>
    /// Server message with no payload that signals the server is ready.
    /// </summary>
    public class OP_SERVER_READY_DATA : SOCKET_DATA_SERVER
    {
        public OP_SERVER_READY_DATA()
        {
        }
    }

    /// <summary>
    /// Server message confirming a turn, with each player's ShotAggregate for that turn index.
    /// </summary>
    public class OP_SHOT_CONFIRM_DATA : SOCKET_DATA_SERVER
    {
        public OP_SHOT_CONFIRM_DATA(int lTurnIndex, ShotAggregate lPlayerATurnData, ShotAggregate lPlayerBTurnData)
        {
            // Both aggregates are stored without null checks, so the getters below depend on
            // callers passing non-null values.
            TurnIndex = lTurnIndex;
            PlayerATurnData = lPlayerATurnData;
            PlayerBTurnData = lPlayerBTurnData;
        }

        public int TurnIndex { get; private set; }
        public ShotAggregate PlayerATurnData { get; private set; }
        public ShotAggregate PlayerBTurnData { get; private set; }

        /// <summary>
        /// Returns the active player's own shot, which may be null.
        /// </summary>
        public ShotData GetShotData(Match.PlayerID lActivePlayer)
        {
            // PlayerATurnData and PlayerBTurnData must not be null here, because they are
            // dereferenced without a check, unlike in ToString.
            return lActivePlayer == Match.PlayerID.A ? PlayerATurnData.ShotData : PlayerBTurnData.ShotData;
        }

        /// <summary>
        /// Returns the other player's nudges, not the active player's: when PlayerA is active,
        /// PlayerB's nudges come back. Nudges come from the player who is not shooting.
        /// </summary>
        public NudgeData[] GetNudgeData(Match.PlayerID lActivePlayer)
        {
            return lActivePlayer == Match.PlayerID.A ? PlayerBTurnData.NudgeData : PlayerATurnData.NudgeData;
        }

        public void Validate()
        {
            
        }

        /// <summary>
        /// Each part is added only if present, so a turn with no shots and no nudges prints as just
        /// the braces.
        /// </summary>
        public override string ToString()
        {
            // The text is built by repeated concatenation; a turn with shots from both players
            // gives "{   PlayerA_Shot: {...}   PlayerB_Shot: {...}   }".
            var lString = "{";
            if (PlayerATurnData != null && PlayerATurnData.ShotData != null)
                lString += $"   PlayerA_Shot: {PlayerATurnData.ShotData.ToString()}";
            
            if(PlayerBTurnData != null && PlayerBTurnData.ShotData != null)
                lString += $"   PlayerB_Shot: {PlayerBTurnData.ShotData.ToString()}";

            // Only the presence of nudges is printed, never their count or contents, so one nudge
            // and five nudges print the same.
            if (PlayerATurnData != null && PlayerATurnData.NudgeData != null && PlayerATurnData.NudgeData.Length > 0)
                lString += "   PlayerA_HasNudges: true";
            
            if(PlayerBTurnData != null && PlayerBTurnData.NudgeData != null && PlayerBTurnData.NudgeData.Length > 0)
                lString += "   PlayerB_HasNudges: true";

            // The closing brace is always added, even when nothing was appended between the
            // braces.
            lString += "   }";

            return lString;
        }
    }

    /// <summary>
    /// Same contents as a shot confirm, kept as its own type so history replays raise
    /// Ev_OP_SHOT_CONFIRM_HIST instead of the live confirm event.
    /// </summary>
    public class OP_SHOT_CONFIRM_HIST_DATA : OP_SHOT_CONFIRM_DATA
    {
        /// <summary>
        /// Passes every value straight to the base constructor and adds no state of its own.
        /// </summary>
        public OP_SHOT_CONFIRM_HIST_DATA(int lTurnIndex, ShotAggregate lPlayerATurnData, ShotAggregate lPlayerBTurnData)
            : base(lTurnIndex, lPlayerATurnData, lPlayerBTurnData)
        {
        }

        /// <summary>
        /// Shares the source's turn data objects rather than deep-copying them.
        /// </summary>
        public OP_SHOT_CONFIRM_HIST_DATA(OP_SHOT_CONFIRM_DATA lSource)
            : base(lSource.TurnIndex, lSource.PlayerATurnData, lSource.PlayerBTurnData)
        {
        }
    }

    /// <summary>
    /// Server message with no payload, reporting that shot outcomes did not match.
    /// </summary>
    public class OP_SHOT_OUTCOME_MISMATCH_DATA : SOCKET_DATA_SERVER
    {
        public OP_SHOT_OUTCOME_MISMATCH_DATA()
        {
        }
    }

    /// <summary>
    /// Server counterpart of OP_SHOT_PREVIEW_DATA, delivering a preview to the other client with
    /// the same three fields and the same puck id limits.
    /// </summary>
    public class OP_SHOT_PREVIEW_RECEIVE_DATA : SOCKET_DATA_SERVER
    {
        [GteInt(0), LteInt(9)] 
        public readonly int PuckID;

        /// <summary>
        /// As with the client preview, the force carries no attribute and is not checked.
        /// </summary>
        public readonly FpVector2 Force;

        public readonly bool IsBotInput;

        public OP_SHOT_PREVIEW_RECEIVE_DATA(int lPuckID, FpVector2 lForce, bool lIsBotInput)
        {
            PuckID = lPuckID;
            Force = lForce;
            IsBotInput = lIsBotInput;
        }
    }

    /// <summary>
    /// Server message opening a turn, carrying two flags that are stored as given.
    /// </summary>
    public class OP_TURN_START_DATA : SOCKET_DATA_SERVER
    {
        public OP_TURN_START_DATA(bool lIsShortTime, bool lAbsentOpponent)
        {
            IsShortTime = lIsShortTime;
            AbsentOpponent = lAbsentOpponent;
        }

        public bool IsShortTime { get; private set; }
        public bool AbsentOpponent { get; private set; }
    }
}
