/*
 * Asset that describes a team formation: an id, a display name, a lock flag and an array of
 * positions. Each position pairs a fixed-point coordinate with a role. PositionAbbreviation turns
 * the role into a localised short label through the LocalisationManager singleton.
 */
using BriviRix.FixedMath;
using System;
using UnityEngine;

namespace BriviRix
{
	[ CreateAssetMenu( menuName = "BriviRix/Formation", fileName = "Formation" ) ]
	public class Formation : ScriptableObject
	{
		#region Structs and Enums
		public enum ePositionsType
		{
			/// <summary>
			/// Goalkeeper is 0, so a default-initialised Position has the goalkeeper role.
			/// </summary>
			Goalkeeper = 0,
			Defender,
			Midfielder,
			Striker
		}

		[Serializable]
		public struct Position
		{
			public FpVector2		position;
			public ePositionsType	type;

			public string PositionAbbreviation
			{
				get
				{
					switch( type )
					{
						case ePositionsType.Goalkeeper:		return SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.Position_Goalkeeper_Short );
						case ePositionsType.Defender:		return SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.Position_Defender_Short );
						case ePositionsType.Midfielder:		return SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.Position_Midfielder_Short );
						case ePositionsType.Striker:		return SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.Position_Striker_Short );
						// A value outside the four named roles falls back to the goalkeeper label
						// instead of failing.
						default:							return SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.Position_Goalkeeper_Short );
					}
				}
			}
		}

		#endregion
		#region Member Variables
		[SerializeField]
		public string		m_FormationId;

		[SerializeField]
		public string		m_FormationName;

		[SerializeField]
		public bool m_IsLocked;

		[SerializeField]
		public Position[] m_Positions = new Position[ 5 ];

		#endregion
		#region Properties
		public string		FormationName { get { return m_FormationName; }set { m_FormationName = value; } }

		/// <summary>
		/// The setter discards assignments, so the id only comes from the serialized field.
		/// </summary>
		public string		FormationId { get { return m_FormationId; } private set { } }

		/// <summary>
		/// Returns the stored array itself, so changes made by a caller to its entries alter this
		/// asset's data.
		/// </summary>
		public Position[]	Positions { get { return m_Positions; } }

		public bool IsLocked { get { return m_IsLocked; } }

		#endregion
	}
}
