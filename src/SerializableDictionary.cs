using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Dictionary that Unity can serialise: the pairs are kept in two lists and rebuilt after load.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> m_Keys = new List<TKey>();
	[SerializeField]
	private List<TValue> m_Values = new List<TValue>();

	public void OnBeforeSerialize()
	{
		m_Keys.Clear();
		m_Values.Clear();
		foreach (KeyValuePair<TKey, TValue> lPair in this)
		{
			m_Keys.Add(lPair.Key);
			m_Values.Add(lPair.Value);
		}
	}

	public void OnAfterDeserialize()
	{
		Clear();
		for (int i = 0; i < Math.Min(m_Keys.Count, m_Values.Count); i++)
		{
			this[m_Keys[i]] = m_Values[i];
		}
	}
}
