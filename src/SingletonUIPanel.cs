/*
 * Gives each panel type T one shared instance, found lazily through the UI singleton's panel
 * registry by the type's name or claimed by the first copy to wake, and shows or hides that panel
 * by toggling its game object.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SingletonUIPanel <T> : MonoBehaviour where T : class
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            // The lookup repeats on each access until the panel is found, since a null result is
            // not cached.
            if (m_Instance == null)
            {
                UIPanel panel = SingletonMonoBehaviour<UI>.Instance.GetPanel(typeof(T).Name);
                if (panel != null)
                    m_Instance = panel.GetComponent(typeof(T).Name) as T;
            }
            return m_Instance;
        }
    }
    public virtual void Awake()
    {
        if (m_Instance != null && this as T != m_Instance)
        {
            Debug.LogWarning(string.Format("[Singleton]{0}.Awake DEFINED", GetType().Name));

            return;
        }
        else
        {
            m_Instance = this as T;

            m_Transform = transform;
            m_GameObject = gameObject;

            DontDestroyOnLoad(gameObject);
        }
    }
    protected GameObject m_GameObject;
    protected Transform m_Transform;

    public void Show()
    {
        m_GameObject.SetActive(true);
    }
    public void Hide()
    {
        m_GameObject.SetActive(false);
    }

}
