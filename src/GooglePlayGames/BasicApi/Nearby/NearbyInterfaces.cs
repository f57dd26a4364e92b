/*
 * Nearby contracts: a listener for endpoint discovery, a listener for messages and disconnects,
 * and the initialization outcome.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);
        /// <summary>
        /// Endpoints are identified by string ids, both here and in the message listener.
        /// </summary>
        void OnEndpointLost(string lostEndpointId);
    }

    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    public enum InitializationStatus
    {
        Success                 = 0,
        VersionUpdateRequired   = 1,
        InternalError           = 2
    }
}
