/*
 * Fixed-capacity pool of reusable objects kept on a stack and prefilled at construction from a
 * factory delegate. Instance pops an element, or builds a new one with a warning when the stack is
 * empty, and marks it as out. Dispose or ReturnToPool marks it back in, pushes it unless the stack
 * already holds the capacity, and then runs the element's OnReturnedToPool hook. The in/out flag
 * stops the same element from being returned twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenveVio.Utilities {
    public class Pool<T> where T : Pool<T>.Poolable {
        private int m_Capacity;
        private Stack<T> m_Elements;

        private Func<T> m_Initialize;
        
        //  Pooled element handling.

        public abstract class Poolable : IDisposable {
            private Pool<T> m_Pool;
            /// <summary>
            /// Starts true, so an element can be returned only after Instance has handed it out
            /// through Popped.
            /// </summary>
            private bool m_Pooled = true;

            internal void Initialize(Pool<T> lPool) { m_Pool = lPool; }
            internal void Popped() { m_Pooled = false; }
            internal void Pushed() { m_Pooled = true; }

            public void ReturnToPool() {
                // Will not allow return of pooled objects.
                if (m_Pooled) {
                    Debug.LogWarning("Poolable: Trying to return object to pool that is already in the pool, skipping operation.");

                    return;
                }

                // m_Pool is set by NewInstance, which creates every element that Instance hands
                // out.
                m_Pool.Return(this as T);

                OnReturnedToPool();
            }

            protected virtual void OnReturnedToPool() { }
            public void Dispose() { ReturnToPool(); }
        }


        //  Capacity.

        public Pool(int lCapacity, Func<T> lInitialize) {
            // A negative capacity becomes 0, which gives an empty pool where every request
            // allocates and every return is dropped.
            m_Capacity = Math.Max(lCapacity, 0);
            m_Elements = new Stack<T>(m_Capacity);

            m_Initialize = lInitialize;

            if (m_Initialize == null) {
                Debug.LogError("Pool: Element initialization routine is null, not able to populate pool.");

                // Returning here leaves the pool empty with no factory, so Instance will yield
                // null.
                return;
            }

            // Pre-populate pool.
            for (int i = 0; i < m_Capacity; ++i) {
                T lInstance = NewInstance();

                // Null instance.
                if (lInstance == null) {
                    Debug.LogError("Pool: Create null instance when populating pool.");

                    continue;
                }

                m_Elements.Push(lInstance);
            }
        }


        //  Handling.

        private T NewInstance() {
            // No creation delegate.
            if (m_Initialize == null) return null;

            T lInstance = m_Initialize();

            // Null instance.
            if (lInstance == null) return null;

            // Initialize created element.
            lInstance.Initialize(this);

            return lInstance;
        }
        private T _Instance {
            get {
                // Pool exausted.
                if (m_Elements.Count == 0) {
                    Debug.LogWarning("Pool: Pool exausted, allocating new instance.");

                    T lInstance = NewInstance();

                    if (lInstance == null) Debug.LogError("Pool: Create null instance.");

                    return lInstance;
                }

                return m_Elements.Pop();
            }
        }
        private void Return(T lInstance) {
            // Null instance.
            if (lInstance == null) {
                Debug.LogError("Pool: Cannot return null instance to pool.");

                return;
            }

            // The element is marked pooled even when it is dropped below, so a dropped element
            // still rejects a second return.
            lInstance.Pushed();

            // At capacity, not adding.
            if (m_Elements.Count == m_Capacity) {
                Debug.LogWarning("Pool: At maximum capacity, instance not added to pool.");

                return;
            }

            m_Elements.Push(lInstance);
        }


        //  Public.

        public T Instance {
            get {
                // Stack elements are never null, since the constructor skips nulls and Return
                // rejects them, so null comes only from a missing factory or from one that returns
                // null.
                T lInstance = _Instance;
                // Should never happend due to new instance always being crated if the pool is exausted.
                if (lInstance == null) {
                    Debug.LogError("Pool: Retrived null element from pool, this is not expected behaviour.");
                
                    return null;
                }

                lInstance.Popped();

                return lInstance;
            }
        }
    }
}
