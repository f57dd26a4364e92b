using UnityEngine;
using System;
using System.Collections.Generic;

namespace BrivaRo.Physics2D
{
	/// <summary>
	/// Pooled quadtree. Bodies live only in leaves, and a body that straddles quads is stored in
	/// every leaf it overlaps.
	/// </summary>
	public class QuadTree
	{
		public QuadTree()
		{
			m_Initialized = false;
		}

		public QuadTree(Settings lSettings, FpVector2 lPosition, FpVector2 lSize, int lDepth, QuadTree lParent = null)
		{
			Initialize(lSettings, lPosition, lSize, lDepth, lParent);
		}

		#region Classes
		[Serializable]
		public class Settings
		{
			/// <summary>
			/// Maximum depth of quad tree, upon reaching this depth, no further children 
			/// will be made.
			/// </summary>
			[SerializeField]
			private int m_MaxDepth;

			/// <summary>
			/// The maximum amount of objects stored a single node, before children nodes
			/// are generated.
			/// </summary>
			[SerializeField]
			private int m_MaxItemsPerNode;

			/// <summary>
			/// Maximum depth of quad tree, upon reaching this depth, no further children 
			/// will be made.
			/// </summary>
			public int MaxDepth { get { return m_MaxDepth; } }

			/// <summary>
			/// The maximum amount of objects stored a single node, before children nodes
			/// are generated.
			/// </summary>
			public int MaxItemsPerNode { get { return m_MaxItemsPerNode; } }
		}
		#endregion

		#region Variables
		static GenericPool<QuadTree> m_Pool;

		List<PhysicsBody> m_Objects;
		QuadTree[] m_Children;
		bool m_Initialized;
        #endregion

        public static void PreparePool(int lSize)
        {
            // The pool callback clears a returned tree, which in turn returns its children, so a
            // whole subtree goes back to the pool.
            m_Pool = new GenericPool<QuadTree>(lSize, (QuadTree lObject) =>
            {
                if (lObject.m_Initialized)
                    lObject.Clear();
            });
        }

        public static QuadTree Get()
        {
            return m_Pool.Get();
        }

        public static void Return(QuadTree lObject)
        {
            m_Pool.Return(lObject);
        }

        #region Properties
        public Settings TreeSettings { get; private set; }

		public QuadTree Parent { get; private set; }

		public AABB Bounds { get; private set; }

		public FpVector2 Center { get; private set; }

		public int Depth { get; private set; }

		public bool HasChildren
		{
			// All four children are filled together by _Split and cleared together, so checking
			// slot 0 is enough.
			get { return m_Children != null && m_Children[0] != null; }
		}

		public int ObjectCount
		{
			get
			{
				// A body stored in several leaves is counted once per leaf.
				if (!HasChildren)
					return m_Objects.Count;
				else
				{
					int l_count = 0;
					for (int l_counter = 0; l_counter < m_Children.Length; ++l_counter)
					{
						l_count += m_Children[l_counter].ObjectCount;
					}
					return l_count;
				}
			}
		}
		#endregion

		#region Public Methods
		public void Initialize(Settings lSettings, FpVector2 lPosition, FpVector2 lSize, int lDepth, QuadTree lParent = null)
		{
			m_Initialized = true;

			TreeSettings = lSettings;

			Parent = lParent;

			Center = lPosition;

			Depth = lDepth;

			if (m_Objects == null)
				m_Objects = new List<PhysicsBody>();
			else
				m_Objects.Clear();

			_ClearChildren();

			// The position is the centre and the size is the full extent. For example, centre
			// (0,0) with size 8 gives bounds from -4 to 4.
			Bounds = new AABB(lPosition - lSize * FpValue.half, lPosition + lSize * FpValue.half);
		}

		private void _ClearChildren()
		{
			if (m_Children == null)
				m_Children = new QuadTree[4];
			else
			{
				for (int l_child_counter = 0; l_child_counter < m_Children.Length; ++l_child_counter)
				{
					if (m_Children[l_child_counter] != null)
					{
						// The child goes back to the pool, whose callback clears that child's own
						// children.
						Return(m_Children[l_child_counter]);
						m_Children[l_child_counter] = null;
					}
				}
			}
		}

