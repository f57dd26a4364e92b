/*
 * Brute-force broad phase that keeps one proxy per body, holding a cached AABB, and tests every
 * pair. The cached boxes change only through AddBody and UpdateBody, so FindPairs compares boxes
 * from the last such call, not live Bounds. Each unordered pair is reported once, with the
 * earlier-added body as a.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.Physics2D
{
    public class SimpleBroadPhase : IBroadPhase
    {
        /// <summary>
        /// Proxies are found by linear search over this list.
        /// </summary>
        private List<BodyProxy> m_Bodies;

        public SimpleBroadPhase()
        {
            m_Bodies = new List<BodyProxy>();
        }

        public void FindPairs(BroadPhaseDelegate lOnPairFound)
        {
            for (int i = 0; i < m_Bodies.Count; i++)
            {
                // if body component disabled, dont collide.
                if (!m_Bodies[i].body.gameObject.activeInHierarchy || !m_Bodies[i].body.enabled)
                    continue;

                // Starting j at i+1 skips self-pairs and mirrored duplicates. For 4 bodies this
                // gives 6 tests, and n(n-1)/2 in general.
                for (int j = i + 1; j < m_Bodies.Count; j++)
                {
                    // Layer filtering uses Unity's 3D physics collision matrix.
                    if (!m_Bodies[j].body.gameObject.activeInHierarchy || !m_Bodies[j].body.enabled
                        // ignore collisions between bodies in these layers
                        || UnityEngine.Physics.GetIgnoreLayerCollision(m_Bodies[i].body.Layer, m_Bodies[j].body.Layer))
                        continue;

                    if (m_Bodies[i].aabb.Overlaps(m_Bodies[j].aabb))
                        lOnPairFound.Invoke(new ContactPair()
                        {
                            a = m_Bodies[i].body,
                            b = m_Bodies[j].body
                        });
                }
            }
        }

        public void AddBody(PhysicsBody lBody)
        {
            // Adding a known body only refreshes its cached box, so no duplicate proxy is created.
            var l_bodyProxy = GetProxy(lBody);
            if (l_bodyProxy != null)
            {
                l_bodyProxy.aabb = lBody.Bounds;
                return;
            }

            m_Bodies.Add(new BodyProxy()
            {
                body = lBody,
                aabb = lBody.Bounds
            });
        }

        public void RemoveBody(PhysicsBody lBody)
        {
            var l_bodyProxy = GetProxy(lBody);
            if (l_bodyProxy != null)
            {
                // The proxy is removed by reference.
                m_Bodies.Remove(l_bodyProxy);
            }
        }

        /// <summary>
        /// An unknown body is added rather than ignored.
        /// </summary>
        public void UpdateBody(PhysicsBody lBody)
        {
            var body = GetProxy(lBody);
            if (body != null)
                body.aabb = lBody.Bounds;
            else
                AddBody(lBody);
        }

        private BodyProxy GetProxy(PhysicsBody lBody)
        {
            for (int l_counter = 0; l_counter < m_Bodies.Count; ++l_counter)
            {
                if (m_Bodies[l_counter].body == lBody)
                    return m_Bodies[l_counter];
            }
            return null;
        }

        /// <summary>
        /// BodyProxy is a class, so setting aabb on a returned proxy updates the entry stored in
        /// the list.
        /// </summary>
        private class BodyProxy
        {
            public PhysicsBody body;
            public AABB aabb;
        }
    }
}
