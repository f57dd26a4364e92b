/*
 * Plays a named group on the nearest parent TweenGroupController: m_Enable from OnEnable and
 * m_Disable from OnDiable. Empty names are ignored.
 */
using UnityEngine;

public class FireTween : MonoBehaviour 
{
	[SerializeField]
	private string m_Enable;
    [SerializeField]
    private string m_Disable;

    private TweenGroupController m_TweenGroupController;

	public void OnEnable()
	{
        PlayTween(m_Enable);
	}

    public void OnDiable()
    {
        PlayTween(m_Disable);        
    }

    private void PlayTween(string lName)
    {
        if (!string.IsNullOrEmpty(lName))
        {
            if (m_TweenGroupController == null)
            {
                // The controller is looked up on first use and cached; if none is found, the
                // lookup repeats on the next call.
                m_TweenGroupController = gameObject.GetComponentInParent<TweenGroupController>();
            }

            if (m_TweenGroupController != null)
            {
                m_TweenGroupController.PlayTweenGroupForward(lName, false, true);
            }
        }
    }
}
