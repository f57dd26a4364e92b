/*
 * Keeps one TCP connection to a realtime channel server, joining the channel when constructed and
 * exchanging JSON messages that each end with an EOT tag. Reads finish on a background callback,
 * which appends the decoded text to a shared buffer under a lock. Update, called by the owner each
 * frame, drains the complete messages from that buffer, rebuilds each as a typed object from its
 * $classname field and raises the matching event. Update also sends a Ping each time the Heartbeat
 * interval from the connection info has passed. Closing takes two steps: CloseConnection marks the
 * channel, and the next completed read tears down the socket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using EvneDor.MiniJSON;
using EvneDor.RealtimeChannel.Connect;
using EvneDor.RealtimeChannel.Events;
using EvneDor.RealtimeChannel.Server.Channel;
using UnityEngine;
using Event = EvneDor.RealtimeChannel.Events.Event;
using Ping = EvneDor.RealtimeChannel.Server.Channel.Ping;

namespace EvneDor.RealtimeChannel.RealtimeChannel
{
    public class RealtimeChannel
    {
        #region DELEGATES
        public delegate void ClientChangeCallback(ClientListChange lClientChange);
        public delegate void ClientListCallback(string[] lClientIds);
        public delegate void ErrorReceivedCallback(FuzzNetError lError);
        public delegate void ReceivedEventCallback(Event lMessage);
        public delegate void ReceivedMessageCallback(ClientMessageContainer lMessage);
        #endregion
        
        #region EVENTS
        private event ReceivedMessageCallback m_OnMessageReceived;
        /// <summary>
        /// Each add first removes the same handler, so a handler subscribed twice is held once and
        /// fires once per message; the other public events below follow the same pattern.
        /// </summary>
        public event ReceivedMessageCallback OnMessageReceived
        {
            add
            {
                m_OnMessageReceived -= value;
                m_OnMessageReceived += value;
            }
            remove { m_OnMessageReceived -= value; }
        }
        private event ClientChangeCallback m_OnOtherClientConnect;
        public event ClientChangeCallback OnOtherClientConnect
        {
            add
            {
                m_OnOtherClientConnect -= value;
                m_OnOtherClientConnect += value;
            }
            remove { m_OnOtherClientConnect -= value; }
        }
        /// <summary>
        /// Backed by m_OnOtherClientDisconnect, a plain delegate field declared with the other
        /// fields below rather than a private event.
        /// </summary>
        public event ClientChangeCallback OnOtherClientDisconnect
        {
            add
            {
                m_OnOtherClientDisconnect -= value;
                m_OnOtherClientDisconnect += value;
            }
            remove { m_OnOtherClientDisconnect -= value; }
        }
        private event ClientListCallback m_OnReceiveInitialClientList;
        public event ClientListCallback OnReceiveInitialClientList
        {
            add
            {
                m_OnReceiveInitialClientList -= value;
                m_OnReceiveInitialClientList += value;
            }
            remove { m_OnReceiveInitialClientList -= value; }
        }
        private event ErrorReceivedCallback m_OnErrorReceived;
        public event ErrorReceivedCallback OnErrorReceived
        {
            add
            {
                m_OnErrorReceived -= value;
                m_OnErrorReceived += value;
            }
            remove { m_OnErrorReceived -= value; }
        }
        #endregion

        #region PROPERTIES
        public ChannelConnectionInfo Info { get; private set; }
        /// <summary>
        /// Set true only when the constructor connects and sends the join message; a failed send or
        /// receive sets it false, and from then on Update does nothing.
        /// </summary>
        public bool Stable { get; private set; }
        #endregion

        private const int BUFFER_SIZE = 512;
        /// <summary>
        /// Ends every outgoing message and splits the incoming stream; the text before each tag is
        /// one JSON message.
        /// </summary>
        private const string EOT_TAG = "\r\nEOT\r\n";
        
        private ReceivedEventCallback m_OnEventReceived;
        private ClientChangeCallback m_OnOtherClientDisconnect;

        private TcpClient m_Client;
        private byte[] m_ReadBuffer = new byte[BUFFER_SIZE];
        /// <summary>
        /// Received text not yet split into messages; the read callback appends to it and Update
        /// consumes it, both while holding m_IncomingLock.
        /// </summary>
        private string m_IncomingString;
        private readonly object m_IncomingLock = new object();
        private NetworkStream m_Stream;
        private StreamWriter m_Writer;
        /// <summary>
        /// Unscaled time of the last Ping. Because it starts at zero, the first Ping goes out once
        /// the game clock reaches the Heartbeat interval.
        /// </summary>
        private float m_LastHeartbeat;

        /// <summary>
        /// Set by CloseConnection and checked by the read callback, which then stops reading and
        /// closes the socket.
        /// </summary>
        private bool m_Closing;

        /// <summary>
        /// Identifiers of the other clients, replaced by each ClientList and then edited by join
        /// and leave notices.
        /// </summary>
        private List<string> m_ConnectedClients;

        public RealtimeChannel(ChannelConnectionInfo lChannelInfo)
        {
            Info = lChannelInfo;

            try
            {
                // Constructing a TcpClient with a host and port connects synchronously, so the
                // constructor blocks until it connects or throws a SocketException.
                m_Client = new TcpClient(Info.Hostname, Info.Port);
                m_Stream = m_Client.GetStream();
                // The first asynchronous read is posted before the join is sent; each completion
                // then posts the next read from _ReceiveCallback.
                m_Stream.BeginRead(m_ReadBuffer, 0, BUFFER_SIZE, _ReceiveCallback, null);
                m_Writer = new StreamWriter(m_Stream);
                m_IncomingString = "";

                var joinChannelMessage = new JoinChannel();
                joinChannelMessage.ChannelIdentifier = Info.ChannelIdentifier;
                joinChannelMessage.Heartbeat = Info.Heartbeat;
                // This is the identifier later filtered out of ClientList, so this client never
                // appears in its own list.
                joinChannelMessage.ClientIdentifier = AnonymousIdentifierManager.AnonymousIdentifier;
                _SendData(joinChannelMessage);

                Stable = true;
            }
            catch (SocketException e)
            {
                // Only SocketException is caught. The object still exists but stays unstable, so
                // Update skips it and CloseConnection does nothing.
                Debug.LogError("[RealtimeChannel] Exception: " + e.Message);
                Stable = false;
                return;
            }
        }

        /// <summary>
        /// Does not close the socket itself: it flushes pending writes and sets m_Closing, and
        /// _ReceiveCallback closes and clears the client once the pending read completes. On an
        /// unstable channel it does nothing.
        /// </summary>
        internal void CloseConnection()
        {
            if (m_Client != null && Stable == true)
            {
                if (Info != null)
                {
                    Debug.Log("[RealtimeChannel] Closing connection to channel: " + Info.ChannelIdentifier);
                }

                if (m_Writer != null)
                {
                    m_Writer.Flush();
                }
                m_Closing = true;
            }
        }

        public void SendData(EvneDorSerialisable lData)
        {
            // Wraps a bare payload in a container so that it gets a send timestamp like any other
            // client message.
            SendData(new ClientMessageContainer{ Message = lData });
        }

        public void SendData(ClientMessageContainer lData)
        {
            // Stamps the UTC send time as an epoch value before serialising; the receiver later
            // adds its own ReceivedTimestamp.
            lData.SentTimestamp = FuzzNetTime.ConvertToEpoch(FuzzNetTime.UtcNow, true);
            _SendData(lData);
        }

        private void _SendData(FuzzNetObject lData)
        {
            if (m_Writer != null)
            {
                try
                {
                    // The serialised message is followed by EOT_TAG and flushed at once. A write
                    // failure marks the channel unstable. Once teardown has nulled m_Writer, sends
                    // are silently dropped.
                    m_Writer.Write(lData.Serialise() + EOT_TAG);
                    m_Writer.Flush();
                }
                catch (Exception e)
                {
                    Debug.LogError("[RealtimeChannel] _SendData Exception: " + e.Message);
                    Stable = false;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread each time a read finishes.
        /// </summary>
        private void _ReceiveCallback(IAsyncResult lAsyncResult)
        {
            if (m_Client == null)
            {
                return;
            }

            int bytesRead = 0;

            try
            {
                lock (m_IncomingLock)
                {
                    // EndRead returns 0 when the server closes the connection; in that case no new
                    // read is posted and the read loop ends.
                    bytesRead = m_Stream.EndRead(lAsyncResult);
                    // Appended while holding the lock because Update reads and trims the same
                    // string on the main thread.
                    m_IncomingString += Encoding.ASCII.GetString(m_ReadBuffer, 0, bytesRead);

                    if (m_Closing == false && bytesRead > 0)
                    {
                        m_Stream.BeginRead(m_ReadBuffer, 0, BUFFER_SIZE, _ReceiveCallback, null);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[RealtimeChannel] _ReceiveCallback Exception: " + e.Message);
                Stable = false;
            }

            // Teardown runs after the lock is released. The fields are nulled so that later sends
            // are dropped and a repeat callback returns early.
            if(m_Closing == true)
            {
                m_Client.GetStream().Close();
                m_Client.Close();
                m_Client = null;
                m_Writer = null;
                Info = null;
            }
        }

        /// <summary>
        /// Runs on the main thread from Update and holds the lock for the whole drain, so the
        /// handlers run while the read callback waits to append.
        /// </summary>
        private void _ProcessIncomingString()
        {
            lock (m_IncomingLock)
            {
                if (string.IsNullOrEmpty(m_IncomingString))
                {
                    return;
                }

                // For a buffer of "{A}\r\nEOT\r\n{B" the loop dispatches "{A}" and keeps "{B"
                // until a later read brings its tag; this is how a message split across reads is
                // rebuilt.
                var nextEOTindex = m_IncomingString.IndexOf(EOT_TAG);

                while(nextEOTindex >= 0)
                {
                    string messageString = m_IncomingString.Substring(0, nextEOTindex);
                    m_IncomingString = m_IncomingString.Substring(nextEOTindex + EOT_TAG.Length);

                    // Text that is not a JSON object, lacks $classname or names an unknown class
                    // leaves message null. It is logged and dropped, and the loop carries on with
                    // the next message.
                    var messageDictionary = Json.Deserialize(messageString) as Dictionary<string, object>;
                    FuzzNetObject message = null;
                    if (messageDictionary != null && messageDictionary.ContainsKey("$classname"))
                    {
                        message = FuzzNetObjectCreator.CreateObject(messageDictionary["$classname"] as string);
                        if (message != null)
                        {
                            message.Deserialise(messageDictionary);
                        }
                    }

                    if (message != null)
                    {
                        // Messages are dispatched by runtime type. Errors with no subscriber are
                        // logged instead; other kinds with no subscriber are dropped.
                        if (message is FuzzNetError)
                        {
                            if (m_OnErrorReceived != null)
                            {
                                m_OnErrorReceived(message as FuzzNetError);
                            }
                            else
                            {
                                Debug.LogError(string.Format("[RealtimeChannel] {0}: Error received through channel: {1}",
                                    Info.ChannelIdentifier,
                                    (message as FuzzNetError).message
                                ));
                            }
                        }
                        else if (message is Event)
                        {
                            if (m_OnEventReceived != null)
                            {
                                m_OnEventReceived(message as Event);
                            }
                        }
                        else if (message is ClientMessageContainer)
                        {
                            var messageContainer = message as ClientMessageContainer;
                            // The receive time is stamped when Update drains the message, not when
                            // its bytes arrived.
                            messageContainer.ReceivedTimestamp = FuzzNetTime.Convert(FuzzNetTime.UtcNow);
                            if (m_OnMessageReceived != null)
                            {
                                m_OnMessageReceived(messageContainer);
                            }
                        }
                        else if (message is ClientList)
                        {
                            var receivedClientList = message as ClientList;

                            // Create internal client list and send to delegate, removing this client's own anonymous identifier
                            List<string> internalClientList = new List<string>();
                            if (receivedClientList.ClientIdentifiers != null)
                            {
                                for (int i = 0; i < receivedClientList.ClientIdentifiers.Length; i++)
                                {
                                    if (receivedClientList.ClientIdentifiers[i].Equals(AnonymousIdentifierManager.AnonymousIdentifier) == false)
                                    {
                                        internalClientList.Add(receivedClientList.ClientIdentifiers[i]);
                                    }
                                }
                            }
                            // Replaces any previous list as a whole.
                            m_ConnectedClients = internalClientList;

                            if (m_OnReceiveInitialClientList != null)
                            {
                                m_OnReceiveInitialClientList(internalClientList.ToArray());
                            }
                        }
                        else if (message is ClientListJoin && m_OnOtherClientConnect != null)
                        {
                            // ClientListJoin and ClientListLeave are both read as ClientListChange
                            // to reach ClientIdentifier.
                            var changedClient = message as ClientListChange;
                            // Needs a ClientList to have arrived first, because m_ConnectedClients
                            // is null until then.
                            m_ConnectedClients.Add(changedClient.ClientIdentifier);
                            m_OnOtherClientConnect(changedClient);
                        }
                        else if (message is ClientListLeave && m_OnOtherClientDisconnect != null)
                        {
                            var changedClient = message as ClientListChange;
                            m_ConnectedClients.Remove(changedClient.ClientIdentifier);
                            m_OnOtherClientDisconnect(changedClient);
                        }
                    }
                    else
                    {
                        Debug.LogError(string.Format("[RealtimeChannel] {0}: Unable to parse message string to SelnoRelObject: {1}", Info.ChannelIdentifier, messageString));
                    }

                    nextEOTindex = m_IncomingString.IndexOf(EOT_TAG);
                }
            }
        }

        internal void Update()
        {
            // After any send or receive failure, buffered messages are no longer dispatched and no
            // Pings are sent.
            if (Stable == true)
            {
                _ProcessIncomingString();

                // Check heartbeat timer
                if (Time.unscaledTime - m_LastHeartbeat >= Info.Heartbeat)
                {
                    // Sent once at least Heartbeat seconds of unscaled time have passed. For
                    // example, with Heartbeat 5 and the last Ping at 10.0, the next goes out on
                    // the first Update at or after 15.0. Unscaled time keeps pings going while
                    // timeScale is zero.
                    _SendData(new Ping());
                    m_LastHeartbeat = Time.unscaledTime;
                }
            }
        }
    }
}
