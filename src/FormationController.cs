/*
 * Singleton access point for the serialized formation list and for formation ownership checks.
 * GetFormation looks a formation up by id or name fragment, GetFormationFromList by a clamped
 * index, and GetRandomFormation picks one at random. Ownership is answered by finding the store
 * item for an id and asking the inventory for its count. GetActiveFormationId reads the player's
 * saved choice, writing the first formation's id into it when it is blank.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BriviRix;

public class FormationController : SingletonMonoBehaviour<FormationController>
{
    [Serializable]
    private struct FormationStats
    {
        public  BriviRix.FixedMath.FpValue  Attack;
        public  BriviRix.FixedMath.FpValue  Defense;
        public  BriviRix.FixedMath.FpValue  Strength;
    }

    #region Data
    [SerializeField]
    private List<Formation>         m_FormationList;
    [SerializeField]
    private FormationStats          m_StrikerStats;
    #endregion
    #region Properties
    public List<Formation> FormationList { get { return m_FormationList; } }
    #endregion
    #region Public
    /// <summary>
    /// Returns the formation whose FormationId is lName, else the first formation whose name
    /// contains lName as a substring, so a short name can match a longer one. Returns null when
    /// nothing matches or the list is unset.
    /// </summary>
    public Formation GetFormation(string lName)
    {
        if(m_FormationList != null)
        {
            for(int i = 0; i < m_FormationList.Count; i++)
            {
                if(m_FormationList[i].FormationId == lName)
                {
                    return m_FormationList[i];
                }
            }

            for(int i = 0; i < m_FormationList.Count; i++)
            {
                if(m_FormationList[i].FormationName.Contains(lName))
                {
                    return m_FormationList[i];
                }
            }
        }

        return null;
    }

	public Formation GetFormationFromList(int lIndex)
	{
		if (m_FormationList.Count == 0)
		{
			return null;
		}

		// An out-of-range index is clamped: with three formations, index 7 returns the last one
		// and -2 returns the first.
		return m_FormationList[Mathf.Clamp(lIndex, 0, m_FormationList.Count - 1)];
	}

	public Formation GetRandomFormation()
	{
		// Integer Random.Range excludes the upper bound, so each index from 0 to Count-1 can be
		// chosen.
		return m_FormationList[UnityEngine.Random.Range(0, m_FormationList.Count)];
	}

    public bool CheckFormationOwned(string lFormationId)
    {
        GSStore.StoreItem lItem = FenmevoGSStoreManager.Instance.FindItem(lFormationId);
        // An id with no store item counts as not owned instead of reaching the inventory check.
        if (lItem == null)
        {
            return false;
        }
        return GSInventoryManager.Instance.CheckItem(lItem) > 0;
    }

    public string GetActiveFormationId()
    {
        if (string.IsNullOrEmpty(BigDataController.Instance.PlayerData.ActiveFormationId))
        {
            BigDataController.Instance.PlayerData.ActiveFormationId = m_FormationList[0].FormationId;
        }

        return BigDataController.Instance.PlayerData.ActiveFormationId;
    }
    #endregion
}
