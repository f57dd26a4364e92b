using UnityEngine;

/// <summary>
/// Base of the game's manager behaviours: one instance each, reached through Instance. The first
/// instance to wake claims the slot; Instance finds one in the scene if none has woken yet.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	protected static T m_Instance;

	protected Transform m_Transform;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<T>();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// Outside the editor this is the same as Instance.
	/// </summary>
	public static T EditorInstance
	{
		get { return Instance; }
	}

	public virtual void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = (T)this;
		}
		else if (m_Instance != this)
		{
			Debug.LogError(string.Format("Singleton<{0}>: Awake invoked but singleton instance already exists.", GetType().Name));
		}
		m_Transform = transform;
	}

	/// <summary>
	/// Called each frame by [ExecuteInEditMode] managers: in the editor Awake may not have run, so the
	/// slot is claimed here; in play it is already claimed and nothing changes.
	/// </summary>
	protected void ExecuteInEditModeFix()
	{
		if (m_Instance == null)
		{
			m_Instance = (T)this;
			m_Transform = transform;
		}
	}
}
