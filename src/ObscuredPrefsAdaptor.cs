/*
 * Implements BrivaRo.IPlayerPrefsAdaptor by passing every call straight to the static
 * ObscuredPrefs method with the same name and arguments. Code written against that interface can
 * store values through ObscuredPrefs instead of plain PlayerPrefs. The adaptor holds no data of
 * its own, so all instances share one store, and Save, DeleteKey and DeleteAll act on everything
 * held in ObscuredPrefs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ObscuredPrefsAdaptor : BrivaRo.IPlayerPrefsAdaptor
{
	public ObscuredPrefsAdaptor( bool lUnobscuredMode )
	{
		unobscuredMode = lUnobscuredMode;
	}

	#region IPlayerPrefsAdaptor implementation

	public bool unobscuredMode { get { return true; } set {} }

	public bool HasKey( string key )
	{
		return ObscuredPrefs.HasKey( key );
	}

	public void DeleteKey( string key )
	{
		ObscuredPrefs.DeleteKey( key );
	}

	public void DeleteAll()
	{
		ObscuredPrefs.DeleteAll();
	}

	public void Save()
	{
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Each type has a setter and two getters. The overload without a default leaves the value for
	/// a missing key to ObscuredPrefs.
	/// </summary>
	public void SetInt( string key, int value )
	{
		ObscuredPrefs.SetInt( key, value );
	}

	public int GetInt( string key )
	{
		return ObscuredPrefs.GetInt( key );
	}

	public int GetInt( string key, int defaultValue )
	{
		return ObscuredPrefs.GetInt( key, defaultValue );
	}

	public void SetUInt( string key, uint value )
	{
		ObscuredPrefs.SetUInt( key, value );
	}

	public uint GetUInt( string key )
	{
		return ObscuredPrefs.GetUInt( key );
	}

	public uint GetUInt( string key, uint defaultValue )
	{
		return ObscuredPrefs.GetUInt( key, defaultValue );
	}

	public void SetString( string key, string value )
	{
		ObscuredPrefs.SetString( key, value );
	}

	public string GetString( string key )
	{
		return ObscuredPrefs.GetString( key );
	}

	public string GetString( string key, string defaultValue )
	{
		return ObscuredPrefs.GetString( key, defaultValue );
	}

	public void SetFloat( string key, float value )
	{
		ObscuredPrefs.SetFloat( key, value );
	}

	public float GetFloat( string key )
	{
		return ObscuredPrefs.GetFloat( key );
	}

	public float GetFloat( string key, float defaultValue )
	{
		return ObscuredPrefs.GetFloat( key, defaultValue );
	}

	public void SetDouble( string key, double value )
	{
		ObscuredPrefs.SetDouble( key, value );
	}

	public double GetDouble( string key )
	{
		return ObscuredPrefs.GetDouble( key );
	}

	public double GetDouble( string key, double defaultValue )
	{
		return ObscuredPrefs.GetDouble( key, defaultValue );
	}

	public void SetBool( string key, bool value )
	{
		ObscuredPrefs.SetBool( key, value );
	}

	public bool GetBool( string key )
	{
		return ObscuredPrefs.GetBool( key );
	}

	public bool GetBool( string key, bool defaultValue )
	{
		return ObscuredPrefs.GetBool( key, defaultValue );
	}

	public void SetLong( string key, long value )
	{
		ObscuredPrefs.SetLong( key, value );
	}

	public long GetLong( string key )
	{
		return ObscuredPrefs.GetLong( key );
	}

	public long GetLong( string key, long defaultValue )
	{
		return ObscuredPrefs.GetLong( key, defaultValue );
	}

	/// <summary>
	/// Color32 values go through ObscuredPrefs' own color methods, so a stored color is read back
	/// with these methods.
	/// </summary>
	public void SetColor( string key, Color32 value )
	{
		ObscuredPrefs.SetColor( key, value );
	}

	public Color32 GetColor( string key )
	{
		return ObscuredPrefs.GetColor( key );
	}

	public Color32 GetColor( string key, Color32 defaultValue )
	{
		return ObscuredPrefs.GetColor( key, defaultValue );
	}

	public void SetByteArray( string key, byte[] value )
	{
		ObscuredPrefs.SetByteArray( key, value );
	}

	public byte[] GetByteArray( string key )
	{
		return ObscuredPrefs.GetByteArray( key );
	}

	/// <summary>
	/// The byte and length arguments are passed to ObscuredPrefs unchanged, which decides what is
	/// returned for a missing key.
	/// </summary>
	public byte[] GetByteArray( string key, byte defaultValue, int defaultLength )
	{
		return ObscuredPrefs.GetByteArray( key, defaultValue, defaultLength );
	}
	#endregion
}
