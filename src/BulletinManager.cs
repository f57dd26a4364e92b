/*
 * Keeps the configured bulletins and a queue of those due to show, and shows them one at a time on
 * a repeating timer. Init queues boot bulletins while the main menu is up and no FTUX is running,
 * then starts the timer. QueueBulletin adds other bulletins by ID. Each shown bulletin's close
 * callback calls UpdateBulletin again, so queued bulletins chain without waiting for the next
 * tick.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

/// <summary>
/// Manages all <see cref="BulletinData"/> objects and puts them on a queue to display.
/// </summary>
[AdvancedInspector(true, true)]
public class BulletinManager : SingletonMonoBehaviour<BulletinManager> 
{
    [SerializeField, Expandable(true)] private BulletinData[] m_BulletinPopups;
    [SerializeField] private float m_MinWaitTime = 2;

    private List<BulletinData> m_BulletinQueue;
    private MainMenu m_MainMenu; // Cached reference to make sure we are on main menu. 

    public override void Awake()
    {
        base.Awake();

        // The queue must exist before any AddToQueue call, whether that call comes from Init or
        // from QueueBulletin.
        m_BulletinQueue = new List<BulletinData>();
    }

    public void Init()
    {
        m_MainMenu = UI.Instance.GetScreen<MainMenu>();

        // Make sure the main menu is around and show its the top menu.
        if (m_MainMenu != null && m_MainMenu.isActiveAndEnabled && !FTUXManager.Instance.IsRunning)
        {
            for (int i = 0; i < m_BulletinPopups.Length; ++i)
            {
                if (!m_BulletinPopups[i].IsDisabled && m_BulletinPopups[i].Check_FTUX)
                {
                    if (m_BulletinPopups[i].Check_OnBoot || m_BulletinPopups[i].Check_EveryBoot)
                        AddToQueue(m_BulletinPopups[i], true);
                }
            }

            // This cancels any zero-delay schedule set by immediate entries above, so the first
            // check comes after 2 seconds.
            RestartInvoke(2);
        }
    }

    private void RestartInvoke(float lStartTime)
    {
        CancelInvoke("UpdateBulletin");
        // m_MinWaitTime is in minutes: the default of 2 repeats every 120 seconds.
        InvokeRepeating("UpdateBulletin", lStartTime, m_MinWaitTime * 60.0f);
    }

    private void UpdateBulletin()
    {
        UIScreen lScreen = UIScreenBase.TopScreen as UIScreen;

        // If any condition fails, the head stays queued until the next tick.
        if (m_BulletinQueue.Count > 0 && lScreen != null && lScreen.AllowBulletin && !FTUXManager.Instance.IsRunning)
        {
            BulletinData lPopup = m_BulletinQueue[0];
            // The entry is removed before Show, so an UpdateBulletin triggered from the close
            // callback sees the next entry.
            m_BulletinQueue.RemoveAt(0);

            if(lPopup != null)
                lPopup.Show(UpdateBulletin);
        }
    }

    public void QueueBulletin(string lBulletinId)
    {
        for (int i = 0; i < m_BulletinPopups.Length; ++i)
        {
            if (!m_BulletinPopups[i].IsDisabled && m_BulletinPopups[i].BulletinID == lBulletinId && m_BulletinPopups[i].Check_FTUX)
            {
                AddToQueue(m_BulletinPopups[i], false);
                // Only the first bulletin matching the ID is queued.
                break;
            }
        }
    }

    private bool AddToQueue(BulletinData lBulletinPopup, bool lBoot)
    {
        // Duplicates are skipped, and a bulletin that fails CheckAvailable is dropped rather than
        // retried.
        if (lBulletinPopup.CheckAvailable(lBoot) && !m_BulletinQueue.Contains(lBulletinPopup))
        {
            if (lBulletinPopup.Show_Immediate)
            {
                // Immediate bulletins jump the queue, and the timer restarts with no delay.
                m_BulletinQueue.Insert(0, lBulletinPopup);
                RestartInvoke(0);
            }
            else
            {
                m_BulletinQueue.Add(lBulletinPopup);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the bulletin from from the player's save file.
    /// </summary>
    public void ClearSaves()
    {
        for (int i = 0; i < m_BulletinPopups.Length; ++i)
        {
            m_BulletinPopups[i].ClearSave();
        }
    }
}
