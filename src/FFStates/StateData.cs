using UnityEngine;

namespace FFStates
{
	/// <summary>
	/// Parameters handed to a state when it is created; each state has its own data asset type.
	/// </summary>
	public class StateData : ScriptableObject
	{
	}
}
