using GameSparks.RT;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstracts the communication over GameSparks Realtime between clients in a match.
/// You should create a single instance of this class per channel.
/// This class configures the realtime connection from the match details and
/// provides functionality for sending and receiving messages between clients in the same match.
/// </summary>
public class GSRealtimeChannel : MonoBehaviour
{
    public const float NO_AVERAGE_PING_THRESHOLD = -1f;
    public const long NO_PING                    = -1L;
    public const int TIME_SYNC_OPCODE            = 998;

    public int InstanceCounter { get { return m_InstanceCounter; } }

    /// <summary>
    /// Invoked when the realtime connection becomes ready or stops being ready.
    /// </summary>
    public event Action<bool> OnChannelReady;

    /// <summary>
    /// Invoked when a player disconnects from the match.
    /// </summary>
    public event Action<int> OnPeerDisconnect;

    /// <summary>
    /// Invoked when a player connects to the match.
    /// </summary>
    public event Action<int> OnPeerConnect;

    /// <summary>
    /// Invoked when a Time Sync Packet is handled
    /// </summary>
    public event Action<long, float> OnTimeSyncPacketReceived;

    /// <summary>
    /// Info about the realtime match and clients.
    /// </summary>
    public RealtimeSessionInfo sessionInfo { get; private set; }

    /// <summary>
    /// Reference to the handler of the realtime connection, used when submitting RPC calls via this channel class.
    /// </summary>
    public GameSparksRTUnity gameSparksRTUnity { get; private set; }

    /// <summary>
    ///  Assigned after receiving the ready event from the realtime connection, received when it is ready for RPC calls to be sent.
    /// </summary>
    public bool isReady { get; private set; }

    public bool verboseLogging { get { return m_Verbose; } set { m_Verbose = value; } }

    /// <summary>
    ///  Ping between this client and the server. Updated everytime a Time Sync Packet is received.
    /// </summary>
    public long ping { get; private set; }

    /// <summary>
    /// Difference between client and server clocks.
    /// </summary>
    public long serverTimestampDelta { get; private set; }

    /// <summary>
    /// Local timestamp in milliseconds since January 1, 1970.
    /// </summary>
    private long localTimestamp
    {
        get
        {
            return (long)(DateTime.UtcNow - m_EpochReference).TotalMilliseconds;
        }
    }

    /// <summary>
    /// To be used by user to determine if they can apply ping or not.
    /// </summary>
    public bool hasRecievedTimeSync { get; private set; }

    /// <summary>
    /// If the average ping is not below the averagePingThreshold and it is enabled, the Time Sync Packet does not update the ping.
    /// </summary>
    public float averagePingThreshold { get; set; }

    /// <summary>
    /// If set to true, the channel will ignore Time Sync Packets while the average ping is not below the averagePingThreshold.
    /// </summary>
    public bool useAveragePingThreshold { get; set; }

