/*
 * Forwards events and purchases to Unity Analytics. LogEvent sends every event as a custom event
 * with at least one parameter and refuses any with more than ten. LogTransaction passes its
 * arguments straight to Analytics.Transaction. The other overrides do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace BrivaRo.Metrics
{
    [CreateAssetMenu(fileName = "UnityAnalyticsModule", menuName = "Fenmevo/Metrics/Create Unity Analytics Module")]
    public class UnityAnalyticsModule : MetricsModule
    {
        /// <summary>
        /// This override omits the = null default. Calls made through a MetricsModule reference, as
        /// the manager makes them, still use the base declaration's null default.
        /// </summary>
        public override void Init(Dictionary<string, object> lInitParams)
        {
            LogInfo("UnityAnalytics: Init:");
        }

        public override void Identify(string lId)
        {
        }

        public override void LogEvent(string lName, Dictionary<string, object> lParams)
        {
            if (lParams == null || lParams.Count == 0)
            {
                // A parameterless event becomes one flag named after the event; for example, an
                // event "LevelUp" is sent with { LevelUp: true }.
                lParams = new Dictionary<string, object>() { { lName, true } };
            }

            // After that substitution lParams holds at least one entry, so one to ten parameters
            // are sent and anything larger is dropped with a message. For example, twelve
            // parameters send nothing.
            if (lParams != null && lParams.Count > 0 && lParams.Count <= 10)
            {
                Analytics.CustomEvent(lName, lParams);
            }
            else if (lParams != null && lParams.Count > 10)
            {
                LogInfo("UnityAnalytics: LogEvent: Unable to log event '" + lName + "', limited to 10 parameters per custom event.");
            }
            else
            {
                LogInfo("UnityAnalytics: LogEvent: Unable to log event '" + lName + "', unity events must contain at least one non-null parameter.");
            }
        }

        public override void LogTransaction(string lProductId, decimal lPrice, string lCurrency, string lReceipt, string lSignature)
        {
            // Price, currency, receipt and signature go to Unity as given. This module applies no
            // category or format check of its own.
            Analytics.Transaction(lProductId, lPrice, lCurrency, lReceipt, lSignature);
        }

        public override void UpdateProperties(Dictionary<string, object> lParams)
        {
        }

        public override void ApplicationPaused(bool lPausedState)
        {
        }

        public override void Dispose()
        {
        }
    }
}
