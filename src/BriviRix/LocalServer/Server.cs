/*
 * Runs an in-process match server as a state machine that the game drives by calling Update each
 * frame. Client messages handed to Message are queued, and on the next Update they are dispatched
 * by opcode to the current state. States reply through the protected OP_ methods, which queue
 * outgoing messages; these are flushed to the local socket after the state's own Update. Connect
 * must be called first: it stores the socket, queues a resync package and enters the client-ready
 * state. States then cycle through waiting for client ready, waiting for moves and waiting for
 * simulate, and each confirmed shot is added to a turn history that is replayed on resync and
 * posted at game end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BriviRix.Patterns;
using FullSerializer;

namespace BriviRix.LocalServer
{
	public class Server : BriviRix.Patterns.StateMachine< Server, Server.ServerState>
	{
		/// <summary>
		/// Error code carried by the fatal-exception message that is sent when the end-of-match
		/// request comes back with errors.
		/// </summary>
		public const int POST_MATCH_LOCAL_SERVER_ERROR = 518;

		/// <summary>
		/// Gains one entry per OP_SHOT_CONFIRM and is not cleared in this class. SendResyncPackage
		/// replays it in order, and SendEndOfBotMatchResultsToServer serialises it.
		/// </summary>
		public List<OP_SHOT_CONFIRM_HIST_DATA> TurnData
		{
			get {return m_TurnData;}
		}

		/// <summary>
		/// Null until an OP_GAME_END message with an OP_GAME_END_DATA payload has been processed.
		/// </summary>
		public OP_GAME_END_DATA GameEndData
		{
			get {return m_GameEndData;}
		}

		/// <summary>
		/// Every handler defaults to a no-op, so a message that reaches a state which doesn't
		/// override its handler is dropped silently.
		/// </summary>
		public abstract class ServerState : State
		{
			public ServerState(Server lContext) : base(lContext) {}

			public virtual void Update(float lElapsedTime) {}

			public virtual void OP_CLIENT_READY(OP_CLIENT_READY_DATA lMessageData) {}
			public virtual void OP_GAME_END(OP_GAME_END_DATA lMessageData) {}
			public virtual void OP_NUDGE(OP_NUDGE_DATA lMessageData) {}
			public virtual void OP_SHOT_OUTCOME(OP_SHOT_OUTCOME_DATA lMessageData) {}
			public virtual void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData) {}
			public virtual void OP_SHOT_SUBMIT(OP_SHOT_SUBMIT_DATA lMessageData) {}

			public virtual void Reset() {}
		}

		/// <summary>
		/// Incoming entries carry the socket's outgoing opcodes, because what the client sends out
		/// arrives here; SpoolMessageOutgoing mirrors this with the incoming opcodes.
		/// </summary>
		private class SpoolMessageIncoming
		{
			private MatchSocket_Local.OpCodeOutgoing m_OpCode;
			private SOCKET_DATA_CLIENT m_MessageData;

			public SpoolMessageIncoming(MatchSocket_Local.OpCodeOutgoing lOpCode, SOCKET_DATA_CLIENT lMessageData)
			{
				m_OpCode = lOpCode;
				m_MessageData = lMessageData;
			}

			public MatchSocket_Local.OpCodeOutgoing OpCode
			{
				get {return m_OpCode;}
			}

			public SOCKET_DATA_CLIENT MessageData
			{
				get {return m_MessageData;}
			}
		}

		private class SpoolMessageOutgoing
		{
			private MatchSocket_Local.OpCodeIncoming m_OpCode;
			private SOCKET_DATA_SERVER m_MessageData;

			public SpoolMessageOutgoing(MatchSocket_Local.OpCodeIncoming lOpCode, SOCKET_DATA_SERVER lMessageData)
			{
				m_OpCode = lOpCode;
				m_MessageData = lMessageData;
			}

			public MatchSocket_Local.OpCodeIncoming OpCode
			{
				get {return m_OpCode;}
			}

			public SOCKET_DATA_SERVER MessageData
			{
				get {return m_MessageData;}
			}
		}

		/// <summary>
		/// Entered on Connect and after each shot outcome. The client's ready message starts the
		/// next turn, which advances the server's turn index.
		/// </summary>
		public class ServerState_WaitingForClientReady : ServerState
		{
			public ServerState_WaitingForClientReady(Server lContext) : base(lContext) {}

			public override void OP_CLIENT_READY(OP_CLIENT_READY_DATA lMessageData)
			{
				Context.OP_TURN_START(new OP_TURN_START_DATA(false, true));
				Context.ChangeState(Context.m_StateWaitingForMoves);
			}

			public override void OP_GAME_END(OP_GAME_END_DATA lMessageData)
			{
				Context.OP_GAME_END_CONFIRM();
			}
		}

		public class ServerState_WaitingForMoves : ServerState
		{
			/// <summary>
			/// Read from the game configuration on every access, so a changed value applies even in
			/// the middle of a turn.
			/// </summary>
			private float MINIMUM_TURN_TIME
			{
				get {return (float)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.MinimumTurnTime;}
			}

			/// <summary>
			/// m_Timer counts down from the value set in Reset, and only while timeout is enabled.
			/// m_TurnTimer always counts up, measuring time spent in this turn.
			/// </summary>
			private float m_Timer;
			private float m_TurnTimer;
			private ShotData m_Shot;
			private List<NudgeData> m_Nudges;

			public ServerState_WaitingForMoves(Server lContext) : base(lContext) {}

			public override void BeginState()
			{
				m_Shot = null;
				m_Nudges = new List<NudgeData>();
				Reset();
			}

			public override void EndState()
			{}

			/// <summary>
			/// Example with a minimum turn time of 2 and a shot submitted at 0.5s: nothing is
			/// confirmed until m_TurnTimer passes 2. With no shot and timeout on, the turn is
			/// confirmed empty once m_Timer falls from 10 to 0. With timeout off, m_Timer stays at
			/// 10, so the turn waits for a shot.
			/// </summary>
			public override void Update(float lElapsedTime)
			{
				m_TurnTimer += lElapsedTime;

				if (Context.m_TimeoutEnabled)
				{
					m_Timer -= lElapsedTime;
				}

				// Confirming is gated by this external flag, and it is cleared below, so each turn
				// produces at most one confirm.
				if (Context.ReadyToConfirmShot)
				{
					ShotAggregate lShotAggregate = null;
					// A submitted shot takes precedence once the minimum time has passed;
					// otherwise an expired timer confirms the nudges alone with a null shot.
					if (m_Shot != null &&m_TurnTimer > MINIMUM_TURN_TIME)
					{
						lShotAggregate = new ShotAggregate(m_Shot, m_Nudges.ToArray());
					}
					else if (m_Timer <= 0)
					{
						lShotAggregate = new ShotAggregate(null, m_Nudges.ToArray());
					}
					
					if (lShotAggregate != null)
					{
						Context.ReadyToConfirmShot = false;
						// The current turn index is sent with the confirm, and the confirm is also
						// recorded in TurnData by Server.OP_SHOT_CONFIRM.
						Context.OP_SHOT_CONFIRM(new OP_SHOT_CONFIRM_DATA(Context.m_TurnIndex, lShotAggregate, lShotAggregate));
						Context.ChangeState(Context.m_StateWaitForSimulate);
					}
				}
			}

			public override void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData)
			{
				Context.OP_SHOT_PREVIEW(new OP_SHOT_PREVIEW_RECEIVE_DATA(lMessageData.PuckID, lMessageData.Force, lMessageData.IsBotInput));
			}

			/// <summary>
			/// Only the latest submission is kept. It is confirmed later in Update, not here.
			/// </summary>
			public override void OP_SHOT_SUBMIT(OP_SHOT_SUBMIT_DATA lMessageData)
			{
				m_Shot = new ShotData(lMessageData.PuckID, lMessageData.Force);
			}

			public override void OP_NUDGE(OP_NUDGE_DATA lMessageData)
			{
				NudgeData lNudgeData = new NudgeData(lMessageData.PuckID, lMessageData.NormalizedDirection);
				// Keeps one nudge per puck. For example, nudges for puck 3, then puck 5, then puck
				// 3 again leave two entries, with puck 3 holding its latest direction.
				int lIndex = m_Nudges.FindIndex(delegate(NudgeData n) { return n.PuckId == lMessageData.PuckID;});

				if (lIndex < 0)
				{
					m_Nudges.Add(lNudgeData);
				}
				else
				{
					m_Nudges[lIndex] = lNudgeData;
				}
			}

			public override void OP_GAME_END(OP_GAME_END_DATA lMessageData)
			{
				Context.OP_GAME_END_CONFIRM();
			}

			/// <summary>
			/// Also called by OP_RESYNC_REQUEST, which restarts both timers but keeps the submitted
			/// shot and nudges.
			/// </summary>
			public override void Reset()
			{
				m_Timer = 10f;
				m_TurnTimer = 0f;
			}
		}

		/// <summary>
		/// Holds until the client reports the shot outcome, then signals server ready and waits for
		/// the client to be ready again.
		/// </summary>
		public class ServerState_WaitingForSimulate : ServerState
		{
			public ServerState_WaitingForSimulate(Server lContext) : base(lContext) {}

			public override void OP_SHOT_OUTCOME(OP_SHOT_OUTCOME_DATA lMessageData)
			{
				Context.OP_SERVER_READY(new OP_SERVER_READY_DATA());
				Context.ChangeState(Context.m_StateWaitingForClientReady);
			}

			public override void OP_GAME_END(OP_GAME_END_DATA lMessageData)
			{
				Context.OP_GAME_END_CONFIRM();
			}

			/// <summary>
			/// A client-ready message here starts the next turn at once, without waiting for a shot
			/// outcome.
			/// </summary>
			public override void OP_CLIENT_READY(OP_CLIENT_READY_DATA lMessageData)
			{
				Context.OP_TURN_START(new OP_TURN_START_DATA(false, true));
				Context.ChangeState(Context.m_StateWaitingForMoves);
			}
		}

		/// <summary>
		/// The three states are built once and reused across turns; no state is active until
		/// Connect.
		/// </summary>
		public Server(OP_MATCH_DATA_DATA lMatchData, string lMatchId, bool lEnableTimeout)
		{
			m_TimeoutEnabled = lEnableTimeout;
			m_MatchData = lMatchData;
			m_MatchId = lMatchId;
			m_StateWaitingForClientReady = new ServerState_WaitingForClientReady(this);
			m_StateWaitingForMoves = new ServerState_WaitingForMoves(this);
			m_StateWaitForSimulate = new ServerState_WaitingForSimulate(this);
		}

		/// <summary>
		/// Set from outside this class; ServerState_WaitingForMoves only confirms a shot while it
		/// is true and resets it after confirming.
		/// </summary>
		public bool ReadyToConfirmShot { get; set; }

		/// <summary>
		/// The resync messages are only queued here; they reach the socket on the next Update, once
		/// a state is active.
		/// </summary>
		public void Connect(MatchSocket_Local lLocalSocket)
		{
			m_LocalSocket = lLocalSocket;

			SendResyncPackage();

			ChangeState(m_StateWaitingForClientReady);
		}

		/// <summary>
		/// Only enqueues, so messages are handled in arrival order during the next Update rather
		/// than during this call.
		/// </summary>
		public void Message(MatchSocket_Local.OpCodeOutgoing lOpCode, SOCKET_DATA_CLIENT lMessageData)
		{
			m_IncomingMessageSpool.Enqueue(new SpoolMessageIncoming(lOpCode, lMessageData));
		}

		/// <summary>
		/// Order matters: client messages are dispatched first, then the state's timers run, and
		/// only then are the replies they queued flushed in the same frame.
		/// </summary>
		public void Update(float lElapsedTime)
		{
			ProcessIncomingMessages();

			// Before Connect there is no state, and returning here also leaves any queued outgoing
			// messages unsent.
			if (CurrentState == null)
			{
				return;
			}

			CurrentState.Update(lElapsedTime);

			ProcessOutgoingMessages();
		}

		/// <summary>
		/// Drains the whole queue in one call. A payload whose type doesn't match its opcode fails
		/// the as-cast and is skipped without a log.
		/// </summary>
		private void ProcessIncomingMessages()
		{
			while(m_IncomingMessageSpool.Count > 0)
			{
				SpoolMessageIncoming lMessage = m_IncomingMessageSpool.Dequeue();

				if (lMessage == null)
				{
					Debug.LogError("[LocalServer] Processing 'null' incoming message, skipping.");
				}
				else
				{
					// Any exception thrown by a state handler is logged and that one message is
					// dropped; the loop continues with the rest.
					try
					{
						switch (lMessage.OpCode)
						{
							case MatchSocket_Local.OpCodeOutgoing.OP_CLIENT_READY:
								OP_CLIENT_READY_DATA lClientReadyData = lMessage.MessageData as OP_CLIENT_READY_DATA;
								
								if (lClientReadyData == null)
								{
									break;
								}

								CurrentState.OP_CLIENT_READY(lClientReadyData);
								break;

							case MatchSocket_Local.OpCodeOutgoing.OP_NUDGE:
								OP_NUDGE_DATA lNudgeData = lMessage.MessageData as OP_NUDGE_DATA;
								
								if (lNudgeData == null)
								{
									break;
								}

								CurrentState.OP_NUDGE(lNudgeData);
								break;
							case MatchSocket_Local.OpCodeOutgoing.OP_SHOT_PREVIEW:
								OP_SHOT_PREVIEW_DATA lShotPreviewData = lMessage.MessageData as OP_SHOT_PREVIEW_DATA;
								
								if (lShotPreviewData == null)
								{
									break;
								}
								
								CurrentState.OP_SHOT_PREVIEW(lShotPreviewData);
								break;
							case MatchSocket_Local.OpCodeOutgoing.OP_SHOT_SUBMIT:
								OP_SHOT_SUBMIT_DATA lSubmitData = lMessage.MessageData as OP_SHOT_SUBMIT_DATA;

								if (lSubmitData == null)
								{
									break;
								}

								CurrentState.OP_SHOT_SUBMIT(lSubmitData);
								break;

							case MatchSocket_Local.OpCodeOutgoing.OP_SHOT_OUTCOME:
								OP_SHOT_OUTCOME_DATA lOutcomeData = lMessage.MessageData as OP_SHOT_OUTCOME_DATA;

								if (lOutcomeData == null)
								{
									break;
								}

								CurrentState.OP_SHOT_OUTCOME(lOutcomeData);
								break;

							case MatchSocket_Local.OpCodeOutgoing.OP_GAME_END:
								OP_GAME_END_DATA lGameEndData = lMessage.MessageData as OP_GAME_END_DATA;

								if (lGameEndData == null)
								{
									break;
								}

								// Stored before the state sees the message, because
								// OP_GAME_END_CONFIRM may serialise it through GameEndData.
								m_GameEndData = lGameEndData;

								CurrentState.OP_GAME_END(lGameEndData);
								break;

							// Handled by the server itself in any state, without a payload check.
							case MatchSocket_Local.OpCodeOutgoing.OP_RESYNC_REQUEST:
								OP_RESYNC_REQUEST();
								break;

							// Accepted and ignored, so it doesn't reach the unhandled-opcode log.
							case MatchSocket_Local.OpCodeOutgoing.OP_TAUNT_SEND:
								break;

							default:
								Debug.LogError("[LocalServer] Unahandled incoming message: " + (int)lMessage.OpCode);
								break;
						}
					}
					catch(Exception lException)
					{
						Debug.LogError("[LocalServer] Excption thrown when processing incoming message: " + lException.Message);
					}
				}
			}
		}

		/// <summary>
		/// Messages queued while flushing, for example by a callback, are also sent in this loop
		/// because it runs until the queue is empty.
		/// </summary>
		private void ProcessOutgoingMessages()
		{
			while(m_OutgoingMessageSpool.Count > 0)
			{
				SpoolMessageOutgoing lMessage = m_OutgoingMessageSpool.Dequeue();

				if (lMessage == null)
				{
					Debug.LogError("[LocalServer] Processing 'null' outgoing message, skipping.");
				}
				else
				{
					try
					{
						m_LocalSocket.MessageToClient(lMessage.OpCode, lMessage.MessageData);
					}
					catch(Exception lException)
					{
						Debug.LogError("[LocalServer] Excption thrown when processing outgoing message: " + lException.Message + "\n" + lException.StackTrace);
					}
				}
			}
		}

		/// <summary>
		/// Every outgoing message goes through this queue, so nothing reaches the socket until
		/// ProcessOutgoingMessages runs.
		/// </summary>
		private void SendMessage(MatchSocket_Local.OpCodeIncoming lOpCode, SOCKET_DATA_SERVER lMessageData)
		{
			m_OutgoingMessageSpool.Enqueue(new SpoolMessageOutgoing(lOpCode, lMessageData));
		}

		protected void OP_MATCH_DATA(OP_MATCH_DATA_DATA lMessageData)
		{
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_MATCH_DATA, lMessageData);
		}

		/// <summary>
		/// The turn index starts at -1, so the first turn started here is numbered 0.
		/// </summary>
		protected void OP_TURN_START(OP_TURN_START_DATA lMessageData)
		{
			m_TurnIndex++;
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_TURN_START, lMessageData);
		}

		/// <summary>
		/// Records the confirm in the turn history before queueing it, so a later resync includes
		/// this turn.
		/// </summary>
		protected void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
		{
			TurnData.Add(new OP_SHOT_CONFIRM_HIST_DATA(lMessageData));
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_SHOT_CONFIRM, lMessageData);
		}

		protected void OP_SHOT_CONFIRM_HIST(OP_SHOT_CONFIRM_HIST_DATA lMessageData)
		{
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_SHOT_CONFIRM_HIST, lMessageData);
		}

		protected void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
		{
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_CLIENT_MUST_RESYNC, lMessageData);
		}

		protected void OP_GAME_EXCEPTION_FATAL(OP_GAME_EXCEPTION_FATAL_DATA lMessageData)
		{
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_GAME_EXCEPTION_FATAL, lMessageData);
		}

		protected void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData)
		{
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_SERVER_READY, lMessageData);
		}

		/// <summary>
		/// With a match id, the confirm is sent only after the backend request answers. Without
		/// one, it is built at once from local currency values.
		/// </summary>
		protected void OP_GAME_END_CONFIRM()
		{
			if (!string.IsNullOrEmpty(m_MatchId))
			{
				SendEndOfBotMatchResultsToServer();
			}
			else
			{
				// The same container is used as both old and new wallet, so the client sees no
				// currency change and the event-level flag below is false.
				OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER lCurrencyContainer = new OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER(
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount,
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount,
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.GOAL).CurrentAmount,
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.XP).CurrentAmount,
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount,
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.EVENTLIFE).CurrentAmount,
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.EVENTPROGRESS).CurrentAmount,
					SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.EVENTLEVEL).CurrentAmount
					);

				SendMessage(MatchSocket_Local.OpCodeIncoming.OP_GAME_END_CONFIRM, new OP_GAME_END_CONFIRM_DATA(lCurrencyContainer, lCurrencyContainer, string.Empty, false, new OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE[0], string.Empty, string.Empty, 0));
			}
		}

		protected void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_RECEIVE_DATA lMessageData)
		{
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_SHOT_PREVIEW, lMessageData);
		}

		/// <summary>
		/// Re-sends the full history, then a turn start that bypasses OP_TURN_START so the turn
		/// index doesn't advance, then restarts the current state's timers.
		/// </summary>
		protected void OP_RESYNC_REQUEST()
		{
			SendResyncPackage();
			SendMessage(MatchSocket_Local.OpCodeIncoming.OP_TURN_START, new OP_TURN_START_DATA(false, true));
			CurrentState.Reset();
		}

		private void SendResyncPackage()
		{
			// Example: after three confirmed turns, CurrentTurnCount becomes 3 and the match data
			// is followed by three history messages in turn order.
			m_MatchData.CurrentTurnCount = m_TurnData.Count;
			OP_MATCH_DATA(m_MatchData);

			foreach(OP_SHOT_CONFIRM_HIST_DATA lSent in m_TurnData)
			{
				OP_SHOT_CONFIRM_HIST(lSent);
			}
		}

		private void SendEndOfBotMatchResultsToServer()
		{
			// Both payloads are serialised to JSON strings and wrapped as request data for the
			// log-event request built below.
			string GameEndDataJson = BigDataUtils.TrySerializeUsingFsSerialiser(GameEndData);
			string TurnDataJson = BigDataUtils.TrySerializeUsingFsSerialiser(TurnData);
			// 0 if the training camp is completed, otherwise 1, passed as the request's
			// suppress-trophy-change value.
			int _suppressTrophyChangeOnMatchComplete = ZenveVio.Singleton<ServerData.ServerDataController>.Instance.PlayerData.Data.TrainingCampCompleted ? 0 : 1;

			global::GameSparks.Core.GSRequestData GameEndDataRequest = new global::GameSparks.Core.GSRequestData(GameEndDataJson);
			global::GameSparks.Core.GSRequestData TurnDataRequest = new global::GameSparks.Core.GSRequestData(TurnDataJson);


			// Runs when the backend answers. Messages it queues are sent by the next Update that
			// has an active state.
			Action<global::GameSparks.Api.Responses.LogEventResponse> onMatchComplete = delegate (global::GameSparks.Api.Responses.LogEventResponse lResponse)
			{
				// On error, the client receives a fatal exception with
				// POST_MATCH_LOCAL_SERVER_ERROR instead of a game-end confirm.
				if (lResponse.HasErrors)
				{
					Debug.LogError("[LocalServer]::SendEndOfBotMatchResultsToServer - There was a problem sending end of match bot results to server: " + lResponse.Errors.JSON);
					SendMessage(MatchSocket_Local.OpCodeIncoming.OP_GAME_EXCEPTION_FATAL, new OP_GAME_EXCEPTION_FATAL_DATA(POST_MATCH_LOCAL_SERVER_ERROR));
					return;
				}

				// The old and new wallets come from the response's CurrencyOLD and CurrencyNEW
				// data objects.
				OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER OldWalletBlob = new OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER(lResponse.ScriptData.GetGSData("CurrencyOLD"));
				OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER NewWalletBlob = new OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER(lResponse.ScriptData.GetGSData("CurrencyNEW"));
				List<global::GameSparks.Core.GSData> virtualGoodsChangeGSDataList = lResponse.ScriptData.GetGSDataList("VirtualGoodsChanges");
				// Each entry of the VirtualGoodsChanges list is converted into one
				// VIRTUAL_GOOD_CHANGE, preserving order.
				OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE[] virtualGoodChanges = virtualGoodsChangeGSDataList.Select(v => new OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE(v)).ToArray();


				// The event-level flag is true only when the level rose, for example old 2 and new
				// 3; an equal or lower level gives false.
				SendMessage(MatchSocket_Local.OpCodeIncoming.OP_GAME_END_CONFIRM,
							 new OP_GAME_END_CONFIRM_DATA(OldWalletBlob,
															NewWalletBlob,
															lResponse.ScriptData.GetString("ChallengeEventId"),
															NewWalletBlob.EventLevel > OldWalletBlob.EventLevel,
															virtualGoodChanges,
															string.Empty,
															lResponse.ScriptData.GetString("FriendInstanceID"),
															(int)lResponse.ScriptData.GetInt("MatchDurationSeconds")
										     )
				);
			};

			//setting all the request data and sending the Request
			new global::GameSparks.Api.Requests.LogEventRequest_EndActiveMatch().Set_gameEndData(GameEndDataRequest)
										    .Set_turnData(TurnDataRequest)
										    .Set_matchId(m_MatchId)
											.Set_suppressTrophyChange(_suppressTrophyChangeOnMatchComplete)
										    .Send(onMatchComplete);
		}

		private MatchSocket_Local m_LocalSocket;
		private OP_MATCH_DATA_DATA m_MatchData;
		private string m_MatchId;
		private ServerState_WaitingForClientReady m_StateWaitingForClientReady;
		private ServerState_WaitingForMoves m_StateWaitingForMoves;
		private ServerState_WaitingForSimulate m_StateWaitForSimulate;
		private ShotData m_Shot;
		private OP_GAME_END_DATA m_GameEndData;
		/// <summary>
		/// Both queues start with a capacity of 8 and grow as needed.
		/// </summary>
		private Queue<SpoolMessageIncoming> m_IncomingMessageSpool = new Queue<SpoolMessageIncoming>(8);
		private Queue<SpoolMessageOutgoing> m_OutgoingMessageSpool = new Queue<SpoolMessageOutgoing>(8);
		private bool m_TimeoutEnabled = true;
		/// <summary>
		/// Incremented on each OP_TURN_START before the message is queued.
		/// </summary>
		private int m_TurnIndex = -1;
		List<NudgeData> m_Nudges = new List<NudgeData>(16);
		List<OP_SHOT_CONFIRM_HIST_DATA> m_TurnData = new List<OP_SHOT_CONFIRM_HIST_DATA>();
	}
}
