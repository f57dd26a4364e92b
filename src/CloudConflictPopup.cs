/*
 * Shows a local and a remote cloud document side by side and passes the one the player picks to a
 * caller-supplied callback. ShowMenu locks hiding, so only the two selection buttons can close the
 * popup. Each button unlocks it, reports its document, then hides, which clears the stored
 * documents and callback.
 */
using System;
using UnityEngine;
using EvneDor.CloudDocument.Core;

public class CloudConflictPopup : UIPopup
{
    [SerializeField]
    private CloudDocumentSummary m_LocalSummary;
    [SerializeField]
    private CloudDocumentSummary m_RemoteSummary;

    private CloudDocument m_Local;
    private CloudDocument m_Remote;
    private Action<CloudDocument> m_AcceptState;
    private bool m_HideLocked;

    protected override string m_ScreenName
    {
        get { return "CloudConflictInner"; }
    }

    public void ShowMenu( CloudDocument lLocal, CloudDocument lRemote, Action< CloudDocument > lAcceptState )
    {
        m_Local = lLocal;
        m_Remote = lRemote;
        m_AcceptState = lAcceptState;
        m_LocalSummary.Display( lLocal );
        m_RemoteSummary.Display( lRemote );

        // Until a choice is made, HideMenu returns without hiding.
        m_HideLocked = true;

        base.ShowMenu();
    }

    public override void HideMenu()
    {
        if (m_HideLocked)
        {
            return;
        }

        base.HideMenu();

        // References are cleared only after a real hide, so a locked hide keeps both documents and
        // the callback available.
        m_Local = null;
        m_Remote = null;
        m_AcceptState = null;
    }

    public void ButtonEvent_LocalSelected()
    {
        m_HideLocked = false;

        m_AcceptState(m_Local);
        HideMenu();
    }

    public void ButtonEvent_RemoteSelected()
    {
        m_HideLocked = false;

        m_AcceptState(m_Remote);
        HideMenu();
    }
}
