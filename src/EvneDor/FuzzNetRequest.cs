/*
 * Holds a network request's response, error and completion callback, and exposes a read-only
 * cancellation flag that starts false.
 */
using UnityEngine;
using FullInspector;

namespace EvneDor
{
    public class FuzzNetRequest : FuzzNetObject
    {
        public FuzzNetResponse fuzznetResponse;

        public FuzzNetError fuzznetError;

        public System.Action<FuzzNetRequest> fuzznetRequestCompleteCallback { get; set; }

        private bool cancelled = false;

        /// <summary>
        /// Only a getter is exposed, so outside code can read the flag but cannot change it.
        /// </summary>
        public bool Cancelled
        {
            get { return cancelled; }
        }
    }
}
