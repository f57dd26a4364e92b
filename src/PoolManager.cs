using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the named GameObjectPools, each on its own child object.
/// </summary>
public class PoolManager : SingletonMonoBehaviour<PoolManager>
{
	private readonly Dictionary<string, GameObjectPool> m_Pools = new Dictionary<string, GameObjectPool>();

	public GameObjectPool CreatePool(GameObjectPool.PoolDefinition lDefinition)
	{
		GameObject lHolder = new GameObject(lDefinition.name);
		lHolder.transform.parent = transform;
		GameObjectPool lPool = lHolder.AddComponent<GameObjectPool>();
		lPool.Init(lDefinition);
		m_Pools[lDefinition.name] = lPool;
		return lPool;
	}

	/// <summary>
	/// The pool made under this name, or null.
	/// </summary>
	public GameObjectPool GetPool(string lName)
	{
		GameObjectPool lPool;
		m_Pools.TryGetValue(lName, out lPool);
		return lPool;
	}
}
