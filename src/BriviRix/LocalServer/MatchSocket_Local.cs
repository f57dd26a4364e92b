using UnityEngine;

namespace BriviRix.LocalServer
{
  public class MatchSocket_Local : MatchSocket
  {
    /// <summary>
    /// Opcodes the server may pass to MessageToClient; each value has a matching case there.
    /// </summary>
    public enum OpCodeIncoming
    {
      OP_MATCH_DATA          = 1000,
      OP_TURN_START          = 1001,
      OP_SHOT_CONFIRM        = 1002,
      OP_SHOT_CONFIRM_HIST   = 1003,
      OP_CLIENT_MUST_RESYNC  = 1004,
      OP_GAME_EXCEPTION_FATAL= 1005,
      OP_SERVER_READY        = 1006,
      OP_GAME_END_CONFIRM    = 1007,
      /// <summary>
      /// Shares the value 2002 with the outgoing preview code, so a preview comes back in under the
      /// same number it went out with.
      /// </summary>
      OP_SHOT_PREVIEW        = 2002,
    }

    public enum OpCodeOutgoing
    {
      OP_CLIENT_READY        = 2000,
      OP_NUDGE               = 2001,
      OP_SHOT_PREVIEW        = 2002,
      OP_SHOT_SUBMIT         = 2003,
      OP_SHOT_OUTCOME        = 2004,
      OP_GAME_END            = 2005,

      OP_RESYNC_REQUEST      = 2009,
      OP_TAUNT_SEND          = 2100
    }

    /// <summary>
    /// Set once in the constructor and used for every outgoing message; no null check is made
    /// before use.
    /// </summary>
    private Server m_LocalServer;

    public MatchSocket_Local(Server lLocalServer, string lLocalPlayerId)
    {
      m_LocalServer = lLocalServer;
      LocalPlayerId = lLocalPlayerId;
    }

    public override void Connect()
    {
      // Registers this socket with the server so that its replies can reach MessageToClient.
      m_LocalServer.Connect(this);
    }

    public override void Disconnect()
    {
      return;
    }

    /// <summary>
    /// Single route for all outgoing calls; each override below picks an opcode and passes its data
    /// object through unchanged.
    /// </summary>
    private void MessageToServer(OpCodeOutgoing lOpCode, SOCKET_DATA_CLIENT lMessageData)
    { 
      m_LocalServer.Message(lOpCode, lMessageData);
    }

    public override void OP_CLIENT_READY(OP_CLIENT_READY_DATA lMessageData)
    {
      MessageToServer(OpCodeOutgoing.OP_CLIENT_READY, lMessageData);
    }

    public override void OP_GAME_END(OP_GAME_END_DATA lMessageData)
    {
      MessageToServer(OpCodeOutgoing.OP_GAME_END, lMessageData);
    }

    public override void OP_NUDGE(OP_NUDGE_DATA lMessageData)
    {
      MessageToServer(OpCodeOutgoing.OP_NUDGE, lMessageData);
    }

    public override void OP_SHOT_OUTCOME(OP_SHOT_OUTCOME_DATA lMessageData)
    {
      MessageToServer(OpCodeOutgoing.OP_SHOT_OUTCOME, lMessageData);
    }

    public override void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData)
    {
      MessageToServer(OpCodeOutgoing.OP_SHOT_PREVIEW, lMessageData);
    }

    public override void OP_SHOT_SUBMIT(OP_SHOT_SUBMIT_DATA lMessageData)
    {
      MessageToServer(OpCodeOutgoing.OP_SHOT_SUBMIT, lMessageData);
    }

    public override void OP_REQUEST_RESYNC()
    {
      // No data object goes with this request, so the server receives null for it.
      MessageToServer(OpCodeOutgoing.OP_RESYNC_REQUEST, null);
    }

    public override void OP_TAUNT_SEND(OP_TAUNT_DATA lTauntData)
    {
      MessageToServer(OpCodeOutgoing.OP_TAUNT_SEND, lTauntData);
    }

