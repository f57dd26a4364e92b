using System.Collections.Generic;

public static class DictionaryExtensions
{
	/// <summary>
	/// Adds the key with the value, or sets the value of the key already there.
	/// </summary>
	public static void CreateNewOrUpdateExisting<TKey, TValue>(this IDictionary<TKey, TValue> lDictionary, TKey lKey, TValue lValue)
	{
		lDictionary[lKey] = lValue;
	}
}
