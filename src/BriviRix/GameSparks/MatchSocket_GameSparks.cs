using BriviRix.RTDataParsers;
using ZenveVio.Validation;
using BrivaRo;
using GameSparks.RT;
using UnityEngine;
using OP_SHOT_OUTCOME_DATA = BriviRix.OP_SHOT_OUTCOME_DATA;
using OP_SHOT_PREVIEW_DATA = BriviRix.OP_SHOT_PREVIEW_DATA;
using OP_SHOT_SUBMIT_DATA = BriviRix.OP_SHOT_SUBMIT_DATA;

namespace BriviRix.GameSparks
{
  public class MatchSocket_GameSparks : MatchSocket
  {
    // This value should match the value configured on the User OpCodes page in the portal.
    // DO NOT EDIT THESE NUMBERS!!
    public enum OpCodeIncoming : int
    {
      OP_MATCH_DATA = 1000,
      OP_TURN_START = 1001,
      OP_SHOT_CONFIRM = 1002,
      OP_SHOT_CONFIRM_HIST = 1003,
      OP_CLIENT_MUST_RESYNC = 1004,
      OP_GAME_EXCEPTION_FATAL = 1005,
      OP_SERVER_READY = 1006,
      OP_GAME_END_CONFIRM = 1007,
      OP_SHOT_OUTCOME_MISMATCH = 1008,
      OP_PING = 1009,
      OP_TAUNT_RECEIVE = 1010,
    }

    // This value should match the value configured on the User OpCodes page in the portal.
    // DO NOT EDIT THESE NUMBERS!!
    public enum OpCodeOutgoing : int
    {
      OP_CLIENT_READY = 2000,
      OP_NUDGE = 2001,
      OP_SHOT_PREVIEW = 2002,
      OP_SHOT_SUBMIT = 2003,
      OP_SHOT_OUTCOME = 2004,
      OP_GAME_END = 2005,
      OP_PONG = 2006,
      OP_DISCONNECT = 2007,
      OP_CONNECT = 2008,
      OP_REQUEST_RESYNC = 2009,
      OP_TAUNT_SEND = 2010,
    }

    private GSRealtimeChannel m_RealtimeChannel;

