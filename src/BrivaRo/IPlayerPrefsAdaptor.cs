namespace BrivaRo
{
	/// <summary>
	/// A store of player preferences that can stand in for PlayerPrefs (ObscuredPrefsAdaptor keeps
	/// them hidden through ObscuredPrefs).
	/// </summary>
	public interface IPlayerPrefsAdaptor
	{
	}
}
