using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines a formation of <see cref="Puck"/>s which are used to represent a team and their strategies.
/// </summary>
[CreateAssetMenu(menuName = "Fenmevo/Formation", fileName = "Formation.asset")]
public class Formation : ScriptableObject
{
    /// <summary>
    /// The different types of player positions.
    /// </summary>
    public enum ePositionsType
    {
        Goalkeeper,
        Defender,
        Midfielder,
        Striker
    }

    /// <summary>
    /// Data structure which defines a single player position.
    /// </summary>
    [System.Serializable]
    public struct Position
    {
        public BrivaRo.Physics2D.FpVector2 position;
        public ePositionsType type;
    }

    public string FormationName
    {
        get { return m_FormationName; }
        set { m_FormationName = value; }
    }

    public Position[] Positions
    {
        get { return m_Positions; }
    }

    public bool IsLocked
    {
        get { return m_IsLocked; }
    }

    /// <summary>
    /// Valid means at most three distinct position types are used, whatever the count of each; an
    /// empty array is valid.
    /// </summary>
    public bool IsValid()
    {
        List<ePositionsType> lUniquePositionsFilled = new List<ePositionsType>();
        // Example: goalkeeper, defender, defender, striker gives three distinct types and passes;
        // adding a midfielder makes four and fails.
        for (int lCurrent = 0; lCurrent < m_Positions.Length; ++lCurrent)
        {
            if (!lUniquePositionsFilled.Contains(m_Positions[lCurrent].type))
            {
                lUniquePositionsFilled.Add(m_Positions[lCurrent].type);
            }
        }

        return lUniquePositionsFilled.Count <= 3;
    }

    [SerializeField]
    private string m_FormationName;
    [SerializeField]
    private bool m_IsLocked;
    [SerializeField]    
    private Position[] m_Positions = new Position[5];
}
