/*
 * A screen that, on its first Setup, sets up all its UIComponent children, including inactive
 * ones. It raises static show and hide events after the base class has shown or hidden the menu.
 * Popups never allow the bulletin, whatever the serialized flag says.
 */
using UnityEngine;

public class UIScreen : UIScreenBase
{
    public static event System.Action<UIScreen> OnUiScreenShow;
    public static event System.Action<UIScreen> OnUiScreenHide;

    [SerializeField]
    private bool m_AllowBulletin;

    public bool AllowBulletin
    {
        get
        {
            if (IsPopup)
            {
                return false;
            }

            return m_AllowBulletin;
        }
    }

    bool m_IsSetup;

	public virtual void Setup(UI lUI)
	{
        if (!m_IsSetup)
        {
            // Components added after the first Setup are not set up by this screen.
            UIComponent[] lChildComponents = GetComponentsInChildren<UIComponent>(true);

            foreach (UIComponent lComponent in lChildComponents)
            {
                lComponent.Setup(this);
            }

            m_IsSetup = true;
        }
	}

    public override void ShowMenu()
    {
        base.ShowMenu();
        // The event fires after base.ShowMenu, so listeners see the screen already shown.
        if (OnUiScreenShow != null)
        {
            OnUiScreenShow(this);
        }
    }
    
    public override void HideMenu()
    {
        base.HideMenu();
        if (OnUiScreenHide != null)
        {
            OnUiScreenHide(this);
        }
    }

    /// <summary>
    /// Lets callers outside the class trigger the base class's BackButton handling.
    /// </summary>
    public void FireBackButton()
    {
        BackButton();
    }
};
