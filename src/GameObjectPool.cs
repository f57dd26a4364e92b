using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of one object under its own transform and hands them out on request,
/// growing by GrowthStep when all are in use.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
	[Serializable]
	public class PoolDefinition
	{
		public string name;
		public GameObject Object;
		public int Size;
		public int GrowthStep;
	}

	private PoolDefinition m_Definition;
	private readonly List<GameObject> m_Free = new List<GameObject>();
	private readonly List<GameObject> m_InUse = new List<GameObject>();

	public void Init(PoolDefinition lDefinition)
	{
		m_Definition = lDefinition;
		Grow(lDefinition.Size);
	}

	/// <summary>
	/// An inactive object, now counted as in use; the caller activates it.
	/// </summary>
	public GameObject GetObject()
	{
		if (m_Free.Count == 0)
		{
			Grow(Mathf.Max(1, m_Definition.GrowthStep));
		}

		GameObject lObject = m_Free[m_Free.Count - 1];
		m_Free.RemoveAt(m_Free.Count - 1);
		m_InUse.Add(lObject);
		return lObject;
	}

	public void ReturnToPool(GameObject lObject)
	{
		if (m_InUse.Remove(lObject))
		{
			lObject.SetActive(false);
			lObject.transform.parent = transform;
			m_Free.Add(lObject);
		}
	}

	public void ReturnAll()
	{
		while (m_InUse.Count > 0)
		{
			ReturnToPool(m_InUse[m_InUse.Count - 1]);
		}
	}

	private void Grow(int lCount)
	{
		for (int i = 0; i < lCount; i++)
		{
			GameObject lObject = Instantiate(m_Definition.Object, transform);
			lObject.SetActive(false);
			m_Free.Add(lObject);
		}
	}
}
