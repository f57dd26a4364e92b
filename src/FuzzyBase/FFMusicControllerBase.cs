using UnityEngine;

namespace FuzzyBase
{
	/// <summary>
	/// Plays one music track at a time on its AudioSource (a track by ID loops if it says so, a clip
	/// always), fading a new track in unless it is asked to start at once; music switched off stops a track.
	/// </summary>
	[RequireComponent( typeof( AudioSource ) )]
	public class FFMusicControllerBase : MonoBehaviour
	{
		[SerializeField] private Music[]	m_Tracks = new Music[0];
		[SerializeField] private float		m_Volume = 1f;
		[SerializeField] private float		m_FadeSeconds = 1f;

		private AudioSource	m_Source;
		private bool		m_MusicOn = true;
		private bool		m_Paused;

		private AudioSource Source { get { if ( m_Source == null ) { m_Source = GetComponent<AudioSource>(); } return m_Source; } }

		/// <summary>
		/// Setting a new value tells OnMusicEnabledChanged.
		/// </summary>
		public bool MusicOn
		{
			get { return m_MusicOn; }
			set
			{
				if ( m_MusicOn != value )
				{
					m_MusicOn = value;
					OnMusicEnabledChanged( value );
				}
			}
		}

		public bool Paused
		{
			get { return m_Paused; }
			set
			{
				m_Paused = value;
				if ( value )
				{
					Source.Pause();
				}
				else
				{
					Source.UnPause();
				}
			}
		}

		public bool IsPlaying { get { return Source.clip != null && ( Source.isPlaying || m_Paused ); } }

		public virtual void Update()
		{
			if ( Source.volume < m_Volume )
			{
				Source.volume = m_FadeSeconds > 0f ? Mathf.Min( m_Volume, Source.volume + Time.deltaTime * m_Volume / m_FadeSeconds ) : m_Volume;
			}
		}

		/// <summary>
		/// Plays the track with this ID; an unknown ID plays nothing.
		/// </summary>
		public virtual void Play( string lMusicID, bool lImmediate = false )
		{
			foreach ( Music lTrack in m_Tracks )
			{
				if ( lTrack.ID == lMusicID )
				{
					Play( lTrack.Audio, lImmediate );
					Source.loop = lTrack.Loop;
					return;
				}
			}
			Debug.LogWarning( "[Music] No track: " + lMusicID );
		}

		public void Play( AudioClip lClip, bool lImmediate = false )
		{
			if ( Source.clip == lClip && IsPlaying )
			{
				return;
			}
			Source.clip = lClip;
			Source.loop = true;
			Source.volume = lImmediate ? m_Volume : 0f;
			m_Paused = false;
			Source.Play();
		}

		public void Stop( bool lImmediate = false )
		{
			Source.Stop();
			Source.clip = null;
			m_Paused = false;
		}

		protected virtual void OnMusicEnabledChanged( bool lMusicEnabled )
		{
			if ( !lMusicEnabled && System.Array.Exists( m_Tracks, lTrack => lTrack.Audio == Source.clip ) )
			{
				Stop();
			}
		}
	}
}
