using UnityEngine;

namespace BrivaRo.Utils
{
	/// <summary>
	/// Keeps its object alive across scene loads.
	/// </summary>
	public class DontDestoryOnLoad : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
