using UnityEngine;

/// <summary>
/// A place the tutorial pointer can point at, found by its object's name.
/// </summary>
public class TutorialPointerMarker : MonoBehaviour
{
	/// <summary>
	/// Takes the pointer away if it points here.
	/// </summary>
	public void Hide()
	{
		if (SingletonMonoBehaviour<TutorialPointer>.Instance != null)
		{
			SingletonMonoBehaviour<TutorialPointer>.Instance.Hide(this);
		}
	}
}
