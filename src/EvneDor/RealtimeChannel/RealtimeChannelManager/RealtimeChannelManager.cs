/*
 * Keeps a single persistent manager that owns the open RealtimeChannels, drives their Update each
 * frame and flags them all to close when destroyed. Channels are obtained by name. An already-open
 * channel is handed back at once; otherwise connection info is requested through the authenticated
 * requester set up in Awake, and the reply is used to open and register a new channel. Results
 * reach callers only through a callback, which gets null on failure.
 */
using System;
using System.Collections.Generic;
using EvneDor.RealtimeChannel.Connect;
using UnityEngine;

namespace EvneDor.RealtimeChannel.RealtimeChannelManager
{
    using RealtimeChannel = global::EvneDor.RealtimeChannel;
    public class RealtimeChannelManager : MonoBehaviour
    {
        #region DELEGATES
        public delegate void ChannelRequestCallback(RealtimeChannel.RealtimeChannel.RealtimeChannel lChannel);
        #endregion

        #region PROPERTIES
        public List<RealtimeChannel.RealtimeChannel.RealtimeChannel> OpenChannels { get { return m_Channels; } }
        public int OpenChannelsCount { get { return m_Channels.Count; } }
        /// <summary>
        /// Set by the first instance to wake and cleared when that instance is destroyed.
        /// </summary>
        public static RealtimeChannelManager Instance { get; private set; }
        #endregion

        private List<RealtimeChannel.RealtimeChannel.RealtimeChannel> m_Channels;

        /// <summary>
        /// Name passed to FuzzNetterManager in Awake to pick the requester; SetSelnoRelter can
        /// replace the requester later.
        /// </summary>
        [SerializeField]
        private string m_SelnoRelterName;
        private AuthenticatedFuzzNetter m_SelnoRel;

        /// <summary>
        /// Only the first instance sets up m_Channels and survives scene loads. Any later copy
        /// destroys its own game object and leaves Instance unchanged.
        /// </summary>
        private void Awake()
        {
            // First RealtimeChannelManager Awake
            if (Instance == null)
            {
                Instance = this;
                UnityEngine.Object.DontDestroyOnLoad(gameObject);

                // Set internal SelnoRelter instance
                this.m_SelnoRel = FuzzNetterManager.Instance.GetFuzzNetter(this.m_SelnoRelterName);

                // Set up internal list
                this.m_Channels = new List<RealtimeChannel.RealtimeChannel.RealtimeChannel>();
            }
            else
            {
                // Otherwise destroy this copy
                if (this != Instance)
                {
                    UnityEngine.Object.Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Channels are only flagged to close here; each socket is released when that channel's
        /// pending read completes.
        /// </summary>
        private void OnDestroy()
        {
            // Close all channel connections
            if (this.m_Channels != null)
            {
                for (int i = 0; i < this.m_Channels.Count; i++)
                {
                    this.m_Channels[i].CloseConnection();
                }
                this.m_Channels.Clear();
            }

            // Remove the static instance
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Each channel drains its received messages and sends heartbeats from here, so channel
        /// events are raised on the main thread during this Update.
        /// </summary>
        private void Update()
        {
            // Update all channel connections
            if (this.m_Channels != null)
            {
                for (int i = 0; i < this.m_Channels.Count; i++)
                {
                    this.m_Channels[i].Update();
                }
            }
        }

        public void SetSelnoRelter(AuthenticatedFuzzNetter lSelnoRel)
        {
            this.m_SelnoRel = lSelnoRel;
        }

        /// <summary>
        /// Names are matched by exact, case-sensitive ChannelIdentifier. For an open channel the
        /// callback runs synchronously; otherwise it runs later, when the request completes.
        /// </summary>
        public void GetChannelConnection(string lChannelName, ChannelRequestCallback lCallback)
        {
            // Check to see if channel has already been opened, and return if so
            for (int i = 0; i < this.m_Channels.Count; i++)
            {
                if (this.m_Channels[i].Info.ChannelIdentifier.Equals(lChannelName))
                {
                    lCallback(this.m_Channels[i]);
                    return;
                }
            }

            // Create a request for connection info
            var getChannelRequest = new GetChannelConnectionInfo(lChannelName);
            // Set what happens in the callback
            getChannelRequest.fuzznetRequestCompleteCallback = (FuzzNetRequest lRequest) => {

                // If the request has a SelnoRelError associated
                if (lRequest.fuzznetError != null)
                {
                    // A request error and a response that is not ChannelConnectionInfo both give
                    // the caller a null channel.
                    Debug.LogError("[RealtimeChannelManager] " + lRequest.fuzznetError.message);
                    lCallback(null);
                    return;
                }

                // Check if response is correct object
                var lConnectionInfo = lRequest.fuzznetResponse as ChannelConnectionInfo;
                if (lConnectionInfo == null)
                {
                    Debug.LogError("[RealtimeChannelManager] Failed to cast response to ChannelConnectionInfo object.");
                    lCallback(null);
                    return;
                }

                // Open channel and call callback with result
                lCallback(OpenChannel(lConnectionInfo));
            };
            // Send the request
            m_SelnoRel.Send(getChannelRequest);
        }

        /// <summary>
        /// The constructor connects synchronously, and the channel is registered whether or not it
        /// connected; its Stable property tells which.
        /// </summary>
        public RealtimeChannel.RealtimeChannel.RealtimeChannel OpenChannel(ChannelConnectionInfo lConnectionInfo)
        { 
            var channel = new RealtimeChannel.RealtimeChannel.RealtimeChannel(lConnectionInfo);
            this.m_Channels.Add(channel);
            return channel;
        }

        /// <summary>
        /// An exception from CloseConnection is logged so that the channel is still removed. Once
        /// removed, it gets no more Update calls, so its received messages are no longer
        /// dispatched.
        /// </summary>
        public void CloseChannel(RealtimeChannel.RealtimeChannel.RealtimeChannel lChannel)
        {
            if (lChannel != null)
            {
                try
                {
                    lChannel.CloseConnection();
                }
                catch(Exception e)
                {
                    Debug.LogError("[RealtimeChannelManager] Exception when closing RealtimeChannel: " + e.Message);
                }

                if (this.m_Channels != null)
                {
                    this.m_Channels.Remove(lChannel);
                }
            }
        }
    }
}
