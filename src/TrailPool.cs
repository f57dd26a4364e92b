/*
 * Singleton that holds named trail prefab definitions. At Start it registers one object pool per
 * definition with the PoolManager. GetTrailDef then returns a definition, with its anchor path and
 * control name, by name.
 */
using UnityEngine;

public class TrailPool : SingletonMonoBehaviour<TrailPool>
{
	[System.Serializable]
	public class TrailDef
	{
		[SerializeField]
		private string m_Name;
		[SerializeField]
		private GameObject m_Trail;
		[SerializeField]
		private string m_AnchorPath;
		[SerializeField]
		private string m_TrailControlName;

		public string Name { get { return m_Name; } }
		public GameObject Trail { get { return m_Trail; } }
		public string AnchorPath { get { return m_AnchorPath; } }
		public string TrailControlName { get { return m_TrailControlName; } }
	}

	[SerializeField]
	private TrailDef[] m_TrailDefinitions;

	void Start()
	{
		for(int i = 0; i < m_TrailDefinitions.Length; i++)
		{
			GameObjectPool.PoolDefinition lPoolDef = new GameObjectPool.PoolDefinition();
			lPoolDef.name = m_TrailDefinitions[i].Name;
			lPoolDef.Object = m_TrailDefinitions[i].Trail;
			lPoolDef.Size = 5;
			lPoolDef.GrowthStep = 1;

			SingletonMonoBehaviour<PoolManager>.Instance.CreatePool(lPoolDef);
		}
	}

	public TrailDef GetTrailDef(string lName)
	{
		for(int i = 0; i < m_TrailDefinitions.Length; i++)
		{
			// Matching is exact and case-sensitive, and the first definition with that name is
			// returned. If none matches, the method returns null.
			if(m_TrailDefinitions[i].Name.Equals(lName))
			{
				return m_TrailDefinitions[i];
			}
		}

		return null;
	}
}