    /// <summary>
    /// Uses the opcode to pick the expected data type and casts with 'as'. When the data is null or
    /// of another type, the cast gives null, and the message is only logged as a warning and then
    /// dropped. It is never passed on. An opcode with no case goes to default and is logged as an
    /// error.
    /// </summary>
    public void MessageToClient(OpCodeIncoming lOpCode, SOCKET_DATA_SERVER lMessageData)
    {
      switch( lOpCode)
      { 
        case OpCodeIncoming.OP_MATCH_DATA:
          OP_MATCH_DATA_DATA lOpMatchData = lMessageData as OP_MATCH_DATA_DATA;
          if (lOpMatchData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_MATCH_DATA' had invald message data.");
          else
            OP_MATCH_DATA(lOpMatchData);
          break;

        case OpCodeIncoming.OP_TURN_START:
          OP_TURN_START_DATA lOpTurnStartData = lMessageData as OP_TURN_START_DATA;
          if (lOpTurnStartData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_TURN_START' had invald message data.");
          else
            OP_TURN_START(lOpTurnStartData);
          break;

        case OpCodeIncoming.OP_SHOT_CONFIRM:
          OP_SHOT_CONFIRM_DATA lOpShotConfirmData = lMessageData as OP_SHOT_CONFIRM_DATA;
          if (lOpShotConfirmData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_SHOT_CONFIRM' had invald message data.");
          else
            OP_SHOT_CONFIRM(lOpShotConfirmData);
          break;
        
        case OpCodeIncoming.OP_SHOT_CONFIRM_HIST:
          OP_SHOT_CONFIRM_HIST_DATA lOpShotHistoryConfirmData = lMessageData as OP_SHOT_CONFIRM_HIST_DATA;
          if (lOpShotHistoryConfirmData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_SHOT_CONFIRM_HIST' had invald message data.");
          else
            OP_SHOT_CONFIRM_HIST(lOpShotHistoryConfirmData);
          break;

        case OpCodeIncoming.OP_CLIENT_MUST_RESYNC:
          OP_CLIENT_MUST_RESYNC_DATA lClientMustResyncData = lMessageData as OP_CLIENT_MUST_RESYNC_DATA;
          if (lClientMustResyncData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_CLIENT_MUST_RESYNC' had invald message data.");
          else
            OP_CLIENT_MUST_RESYNC(lClientMustResyncData);
          break;

        case OpCodeIncoming.OP_GAME_EXCEPTION_FATAL:
          OP_GAME_EXCEPTION_FATAL_DATA lGameExceptionData = lMessageData as OP_GAME_EXCEPTION_FATAL_DATA;
          if (lGameExceptionData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_GAME_EXCEPTION_FATAL' had invald message data.");
          else
            OP_GAME_EXCEPTION_FATAL(lGameExceptionData);
          break;

        case OpCodeIncoming.OP_SERVER_READY:
          OP_SERVER_READY_DATA lServerReadyData = lMessageData as OP_SERVER_READY_DATA;
          if (lServerReadyData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_SERVER_READY' had invald message data.");
          else
            OP_SERVER_READY(lServerReadyData);
          break;

        case OpCodeIncoming.OP_GAME_END_CONFIRM:
          OP_GAME_END_CONFIRM_DATA lGameEndConfirmData = lMessageData as OP_GAME_END_CONFIRM_DATA;
          if (lGameEndConfirmData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_GAME_END_CONFIRM' had invald message data.");
          else
            OP_GAME_END_CONFIRM(lGameEndConfirmData);
          break;

        case OpCodeIncoming.OP_SHOT_PREVIEW:
          // The server sends a receive-side data type here, and it is rebuilt as
          // OP_SHOT_PREVIEW_DATA from its puck id, force and bot flag before it is passed on.
          OP_SHOT_PREVIEW_RECEIVE_DATA lShotPreviewData = lMessageData as OP_SHOT_PREVIEW_RECEIVE_DATA;
          if (lShotPreviewData == null)
            Debug.LogWarning("[MatchSocket_Local] Message 'OP_SHOT_PREVIEW' had invald message data.");
          else
            OP_SHOT_PREVIEW_RECIVE(new OP_SHOT_PREVIEW_DATA(lShotPreviewData.PuckID, lShotPreviewData.Force, lShotPreviewData.IsBotInput));
          break;

        default:
          Debug.LogError("[LocalServer] Unahandled outgoing message: " + (int)lOpCode);
          break;
      }
    }
  }
}