		public bool Add(PhysicsBody lObject)
		{
			if (!m_Initialized)
			{
				UnityEngine.Debug.LogError("Must initialize QuadTree before use.");
				return false;
			}

			if (lObject == null)
				return false;

			// If not in tree, exit method
			if (Bounds.Overlaps(lObject.Bounds))
			{
				// Find empty objects slot, and add object
				if (!HasChildren)
				{
					// @BIZARRE - if we don't check for depth, the quadree stops splitting and
					// just starts overflowing side at a depth of 4.
					if (m_Objects.Count + 1 <= TreeSettings.MaxItemsPerNode
						|| Depth >= TreeSettings.MaxDepth)
					{
						// There's space (or we're too deep) so let's add an object to the existing children
						m_Objects.Add(lObject);
						return true;
					}
					else
					{
						/// By this point we know there's no more room in the children, and that we're 
						/// not too deep, so we should split and redistribute to the new children

						// Create children and input objects
						_Split();

						// Re-add all the children in (including the overflower)
						for (int l_counter = 0; l_counter < m_Objects.Count; ++l_counter)
							Add(m_Objects[l_counter]);
						
						/// Clear my objects - they're not just redistributed, because one may not be added again
						/// but they should be removed if they weren't.
						m_Objects.Clear();

						/// This will call a different part of the above loop, 
						/// we've already cleared our objects, so one won't be added here.
						return Add(lObject);
					}
				}
				else
				{
					// Flag
					bool l_was_added = false;

					// Send item to children
					for (int l_child_counter = 0; l_child_counter < m_Children.Length; ++l_child_counter)
					{
						bool l_child_did_add = m_Children[l_child_counter].Add(lObject);
						// Every child is offered the body, so a straddling body lands in each
						// overlapping quad. The result is true if any child took it.
						l_was_added = l_child_did_add || l_was_added;
					}
					
					return l_was_added;
				}
			}
			else
			{
				// Object outside, can stop here.
				return false;
			}
		}

		public void Remove(PhysicsBody lObject)
		{
			if (!m_Initialized)
			{
				UnityEngine.Debug.LogError("Must initialize QuadTree before use.");
				return;
			}

			if (lObject == null)
				return;

			// The removal does no bounds check. It visits every leaf, so it works even after the
			// body has moved.
			if (!HasChildren)
				m_Objects.Remove(lObject);
			else
			{
				bool l_child_counter_is_empty = true;
				for (int l_child_counter = 0; l_child_counter < m_Children.Length; ++l_child_counter)
				{
					m_Children[l_child_counter].Remove(lObject);

					if (m_Children[l_child_counter].ObjectCount > 0)
						l_child_counter_is_empty = false;
				}
				// Once all children are empty the node becomes a leaf again. A non-empty node
				// stays split even if it could now fit in one leaf.
				if (l_child_counter_is_empty)
					_ClearChildren();
			}
		}

		public void Clear()
		{
			if (!m_Initialized)
			{
				UnityEngine.Debug.LogError("Must initialize QuadTree before use.");
				return;
			}

			// Wipe objects
			m_Objects.Clear();

			_ClearChildren();
		}

		/// <summary>
		/// Recursion around the tree until final (non-whole) children are
		/// returned back by callback function if they overlap the search area.
		/// </summary>
		/// <param name="lRegion">The area to compare and determine overlap.</param>
		/// <param name="lOnTreeMatched">Callback for each QuadTree leaf whose bounds overlap the lRegion</param>
		public void GetQuadsCovered(AABB lRegion, Action<QuadTree> lOnTreeMatched)
		{
			if (!m_Initialized)
			{
				UnityEngine.Debug.LogError("Must initialize QuadTree before use.");
				return;
			}

			if (lRegion.Overlaps(Bounds))
			{
				// Return quad
				if (!HasChildren)
					lOnTreeMatched.Invoke(this);
				// Recurse further on the children
				else
				{
					for (int l_counter = 0; l_counter < m_Children.Length; ++l_counter)
					{
						m_Children[l_counter].GetQuadsCovered(lRegion, lOnTreeMatched);
					}
				}
			}
		}

