/*
 * Sends custom events to GameSparks as analytics requests, but only after Active has been set to
 * true; while it is inactive, LogEvent drops every event without a message. An event with no
 * parameters goes out as a bare key, and one with up to ten parameters carries them as request
 * data. Larger events are refused with a log message. Server errors arrive later through the
 * response callback, never to the caller. Identify, transactions, properties, pause and dispose do
 * nothing here.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace BrivaRo.Metrics
{
    [CreateAssetMenu(fileName = "GameSparksAnalyticsModule", menuName = "Fenmevo/Metrics/Create GameSparks Analytics Module")]
    public class GameSparksAnalyticsModule : MetricsModule
    {
        /// <summary>
        /// Starts false, and Init does not change it, so nothing is sent until a caller sets
        /// Active.
        /// </summary>
        private bool m_Active = false;
        public bool Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }

        public override void Init(Dictionary<string, object> lInitParams = null)
        {
            LogInfo("GameSparks Analytics Init:");
        }

        public override void Identify(string lId)
        {

        }

        public override void LogEvent(string lName, Dictionary<string, object> lParams)
        {
            if (m_Active)
            {
                if (lParams == null || lParams.Count == 0)
                {
                    // A null or empty parameter set sends only the event name as the key, with no
                    // data attached.
                    new AnalyticsRequest().SetKey(lName).SetDurable(true).Send((lResponse) =>
                    {
                        if (lResponse.HasErrors)
                        {
                            LogError("LogEvent: " + lResponse.Errors);
                        }
                    });
                }
                else
                {
                    // Eleven or more parameters drop the whole event rather than trimming it;
                    // exactly ten still go through.
                    if (lParams.Count > 10)
                    {
                        LogInfo("GameSparks: LogEvent: Max parameters for flurry (10) exceeded for event:" + lName + " Parameter count:" + lParams.Count);
                        return;
                    }

                    // The parameter dictionary is wrapped in GSRequestData under the event name as
                    // key. A failure is only visible through LogError inside the callback.
                    new AnalyticsRequest().SetData(new GSRequestData(lParams)).SetKey(lName).SetDurable(true).Send((lResponse) =>
                    {
                        if (lResponse.HasErrors)
                        {
                            LogError("LogEvent: " + lResponse.Errors);
                        }
                    });
                }
            }
        }

        public override void LogTransaction(string lProductId, decimal lPrice, string lCurrency, string lReceipt, string lSignature)
        {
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
