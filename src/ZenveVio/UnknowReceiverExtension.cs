/*
 * Walks a Transform hierarchy depth-first and calls a callback on each component implementing the
 * event-handler interface T, first on a node and then on its children. With lTargetInactive true,
 * every component found by GetComponents is passed whatever its active state. Otherwise, inactive
 * nodes and their subtrees are skipped, and Unity's ExecuteEvents chooses the handlers. Temporary
 * lists come from two static pools and go back when their using blocks end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenveVio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZenveVio {
    public static class UnknowReceiverExtension {
        /// <summary>
        /// Pooled wrapper around a List; returning it to the pool clears the list, so the next user
        /// starts empty.
        /// </summary>
        private class PooledList<T> : Pool<PooledList<T>>.Poolable, IEnumerable {
            public List<T> m_List;
            public PooledList(int lCapacity) { m_List = new List<T>(lCapacity); }

            protected override void OnReturnedToPool() => m_List.Clear();
            public IEnumerator GetEnumerator() => m_List.GetEnumerator();
        }
        /// <summary>
        /// A component list is returned before the walk descends, so only one is out at a time.
        /// </summary>
        private static Pool<PooledList<Component>> m_ComponentListPool = new Pool<PooledList<Component>>(4, () => new PooledList<Component>(16));
        /// <summary>
        /// Each recursion level holds one transform list until its children are done, so
        /// hierarchies nested deeper than 16 levels make the pool allocate extra lists and log
        /// warnings.
        /// </summary>
        private static Pool<PooledList<Transform>> m_TransformListPool = new Pool<PooledList<Transform>>(16, () => new PooledList<Transform>(16));

        public static void UnknownReceiver<T>(this Transform lRoot, Action<T> lCallback, bool lTargetInactive = true) where T : class, IEventSystemHandler {
            // No callback.
            if (lCallback == null) return;

            // Skip inactive objects unless inactive objects are targeted.
            if (!lTargetInactive && !lRoot.gameObject.activeInHierarchy) return;

            // Targeting inactive objects, process all matching components.
            if (lTargetInactive) using (PooledList<Component> lComponents = m_ComponentListPool.Instance) {
                lRoot.GetComponents(typeof(T), lComponents.m_List);

                foreach (Component lComponent in lComponents) lCallback(lComponent as T);
            }
            // Active target, attempt to execute on current transform.
            else {
                GameObject lTarget = lRoot.gameObject;

                // The BaseEventData argument is ignored; Execute is given null event data.
                ExecuteEvents.EventFunction<T> lExecuteFunction = new ExecuteEvents.EventFunction<T>((T lComponent, BaseEventData lBaseData) => lCallback(lComponent));

                ExecuteEvents.Execute<T>(lTarget, null, lExecuteFunction);
            }

            // Execute on children components.
            using (PooledList<Transform> lTransforms = m_TransformListPool.Instance) {
                // First loop to collect transforms since execution might mutate the transform chain.
                if (lRoot) {
                    // Only this snapshot is iterated below, so children that callbacks add or move
                    // are not visited from this node.
                    foreach (Transform lChild in lRoot)
                        if (lChild) lTransforms.m_List.Add(lChild);

                    foreach (Transform lChild in lTransforms)
                        if (lChild) lChild.UnknownReceiver(lCallback, lTargetInactive);
                }
            }
        }
        public static void UnknownReceiver<T>(this GameObject lRoot, Action<T> lCallback, bool lTargetInactive = true) where T : class, IEventSystemHandler { lRoot.transform.UnknownReceiver(lCallback, lTargetInactive); }
    }
}
