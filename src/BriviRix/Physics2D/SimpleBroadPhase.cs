/*
 * Brute-force broad phase that keeps a list of proxies, each pairing a body with a snapshot of its
 * bounds, and on every FindPairs tests all unordered pairs. UpdateBodies must run first for the
 * snapshots to reflect current bounds.
 */
using System.Collections.Generic;
using System;
namespace BriviRix.Physics2D
{
    public class SimpleBroadPhase : IBroadPhase
    {
        private List<BodyProxy> m_Bodies;
        private Func<PhysicsBody, PhysicsBody, bool> m_Filter;

        public SimpleBroadPhase(Func<PhysicsBody, PhysicsBody, bool> filter)
        {
            m_Bodies = new List<BodyProxy>();
            m_Filter = filter;
        }

        public void FindPairs(BroadPhaseDelegate lOnPairFound)
        {
            for (int i = 0; i < m_Bodies.Count; i++)
            {
                // Starting j at i+1 visits each unordered pair once in insertion order, so four
                // bodies give six tests.
                for (int j = i + 1; j < m_Bodies.Count; j++)
                {
                    // The filter runs first, so the AABB test is skipped for any pair it rejects;
                    // unlike the improved broad phase, static pairs are not excluded here.
                    if (m_Filter(m_Bodies[i].body, m_Bodies[j].body) &&
                        m_Bodies[i].aabb.Overlaps(m_Bodies[j].aabb))
                    {
                        // Report pair.
                        lOnPairFound.Invoke(new ContactPair()
                        {
                            a = m_Bodies[i].body,
                            b = m_Bodies[j].body
                        });
                    }
                }
            }
        }

        public void AddBody(PhysicsBody lBody)
        {
            // A repeated add only refreshes the stored bounds, so the list never holds the same
            // body twice.
            BodyProxy existingBody = GetProxy(lBody);
            if (existingBody != null)
            {
                existingBody.aabb = lBody.Bounds;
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
            BodyProxy existingBody = GetProxy(lBody);
            if (existingBody != null)
            {
                m_Bodies.Remove(existingBody);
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

        /// <summary>
        /// A linear search by reference, so each add and remove costs time proportional to the
        /// number of bodies.
        /// </summary>
        private BodyProxy GetProxy(PhysicsBody lBody)
        {
            for (int i = 0; i < m_Bodies.Count; i++)
            {
                if (m_Bodies[i].body == lBody)
                {
                    return m_Bodies[i];
                }
            }

            return null;
        }

        private class BodyProxy
        {
            public PhysicsBody body;
            public AABB aabb;
        }
    }

}
