/*
 * Singleton asset that holds the available formations plus a default. The indexer finds a
 * formation by display name. GetFormation first tries to match the argument as an id, then falls
 * back to the indexer. Both return the default and log an error when nothing matches.
 * GetActiveFormationId reads the player's active formation id, seeding it from the first formation
 * when it is empty.
 */
using ZenveVio;
using UnityEngine;
using UnityEngine.Serialization;

namespace BriviRix
{
	[ CreateAssetMenu( fileName = "FormationController", menuName = "BriviRix/Formation Controller" ) ]
	public class FormationController : Singleton< FormationController >
	{
		#region Member Variables
		[SerializeField]
		private Formation m_Default = null;

		[SerializeField]
		private Formation[] m_Formations = null;
		#endregion

		#region Properties

		public Formation this[ string lName ]
		{
			get
			{
                // With no list assigned, every lookup returns the default, which may itself be
                // null.
                if( m_Formations == null )
                {
                    Debug.LogError( "[FormationController] No formations present in formation controller, falling back to default." );
                    return m_Default;
                }

				foreach( Formation tFormation in m_Formations )
				{
					// Unity's overloaded bool test skips null or destroyed entries.
					if( !tFormation )
					{
						continue;
					}

					// Names are compared exactly, case included. The first match wins when names
					// repeat.
					if( tFormation.FormationName == lName )
					{
						return tFormation;
					}
				}

				Debug.LogError( string.Format( "[FormationController] Could not find formation '{0}', falling back to default.", lName ) );
				return m_Default;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The argument is matched against FormationId first, then against FormationName.
		/// </summary>
		public Formation GetFormation( string lFormationId )
		{
			if( m_Formations != null )
			{
				foreach( Formation tFormation in m_Formations )
				{
					if( tFormation && tFormation.FormationId == lFormationId )
					{
						return tFormation;
					}
				}
			}

			// For example, GetFormation("442") with no id equal to "442" then looks for the name
			// "442", and falls back to the default after that.
			return this[ lFormationId ];
		}

		public string GetActiveFormationId()
		{
			if( string.IsNullOrEmpty( BigDataController.Instance.PlayerData.ActiveFormationId ) )
			{
				// Needs at least one entry in m_Formations. The id is stored in player data, so
				// later calls return the same value.
				BigDataController.Instance.PlayerData.ActiveFormationId = m_Formations[ 0 ].FormationId;
			}
			return BigDataController.Instance.PlayerData.ActiveFormationId;
		}
		#endregion
	}
}
