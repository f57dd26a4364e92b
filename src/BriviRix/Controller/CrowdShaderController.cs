/*
 * Animates the crowd shaders of two teams. Each Update it advances a per-team time by
 * Time.deltaTime times that team's speed, then writes that time and the team's height to the
 * team's material. Init reads Instance after the first scene load so the asset singleton exists at
 * startup. Initialize hands Awake and Update to UpdateListener.Create. Update depends on the
 * shader property IDs and starting speeds that Awake sets, so Awake must run first.
 */
using BriviRix.Patterns;
using ZenveVio;
using UnityEngine;

namespace BriviRix.Controller
{
	[ CreateAssetMenu( fileName = "CrowdShaderController", menuName = "Controllers/Crowd Shader" ) ]
	public class CrowdShaderController : Singleton< CrowdShaderController >
	{
		#region Member Variables
		[Header("Materials")]
		[SerializeField]
		[Tooltip("Material for Team A crowd.")]
		private Material	m_TeamAMaterial	= null;

		[SerializeField]
		[Tooltip("Material for Team B crowd.")]
		private Material	m_TeamBMaterial	= null;
		
		[Header("Normal State")]
		[SerializeField]
		private float		m_NormalHeight	= 0.0f;
		[SerializeField]
		private float		m_NormalSpeed		= 0.0f;


		/// <summary>
		/// Shader property IDs, cached in Awake. They stay zero until Awake runs.
		/// </summary>
		int id_CrowdTime	= 0;
		int id_Height		= 0;

		/// <summary>
		/// Per-team animation state. Time accumulates without bound, and speed and height start
		/// from the Normal State fields.
		/// </summary>
		float m_TeamATime = 0.0f;
		float m_TeamASpeed = 0.0f;
		float m_TeamAHeight = 0.0f;

		float m_TeamBTime = 0.0f;
		float m_TeamBSpeed = 0.0f;
		float m_TeamBHeight = 0.0f;

		#endregion

		private UpdateListener m_UpdateListener;


		[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.AfterSceneLoad )]
		private static void Init()
		{
			// Reading Instance is the only effect here. It forces the singleton to be created once
			// the first scene has loaded.
			CrowdShaderController tInstance = Instance;
		}

		protected override void Initialize()
		{
			base.Initialize();

			m_UpdateListener = UpdateListener.Create( Awake, Update );
		}

		void Awake()
		{
			id_CrowdTime	= Shader.PropertyToID( "_CrowdTime" );
			id_Height		= Shader.PropertyToID( "_Height" );

			m_TeamAHeight = m_NormalHeight;
			m_TeamASpeed	= m_NormalSpeed;

			m_TeamBHeight = m_NormalHeight;
			m_TeamBSpeed	= m_NormalSpeed;

		}
		
		public void Update()
		{
			// Scaling by deltaTime keeps the rate independent of frame rate. For example, speed 2
			// at 60 fps adds about 0.033 per frame, or 2 per second.
			m_TeamATime += Time.deltaTime * m_TeamASpeed;
			m_TeamBTime += Time.deltaTime * m_TeamBSpeed;
			

			// Both materials must be assigned in the asset, or these calls throw every frame.
			m_TeamAMaterial.SetFloat( id_CrowdTime, m_TeamATime );
			m_TeamAMaterial.SetFloat( id_Height, m_TeamAHeight );

			m_TeamBMaterial.SetFloat( id_CrowdTime, m_TeamBTime );
			m_TeamBMaterial.SetFloat( id_Height, m_TeamBHeight );
		}

	}
}
