/*
 * Singleton asset that lists the tutorial stages in order. Each FtuxStage holds the data for one
 * scenario: prompt texts, a finger-drag hint and the puck it attaches to, a flag for shooting, and
 * formations for both sides. It also holds the ball position and a scripted opponent move with its
 * power and puck index. Code reads stages through the indexer and Length, and every property is
 * read-only, so all values come from the inspector.
 */
using BriviRix.FixedMath;
using ZenveVio;
using System;
using UnityEngine;

namespace BriviRix
{
	[ CreateAssetMenu( fileName = "FtuxController", menuName = "BriviRix/Ftux Controller" ) ]
	public class FtuxController : Singleton< FtuxController >
	{
		[Serializable]
		public class FtuxStage
		{
			#region Member Variables
			[Header("UI")]
			[SerializeField]
			private string			m_StageName;

			[SerializeField]
			private string			m_InstructionPrompt;

			[SerializeField]
			private string			m_PromptHeading;

			[SerializeField]
			private Vector3			m_FingerDrag;

			[Header( "Senario" )]
			[SerializeField]
			private int				m_AttachedPuckId		= 0;

			[SerializeField]
			private bool			m_Shooting				= false;

			[SerializeField]
			private Formation		m_FormationA			= null;

			[SerializeField]
			private Formation		m_FormationB			= null;

			[SerializeField]
			private FpVector2		m_BallPosition;

			[SerializeField]
			private FpVector2		m_OpponentMove;

			[SerializeField]
			private FpValue			m_MovePower;

			/// <summary>
			/// Exposed as OpponentPuckIndex.
			/// </summary>
			[SerializeField]
			private int				m_OpponentActionPuckIndex = 0;
			#endregion
			#region Properties
			public string InstructionPrompt { get { return m_InstructionPrompt; } }

			public string PromptHeading { get { return m_PromptHeading; } }

			public int FingerAttachmentIndex { get { return m_AttachedPuckId; } }

			public Vector3 FingerDrag { get { return m_FingerDrag; } }

			public bool Shooting { get { return m_Shooting; } }

			public Formation FormationA { get { return m_FormationA; } }

			public Formation FormationB { get { return m_FormationB; } }

			public FpVector2 BallPosition { get { return m_BallPosition; } }

			public FpVector2 OpponentMove { get { return m_OpponentMove; } }

			public FpValue MovePower { get { return m_MovePower; } }

			public int OpponentPuckIndex { get { return m_OpponentActionPuckIndex; } }

			#endregion
		}
		#region Member Variables
		[SerializeField]
		private FtuxStage[]	m_Stages		= null;

		#endregion
		
		/// <summary>
		/// No bounds check is made. Callers must stay below Length, and an unassigned array throws
		/// here.
		/// </summary>
		public FtuxStage this[ int lIndex ] { get { return m_Stages[ lIndex ]; } } 

		/// <summary>
		/// Reports 0 rather than throwing when no stages are assigned.
		/// </summary>
		public int Length { get { return m_Stages == null? 0 : m_Stages.Length; } }

	}
}
