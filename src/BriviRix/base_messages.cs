/*
 * Declares empty abstract bases for message payloads: SOCKET_DATA roots them, with separate server
 * and client branches beneath.
 */
using UnityEngine;
using GameSparks.Core;



namespace BriviRix
{
    public abstract class SOCKET_DATA
    {
        protected SOCKET_DATA()
        {
        }
    }

    public abstract class SOCKET_DATA_SERVER : SOCKET_DATA
    {

        protected SOCKET_DATA_SERVER()
        {
        }
    }

    public abstract class SOCKET_DATA_CLIENT : SOCKET_DATA
    {
        protected SOCKET_DATA_CLIENT()
        {
        }
    }
}
