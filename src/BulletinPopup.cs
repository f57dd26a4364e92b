/*
 * Stores a completion callback when shown and runs it after the popup hides, so the caller can
 * chain follow-up work to its closing.
 */
using UnityEngine;

/////////////
// UI Popup
public class BulletinPopup : UIPopup
{
    private System.Action m_Callback;

    public void ShowBulletinPopup(System.Action lCallback)
    {
        m_Callback = lCallback;
        ShowMenu();
    }

    public override void HideMenu()
    {
        base.HideMenu();

        if (m_Callback != null)
            m_Callback();
        
    }

    public bool CheckAvailable()
    {
        return true;
    }
}
