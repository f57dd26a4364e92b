/*
 * Records physics state while the simulation is still moving so a run can later be read back by
 * fraction of its length. A capture taken at reset serves as the starting state, and a
 * fixed-update handler adds a snapshot on the first moving step and then every m_SnapshotFrequency
 * moving steps, skipping highlight playback.
 */
using BrivaRo.Physics2D;
using UnityEngine;
using System.Collections.Generic;

public class PhysicsSnapshotUtility : SingletonMonoBehaviour<PhysicsSnapshotUtility>
{
    [SerializeField] private int m_SnapshotFrequency;
    [SerializeField] private bool m_EditorDebugDraw;

    public int SnapshotCount
    {
        get
        {
            return m_Snapshots == null ? 0 : m_Snapshots.Count;
        }
    }

    private int m_FrameCounter;
    private PhysicsSnapshot m_Initial;
    private List<PhysicsSnapshot> m_Snapshots;

    private void Start()
    {
        ResetSnapshots();
        SingletonMonoBehaviour<PhysicsManager>.Instance.OnFixedUpdate += () =>
        {
            if (SingletonMonoBehaviour<PhysicsManager>.Instance.SimulationStillMoving && !SingletonMonoBehaviour<MatchController>.Instance.IsHighlight)
            {
                m_FrameCounter++;
                // The first moving step after a reset is always captured; afterwards the counter
                // must reach the frequency, for example 3 gives one snapshot every third moving
                // step.
                if (m_Snapshots.Count == 0 || m_FrameCounter >= m_SnapshotFrequency)
                {
                    m_FrameCounter = 0;
                    m_Snapshots.Add(SingletonMonoBehaviour<PhysicsManager>.Instance.CaptureSnapshot());
                }
            }
        };
    }

    public void ResetSnapshots()
    {
        if (m_Snapshots == null)
        {
            m_Snapshots = new List<PhysicsSnapshot>();
        }
        else
        {
            m_Snapshots.Clear();
        }
        m_Initial = PhysicsSnapshot.Capture();
        m_FrameCounter = 0;
    }

    public PhysicsSnapshot GetSnapshot(float lPercentage)
    {
        // Zero returns the reset capture; other fractions index the list, for example 0.5 with 5
        // snapshots gives floor(0.5 × 4) = 2, and 1 gives the last.
        if (lPercentage == 0)
        {
            return m_Initial;
        }
        else if (m_Snapshots != null && m_Snapshots.Count > 0)
        {
            return m_Snapshots[Mathf.FloorToInt(lPercentage * (m_Snapshots.Count - 1))];
        }
        return null;
    }

    private void OnGUI()
    {
        if (m_Snapshots != null && m_EditorDebugDraw && Application.isEditor)
        {
            for (int i = 0; i < m_Snapshots.Count; ++i)
            {
                // Passes each snapshot's position in the list as a fraction from 0 toward 1.
                m_Snapshots[i].DebugDraw((float)i / m_Snapshots.Count);
            }
        }
    }
}
