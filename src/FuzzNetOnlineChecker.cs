/*
 * Watches the connection through a realtime channel whose name is built from the anonymous
 * identifier. Init requests the channel asynchronously. Failing to get it, or any error on it
 * later, calls the base Disconnected. KillChannel unsubscribes and closes the held channel; it
 * runs before a new channel is stored, on error, and in PreDestroy.
 */
using EvneDor;
using EvneDor.RealtimeChannel.RealtimeChannel;
using EvneDor.RealtimeChannel.RealtimeChannelManager;
using UnityEngine;

public class FuzzNetOnlineChecker : OnlineCheckerBase
{
    private RealtimeChannel m_Channel;

    public override void PreDestroy()
    {
        KillChannel();
        base.PreDestroy();
    }

    public override void Init()
    {
        string lChannelName = "Connection_" + AnonymousIdentifierManager.AnonymousIdentifier;
        RealtimeChannelManager.Instance.GetChannelConnection(lChannelName, lChannel =>
        {
            if(lChannel == null)
            {
                Debug.LogError("Failed to obtain connection channel, treating as disconnect.");
                Disconnected();
                return;
            }

            // Any channel from an earlier Init is closed and unsubscribed first, so a repeat call
            // does not leave two channels open.
            KillChannel();

            m_Channel = lChannel;
            m_Channel.OnErrorReceived += OnErrorReceived;
        });
    }

    private void KillChannel()
    {
        if(m_Channel != null)
        {
            m_Channel.OnErrorReceived -= OnErrorReceived;
            RealtimeChannelManager.Instance.CloseChannel(m_Channel);
            m_Channel = null;
        }
    }

    private void OnErrorReceived(FuzzNetError lError)
    {
        KillChannel();
        Disconnected();
    }
}
