using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.Physics2D
{
    /// <summary>
    /// Broad phase backed by QuadTree. The separate list keeps the iteration order and lets known
    /// bodies be re-inserted.
    /// </summary>
    public class QuadTreeBroadPhase : IBroadPhase
    {
        private List<PhysicsBody> m_AllBodies;

        public QuadTreeBroadPhase(QuadTree.Settings lSettings, FpVector2 lPosition, FpVector2 lSize)
        {
            // This replaces the static pool on every construction. Trees taken from an earlier
            // pool are not returned to it.
            QuadTree.PreparePool(32);

            m_AllBodies = new List<PhysicsBody>();
            Tree = QuadTree.Get();
            Tree.Initialize(lSettings, lPosition, lSize, 0);
        }

        public QuadTree Tree { get; private set; }

        public void FindPairs(BroadPhaseDelegate lOnPairFound)
        {
            // Each unordered pair is reported once: a body already walked in the outer loop is not
            // reported again as a neighbour, nor one found in a second shared leaf. Layer ignores
            // are applied as in SimpleBroadPhase.
            HashSet<PhysicsBody> l_walked = new HashSet<PhysicsBody>();
            HashSet<PhysicsBody> l_reported = new HashSet<PhysicsBody>();
            for (int i = 0; i < m_AllBodies.Count; ++i)
            {
                if (!m_AllBodies[i].gameObject.activeInHierarchy || !m_AllBodies[i].enabled)
                    continue;

                l_walked.Add(m_AllBodies[i]);
                l_reported.Clear();
                Tree.GetItems(
                    m_AllBodies[i].Bounds,
                    (PhysicsBody lBody) =>
                    {
                        // Inactive or disabled bodies stay in the tree but are filtered out here
                        // and in the outer loop.
                        if (lBody.gameObject.activeInHierarchy && lBody.enabled && !l_walked.Contains(lBody) && l_reported.Add(lBody)
                            && !UnityEngine.Physics.GetIgnoreLayerCollision(m_AllBodies[i].Layer, lBody.Layer))
                            lOnPairFound.Invoke(new ContactPair { a = m_AllBodies[i], b = lBody });
                    }
                );
            }
        }

        /// <summary>
        /// Add and populate tree
        /// </summary>
        /// <param name="lBody"></param>
        public void AddBody(PhysicsBody lBody)
        {
            // A known body is removed and added again to refresh where it sits after moving.
            bool l_isKnown = m_AllBodies.Contains(lBody);
            if (l_isKnown)
                Tree.Remove(lBody);
                
            Tree.Add(lBody);

            if (!l_isKnown)
                m_AllBodies.Add(lBody);
        }

        /// <summary>
        /// Remove and populate tree
        /// </summary>
        /// <param name="lBody"></param>
        public void RemoveBody(PhysicsBody lBody)
        {
            if (m_AllBodies.Contains(lBody))
            {
                Tree.Remove(lBody);

                m_AllBodies.Remove(lBody);
            }
        }

        public void UpdateBody(PhysicsBody lBody)
        {
            // This does not check membership, so it also inserts bodies never added through
            // AddBody, without adding them to the list that FindPairs walks.
            Tree.Remove(lBody);
            Tree.Add(lBody);
        }

    }
}