    /// <summary>
    /// Smooth value, equivalent to averageFactor. It determines the impact a ping has on the averagePing.  Defaults to 0.75.
    /// </summary>
    public float averagePingSmoothValue
    {
        get { return m_AveragePingSmoothValue; }
        set
        {
            m_AveragePingSmoothValue = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Average Ping is the averaged set of pings sent from the server. Updated during Time Sync Packets.
    /// </summary>
    public float averagePing { get; private set; }


    /// <summary>
    ///  Set to false to turn off the automatic sending of the Time Sync Packet at the set Interval for this channel.
    /// </summary>
    public bool doUpdateTimer { get; set; }

    /// <summary>
    /// Peer id 0 addresses only the realtime server, which answers time sync packets.
    /// </summary>
    private static int[]                                m_ServerOnly           = new int[] { 0 };
    private static DateTime                             m_EpochReference       = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private static int                                  INSTANCE_COUNTER       = 0;
    private int                                         m_InstanceCounter      = -1;
    private float                                       m_TimeSyncInterval     = 5;

    Dictionary<int, PacketReceivedDelegate>             m_PacketHandlers;
    private bool                                        m_Verbose;
    private float                                       m_SyncTimer;
    private float                                       m_AveragePingSmoothValue;
    private float                                       m_PreviousAveragePing;

    private void InitializeDefaultValues()
    {
        averagePingThreshold = NO_AVERAGE_PING_THRESHOLD;
        useAveragePingThreshold = false;
        averagePingSmoothValue = 0.75f;
        ping = NO_PING;
        averagePing = 0;
        m_PreviousAveragePing = 0;
        doUpdateTimer = true;

        isReady = false;
        hasRecievedTimeSync = false;

        // A new dictionary is made on each initialization, so handlers added before
        // InitializeChannel are dropped. The time sync handler is registered again here, and it
        // can still be replaced through SetPacketHandler.
        m_PacketHandlers = new Dictionary<int, PacketReceivedDelegate>();
        SetPacketHandler(TIME_SYNC_OPCODE, PacketHandler_TimeSyncPacket);
    }

    public void InitializeChannel(GameSparks.Api.Messages.MatchFoundMessage lMatchMessage)
    {
        InitializeDefaultValues();

        sessionInfo = new RealtimeSessionInfo(lMatchMessage);

        // Each call to InitializeChannel adds another GameSparksRTUnity component to this
        // GameObject.
        gameSparksRTUnity = gameObject.AddComponent<GameSparksRTUnity>();
        gameSparksRTUnity.Configure(lMatchMessage,
        (int lPeerId) => { OnPlayerConnectedToGame(lPeerId); },
        (int lPeerId) => { OnPlayerDisconnected(lPeerId); },
        (bool lReadyValue) => { OnRTReady(lReadyValue); },
        (RTPacket lPacket) => { OnPacketReceived(lPacket); }
        );

        // Each initialization takes the next number from the static counter. It is used only to
        // tell channels apart in log output.
        m_InstanceCounter = ++INSTANCE_COUNTER;
    }

    public void Connect()
    {
        gameSparksRTUnity.Connect();
    }

    public void InitializeChannel(RealtimeSessionInfo lRealtimeSessionInfo)
    {
        InitializeDefaultValues();

        sessionInfo = lRealtimeSessionInfo;

        gameSparksRTUnity = gameObject.AddComponent<GameSparksRTUnity>();
        gameSparksRTUnity.Configure(sessionInfo.host,
        sessionInfo.port,
        sessionInfo.accessToken,
        (int lPeerId) => { OnPlayerConnectedToGame(lPeerId); },
        (int lPeerId) => { OnPlayerDisconnected(lPeerId); },
        (bool lReadyValue) => { OnRTReady(lReadyValue); },
        (RTPacket lPacket) => { OnPacketReceived(lPacket); }
        );

        m_InstanceCounter = ++INSTANCE_COUNTER;
    }

    public void Disconnect(bool lDestroySelf = false)
    {
        if (gameSparksRTUnity != null)
            gameSparksRTUnity.Disconnect();

        sessionInfo = null;
        isReady = false;

        // This also removes the time sync handler. After a reconnect, it is back only if
        // InitializeChannel runs again.
        m_PacketHandlers.Clear();

        if (lDestroySelf)
            Destroy(gameObject);
    }

    public void SetTimeSyncInterval(float lInterval)
    {
        m_TimeSyncInterval = lInterval;
    }

    public void ForceTimeSync(float lTimeToSyncSecs = 0)
    {
        m_SyncTimer = Mathf.Max(lTimeToSyncSecs, float.Epsilon);
    }

    public void DisableAveragePingThreshold()
    {
        averagePingThreshold = NO_AVERAGE_PING_THRESHOLD;
    }

    void Update()
    {
        // Nothing fires while the timer is at or below zero. ForceTimeSync keeps the timer positive,
        // so a zero value sends on the next frame.
        if (m_SyncTimer > 0 && doUpdateTimer)
        {
            // Unscaled time keeps the sync interval in real seconds when Time.timeScale is changed
            // or set to zero.
            m_SyncTimer -= Time.unscaledDeltaTime;
            if (m_SyncTimer <= 0)
            {
                SendTimeSyncPacket();
                // The interval is read on each reload, so SetTimeSyncInterval takes effect after
                // the next send.
                m_SyncTimer = m_TimeSyncInterval;
            }
        }
    }

    void SendTimeSyncPacket()
    {
        var lSyncPacket = new GSRTServerTimeSync();
        lSyncPacket.ClientTimestamp = localTimestamp;

        SendData(TIME_SYNC_OPCODE, lSyncPacket.ToRTData(), m_ServerOnly);
    }

    void PacketHandler_TimeSyncPacket(RTPacket lPacket)
    {
        // This is set before the payload check, so it is true even when the packet lacked
        // timestamps and ping was not updated.
        hasRecievedTimeSync = true;
        var lSyncPacket = new GSRTServerTimeSync(lPacket.Data);

        if (lSyncPacket.ServerTimeStamp != null && lSyncPacket.ClientTimestamp != null)
        {
            long lSentTimestamp = lSyncPacket.ClientTimestamp.Value;
            long lReceptionTime = localTimestamp;
            // Half the measured round trip, taken as the one-way delay. A packet stamped 1000 and
            // handled at 1080 gives a ping of 40 ms.
            long lCurrentPing = (lReceptionTime - lSentTimestamp) / 2;

            // The average is always updated, even when the threshold below rejects this sample for
            // ping and delta.
            UpdateAveragePing(lCurrentPing);

            // Ping and NO_PING are compared as floats. The first sample is always applied, and
            // later samples apply only when the threshold is off or the smoothed ping is under it.
            // With the threshold set to -1, a non-negative average never passes, so once ping is
            // set it holds.
            if (Mathf.Approximately(ping, NO_PING) 
                || (useAveragePingThreshold == false) 
                || (averagePing < averagePingThreshold))
            {
                ping = lCurrentPing;
                // The server stamp is moved back by one ping to estimate the server clock at the
                // moment this client sent the packet, so the delta compares two readings of the
                // same instant.
                long lSyncedServerTimestamp = lSyncPacket.ServerTimeStamp.Value - ping;
                // Server clock minus local clock at send time. Adding this delta to a local
                // timestamp gives the estimated server time.
                serverTimestampDelta = lSyncedServerTimestamp - lSentTimestamp;
            }

            if (OnTimeSyncPacketReceived != null)
                OnTimeSyncPacketReceived(ping, averagePing);

            if (m_Verbose)
                Debug.Log("[GSTime] Sync complete, Ping(ms) = " + ping + ",  ServerTimeDelta(ms) = " + serverTimestampDelta);
        }
        else
            Debug.LogError("TimeSyncPacket did not contain expected data: " + lPacket.Data);
    }

    void UpdateAveragePing(long lCurrentPing)
    {
        averagePing = CalculateAveragePing(lCurrentPing, m_PreviousAveragePing, m_AveragePingSmoothValue);
        m_PreviousAveragePing = averagePing;
    }

    float CalculateAveragePing(long lCurrentPing, float lPreviousAveragePing, float lSmoothValue)
    {
        float lLatestPing = Convert.ToSingle(lCurrentPing);
        // Exponential smoothing: the average moves by the smooth value times the gap to the new
        // sample. From 0 with smooth value 0.75, a 40 ms ping gives 30. A second 40 ms ping gives
        // 37.5.
        return lPreviousAveragePing + (lSmoothValue * (lLatestPing - lPreviousAveragePing));
    }

    public void SendString(int lOpCode, string lValue, int[] lPeerIds = null)
    {
        using (var lData = RTData.Get())
        {
            lData.SetString(1, lValue);
            SendData(lOpCode, lData, lPeerIds);
        }
    }

    public void SendData(int lOpCode, RTData lData, int[] lPeerIds = null)
    {
        SendData(lOpCode, lData, GameSparksRT.DeliveryIntent.RELIABLE, lPeerIds);
    }

    public void SendData(int lOpCode, RTData lData, GameSparksRT.DeliveryIntent lDeliveryIntent, int[] lPeerIds = null)
    {
        // Sends made before the ready event, or after Disconnect, are dropped with an error and
        // never queued.
        if (isReady == false)
        {
            Debug.LogError("[GSRealtimeChannel] Unable to send message, channel is not ready. Check the isReady flag before trying to send data.");
            return;
        }

        if (verboseLogging)
        {
            int lPacketSize = 0;

            // A null peer list becomes an empty array passed to SendData.
            if (lPeerIds == null)
                lPacketSize = gameSparksRTUnity.SendData(lOpCode, lDeliveryIntent, lData, new int[] { });
            else
                lPacketSize = gameSparksRTUnity.SendData(lOpCode, lDeliveryIntent, lData, lPeerIds);

            Debug.Log("[GSRealtimeChannel] Sent JSON String, packet size = " + lPacketSize + " bytes");
        }
        else
        {
            if (lPeerIds == null)
                gameSparksRTUnity.SendData(lOpCode, lDeliveryIntent, lData, new int[] { });
            else
                gameSparksRTUnity.SendData(lOpCode, lDeliveryIntent, lData, lPeerIds);
        }
    }

    public delegate void PacketReceivedDelegate(RTPacket lData);
    
    public void SetPacketHandler(int lOpCode, PacketReceivedDelegate lHandler)
    {
        if (m_PacketHandlers.ContainsKey(lOpCode))
            m_PacketHandlers[lOpCode] = lHandler;
        else
            m_PacketHandlers.Add(lOpCode, lHandler);
    }

    public void SetUnhandledPacketHandler(PacketReceivedDelegate lHandler)
    {
        // Opcode -1 is reserved as the fallback slot for packets that have no handler of their
        // own.
        if (m_PacketHandlers.ContainsKey(-1))
            m_PacketHandlers[-1] = lHandler;
        else
            m_PacketHandlers.Add(-1, lHandler);
    }

    public void RemovePacketHandler(int lOpCode)
    {
        m_PacketHandlers.Remove(lOpCode);
    }

    public void ClearPacketHandlers()
    {
        m_PacketHandlers.Clear();
    }

    private void OnPlayerConnectedToGame(int lPeerId)
    {
        if (verboseLogging)
            Debug.Log("[GSRealtimeChannel] Player Connected, " + lPeerId);

        if (OnPeerConnect != null)
            OnPeerConnect(lPeerId);
    }

    private void OnPlayerDisconnected(int lPeerId)
    {
        if (verboseLogging)
            Debug.Log("[GSRealtimeChannel] Player Disconnected, " + lPeerId);

        if (OnPeerDisconnect != null)
            OnPeerDisconnect(lPeerId);
    }

    private void OnRTReady(bool lIsReady)
    {
        if (lIsReady)
        {
            if (verboseLogging)
                Debug.Log("[GSRealtimeChannel] Channel Ready > host " + sessionInfo.host + " : " + sessionInfo.port);

            isReady = true;
            // Becoming ready starts the sync countdown, so the first time sync is sent one
            // interval later, not at once.
            m_SyncTimer = m_TimeSyncInterval;
        }
        else
        {
            if (verboseLogging)
                Debug.Log("[GSRealtimeChannel] Channel Not Ready! host " + sessionInfo.host + " : " + sessionInfo.port);

            isReady = false;
        }

        if (OnChannelReady != null)
            OnChannelReady(lIsReady);
    }

    private void OnPacketReceived(RTPacket lPacket)
    {
        // An exact opcode handler wins over the fallback. When neither is set, the packet is only
        // logged.
        if (m_PacketHandlers.ContainsKey(lPacket.OpCode))
            m_PacketHandlers[lPacket.OpCode](lPacket);
        else if (m_PacketHandlers.ContainsKey(-1))
            m_PacketHandlers[-1](lPacket);
        else
            Debug.LogWarning("[GSRealtimeChannel] " + (enabled ? "Active" : "Inactive") + " channel " + m_InstanceCounter + " received unhandled packet with opCode: " + lPacket.OpCode + "\n" + lPacket.ToString());
    }

    public delegate void RTPlayerDelegate(RealtimeSessionInfo.RTPlayer lClient);

    public class GSRTServerTimeSync : BrivaRo.GSRTParser
    {
        private enum IndexKey
        {
            ClientTimestamp = 1,
            ServerTimeStamp = 2,
        }

        public GSRTServerTimeSync(RTData lData)
            : base(lData) { }

        public GSRTServerTimeSync()
            : base() { }

        public long? ClientTimestamp
        {
            // This returns null when the key is absent, which the time sync handler checks before
            // using the values.
            get { return m_Data.GetLong((uint)IndexKey.ClientTimestamp); }
            // The setter calls value.Value, so assigning null throws.
            set { m_Data.SetLong((uint)IndexKey.ClientTimestamp, value.Value); }
        }
        public long? ServerTimeStamp
        {
            get { return m_Data.GetLong((uint)IndexKey.ServerTimeStamp); }
            set { m_Data.SetLong((uint)IndexKey.ServerTimeStamp, value.Value); }
        }

        public override RTData ToRTData()
        {
            return m_Data;
        }
    }
}
