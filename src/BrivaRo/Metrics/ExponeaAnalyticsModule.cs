using Infinario;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.Metrics
{
    [CreateAssetMenu(fileName = "ExponeaAnalyticsModule", menuName = "Fenmevo/Metrics/Create Exponea Analytics Module")]
    public class ExponeaAnalyticsModule : MetricsModule
    {
        const string EXPONEA_KEY = "YOUR_EXPONEA_PROJECT_TOKEN";

        const string KEY_APPVERSION = "game_version";
        const string KEY_PLATFORM = "platform";
        const string KEY_SESSION = "session_number";
        const string KEY_CASH = "cash_balance";
        const string KEY_COIN = "coins_balance";
        const string KEY_TROPHY = "trophy_balance";
        const string KEY_LEAGUE = "league_number";

        Infinario.Infinario m_Infinario;

        DateTime m_SessionStartTime;

        Dictionary<string, object> m_BaseParams = new Dictionary<string, object>();

        public override void Init(Dictionary<string, object> lInitParams = null)
        {
            m_Infinario = Infinario.Infinario.GetInstance();
            if (m_Infinario != null)
            {
                BaseParams();

                m_Infinario.Initialize(EXPONEA_KEY, BuildConfig.GetData("AppVersion"));

                m_SessionStartTime = DateTime.UtcNow;
                m_Infinario.TrackSessionStart(m_BaseParams);

                UpdateProperties(m_BaseParams);

                LogInfo("Exponea Init:");
            }
            else
                LogInfo("Exponea Init: No Instance");
        }

        public override void Identify(string lId)
        {
            if (m_Infinario != null)
               m_Infinario.Identify(lId);
        }

        public override void LogEvent(string lName, Dictionary<string, object> lParams)
        {
            if (m_Infinario != null)
            {
                if (lParams != null)
                {
                    foreach (KeyValuePair<string, object> kvp in m_BaseParams)
                    {
                        if (!lParams.ContainsKey(kvp.Key))
                            lParams.Add(kvp.Key, kvp.Value);
                    }  
                }
                else
                {
                    lParams = m_BaseParams;
                }

                m_Infinario.Track(lName, lParams);
            }
        }

        public override void LogTransaction(string lProductId, decimal lPrice, string lCurrency, string lReceipt, string lSignature)
        {
            if (m_Infinario != null)
               m_Infinario.TrackVirtualPayment(lCurrency, Convert.ToInt64(lPrice), lProductId, string.Empty);
        }

        public override void ApplicationPaused(bool lPausedState)
        {
            if (m_Infinario != null)
               m_Infinario.SessionStatus(lPausedState, m_BaseParams);
        }

        public override void Dispose() { }

        public override void UpdateProperties(Dictionary<string, object> lParams)
        {
            if (m_Infinario != null)
                if(lParams != null)
                    m_Infinario.Update(lParams);
        }

        void BaseParams()
        {
            //Track Platform Tag
            m_BaseParams = new Dictionary<string, object>();

#if UNITY_ANDROID
            string lPlatform = "Android";
#elif UNITY_IOS
            string lPlatform = "iOS";
#else
            string lPlatform = "PC";
#endif
            m_BaseParams.Add(KEY_APPVERSION, BuildConfig.GetData("AppVersion"));
            m_BaseParams.Add(KEY_PLATFORM, lPlatform);
        }

        public void InitCurrencyParam(int lSessionCount)
        {
            if (m_BaseParams != null)
            {
                if (!m_BaseParams.ContainsKey(KEY_SESSION))
                    m_BaseParams.Add(KEY_SESSION, lSessionCount);
                else
                    m_BaseParams[KEY_SESSION] = lSessionCount;

                if (!m_BaseParams.ContainsKey(KEY_LEAGUE))
                    m_BaseParams.Add(KEY_LEAGUE, 0);
                else
                    m_BaseParams[KEY_LEAGUE] = 0;

                AddCurrencyParam(CurrencyData.eType.PREMIUM, KEY_CASH, UpdateCashCurrency);
                AddCurrencyParam(CurrencyData.eType.SOFT, KEY_COIN, UpdateCoinCurrency);
                AddCurrencyParam(CurrencyData.eType.TROPHY, KEY_TROPHY, UpdateTrophyCurrency);
            }
        }

        private void AddCurrencyParam(CurrencyData.eType lType, string lName, Currency.CurrencyUpdateDelegate lCallback)
        {
            Currency lCurrency = BigDataController.Instance.PlayerWallet.GetCurrency(lType);
            if(lCurrency != null)
            {
                lCurrency.OnCurrencyUpdate -= lCallback;
                lCurrency.OnCurrencyUpdate += lCallback;

                if (!m_BaseParams.ContainsKey(lName))
                    m_BaseParams.Add(lName, lCurrency.CurrentAmount);
                else
                    m_BaseParams[lName] = lCurrency.CurrentAmount;
            }
        }

        private void UpdateCashCurrency(int lAmount, bool lOverwrite)
        {
            m_BaseParams[KEY_CASH] = lAmount;
        }

        private void UpdateCoinCurrency(int lAmount, bool lOverwrite)
        {
            m_BaseParams[KEY_COIN] = lAmount;
        }

        private void UpdateTrophyCurrency(int lAmount, bool lOverwrite)
        {
            m_BaseParams[KEY_TROPHY] = lAmount;
        }

        public void SetLeague(int lLeagueIndex)
        {
            m_BaseParams[KEY_LEAGUE] = lLeagueIndex;

            FenmevoMetrics.Instance.UpdateProperty("League", lLeagueIndex);
        }

        public void FirstRun()
        {
            TimeSpan t = m_SessionStartTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
 
            m_Infinario.Track("first_run", m_BaseParams, t.TotalSeconds);
        }
    }
}
