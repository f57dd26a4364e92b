/*
 * Base for UI controls that can be set up by a screen, a swipe panel or a pooled window manager.
 * Each source has its own flag, so each OnSetup overload runs at most once per instance,
 * independently of the other two.
 */
using UnityEngine;

public class UIComponent : MonoBehaviour 
{
	bool m_IsSetupForScreen;
    bool m_IsSetupForPanel;
    bool m_IsSetupForFFWindow;

    protected virtual void OnDestroy()
    {
    }

	public void Setup(UIScreen lUIScreen)
	{
		if(!m_IsSetupForScreen)
		{
			// The flag is set after the hook, so if OnSetup throws, a later Setup call runs it
			// again.
			OnSetup(lUIScreen);
			
			m_IsSetupForScreen = true;
		}
	}

    protected virtual void OnSetup(UIScreen lUIScreen)
    {
        // Empty for controls that only need screen. Override for more information
    }


    public void Setup(SwipePanelBase lSwipePanel)
	{
        if( !m_IsSetupForPanel )
        {
            OnSetup(lSwipePanel);

            m_IsSetupForPanel = true;
        }
	}

    protected virtual void OnSetup(SwipePanelBase lSwipePanel)
    {
    }

    public void Setup(FFPooledWindowManager lWindowManager)
    {
        if (!m_IsSetupForFFWindow)
        {
            OnSetup(lWindowManager);

            m_IsSetupForFFWindow = true;
        }
    }

    protected virtual void OnSetup(FFPooledWindowManager lWindowManager)
    {
    }
}