		/// <summary>
		/// The same body can be reported several times when it sits in several covered leaves.
		/// Callers get duplicates.
		/// </summary>
		public void GetItems(AABB lRegion, Action<PhysicsBody> lOnItemFound)
		{
			if (!m_Initialized)
			{
				UnityEngine.Debug.LogError("Must initialize QuadTree before use.");
				return;
			}

			// We're not the end (final populated) child, grab the items of the covered quads
			if (HasChildren)
				GetQuadsCovered(
					lRegion,
					(QuadTree lQuad) =>
					{
						for (int l_item_counter = 0; l_item_counter < lQuad.m_Objects.Count; ++l_item_counter)
							lOnItemFound.Invoke(lQuad.m_Objects[l_item_counter]);
					}
				);
			// We're a populated node, return my items
			else
			{
				for (int l_counter = 0; l_counter < m_Objects.Count; ++l_counter)
					lOnItemFound.Invoke(m_Objects[l_counter]);
			}
		}

		/// <summary>
		/// To debug the tree on a level by level basis.
		/// </summary>
		public void GetQuads(PhysicsBody lObject, Action<QuadTree> lOnQuadMatched)
		{
			if (!m_Initialized)
			{
				UnityEngine.Debug.LogError("Must initialize QuadTree before use.");
				return;
			}

			if (m_Objects.Contains(lObject))
				lOnQuadMatched.Invoke(this);

			if (HasChildren)
			{
				for (int l_counter = 0; l_counter < m_Children.Length; ++l_counter)
				{
					m_Children[l_counter].GetQuads(lObject, lOnQuadMatched);
				}
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Compare the position to the center point of the QuadTree and return
		/// the child that's own's that postion.
		/// </summary>
		/// <param name="lPosition">The specified position.</param>
		private int _GetChildIndex(Vector2 lPosition)
		{
			int l_index = 0;

			// Index order is 0 for bottom-left, 1 for right, 2 for top and 3 for top-right,
			// matching the order of positions in _Split.
			l_index += lPosition.x > Center.x ? 1 : 0;
			l_index += lPosition.y > Center.y ? 2 : 0;

			return l_index;
		}

		/// <summary>
		/// Generate more tree children and fill this tree level's objects with them.
		/// </summary>
		private void _Split()
		{
			// Children are a quarter of the area. For example, bounds from 0 to 8 give children of
			// size 4 centred at 2 and 6.
			FpVector2 l_new_bounds_size = Bounds.Size * FpValue.half;

			FpVector2[] l_new_positions = new FpVector2[]
			{
				Bounds.Min + l_new_bounds_size * FpValue.half,
				Bounds.Min + l_new_bounds_size * FpValue.half + new FpVector2(l_new_bounds_size.x, FpValue.zero),
				Bounds.Min + l_new_bounds_size * FpValue.half + new FpVector2(FpValue.zero, l_new_bounds_size.y),
				Bounds.Min + l_new_bounds_size * FpValue.half + l_new_bounds_size
			};

			_ClearChildren();

			for (int l_counter = 0; l_counter < m_Children.Length; ++l_counter)
			{
				m_Children[l_counter] = Get();
				m_Children[l_counter].Initialize(
					TreeSettings,
					l_new_positions[l_counter],
					l_new_bounds_size,
					Depth + 1,
					this);
			}
		}
		#endregion

		#region Editor Methods
		public void DebugDraw(Color lColour)
		{
			if (!m_Initialized)
			{
				UnityEngine.Debug.LogError("Must initialize QuadTree before use.");
				return;
			}

			if (!HasChildren)
				PhysicsUtils.DrawAABB(Bounds, lColour);
			else
			{
				for (int l_counter = 0; l_counter < m_Children.Length; ++l_counter)
					m_Children[l_counter].DebugDraw(lColour);
			}
		}
		#endregion
	}
}