    public MatchSocket_GameSparks(GSRealtimeChannel lRealtimeChannel, string lLocalPlayerId)
    {
      Debug.Log("[MatchSocket_GameSparks] Attaching handlers to " + lRealtimeChannel.InstanceCounter);
      m_RealtimeChannel = lRealtimeChannel;
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_CLIENT_MUST_RESYNC, OP_CLIENT_MUST_RESYNC);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_GAME_END_CONFIRM, OP_GAME_END_CONFIRM);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_GAME_EXCEPTION_FATAL, OP_GAME_EXCEPTION_FATAL);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_MATCH_DATA, OP_MATCH_DATA);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_SERVER_READY, OP_SERVER_READY);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_SHOT_CONFIRM, OP_SHOT_CONFIRM);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_SHOT_CONFIRM_HIST, OP_SHOT_CONFIRM_HIST);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_TURN_START, OP_TURN_START);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_SHOT_OUTCOME_MISMATCH, OP_SHOT_OUTCOME_MISMATCH);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_PING, OP_PING);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeIncoming.OP_TAUNT_RECEIVE, OP_TAUNT_RECEIVE);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeOutgoing.OP_SHOT_PREVIEW, OP_SHOT_PREVIEW_RECEIVE);
      m_RealtimeChannel.SetPacketHandler((int) OpCodeOutgoing.OP_CLIENT_READY, OP_CLIENT_READY_RECEIVE);
      m_RealtimeChannel.SetUnhandledPacketHandler(OP_UNHANDLED);
      LocalPlayerId = lLocalPlayerId;
    }

    public override void Connect()
    {
      if (m_RealtimeChannel.isReady)
      {
        SendMessage(OpCodeOutgoing.OP_CONNECT, new RTData_Empty(), GameSparksRT.DeliveryIntent.RELIABLE);
      }
      else
      {
        m_RealtimeChannel.Connect();
        m_RealtimeChannel.OnChannelReady += (bool lIsReady) =>
        {
          if (lIsReady) SendMessage(OpCodeOutgoing.OP_CONNECT, new RTData_Empty(), GameSparksRT.DeliveryIntent.RELIABLE);
          else Debug.LogWarning("[MatchSocket_GameSparks] Realtime channel is no longer ready.");
        };
      }
    }

    public override void Disconnect()
    {
      if (m_RealtimeChannel != null)
      {
        GameSparksManager lGsm = Object.FindObjectOfType<GameSparksManager>();
        if (lGsm)
        {
          GSTime lGSTime = lGsm.GetModule<GSTime>();
          if (lGSTime) lGSTime.SetSyncChannel(null);
        }

        m_RealtimeChannel.ClearPacketHandlers();
        SendMessage(OpCodeOutgoing.OP_DISCONNECT, new RTData_Empty(), GameSparksRT.DeliveryIntent.RELIABLE);
        m_RealtimeChannel = null;
        Debug.Log("[MatchSocket_GameSparks] Disconnected channel.");
      }
    }

    private void OP_UNHANDLED(RTPacket lUnhandledPacket)
    {
      Debug.LogWarning("[MatchSocket_GameSparks] Unhandled packet received: " + lUnhandledPacket.OpCode);
    }
    private void OP_PING(RTPacket lPacket)
    {
      if (lPacket.Data != null)
      {
        RTData_OpPing lRTData = new RTData_OpPing(lPacket.Data);
        if (lRTData.DebugStatusData != null) MoonBug.CustomText(MoonBug.EventChannel.Primary, lRTData.DebugStatusData.ToString());
        OP_PONG(lRTData.PingId);
      }
    }

    private void OP_TAUNT_RECEIVE(RTPacket lPacket)
    {
      if (lPacket.Data != null)
      {
        RTData_OpTauntData lRTData = new RTData_OpTauntData(lPacket.Data);
        OP_TAUNT_RECEIVE(new OP_TAUNT_DATA(lRTData));
      }
    }

    private void OP_MATCH_DATA(RTPacket lPacket)
    {
      RTData_OpMatchData lRTData = new RTData_OpMatchData(lPacket.Data);
      OP_MATCH_DATA_DATA lOpData = lRTData.ToMatchSocketType();

      ValidationResult lValidationResult = Validator.Validate(lOpData);
      if (!lValidationResult.Valid)
      {
        Debug.LogError("[MatchSocket_Gamesparks] OP_MATCH_DATA object failed validation " + lValidationResult.Log);
        OP_GAME_EXCEPTION_FATAL(new OP_GAME_EXCEPTION_FATAL_DATA(100));
        return;
      }

      OP_MATCH_DATA(lRTData.ToMatchSocketType());
    }

    private void OP_TURN_START(RTPacket lPacket)
    {
      RTData_OpTurnStartData lRTData = new RTData_OpTurnStartData(lPacket.Data);
      OP_TURN_START(new OP_TURN_START_DATA(lRTData.IsShortTimer, lRTData.AbsentOpponent));
    }

    private void OP_SHOT_CONFIRM(RTPacket lPacket)
    {
      RTData_OpShotConfirmData lRTData = new RTData_OpShotConfirmData(lPacket.Data);
      OP_SHOT_CONFIRM(new OP_SHOT_CONFIRM_DATA(lRTData.TurnIndex,
                                               lRTData.PlayerATurnData.ToMatchSocketType(),
                                               lRTData.PlayerBTurnData.ToMatchSocketType()));
    }

    private void OP_SHOT_CONFIRM_HIST(RTPacket lPacket)
    {
      RTData_OpShotConfirmData lRTData = new RTData_OpShotConfirmData(lPacket.Data);
      OP_SHOT_CONFIRM_HIST(new OP_SHOT_CONFIRM_HIST_DATA(lRTData.TurnIndex,
                                                         lRTData.PlayerATurnData.ToMatchSocketType(),
                                                         lRTData.PlayerBTurnData.ToMatchSocketType()));
    }

    private void OP_CLIENT_MUST_RESYNC(RTPacket lPacket)
    {
      OP_CLIENT_MUST_RESYNC(new OP_CLIENT_MUST_RESYNC_DATA());
    }

    private void OP_GAME_EXCEPTION_FATAL(RTPacket lPacket)
    {
      RTData_OpError lRTData = new RTData_OpError(lPacket.Data);
      OP_GAME_EXCEPTION_FATAL(new OP_GAME_EXCEPTION_FATAL_DATA(lRTData.ErrorCode));
    }

    private void OP_SERVER_READY(RTPacket lPacket)
    {
      OP_SERVER_READY(new OP_SERVER_READY_DATA());
    }

    private void OP_GAME_END_CONFIRM(RTPacket lPacket)
    {
      RTData_OpGameEndConfirm lRTData = new RTData_OpGameEndConfirm(lPacket.Data);
      OP_GAME_END_CONFIRM(lRTData.ToMatchSocketType());
    }

    private void OP_SHOT_OUTCOME_MISMATCH(RTPacket lPacket)
    {
      OP_SHOT_OUTCOME_MISMATCH(new OP_SHOT_OUTCOME_MISMATCH_DATA());
    }

    private void OP_SHOT_PREVIEW_RECEIVE(RTPacket lPacket)
    {
      RTData_OpShotData lRTData = new RTData_OpShotData(lPacket.Data);
      OP_SHOT_PREVIEW_RECIVE(new OP_SHOT_PREVIEW_DATA(lRTData.PuckId, lRTData.Force.ToFpVector2(), lRTData.IsBotInput));
    }

    private void OP_CLIENT_READY_RECEIVE(RTPacket lPacket)
    {
      // Granted no data for this opcode, but in the future may well want to know about
      // disconnection as the reception of this op-code means the client is ready to submit a shot
      OP_CLIENT_READY_RECEIVE();
    }

    private void SendMessage(OpCodeOutgoing lOpCode, GSRTParser lData, GameSparksRT.DeliveryIntent lIntent)
    {
      if (m_RealtimeChannel != null)
      {
        // Unlike Request Response, pretty much all of the packets here will be spam filled
        // so ignore all but the most import packets. (I don't see it being useful to know when OP_PONG was sent each time).
        if (lOpCode != OpCodeOutgoing.OP_PONG)
        {
          DebugLog("[MatchSocket_GameSparks] Sending message: " + lOpCode);
        }
        m_RealtimeChannel.SendData((int)lOpCode, lData.ToRTData(), lIntent);
      }
      else
      {
        Debug.LogWarning("[MatchSocket_GameSparks] Attempting to send message " + lOpCode + " on disconnected socket.");
      }
    }

    public override void OP_CLIENT_READY(OP_CLIENT_READY_DATA lMessageData)
    {
      ValidationResult lResult = Validator.Validate(lMessageData);
      if (!lResult.Valid)
      {
        Debug.LogError("[MatchSocket_Gamesparks] OP_CLIENT_READY data object failed validation " + lResult.Log);
        return;
      }

      RTData_OpClientReadyData lRTData = new RTData_OpClientReadyData();
      lRTData.ShotMode = lMessageData.ShotMode;
      SendMessage(OpCodeOutgoing.OP_CLIENT_READY, lRTData, GameSparksRT.DeliveryIntent.RELIABLE);
    }

    public override void OP_GAME_END(OP_GAME_END_DATA lMessageData)
    {
      RTData_OpGameEndData lRTData = new RTData_OpGameEndData(lMessageData);
      SendMessage(OpCodeOutgoing.OP_GAME_END, lRTData, GameSparksRT.DeliveryIntent.RELIABLE);
    }

    public void OP_PONG(int lPingId)
    {
      RTData_OpPong lRTData = new RTData_OpPong() { PingId = lPingId };
      SendMessage(OpCodeOutgoing.OP_PONG, lRTData, GameSparksRT.DeliveryIntent.RELIABLE);
    }

    public override void OP_NUDGE(OP_NUDGE_DATA lMessageData)
    {
      ValidationResult lResult = Validator.Validate(lMessageData);
      if (!lResult.Valid)
      {
        Debug.LogError("[MatchSocket_Gamesparks] OP_NUDGE data object failed validation " + lResult.Log);
        return;
      }

      RTData_OpNudgeData lRTData = new RTData_OpNudgeData();
      lRTData.PuckId = lMessageData.PuckID;
      lRTData.NormalisedDirection = new RTData_FpVector2(lMessageData.NormalizedDirection);
      lRTData.IsBotInput = lMessageData.IsBotInput;
      SendMessage(OpCodeOutgoing.OP_NUDGE, lRTData, GameSparksRT.DeliveryIntent.RELIABLE);
    }

    public override void OP_SHOT_OUTCOME(OP_SHOT_OUTCOME_DATA lMessageData)
    {
      RTData_OpShotOutcomeData lRTData = new RTData_OpShotOutcomeData();
      lRTData.TurnIndex = lMessageData.TurnIndex;
      lRTData.StateData = lMessageData.StateData;

      Debug.Log("[MatchSocket_GameSparks] TurnIndex: " + lRTData.TurnIndex);
      SendMessage(OpCodeOutgoing.OP_SHOT_OUTCOME, lRTData, GameSparksRT.DeliveryIntent.RELIABLE);
    }

    public override void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData)
    {
      ValidationResult lResult = Validator.Validate(lMessageData);
      if (!lResult.Valid)
      {
        Debug.LogError("[MatchSocket_Gamesparks] OP_SHOT_PREVIEW data object failed validation " + lResult.Log);
        return;
      }

      RTData_OpShotData lRTData = new RTData_OpShotData();
      lRTData.PuckId = lMessageData.PuckID;
      lRTData.Force = new RTData_FpVector2(lMessageData.Force);
      lRTData.IsBotInput = lMessageData.IsBotInput;
      SendMessage(OpCodeOutgoing.OP_SHOT_PREVIEW, lRTData, GameSparksRT.DeliveryIntent.UNRELIABLE_SEQUENCED);
    }

    public override void OP_SHOT_SUBMIT(OP_SHOT_SUBMIT_DATA lMessageData)
    {
      ValidationResult lResult = Validator.Validate(lMessageData);
      if (!lResult.Valid)
      {
        Debug.LogError("[MatchSocket_Gamesparks] OP_SHOT_SUBMIT data object failed validation " + lResult.Log);
        return;
      }

      RTData_OpShotData lRTData = new RTData_OpShotData();
      lRTData.PuckId = lMessageData.PuckID;
      lRTData.Force = new RTData_FpVector2(lMessageData.Force);
      lRTData.IsBotInput = lMessageData.IsBotInput;
      SendMessage(OpCodeOutgoing.OP_SHOT_SUBMIT, lRTData, GameSparksRT.DeliveryIntent.RELIABLE);
    }

    public override void OP_REQUEST_RESYNC()
    {
      SendMessage(OpCodeOutgoing.OP_REQUEST_RESYNC, new RTData_Empty(), GameSparksRT.DeliveryIntent.RELIABLE);
    }

    public override void OP_TAUNT_SEND(OP_TAUNT_DATA lTauntData)
    {
      RTData_OpTauntData lRTData = new RTData_OpTauntData();
      lRTData.TauntIndex = lTauntData.TauntIndex;
      lRTData.TauntType = lTauntData.TauntType;
      SendMessage(OpCodeOutgoing.OP_TAUNT_SEND, lRTData, GameSparksRT.DeliveryIntent.UNRELIABLE);
    }
  }
}
