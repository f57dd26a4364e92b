using UnityEngine;

/// <summary>
/// The tutorial's pointing hand: shown at one marker at a time, and following it while it moves.
/// </summary>
public class TutorialPointer : SingletonMonoBehaviour<TutorialPointer>
{
	[SerializeField]
	private GameObject m_Pointer;

	private TutorialPointerMarker m_ActiveMarker;

	/// <summary>
	/// Points at the active marker of that name; with none active the pointer stays as it was.
	/// </summary>
	public void ShowPointer(string lMarkerName)
	{
		TutorialPointerMarker lMarker = FindMarker(lMarkerName);

		if (lMarker == null)
		{
			Debug.LogWarning("[TutorialPointer] No active marker named " + lMarkerName);
			return;
		}

		ShowPointer(lMarker);
	}

	public void ShowPointer(TutorialPointerMarker lMarker)
	{
		if (lMarker == null)
		{
			return;
		}

		m_ActiveMarker = lMarker;
		m_Pointer.SetActive(true);
		m_Pointer.transform.position = lMarker.transform.position;
	}

	public bool IsMarkerActive(string lMarkerName)
	{
		return m_ActiveMarker != null && m_ActiveMarker.name == lMarkerName;
	}

	public bool IsMarkerActive(TutorialPointerMarker lMarker)
	{
		return m_ActiveMarker != null && m_ActiveMarker == lMarker;
	}

	public void Hide(string lMarkerName)
	{
		if (IsMarkerActive(lMarkerName))
		{
			HideAll();
		}
	}

	public void Hide(TutorialPointerMarker lMarker)
	{
		if (IsMarkerActive(lMarker))
		{
			HideAll();
		}
	}

	public void HideAll()
	{
		m_ActiveMarker = null;
		m_Pointer.SetActive(false);
	}

	private void LateUpdate()
	{
		if (m_ActiveMarker != null)
		{
			m_Pointer.transform.position = m_ActiveMarker.transform.position;
		}
	}

	private static TutorialPointerMarker FindMarker(string lMarkerName)
	{
		foreach (TutorialPointerMarker lMarker in FindObjectsOfType<TutorialPointerMarker>())
		{
			if (lMarker.name == lMarkerName)
			{
				return lMarker;
			}
		}
		return null;
	}
}
