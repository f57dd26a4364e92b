using System.Collections.Generic;

/// <summary>
/// Hands out every item once in random order; ReShuffle refills the bag.
/// </summary>
public class ShuffleBag<T>
{
	private readonly T[] m_Items;
	private readonly List<T> m_Bag = new List<T>();

	public ShuffleBag(T[] lItems)
	{
		m_Items = lItems;
		ReShuffle();
	}

	/// <summary>
	/// Items not handed out yet.
	/// </summary>
	public int Remain { get { return m_Bag.Count; } }

	/// <summary>
	/// A random item from those left, or the default when the bag is empty.
	/// </summary>
	public T Next()
	{
		if (m_Bag.Count == 0)
		{
			return default(T);
		}

		int lIndex = UnityEngine.Random.Range(0, m_Bag.Count);
		T lItem = m_Bag[lIndex];
		m_Bag.RemoveAt(lIndex);
		return lItem;
	}

	public void ReShuffle()
	{
		m_Bag.Clear();
		if (m_Items != null)
		{
			m_Bag.AddRange(m_Items);
		}
	}
}
