using System.Collections.Generic;

public static class DictionaryExtension_CreateNewOrUpdateExisting
{
	/// <summary>
	/// Adds lKey with lValue, or sets the value when the key is already there.
	/// </summary>
	public static void CreateNewOrUpdateExisting<TKey, TValue>(this Dictionary<TKey, TValue> lDictionary, TKey lKey, TValue lValue)
	{
		lDictionary[lKey] = lValue;
	}
}
