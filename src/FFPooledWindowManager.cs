using UnityEngine;

/// <summary>
/// Holds pooled windows outside the screens, and sets up their UI components as it wakes.
/// </summary>
public class FFPooledWindowManager : MonoBehaviour
{
	private void Awake()
	{
		foreach (UIComponent lComponent in GetComponentsInChildren<UIComponent>(true))
		{
			lComponent.Setup(this);
		}
	}
}
