#if UNITY_ANDROID || UNITY_IOS
using System.Collections.Generic;
using UnityEngine;
using KHD;

namespace BrivaRo.Metrics
{
    [CreateAssetMenu(fileName = "FlurryAnalyticsModule", menuName = "Fenmevo/Metrics/Create Flurry Analytics Module")]
    public class FlurryAnalyticsModule : MetricsModule
    {
        private const string FLURRY_ANDROID_KEY = "YOUR_FLURRY_ANDROID_API_KEY";
        private const string FLURRY_IOS_KEY = "YOUR_FLURRY_IOS_API_KEY";

        private const int MAX_EVENT_PARAMS = 10;

        public override void Init(Dictionary<string, object> lInitParams = null)
        {
            FlurryAnalytics.Instance.SetAppVersion(BuildConfig.GetData("AppVersion"));
            FlurryAnalytics.Instance.SetAppVersion(BuildConfig.GetData("AppVersion"));
            FlurryAnalytics.Instance.StartSession(FLURRY_IOS_KEY, FLURRY_ANDROID_KEY, false);
            LogInfo("Flurry Init:");
        }

        public override void Identify(string lId)
        {

        }

        public override void LogEvent(string lName, Dictionary<string, object> lParams)
        {
            if (lParams == null || lParams.Count == 0)
            {
                lParams = new Dictionary<string, object>() { { lName, true } };
            }

            if (lParams.Count > MAX_EVENT_PARAMS)
            {
                LogInfo(string.Format("Florry: LogEvent: Max parameters for flurry ({0}) exceeded for event: {1} Parameter count: {2} ", MAX_EVENT_PARAMS, lName, lParams.Count));
                return;
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> lPair in lParams)
            {
                if (lPair.Key != null)
                {
                    if (lPair.Value != null)
                    {
                        parameters.Add(lPair.Key, lPair.Value.ToString());
                    }
                }
            }

            if (parameters != null && parameters.Count > 0)
            {
                FlurryAnalytics.Instance.LogEventWithParameters(lName, parameters, false);
            }
            else
            {
                FlurryAnalytics.Instance.LogEvent(lName, false);
            }
        }

        public override void LogTransaction(string lProductId, decimal lPrice, string lCurrency, string lReceipt, string lSignature)
        {
            LogEvent("Transaction", new Dictionary<string, object>() { { "Product", lProductId } , { "Currency", lCurrency }, { "Price", lPrice.ToString() } });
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
#endif
