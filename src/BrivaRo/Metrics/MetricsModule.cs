/*
 * Base ScriptableObject for one analytics backend. Subclasses implement the abstract calls, and
 * the manager decides which calls each module receives by testing the call's category flags
 * against m_FlagMask through CanLogEventCategory.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.Metrics
{
    public abstract class MetricsModule : ScriptableObject
    {
        /// <summary>
        /// Defaults to None, which makes CanLogEventCategory false for every category until the
        /// inspector or SetFlagFilter sets some bits.
        /// </summary>
        [SerializeField]
        protected MetricsFlag m_FlagMask = MetricsFlag.None;

        private List<string> m_FilterList = null;

        public abstract void Init(Dictionary<string, object> lInitParams = null);
        public abstract void Identify(string lId);
        public abstract void LogEvent(string lName, Dictionary<string, object> lParams);
        public abstract void LogTransaction(string lProductId, decimal lPrice, string lCurrency, string lReceipt, string lSignature);
        public abstract void ApplicationPaused(bool lPausedState);
        public abstract void Dispose();
        public abstract void UpdateProperties(Dictionary<string, object> lParams);

        public void SetFlagFilter(MetricsFlag lMask)
        {
            m_FlagMask = lMask;
        }

        /// <summary>
        /// Returns true when any bit is shared. For example, a mask holding two categories passes a
        /// call tagged with either one, while a None mask or a None lMask never passes. The method
        /// is virtual, so a subclass can replace this rule.
        /// </summary>
        public virtual bool CanLogEventCategory(MetricsFlag lMask)
        {
            return ((m_FlagMask & lMask) != 0);
        }

        protected void LogInfo(string lMessage)
        {
        }

        protected void LogWarning(string lMessage)
        {
        }

        protected void LogError(string lMessage)
        {
        }
    }
}
