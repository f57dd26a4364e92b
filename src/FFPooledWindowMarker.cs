using UnityEngine;

/// <summary>
/// Marks the pooled window it sits on or under: enabling the marker opens the window and
/// disabling it closes the window.
/// </summary>
public class FFPooledWindowMarker : MonoBehaviour
{
	public FFPooledWindow Window { get; private set; }

	protected virtual void OnEnable()
	{
		Window = GetComponentInParent<FFPooledWindow>();

		if (Window != null)
		{
			Window.gameObject.SetActive(true);
			RefreshWindow();
		}
	}

	protected virtual void OnDisable()
	{
		if (Window != null)
		{
			Window.gameObject.SetActive(false);
		}
	}

	public virtual void RefreshWindow()
	{
		if (Window != null)
		{
			Window.Refresh();
		}
	}
}
