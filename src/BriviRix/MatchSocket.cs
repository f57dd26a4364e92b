/*
 * Defines an abstract match connection whose subclasses supply the transport. Outgoing messages
 * are abstract methods that a subclass implements to send each payload. Incoming messages go the
 * other way: a subclass decodes what arrives and calls the matching protected method, which logs
 * it and raises the event for that message to every subscriber. Because events are raised from
 * whatever thread the subclass calls on, subscribers run on that thread.
 */
using System;


namespace BriviRix
{
    public abstract class MatchSocket
    {
        /// <summary>
        /// Subclasses define what connecting and disconnecting mean; nothing in this class tracks
        /// connection state.
        /// </summary>
        public abstract void Connect();
        public abstract void Disconnect();

        /// <summary>
        /// Each outgoing method receives a ready payload object; serializing and sending it is left
        /// entirely to the subclass.
        /// </summary>
        public abstract void OP_CLIENT_READY(OP_CLIENT_READY_DATA lMessageData);
        public abstract void OP_NUDGE(OP_NUDGE_DATA lMessageData);
        public abstract void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData);
        public abstract void OP_SHOT_SUBMIT(OP_SHOT_SUBMIT_DATA lMessageData);
        public abstract void OP_SHOT_OUTCOME(OP_SHOT_OUTCOME_DATA lMessageData);
        public abstract void OP_GAME_END(OP_GAME_END_DATA lMessageData);
        /// <summary>
        /// The only outgoing message with no payload.
        /// </summary>
        public abstract void OP_REQUEST_RESYNC();
        public abstract void OP_TAUNT_SEND(OP_TAUNT_DATA lTauntData);

        /// <summary>
        /// Each event stays null until something subscribes, which is why every raise uses ?.Invoke
        /// and quietly does nothing when no one listens.
        /// </summary>
        public event Action<OP_MATCH_DATA_DATA> Ev_OP_MATCH_DATA;
        public event Action<OP_TURN_START_DATA> Ev_OP_TURN_START;
        public event Action<OP_SHOT_CONFIRM_DATA> Ev_OP_SHOT_CONFIRM;
        public event Action<OP_SHOT_CONFIRM_HIST_DATA> Ev_OP_SHOT_CONFIRM_HIST;
        public event Action<OP_CLIENT_MUST_RESYNC_DATA> Ev_OP_CLIENT_MUST_RESYNC;
        public event Action<OP_GAME_EXCEPTION_FATAL_DATA> Ev_OP_GAME_EXCEPTION_FATAL;
        public event Action<OP_SERVER_READY_DATA> Ev_OP_SERVER_READY;
        public event Action<OP_GAME_END_CONFIRM_DATA> Ev_OP_GAME_END_CONFIRM;
        public event Action<OP_SHOT_OUTCOME_MISMATCH_DATA> Ev_OP_SHOT_OUTCOME_MISMATCH;
        public event Action<OP_SHOT_PREVIEW_DATA> Ev_OP_SHOT_PREVIEW;
        public event Action<OP_TAUNT_DATA> Ev_OP_TAUNT_RECEIVE;
        /// <summary>
        /// Signals a client-ready message from the other side; no payload is passed on.
        /// </summary>
        public event Action Ev_OP_CLIENT_READY_RECEIVE;

        /// <summary>
        /// Only a subclass can assign this, typically once the connection knows which player is
        /// local.
        /// </summary>
        public string LocalPlayerId { get; protected set; }

        /// <summary>
        /// Nothing in this class assigns this, and OP_MATCH_DATA does not store its payload here,
        /// so a subscriber or other caller must set it.
        /// </summary>
        public OP_MATCH_DATA_DATA ServerMatchData { get; set; }

        /// <summary>
        /// Inbound entry points start here: a subclass calls each one after decoding the matching
        /// message, and the payload is passed to subscribers unchanged.
        /// </summary>
        protected void OP_MATCH_DATA(OP_MATCH_DATA_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_MATCH_DATA message.");
            Ev_OP_MATCH_DATA?.Invoke(lMessageData);
        }

        protected void OP_TURN_START(OP_TURN_START_DATA lMessageData)
        {
            // Unlike the other handlers, this one reads a field of lMessageData, so a null payload
            // throws NullReferenceException here before any subscriber is called.
            DebugLog("[MatchSocket] Received OP_TURN_START message. IsShortTime:"+ lMessageData.IsShortTime);
            Ev_OP_TURN_START?.Invoke(lMessageData);
        }

        protected void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_SHOT_CONFIRM message.");
            Ev_OP_SHOT_CONFIRM?.Invoke(lMessageData);
        }

        protected void OP_SHOT_CONFIRM_HIST(OP_SHOT_CONFIRM_HIST_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_SHOT_CONFIRM_HIST message.");
            Ev_OP_SHOT_CONFIRM_HIST?.Invoke(lMessageData);
        }

        protected void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_CLIENT_MUST_RESYNC message.");
            Ev_OP_CLIENT_MUST_RESYNC?.Invoke(lMessageData);
        }

        protected void OP_GAME_EXCEPTION_FATAL(OP_GAME_EXCEPTION_FATAL_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_GAME_EXCEPTION_FATAL message.");
            Ev_OP_GAME_EXCEPTION_FATAL?.Invoke(lMessageData);
        }

        protected void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_SERVER_READY message.");
            Ev_OP_SERVER_READY?.Invoke(lMessageData);
        }

        protected void OP_GAME_END_CONFIRM(OP_GAME_END_CONFIRM_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_GAME_END_CONFIRM message.");
            Ev_OP_GAME_END_CONFIRM?.Invoke(lMessageData);
        }

        protected void OP_SHOT_OUTCOME_MISMATCH(OP_SHOT_OUTCOME_MISMATCH_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_SHOT_OUTCOME_MISMATCH message.");
            Ev_OP_SHOT_OUTCOME_MISMATCH?.Invoke(lMessageData);
        }

        /// <summary>
        /// OP_SHOT_PREVIEW_DATA travels both ways; this name differs from the abstract sender
        /// because a second method with the same name and parameter type could not be declared.
        /// </summary>
        protected void OP_SHOT_PREVIEW_RECIVE(OP_SHOT_PREVIEW_DATA lMessageData)
        {
            DebugLog("[MatchSocket] Received OP_SHOT_PREVIEW message.");
            Ev_OP_SHOT_PREVIEW?.Invoke(lMessageData);
        }

        protected void OP_CLIENT_READY_RECEIVE()
        {
            DebugLog("[MatchSocket] Received OP_CLIENT_READY message.");
            Ev_OP_CLIENT_READY_RECEIVE?.Invoke();
        }

        protected void OP_TAUNT_RECEIVE(OP_TAUNT_DATA lTauntData)
        {
            DebugLog("[MatchSocket] Received OP_TAUNT_RECEIVE message.");
            Ev_OP_TAUNT_RECEIVE?.Invoke(lTauntData);
        }

        protected void DebugLog(string lMessage)
        {
        }
    }
}
