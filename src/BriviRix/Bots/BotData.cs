/*
 * Exposes a BotDebugger reference set in the inspector through a read-only property, and the
 * CreateAssetMenu attribute adds a Bots/Bot Data menu entry for creating the asset.
 */
using ZenveVio;
using UnityEngine;

namespace BriviRix.Bots {
    [CreateAssetMenu(fileName = "BotData", menuName = "Bots/Bot Data")]
    public class BotData : Singleton<BotData> {
        [Header("Debug")]
        [SerializeField] private BotDebugger m_Debugger;

        public BotDebugger Debugger => m_Debugger;
    }
}
