/*
 * Declares callbacks for a Game Center identity signature; Generate always calls the failure
 * callback with a fixed reason and never the success one.
 */
using System;
using UnityEngine;

namespace Online
{
    public class GameCenterSignature
    {
        public delegate void OnSucceeded( String PublicKeyUrl,
                                          UInt64 timestamp,
                                          String signature,
                                          String salt,
                                          String playerID,
                                          String alias,
                                          String bundleID);
        public delegate void OnFailed(String Reason);

        /// <summary>
        /// OnSucceeded is never invoked, so passing null for it has no effect.
        /// </summary>
        public static void Generate(OnSucceeded OnSucceeded, OnFailed OnFailed)
        {
            OnFailed("GameCenter authentication is only available for iOS");
        }
    }
}
