using UnityEngine;

namespace ZenveVio.InterfaceSupport {
    /// <summary>
    /// Hierarchy helpers for finding where interface receivers live.
    /// </summary>
    public static class GameObjectExtension {
        /// <summary>
        /// The topmost object of the hierarchy the object is in.
        /// </summary>
        public static GameObject GetRoot(this GameObject lObject) {
            return lObject.transform.root.gameObject;
        }
    }
}
