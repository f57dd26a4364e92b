/*
 * Picks a device performance tier with a matching Unity quality level, LOD bias and target frame
 * rate, applies them, and saves them to PlayerPrefs. calculatePerformanceLevel first applies the
 * inspector fallback. If a JSON config is assigned, a coroutine then waits for the Android year
 * class and walks the config's blocks, each gated by filters on device model or hardware specs. A
 * bit mask of outstanding settings lets the first block that supplies a setting win. When the mask
 * empties or the blocks run out, completion fires once: prefs are saved and listeners are told.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using BrivaRo.MiniJSON;

public class PerformanceDetector : SingletonMonoBehaviour<PerformanceDetector>
{
	public enum PerformanceLevel
	{
		UNKNOWN,
		LOW,
		MEDIUM,
		HIGH
	}

	/// <summary>
	/// Values are single bits so they combine into the outstanding-settings mask; all four together
	/// give 1|2|4|8 = 15. The names also serve as the JSON setting keys and the PlayerPrefs keys.
	/// </summary>
	public enum PerformanceSetting
	{
		PERFORMANCE_LEVEL = 1,
		TARGET_FRAMERATE = 2,
		QUALITY_LEVEL = 4,
		LOD_BIAS = 8
	}

	[Serializable]
	public class Settings
	{
		public PerformanceLevel performance;
		public int qualityLevel;
		public float lodBias;
		/// <summary>
		/// -1 lets Unity use the platform's default frame rate.
		/// </summary>
		[Range(-1, 60)]
		public int targetFPS = 60;
	}

	[SerializeField]
	private Settings m_FallbackSetting;
	[SerializeField]
	private TextAsset m_Config;

	/// <summary>
	/// Returns the debug override when one is set (anything but UNKNOWN), otherwise the detected
	/// level; the setter only changes the detected level, so an active override masks whatever
	/// detection writes.
	/// </summary>
	public PerformanceLevel performanceLevel
	{
		get
		{
			if ( m_LevelOverride == PerformanceLevel.UNKNOWN )
			{
				return m_PerformanceLevel;
			}
			else
			{
				return m_LevelOverride;
			}
		}
		set
		{
			m_PerformanceLevel = value;
		}
	}
	public int qualityLevel { get; private set; }
	public float lodBias { get; private set; }
	public int targetFPS { get; private set; }
	public float profiledFPS { get; private set; }

	/// <summary>
	/// Only a false-to-true change runs detectionComplete, so repeated true assignments report
	/// once; assigning false just clears the flag.
	/// </summary>
	public bool isComplete
	{
		get
		{
			return _isComplete;
		}
		private set
		{
			if ( value == true && _isComplete == false )
			{
				_isComplete = value;
				detectionComplete();
			}
			else
			{
				_isComplete = value;
			}
		}
	}
	public event Action<bool> onDetectionComplete
	{
		add { m_OnDetectionComplete += value; }
		remove { m_OnDetectionComplete -= value; }
	}

	//========================================================================//

	private List<object> m_SaveData;
	private int m_OutstandingSettings; // settings still to process
	private const string YEAR_CLASS_KEY = "YearClass";
	private bool m_YearCalcPending;

	public void calculatePerformanceLevel()
	{
		// At -1 every bit is set, so all four fallback values get through applySetting; that
		// leaves -16, never zero, so the fallback alone cannot mark detection complete.
		m_OutstandingSettings = -1;
		applySetting( PerformanceSetting.PERFORMANCE_LEVEL, m_FallbackSetting.performance.ToString() );
		applySetting( PerformanceSetting.QUALITY_LEVEL, m_FallbackSetting.qualityLevel );
		applySetting( PerformanceSetting.LOD_BIAS, m_FallbackSetting.lodBias );
		applySetting( PerformanceSetting.TARGET_FRAMERATE, m_FallbackSetting.targetFPS );

		// Reset to 15 so config blocks can still replace each fallback value once.
		m_OutstandingSettings = (int)PerformanceSetting.PERFORMANCE_LEVEL
		                      | (int)PerformanceSetting.QUALITY_LEVEL
		                      | (int)PerformanceSetting.LOD_BIAS
		                      | (int)PerformanceSetting.TARGET_FRAMERATE;
		if ( m_Config != null )
		{
			var jsonDict = (Dictionary<string, object>)Json.Deserialize( m_Config.text );
			if ( jsonDict.ContainsKey( "d" ) )
			{
				var loaded = true;
				m_SaveData = (List<object>)jsonDict[ "d" ];

				if ( loaded )
				{
					StartCoroutine( initAndCalculate() );
				}
			}
		}
		else
		{
			// Without a config only the fallback applies; listeners get true here, while the
			// normal completion path passes false.
			if ( m_OnDetectionComplete != null )
			{
				m_OnDetectionComplete( true );
			}
		}
	}

	/// <summary>
	/// The year class must be known before blocks are matched, because ANDROID_YEAR_CLASS specs
	/// compare against it; the loop polls once per frame until the native callback clears the
	/// pending flag. If no block supplied every setting, completion is forced, and the unfilled
	/// settings keep their fallback values.
	/// </summary>
	private IEnumerator initAndCalculate()
	{
		calculateYearClass();
		while( m_YearCalcPending )
		{
			yield return null;
		}
		extractDeviceOrCapabilitySettings();
		if ( isComplete == false )
			isComplete = true;
	}

	/// <summary>
	/// Loads saved performance values from player prefs. These are only valid if the settings config has not changed since the last save.
	/// </summary>
	/// <param name="lVersion">Current settings config version string.</param>
	private void loadSavedSettings( string lVersion )
	{
		// Saved values apply only when the stored version string equals lVersion exactly, and each
		// still goes through applySetting, so it is kept only while that setting's bit is
		// outstanding.
		var savedSettingsConfigIsValid = false;
		// Check that the saved settings config is still valid
		if ( PlayerPrefs.HasKey( "SettingsConfigVersion" ) )
		{
			var savedVersion = PlayerPrefs.GetString( "SettingsConfigVersion" );
			savedSettingsConfigIsValid = savedVersion.Equals( lVersion );
		}

		// Load the saved settings if they are still valid
		if ( savedSettingsConfigIsValid )
		{
			// attempt to load saved performance level
			if ( PlayerPrefs.HasKey( "PERFORMANCE_LEVEL" ) )
			{
				var pl = PlayerPrefs.GetString( "PERFORMANCE_LEVEL" );
				applySetting( PerformanceSetting.PERFORMANCE_LEVEL, pl );
			}
			// attempt to load saved target framerate
			if ( PlayerPrefs.HasKey( "TARGET_FRAMERATE" ) )
			{
				var tf = PlayerPrefs.GetInt( "TARGET_FRAMERATE" );
				applySetting( PerformanceSetting.TARGET_FRAMERATE, tf );
			}
			// attempt to load saved quality level
			if ( PlayerPrefs.HasKey( "QUALITY_LEVEL" ) )
			{
				var ql = PlayerPrefs.GetInt( "QUALITY_LEVEL" );
				applySetting( PerformanceSetting.QUALITY_LEVEL, ql );
			}
			// attempt to load LOD bias
			if ( PlayerPrefs.HasKey( "LOD_BIAS" ) )
			{
				var lb = PlayerPrefs.GetFloat( "LOD_BIAS" );
				applySetting( PerformanceSetting.LOD_BIAS, lb );
			}
		}
	}

	private void extractDeviceOrCapabilitySettings()
	{
		if ( isComplete == false )
		{
			int idx = 0;
			Dictionary<string, object> deviceSetting = null;
			// Blocks are tried in list order and the loop stops once the mask is empty, so earlier
			// blocks take priority for every setting they supply.
			for( ; m_OutstandingSettings != 0 && idx < m_SaveData.Count; idx++ )
			{
				deviceSetting = (Dictionary<string, object>)m_SaveData[ idx ];

				resolveSettingsDeviceSpec( ref deviceSetting );
			}
		}
	}

	/// <summary>
	/// A block applies when one of its filters passes: either a "devices" list entry matches the
	/// board name, ignoring case, or the device meets every entry of a "specs" dictionary. A
	/// failing spec returns from the whole method, so the block's remaining filters are skipped.
	/// </summary>
	private void resolveSettingsDeviceSpec( ref Dictionary<string, object> lData )
	{
		if ( lData.ContainsKey( "filters" ) && lData.ContainsKey( "settings" ) )
		{
			// cycle through each filter to make sure all conditions are met
			var filters = (List<object>)lData[ "filters" ];
			for ( int idx = 0; idx < filters.Count; idx++ )
			{
				Dictionary<string, object> filter = (Dictionary<string, object>)filters[ idx ];
				if ( filter.ContainsKey( "devices" ) ) // legacy support
				{
					var devices = (List<object>)filter[ "devices" ];
					for ( int jdx = 0; jdx < devices.Count; jdx++ )
					{
						if ( fetchDeviceModel().Equals( (string)devices[ jdx ], StringComparison.OrdinalIgnoreCase ) )
						{
							applySettingsConfig( ref lData );
							return; // when a device matches, no more checks are needed, as itll be the most accurate possible
						}
					}
				}
				if ( filter.ContainsKey( "specs" ) )
				{
					var specs = (Dictionary<string, object>)filter[ "specs" ];
					if ( specs.ContainsKey( "PLATFORM" ) )
					{
						var p = (RuntimePlatform)Enum.Parse( typeof( RuntimePlatform ), (string)specs[ "PLATFORM" ] );
						if ( p != Application.platform )
						{
							// required platform not found. invalid settings block
							return;
						}
					}
					if ( specs.ContainsKey( "PERFORMANCE_LEVEL" ) )
					{
						// Compares against the level as it stands now, including any override or a
						// value set by an earlier block, so blocks that set PERFORMANCE_LEVEL must
						// precede blocks that filter on it.
						var p = (PerformanceLevel)Enum.Parse( typeof( PerformanceLevel ), (string)specs[ "PERFORMANCE_LEVEL" ] );
						if ( p != performanceLevel )
						{
							// required performance level not found. invalid settings block
							return;
						}
					}
					if ( specs.ContainsKey( "SCREEN_RESOLUTION" ) )
					{
						// Expects "WIDTHxHEIGHT"; for "1280x720" the screen needs a width of at
						// least 1280 and a height of at least 720.
						string[] comp = ( (string)specs[ "SCREEN_RESOLUTION" ] ).Split( 'x' );
						int res = Convert.ToInt32( comp[ 0 ] );
						if ( Screen.width < res )
						{
							// required screen width not found. invalid settings block
							return;
						}
						res = Convert.ToInt32( comp[ 1 ] );
						if ( Screen.height < res )
						{
							// required screen height not found. invalid settings block
							return;
						}
					}
					if ( specs.ContainsKey( "GRAPHICS_MEMORY_SIZE" ) )
					{
						int res = Convert.ToInt32( specs[ "GRAPHICS_MEMORY_SIZE" ] );
						if ( res > SystemInfo.graphicsMemorySize )
						{
							// required graphics memory not found. invalid settings block
							return;
						}
					}
					if ( specs.ContainsKey( "PROCESSOR_COUNT" ) )
					{
						int res = Convert.ToInt32( specs[ "PROCESSOR_COUNT" ] );
						if ( res > SystemInfo.processorCount )
						{
							// required processor count not found. invalid settings block
							return;
						}
					}
					if ( specs.ContainsKey( "PROCESSOR_TYPE" ) )
					{
						// Processor type and graphics device name must match exactly, case
						// included.
						var s = (string)specs[ "PROCESSOR_TYPE" ];
						if ( s.Equals( SystemInfo.processorType ) == false )
						{
							// required processor type not found
							return;
						}
					}
					if ( specs.ContainsKey( "GRAPHIC_DEVICE_NAME" ) )
					{
						var s = (string)specs[ "GRAPHIC_DEVICE_NAME" ];
						if ( s.Equals( SystemInfo.graphicsDeviceName ) == false )
						{
							// required graphics device name not found
							return;
						}
					}
					if ( specs.ContainsKey( "ANDROID_YEAR_CLASS" ) )
					{
						int res = Convert.ToInt32( specs[ "ANDROID_YEAR_CLASS" ] );
						// A year class of -1 (unknown or unparsed) fails any positive requirement.
						if ( yearClass < res )
						{
							// required android year class not found
							return;
						}
					}
					if ( specs.ContainsKey( "ANDROID_LOW_MEMORY" ) )
					{
						var s = (bool)specs[ "ANDROID_LOW_MEMORY" ];
						if ( s != isLowRamDevice() )
						{
							// required android low memory state not found
							return;
						}
					}
					if ( specs.ContainsKey( "ANDROID_API_LEVEL" ) )
					{
						int res = Convert.ToInt32( specs[ "ANDROID_API_LEVEL" ] );
						if ( res > androidApiVersion() )
						{
							// required android api level version not found
							return;
						}
					}
					// a filter was found to match these settings, but no more filters are required
					applySettingsConfig( ref lData );
					// If settings remain outstanding, later filters are still checked; another
					// match offers the same settings again, and applySetting skips those already
					// applied.
					if ( isComplete )
					{
						return; // no more checks required, as itll be the most accurate possible
					}
				}
			}
		}
	}

	private void applySettingsConfig( ref Dictionary<string, object> lData )
	{
		if( lData.ContainsKey( "settings" ) )
		{
			var settings = (Dictionary<string, object>)lData[ "settings" ];
			// GetNames and GetValues both list members in ascending value order, so index idx
			// pairs a JSON key with its enum value; keys absent here stay open for later blocks.
			string[] settingKeys = Enum.GetNames( typeof( PerformanceSetting ) );
			Array settingValues = Enum.GetValues( typeof( PerformanceSetting ) );
			for ( int idx = 0; idx < settingKeys.Length; idx++ )
			{
				if ( settings.ContainsKey( settingKeys[ idx ] ) )
				{
					applySetting( (PerformanceSetting)settingValues.GetValue( idx ), settings[ settingKeys[ idx ] ] );
				}
			}
		}
	}

	/// <summary>
	/// Only the first value for each setting takes effect: its bit is cleared and later calls for
	/// it do nothing. Each accepted value is saved under the setting's name, and all three Unity
	/// settings are pushed every time.
	/// </summary>
	private void applySetting( PerformanceSetting lSetting, object lValue )
	{
		if ( ( m_OutstandingSettings & (int)lSetting ) != 0 )
		{
			m_OutstandingSettings &= ~(int)lSetting;
			switch ( lSetting )
			{
				case PerformanceSetting.PERFORMANCE_LEVEL:
				{
					// Accepts only exact enum names such as "MEDIUM".
					performanceLevel = (PerformanceLevel)Enum.Parse( typeof( PerformanceLevel ), (string)lValue );
					PlayerPrefs.SetString( lSetting.ToString(), performanceLevel.ToString() );
					break;
				}
				case PerformanceSetting.QUALITY_LEVEL:
				{
					qualityLevel = Convert.ToInt32( lValue );
					PlayerPrefs.SetInt( lSetting.ToString(), qualityLevel );
					break;
				}
				case PerformanceSetting.LOD_BIAS:
				{
					lodBias = Convert.ToSingle( lValue );
					PlayerPrefs.SetFloat( lSetting.ToString(), lodBias );
					break;
				}
				case PerformanceSetting.TARGET_FRAMERATE:
				{
					targetFPS = Convert.ToInt32( lValue );
					PlayerPrefs.SetInt( lSetting.ToString(), targetFPS );
					break;
				}
			}
			QualitySettings.SetQualityLevel( qualityLevel );
			QualitySettings.lodBias = lodBias;
			Application.targetFrameRate = targetFPS;
			// When the mask reaches zero, assigning true triggers detectionComplete through the
			// property setter.
			isComplete = m_OutstandingSettings == 0;
		}
	}

	/// <summary>
	/// Flushes the PlayerPrefs writes and drops the parsed config. It then reports level, board
	/// name and year class through MoonBug and calls listeners with false.
	/// </summary>
	private void detectionComplete()
	{
		PlayerPrefs.Save();

		m_SaveData = null;
		m_Config = null;
		
 		var builder = new StringBuilder();
			builder.AppendFormat("Performance", new object[0] );

			builder.AppendFormat("\n Level: {0}", performanceLevel);
			builder.AppendFormat("\n Model: {0}", fetchDeviceModel() );
			builder.AppendFormat("\n Year: {0}",yearClass );
		MoonBug.ApplicationData( (int)MoonBug.ApplicationDataType.DEVICE_INFORMATION, builder.ToString());
		if ( m_OnDetectionComplete != null )
		{
			m_OnDetectionComplete( false );
		}
	}

	private Action<bool> m_OnDetectionComplete;
	private PerformanceLevel m_PerformanceLevel;
	private PerformanceLevel m_LevelOverride;
	private int m_MoonBugIndex;

	/// <summary>
	/// Cycles UNKNOWN, LOW, MEDIUM, HIGH and back to UNKNOWN, where UNKNOWN turns the override off,
	/// and stores the choice as its integer value. It does not rerun detection; only later reads of
	/// performanceLevel see it.
	/// </summary>
	private void _TogglePerformanceOverride()
	{
		switch ( m_LevelOverride )
		{
			case PerformanceLevel.UNKNOWN:
				m_LevelOverride = PerformanceLevel.LOW;
			break;

			case PerformanceLevel.LOW:
				m_LevelOverride = PerformanceLevel.MEDIUM;
			break;

			case PerformanceLevel.MEDIUM:
				m_LevelOverride = PerformanceLevel.HIGH;
			break;

			case PerformanceLevel.HIGH:
				m_LevelOverride = PerformanceLevel.UNKNOWN;
			break;
		}

		User.Instance.SetSetting( "PerfOverride", (int)m_LevelOverride );
	}

	public string fetchDeviceModel()
	{
		// Since we want to capture all Android devices, we use board name as it it tends to be the same across all regions.
		return fetchBoardName();
	}


	/// <summary>
	/// Reads android.os.Build.VERSION.SDK_INT through Unity's Android Java bridge;
	/// ANDROID_API_LEVEL specs are minimums checked against it.
	/// </summary>
	public int androidApiVersion()//API level
	{
		AndroidJavaClass clazz = new AndroidJavaClass("android.os.Build$VERSION");
		return clazz.GetStatic<int>("SDK_INT");

	}

	public string fetchBoardName()
	{
		AndroidJavaClass clazz = new AndroidJavaClass("android.os.Build");
		return clazz.GetStatic<string>("BOARD");
	}

	/// <summary>
	/// Asks the current activity's activity-manager service whether Android classes the device as
	/// low-RAM.
	/// </summary>
	public bool isLowRamDevice()
	{
		AndroidJavaClass clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unityActivity = clazz.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject service = unityActivity.Call<AndroidJavaObject>("getSystemService", "activity" );

		return service.Call<bool>("isLowRamDevice");
	}

	//========================================================================//

	public int yearClass { get; private set; }
	/// <summary>
	/// -1 means not yet known, so a cached -1 leads to a fresh native calculation on each run. The
	/// native side answers later through yearClassCalculated, which clears m_YearCalcPending;
	/// initAndCalculate waits until then.
	/// </summary>
	private void calculateYearClass()
	{
		m_YearCalcPending = true;
		yearClass = -1;
		if ( PlayerPrefs.HasKey( YEAR_CLASS_KEY ) )
		{
			yearClass = PlayerPrefs.GetInt( YEAR_CLASS_KEY, -1 );
			Debug.Log( "YEARCLASS precached as " + yearClass);
		}
		if ( yearClass == -1 )
		{
			AndroidJavaClass clazz = new AndroidJavaClass("com.facebook.device.yearclass.YearClass");
			clazz.CallStatic( "calculateYearClass" );
		}
		else
		{
			m_YearCalcPending = false;
		}
	}

	//	Called from native code.
	public void yearClassCalculated( string calculatedYear )
	{
		int newYearClass = -1;
		if ( !int.TryParse( calculatedYear, out newYearClass ) )
		{
			// error - assume have unsupported device
			newYearClass = -1;
		}
		// A parse failure stores -1, which is cached and so recalculated next launch.
		yearClass = newYearClass;
		PlayerPrefs.SetInt( YEAR_CLASS_KEY, newYearClass );
		Debug.Log( "YEARCLASS calculated as " + yearClass);
		m_YearCalcPending = false;
	}



	private bool _isComplete;
}
