/*
 * Broad phase that builds its list of candidate pairs when bodies are added, so FindPairs tests
 * only those pairs instead of every combination. A pair is recorded only if the filter accepts it
 * and the two bodies are not both static, and the filter is not asked again later. Each proxy
 * holds a snapshot of its body's bounds, which UpdateBodies refreshes; FindPairs compares those
 * snapshots, so it sees movement only after an update. A dictionary maps each body to its proxy
 * for lookups.
 */
using System.Collections.Generic;
using System;
using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    public class ImprovedSimpleBroadPhase : IBroadPhase
    {
        private List<BodyProxy> m_Bodies;
        private Dictionary<PhysicsBody, BodyProxy> m_ProxyLookup;
        /// <summary>
        /// Each entry pairs an earlier-added proxy (a) with a later one (b), so no pair appears
        /// twice.
        /// </summary>
        private List<ProxyPair> m_PossiblePairs;
        private Func<PhysicsBody, PhysicsBody, bool> m_Filter;

        public ImprovedSimpleBroadPhase(Func<PhysicsBody, PhysicsBody, bool> filter)
        {
            m_Bodies = new List<BodyProxy>();
            m_ProxyLookup = new Dictionary<PhysicsBody, BodyProxy>();
            m_PossiblePairs = new List<ProxyPair>();
            m_Filter = filter;
        }

        public void FindPairs(BroadPhaseDelegate lOnPairFound)
        {
            for (int i = 0; i < m_PossiblePairs.Count; i++)
            {
                BodyProxy aProxy = m_PossiblePairs[i].a;
                BodyProxy bProxy = m_PossiblePairs[i].b;

                PhysicsBody aBody = aProxy.body;
                PhysicsBody bBody = bProxy.body;

                // Pairs in which both bodies are sleeping triggers are skipped without an AABB
                // test.
                if (aBody.IsSleeping && bBody.IsSleeping && aBody.IsTrigger && bBody.IsTrigger)
                {
                    continue;
                }

                if (aProxy.aabb.Overlaps(bProxy.aabb))
                {
                    // Report pair.
                    lOnPairFound.Invoke(new ContactPair()
                    {
                        a = aBody,
                        b = bBody
                    });
                }
            }
        }

        public void AddBody(PhysicsBody lBody)
        {
            // Adding a body that is already present only refreshes its bounds snapshot, so no
            // duplicate pairs are created.
            BodyProxy existingBody = GetProxy(lBody);
            if (existingBody != null)
            {
                UpdateBody(existingBody);
                return;
            }

            BodyProxy newBody = new BodyProxy()
            {
                body = lBody,
                aabb = lBody.Bounds
            };

            for (int i = 0; i < m_Bodies.Count; i++)
            {
                BodyProxy otherBody = m_Bodies[i];
                
                // Two static bodies never form a candidate pair.
                bool cantCollide = otherBody.body.IsStatic && newBody.body.IsStatic;
                if (cantCollide == false && m_Filter(otherBody.body, newBody.body))
                {
                    m_PossiblePairs.Add(new ProxyPair()
                    {
                        a = otherBody,
                        b = newBody
                    });
                }
            }

            m_Bodies.Add(newBody);
            // The lookup entry is written after the pairing loop, so the new body is never paired
            // with itself.
            m_ProxyLookup[lBody] = newBody;
        }

        public void RemoveBody(PhysicsBody lBody)
        {
            BodyProxy existingBody = GetProxy(lBody);
            if (existingBody != null)
            {
                m_Bodies.Remove(existingBody);
                m_ProxyLookup.Remove(lBody);

                // Every candidate pair that references the removed body is dropped, whichever side
                // it is on.
                m_PossiblePairs.RemoveAll(
                    (ProxyPair lPair) => 
                    lPair.a.body == lBody || lPair.b.body == lBody);
            }
        }

        public void UpdateBodies()
        {
            foreach (BodyProxy body in m_Bodies)
            {
                UpdateBody(body);
            }
        }

        private void UpdateBody(BodyProxy lProxy)
        {
            lProxy.aabb = lProxy.body.Bounds;
        }

        private BodyProxy GetProxy(PhysicsBody lBody)
        {
            BodyProxy proxy = null;

            m_ProxyLookup.TryGetValue(lBody, out proxy);

            return proxy;
        }

        private class BodyProxy
        {
            public PhysicsBody body;
            public AABB aabb;
        }

        private class ProxyPair
        {
            public BodyProxy a;
            public BodyProxy b;
        }
    }
}
