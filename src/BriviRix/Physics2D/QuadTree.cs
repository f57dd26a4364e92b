using System;
using System.Collections.Generic;

using BriviRix.Physics2D.Logging;
using BriviRix.Physics2D.Pooling;

using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    /// <summary>
    /// Region tree over physics bodies; a leaf splits into four children once it holds more than
    /// MaxItemsPerNode bodies, unless it is already at MaxDepth.
    /// </summary>
    public class QuadTree
    {
        [Serializable]
        public class Settings
        {
            private int m_MaxDepth;
            private int m_MaxItemsPerNode;

            public int MaxDepth
            {
                get
                {
                    return m_MaxDepth;
                }
            }

            public int MaxItemsPerNode
            {
                get
                {
                    return m_MaxItemsPerNode;
                }
            }
        }

        // Reference to the tree settings object.
        public Settings TreeSettings
        {
            get;
            private set;
        }

        // A reference to this branch's parent.
        public QuadTree Parent
        {
            get;
            private set;
        }

        // The AABB that describes this branch's bounds.
        public AABB Bounds
        {
            get;
            private set;
        }

        // The universal position of this branch.
        public FpVector2 Center
        {
            get;
            private set;
        }

        // The depth within the tree that this branch resides.
        public int Depth
        {
            get;
            private set;
        }

        // If true, this tree has children.
        public bool HasChildren
        {
            get
            {
                // Children are always created or cleared as a full set of four, so checking the
                // first slot is enough.
                return m_Children != null && m_Children[0] != null;
            }
        }

        // Total number of objects in this branch.
        public int ObjectCount
        {
            get
            {
                // A leaf counts its own list; a branch sums its children, and a body straddling
                // several children is counted once per child.
                if (HasChildren == false)
                {
                    return m_Objects.Count;
                }

                int count = 0;
                for (int i = 0; i < m_Children.Length; i++)
                {
                    count += m_Children[i].ObjectCount;
                }

                return count;
            }
        }

        // A static generic pool reference..
        private static GenericPool<QuadTree> m_Pool;
        // A list containing all of the objects contained in this branch.
        private List<PhysicsBody> m_Objects;
        // An array containing all of this branch's children.
        private QuadTree[] m_Children;
        // A marker to determine if this branch has been properly initialized or not.
        private bool m_Initialized;

        /// <summary>
        /// Instances built this way are for the pool and must go through Initialize before any
        /// other call, or they log an error and do nothing.
        /// </summary>
        public QuadTree()
        {
            m_Initialized = false;
        }

        public QuadTree(Settings lSettings, FpVector2 lPosition, FpVector2 lSize, int lDepth, QuadTree lParent = null)
        {
            Initialize(lSettings, lPosition, lSize, lDepth, lParent);
        }

        /// <summary>
        /// Initialize a generic pool using the specified size.
        /// </summary>
        /// <param name="lSize"></param>
        public static void PreparePool(int lSize)
        {
            // The reset callback clears only initialized trees, since Clear refuses to run on an
            // uninitialized one.
            m_Pool = new GenericPool<QuadTree>(lSize,
                (QuadTree lObject) =>
                {
                    if (lObject.m_Initialized == true)
                    {
                        lObject.Clear();
                    }
                });
        }

        /// <summary>
        /// Returns a generic instance from the quad tree pool.
        /// </summary>
        /// <returns></returns>
        public static QuadTree Get()
        {
            return m_Pool.Get();
        }

        /// <summary>
        /// Return a generic instance of a quad tree to the pool.
        /// </summary>
        /// <param name="lObject"></param>
        public static void Return(QuadTree lObject)
        {
            m_Pool.Return(lObject);
        }

        /// <summary>
        /// Prepare a generic quad tree instance for use.
        /// </summary>
        /// <param name="lSettings"></param>
        /// <param name="lPosition"></param>
        /// <param name="lSize"></param>
        /// <param name="lDepth"></param>
        /// <param name="lParent"></param>
        public void Initialize(Settings lSettings, FpVector2 lPosition, FpVector2 lSize, int lDepth, QuadTree lParent = null)
        {
            m_Initialized = true;
            TreeSettings = lSettings;
            Parent = lParent;
            Center = lPosition;
            Depth = lDepth;

            // The object list is reused rather than reallocated, so pooled trees keep their list
            // capacity across uses.
            if (m_Objects == null)
            {
                m_Objects = new List<PhysicsBody>();
            }
            else
            {
                m_Objects.Clear();
            }

            // Any children left over from a previous use go back to the pool before this node is
            // reused.
            _ClearChildren();

            // Size is the full width and height, so the box spans half the size each way from the
            // centre.
            Bounds = new AABB(lPosition - lSize * FpValue.half, lPosition + lSize * FpValue.half);
        }

        /// <summary>
        /// Clear out the existing children array.
        /// </summary>
        private void _ClearChildren()
        {
            // Clean out old children.
            if (m_Children == null)
            {
                m_Children = new QuadTree[4];
            }
            else
            {
                for (int i = 0; i < m_Children.Length; i++)
                {
                    if (m_Children[i] != null)
                    {
                        // Returning a child to the pool clears it through the pool callback, which
                        // in turn returns its own children, so the whole subtree is recycled.
                        Return(m_Children[i]);
                        m_Children[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Add a generic object to the tree.
        /// </summary>
        /// <param name="lObject"></param>
        /// <returns></returns>
        public bool Add(PhysicsBody lObject)
        {
            if (m_Initialized == false)
            {
                Debug.LogError("Must initialize QuadTree before use.");
                return false;
            }

            if (lObject == null)
            {
                return false;
            }

            // A body is stored only in nodes its box overlaps; a body outside the root bounds is
            // rejected and false is returned.
            if (Bounds.Overlaps(lObject.Bounds))
            {
                if (HasChildren == false)
                {
                    // Check to see if there is still room left on this node.
                    if (m_Objects.Count + 1 <= TreeSettings.MaxItemsPerNode ||
                        Depth >= TreeSettings.MaxDepth)
                    {
                        m_Objects.Add(lObject);
                        return true;
                    }
                    else
                    {
                        // We're full, so subdivide.
                        _Split();

                        // Re-add all the objects, then finally add the new one.
                        for (int i = 0; i < m_Objects.Count; i++)
                        {
                            // Existing bodies are pushed down before the list is cleared; a body
                            // that overlaps several children ends up in each of them.
                            Add(m_Objects[i]);
                        }

                        m_Objects.Clear();
                        return Add(lObject);
                    }
                }
                else
                {
                    bool added = false;
                    for (int i = 0; i < m_Children.Length; i++)
                    {
                        // Every child is tried with no early exit, because a body can overlap more
                        // than one quadrant.
                        bool result = m_Children[i].Add(lObject);
                        added = result || added;
                    }

                    return added;
                }
            }

            return false;
        }

        /// <summary>
        /// Remove an object from the tree.
        /// </summary>
        /// <param name="lObject"></param>
        public void Remove(PhysicsBody lObject)
        {
            if (m_Initialized == false)
            {
                Debug.LogError("Must initialize QuadTree before use.");
                return;
            }

            if (lObject == null)
            {
                return;
            }

            if (HasChildren == false)
            {
                // Remove searches every branch rather than only the ones the body overlaps, so it
                // still works after the body has moved.
                m_Objects.Remove(lObject);
            }
            else
            {
                bool noChildren = true;
                for (int i = 0; i < m_Children.Length; i++)
                {
                    m_Children[i].Remove(lObject);

                    if (m_Children[i].ObjectCount > 0)
                    {
                        noChildren = false;
                    }
                }
            
                // If all our children are 0, then we don't need our children any longer.
                if (noChildren)
                {
                    // Once all four children are empty they are returned, and this node becomes a
                    // leaf with an empty list again.
                    _ClearChildren();
                }
            }
        }

        /// <summary>
        /// Clear out all the objects in this quad tree, and its children.
        /// </summary>
        public void Clear()
        {
            if (m_Initialized == false)
            {
                Debug.LogError("Must initialize QuadTree before use.");
                return;
            }

            // Reset our objects.
            m_Objects.Clear();

            // Destroy our children.
            _ClearChildren();
        }

        /// <summary>
        /// Perform an operation on all quads covered by a certain region.
        /// </summary>
        /// <param name="lRegion"></param>
        /// <param name="lOnTreeMatched"></param>
        public void GetQuadsCovered(AABB lRegion, Action<QuadTree> lOnTreeMatched)
        {
            if (m_Initialized == false)
            {
                Debug.LogError("Must initialize QuadTree before use.");
                return;
            }

            if (lRegion.Overlaps(Bounds))
            {
                if (HasChildren == false)
                {
                    lOnTreeMatched.Invoke(this);
                }
                else
                {
                    for (int i = 0; i < m_Children.Length; i++)
                    {
                        m_Children[i].GetQuadsCovered(lRegion, lOnTreeMatched);
                    }
                }
            }
        }

        /// <summary>
        /// Perform an operation on all contained objects that intersect with a certain region.
        /// </summary>
        /// <param name="lRegion"></param>
        /// <param name="lOnItemFound"></param>
        public void GetItems(AABB lRegion, Action<PhysicsBody> lOnItemFound)
        {
            if (m_Initialized == false)
            {
                Debug.LogError("Must initialize QuadTree before use.");
                return;
            }

            // If this node has children we'll return the items found in those.
            if (HasChildren)
            {
                // Only the leaves that overlap the region are visited, but every body in those
                // leaves is reported without its own box test. A body stored in several matched
                // leaves is reported more than once.
                GetQuadsCovered(lRegion, (QuadTree lQuad) =>
                {
                    for (int i = 0; i < lQuad.m_Objects.Count; i++)
                    {
                        lOnItemFound.Invoke(lQuad.m_Objects[i]);
                    }
                });
            }
            else
            {
                // We have no children, return the contained objects.
                for (int i = 0; i < m_Objects.Count; i++)
                {
                    lOnItemFound.Invoke(m_Objects[i]);
                }
            }
        }

        /// <summary>
        /// Get all the matching quads that contain the specified object.
        /// </summary>
        /// <param name="lObject"></param>
        /// <param name="lOnQuadMatched"></param>
        public void GetQuads(PhysicsBody lObject, Action<QuadTree> lOnQuadMatched)
        {
            if (m_Initialized == false)
            {
                Debug.LogError("Must initialize QuadTree before use.");
                return;
            }

            // Only leaves hold objects after a split, so matches come from leaf nodes.
            if (m_Objects.Contains(lObject))
            {
                lOnQuadMatched.Invoke(this);
            }

            if (HasChildren)
            {
                for (int i = 0; i < m_Children.Length; i++)
                {
                    m_Children[i].GetQuads(lObject, lOnQuadMatched);
                }
            }
        }

        /// <summary>
        /// Given a position, figure out which child node would contain it.
        /// </summary>
        /// <param name="lPosition"></param>
        /// <returns></returns>
        private int _GetChildIndex(FpVector2 lPosition)
        {
            // We need to figure out which quad this position is now in.
            int index = 0;
            // Index layout: 0 is lower-left, 1 is right, 2 is up, 3 is upper-right. A point
            // exactly on the centre line goes to the lower or left side.
            index += lPosition.x > Center.x ? 1 : 0;
            index += lPosition.y > Center.y ? 2 : 0;

            return index;
        }

        /// <summary>
        /// Sort all of the child quads into position.
        /// </summary>
        private void _Split()
        {
            // Figure out all the dimensions for each quad.
            FpVector2 halfSize = Bounds.Size * FpValue.half;

            // Sort the quads in this order.
            FpVector2[] positions = new FpVector2[]
            {
                Bounds.Min + halfSize * FpValue.half,
                Bounds.Min + halfSize * FpValue.half + new FpVector2(halfSize.x, FpValue.zero),
                Bounds.Min + halfSize * FpValue.half + new FpVector2(FpValue.zero, halfSize.y),
                Bounds.Min + halfSize * FpValue.half + halfSize,
            };

            // Any existing children are returned before new ones are taken from the pool, so none
            // are leaked.
            _ClearChildren();

            // Create the quads.
            for (int i = 0; i < m_Children.Length; i++)
            {
                m_Children[i] = Get();
                m_Children[i].Initialize(TreeSettings, positions[i], halfSize, Depth + 1, this);
            }
        }
    }
}
