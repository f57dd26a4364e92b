/*
 * Hides or removes a GameObject when the device falls below a minimum PerformanceDetector level or
 * runs on a platform switched off for it. PerformanceThreshold runs the check in Awake or Start
 * depending on its mode, and PerformanceThresholdData holds the test. The deprecated
 * PerformanceThresholdOld builds that data from its own fields.
 */
using UnityEngine;
using System;

public class PerformanceThreshold : MonoBehaviour
{
	public enum Mode
	{
		DestroyOnAwake,
		DestroyOnStart,
		DisableOnStart
	}

	public Mode _mode;

	[SerializeField]
	public PerformanceThresholdData data;

	/// <summary>
	/// DestroyOnAwake acts only here; Start repeats the check but does nothing in that mode.
	/// </summary>
	void Awake()
	{
		if ( _mode == Mode.DestroyOnAwake && data.IsBelowThreshold() )
		{
			Destroy( gameObject );
		}
	}

	void Start()
	{
		if ( data.IsBelowThreshold() )
		{
			if ( _mode == Mode.DestroyOnStart )
			{
				Destroy( gameObject );
			}
			else if ( _mode == Mode.DisableOnStart )
			{
				gameObject.SetActive( false );
			}
		}
	}
}

[Serializable]
public class PerformanceThresholdData
{
	public PerformanceDetector.PerformanceLevel minimumLevel;

	[SerializeField]
	public bool iPhone = true;
	[SerializeField]
	public bool android = true;

	public bool IsBelowThreshold()
	{
        // An incomplete detector is only logged; the check still runs with whatever level the
        // detector reports at that moment.
        if ( SingletonMonoBehaviour<PerformanceDetector>.Instance != null && !SingletonMonoBehaviour<PerformanceDetector>.Instance.isComplete )
        {
			Debug.LogError( "Performance Threshold expected to be evaluated only when PerformanceDetector has completed" );
        }
		// On Android or iPhone, setting the matching flag to false makes this true, which removes the object.
		if ( ( Application.platform == RuntimePlatform.Android && android == false ) ||
		     ( Application.platform == RuntimePlatform.IPhonePlayer && iPhone == false ) )
		{
			return true;
		}
		// Levels compare in declaration order, UNKNOWN < LOW < MEDIUM < HIGH. A minimumLevel of
		// MEDIUM on a LOW device gives 2 > 1, so the result is true. A minimumLevel of UNKNOWN
		// never triggers, and a missing detector always does.
		if ( SingletonMonoBehaviour<PerformanceDetector>.Instance == null ||
             minimumLevel > SingletonMonoBehaviour<PerformanceDetector>.Instance.performanceLevel )
		{
			return true;
		}
		return false;
	}
}

[Obsolete( "Deprecated. Use PerformanceDetector instead." )]
public class PerformanceThresholdOld : MonoBehaviour
{
	public enum Mode
	{
		DestroyOnAwake,
		DestroyOnStart,
		DisableOnStart
	}

	public PerformanceDetector.PerformanceLevel _minimumLevel;
	public Mode _mode;

	[SerializeField]
	private bool m_IPhone = true;
	[SerializeField]
	private bool m_Android = true;

	void Awake()
	{
		if ( _mode == Mode.DestroyOnAwake && _ShouldDestroyOrDisable() )
		{
			Destroy( gameObject );
		}
	}

	void Start()
	{
		if ( _ShouldDestroyOrDisable() )
		{
			if ( _mode == Mode.DestroyOnStart )
			{
				Destroy( gameObject );
			}
			else if ( _mode == Mode.DisableOnStart )
			{
				gameObject.SetActive( false );
			}
		}
	}

	bool _ShouldDestroyOrDisable()
	{
		var data = new PerformanceThresholdData()
		{
			iPhone = m_IPhone,
			android = m_Android,
			minimumLevel = _minimumLevel
		};

		return data.IsBelowThreshold();
	}
}
