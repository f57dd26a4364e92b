/*
 * A metrics module that calls no external service. Each override passes its own method name and
 * one identifying value to the private Log helper: the user id, event name, product id, pause
 * flag, or an empty string. It reads none of its other arguments. It can be created as an asset
 * from the Create menu and listed in a manager's modules like any other backend.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.Metrics
{
    [CreateAssetMenu(fileName = "DebugAnalyticsModule", menuName = "Fenmevo/Metrics/Create Debug Analytics Module")]
    public class DebugAnalyticsModule : MetricsModule
    {
        public override void Init(Dictionary<string, object> lInitParams = null)
        {
            Log("Init", string.Empty);
        }

        public override void Identify(string lId)
        {
            Log("Identify", lId);
        }

        public override void LogEvent(string lName, Dictionary<string, object> lParams)
        {
            Log("LogEvent", lName);
        }

        public override void LogTransaction(string lProductId, decimal lPrice, string lCurrency, string lReceipt, string lSignature)
        {
            Log("Transaction", lProductId);
        }

        public override void UpdateProperties(Dictionary<string, object> lParams)
        {
            Log("UpdateProperties", string.Empty);
        }

        public override void ApplicationPaused(bool lPausedState)
        {
            Log("ApplicationPaused", lPausedState.ToString());
        }

        public override void Dispose()
        {
            Log("Dispose", string.Empty);
        }

        private void Log(string lFunction, string lMessage)
        {
        }
    }
}
