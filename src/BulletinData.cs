/*
 * Holds one bulletin's settings and decides whether it should appear, using a value saved under
 * its ID in the user's settings. CheckAvailable compares that saved value with the app version or
 * with the bulletin's own version number. Show opens the popup. Only once the popup hides does it
 * set the badge, save the new value and run the caller's callback, so the next CheckAvailable sees
 * the updated value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using AdvancedInspector;

/// <summary>
/// Data <see cref="BulletinPopup"/> that will show itself if the conditions are met.
/// </summary>
[System.Serializable]
[AdvancedInspector(true, true)]
public class BulletinData
{
    [SerializeField] private bool m_Disable = false;
    [SerializeField] private string m_ID;
    [SerializeField] private BulletinPopup m_UIPopup;
    [SerializeField] private string m_BadgeID = string.Empty;
    [SerializeField] private int m_Version;
    [SerializeField] private bool m_Show_Immediate;
    [SerializeField, Group("Checks", 1)] private bool m_Check_OnBoot = false;
    [SerializeField, Group("Checks")] private bool m_Check_EveryVersion = false; //set version to app version when showing
    [SerializeField, Group("Checks")] private bool m_Check_EveryBoot = false;
    [SerializeField, Group("Checks")] private FTUXRequest m_Check_FTUXRequest;

    public bool          IsDisabled      { get { return m_Disable; } }
    public string        BulletinID      { get { return m_ID; } }
    public bool          Show_Immediate  { get { return m_Show_Immediate; } }
    public bool          Check_OnBoot    { get { return m_Check_OnBoot; } }
    public bool          Check_EveryBoot { get { return m_Check_EveryBoot; } }
    public bool          Check_FTUX      { get { return m_Check_FTUXRequest.IsRequestComplete; } } // Checks to see if the player meets the ftux conditions to see. 

    public override string ToString()
    {
        return m_ID;
    }

    [Inspect]
    public void Show(Action lCallback)
    {
        // A disabled bulletin or one with no popup does nothing, and the callback is not run.
        if(!m_Disable && m_UIPopup != null)
        {
            m_UIPopup.ShowBulletinPopup(delegate () 
            {
                ApplyBadge();
                Shown();
                if (lCallback != null)
                    lCallback();
            });
        }
    }

    [Inspect]
    public void Queue()
    {
        if (!m_Disable)
        {
            // Only the ID is passed; the manager looks the bulletin up again and applies its own
            // FTUX and availability checks before queuing.
            BulletinManager.Instance.QueueBulletin(m_ID);
        }
    }
   
    public void ApplyBadge()
    {
        if (!string.IsNullOrEmpty(m_BadgeID))
            FFBadgeManager.Instance.SetBadge(m_BadgeID, true);
    }

    public bool CheckAvailable(bool lBoot)
    {
        if (!Check_FTUX)
            return false;

        string lSaveValue = string.Empty;
        User.Instance.GetSetting(m_ID, out lSaveValue);

        // The branches are exclusive and taken in this order. With EveryVersion set, a saved "1.2"
        // against app version "1.3" shows. With OnBoot set at boot, a saved "4" against m_Version
        // 5 shows. With EveryBoot set at boot, it always shows. Any other case, including a
        // non-boot check of a boot bulletin, defers to the popup.
        if(m_Check_EveryVersion)
        {
            if (lSaveValue != BuildConfig.GetData("AppVersion"))
                return true;
        }
        else if (lBoot && m_Check_OnBoot)
        {
            if (lSaveValue != m_Version.ToString())
                return true;
        }
        else if (lBoot && m_Check_EveryBoot)
        {
            return true;
        }
        else
        {
            return m_UIPopup.CheckAvailable();
        }

        // Reached when the saved value already matches the version being checked.
        return false;
    }

    private void Shown()
    {
        string lSaveValue = string.Empty;

        // Saves the same value CheckAvailable compares against; with neither flag set, the key is
        // still written, with an empty value.
        if (m_Check_EveryVersion)
            lSaveValue = BuildConfig.GetData("AppVersion");
        else if(m_Check_OnBoot)
            lSaveValue = m_Version.ToString();

        User.Instance.SetSetting(m_ID, lSaveValue);
    }

    public void ClearSave()
    {
        // Deleting the key resets the shown state that CheckAvailable reads.
        User.Instance.DeleteKey(m_ID);
    }
}
