/*
 * Fans analytics calls out to MetricsModule assets assigned in the inspector, and acts as a
 * singleton through SingletonMonoBehaviour with T as the concrete subclass. Init stores the
 * logging mode and initialises each module. After that, LogEvent, LogTransaction and
 * UpdateProperties reach only modules whose flag mask overlaps the call's category, while Identify
 * and the pause notification reach every module. Each dispatch method first returns with an error
 * if m_Instance is null. Every loop skips null slots in the module array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.Metrics
{
    public class MetricsManager<T> : SingletonMonoBehaviour<T> where T : MetricsManager<T>
    {
        /// <summary>
        /// Governs only this manager's console output. Verbose prints Log and LogError, ErrorsOnly
        /// prints only LogError, and Silent prints neither.
        /// </summary>
        public enum LoggingMode
        {
            Verbose,
            ErrorsOnly,
            Silent
        }

        /// <summary>
        /// Serialized so modules are assigned as assets. The array may be null or hold null
        /// entries, and every loop tolerates both.
        /// </summary>
        [SerializeField]
        protected MetricsModule[] m_Modules = null;

        private LoggingMode m_LogMode = LoggingMode.Verbose;

        public LoggingMode LogMode
        {
            get { return m_LogMode; }
            set { m_LogMode = value; }
        }

        /// <summary>
        /// Sets the log mode before touching modules, then calls Init with no parameters on each
        /// non-null module in array order.
        /// </summary>
        public void Init(LoggingMode lLogMode)
        {
            m_LogMode = lLogMode;
            //Setup build in modules
            if (m_Modules != null)
            {
                for (int i = 0; i < m_Modules.Length; ++i)
                {
                    if (m_Modules[i] == null)
                    {
                        continue;
                    }
                    m_Modules[i].Init();
                }
            }
        }

        /// <summary>
        /// Unity sends this message when the app pauses or resumes. The flag goes to every non-null
        /// module without any category filter.
        /// </summary>
        private void OnApplicationPause(bool lPausedState)
        {
            if (m_Modules != null)
            {
                for (int i = 0; i < m_Modules.Length; ++i)
                {
                    if (m_Modules[i] == null)
                    {
                        continue;
                    }
                    m_Modules[i].ApplicationPaused(lPausedState);
                }
            }
        }

        [System.Obsolete]
        public void AddModule(MetricsModule lModule)
        {
        }

        public void Identify(string lId)
        {
            // Guard shared by all dispatch methods: nothing reaches the modules while m_Instance
            // is null.
            if (m_Instance == null)
            {
                LogError("Must call Init for MetricsManager before you can log events");
                return;
            }
            if (m_Modules != null)
            {
                for (int i = 0; i < m_Modules.Length; ++i)
                {
                    if (m_Modules[i] == null)
                    {
                        continue;
                    }
                    // Identity is not category-filtered, so a module whose mask is None still
                    // receives it.
                    m_Modules[i].Identify(lId);
                }
            }
        }

        public void LogEvent(MetricsFlag lFlags, string lName, Dictionary<string, object> lParams = null)
        {
            if (m_Instance == null)
            {
                LogError("Must call Init for MetricsManager before you can log event: " + lName);
                return;
            }
            if (m_Modules != null)
            {
                for (int i = 0; i < m_Modules.Length; ++i)
                {
                    // A module gets the event only when its mask and lFlags share a set bit, so a
                    // module with a None mask never receives events. lParams may be null and is
                    // passed on unchanged, leaving each module to handle that case.
                    if (m_Modules[i] == null || !m_Modules[i].CanLogEventCategory(lFlags))
                    {
                        continue;
                    }
                    m_Modules[i].LogEvent(lName, lParams);
                }
            }
        }

        /// <summary>Used for logging in-app purchase/allowance.</summary>
        /// <param name="lCategory">Category of event.</param>
        /// <param name="lProductId">Identifier for the product/item purchased.</param>
        /// <param name="lPrice">Actual/real-world cost of the product/item.</param>
        /// <param name="lCurrency">3-character ISO 4217 currency code for the actual/real cost of the product/item.</param>
        /// <param name="lReceipt">Receipt/message provided by Apple's App Store or Google's Android Market.</param>
        /// <param name="lSignature">Developer's apps private key for signing the product/item, used to verify the receipt.</param>
        public void LogTransaction(MetricsFlag lCategory, string lProductId, decimal lPrice, string lCurrency, string lReceipt, string lSignature)
        {
            if (m_Instance == null)
            {
                LogError("Must call Init for MetricsManager before you can log events");
                return;
            }
            if (m_Modules != null)
            {
                for (int i = 0; i < m_Modules.Length; ++i)
                {
                    // Uses the same category filter as LogEvent. Price, currency, receipt and
                    // signature reach each module unchanged.
                    if (m_Modules[i] == null || !m_Modules[i].CanLogEventCategory(lCategory))
                    {
                        continue;
                    }
                    m_Modules[i].LogTransaction(lProductId, lPrice, lCurrency, lReceipt, lSignature);
                }
            }
        }

        public void UpdateProperties(MetricsFlag lCategory, Dictionary<string, object> lParams)
        {
            if (m_Instance == null)
            {
                LogError("Must call Init for MetricsManager before you can log events");
                return;
            }
            if (m_Modules != null)
            {
                for (int i = 0; i < m_Modules.Length; ++i)
                {
                    if (m_Modules[i] == null || !m_Modules[i].CanLogEventCategory(lCategory))
                    {
                        continue;
                    }
                    m_Modules[i].UpdateProperties(lParams);
                }
            }
        }

        /// <summary>
        /// Prints only in Verbose mode; ErrorsOnly and Silent swallow informational messages.
        /// </summary>
        public void Log(string lMessage)
        {
            if (m_LogMode == LoggingMode.Verbose)
            {
                Debug.Log(string.Format("[Metrics] {0}", lMessage));
            }
        }

        public void LogError(string lMessage)
        {
            // Errors print in both Verbose and ErrorsOnly modes.
            if (m_LogMode != LoggingMode.Silent)
            {
                Debug.LogError(string.Format("[Metrics] {0}", lMessage));
            }
        }

        private void OnDispose()
        {
            if (m_Modules != null)
            {
                for (int i = 0; i < m_Modules.Length; ++i)
                {
                    if (m_Modules[i] == null)
                    {
                        continue;
                    }
                    // Modules are disposed in array order, skipping null slots.
                    m_Modules[i].Dispose();
                }
            }
        }
    }
}
