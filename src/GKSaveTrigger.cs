/*
 * Holds tuning values for goalkeeper save reactions: a turn speed multiplier, a focus time range
 * and a reaction range. ReactionEnabled exposes a per-instance flag that starts true and is never
 * reassigned by this class. A static flag set through SetPassingEnabled is shared by every
 * instance.
 */
using UnityEngine;
using System.Collections;
using System;
using BrivaRo;
using BriviRix.Controls;
using BriviRix.Visual;

using Object = UnityEngine.Object;

public class GKSaveTrigger : MonoBehaviour
{
    [Header("- General -")]
    [SerializeField]
    [Range(1.0f, 2.0f)]
    private float m_TurnSpeedMultiplier;

    [Header("- Control Ranges -")]
    [Space(6)]
    [SerializeField, MinMaxRange(0f, 5f)]
    private MinMaxRangeFloat m_FocusTime;

    [Space(6)]
    [SerializeField, MinMaxRange(1, 3)]
    private MinMaxRangeInt m_ReactionRange;

    private Coroutine m_DelayRoutine;
    private bool m_AbleToBallSave = true;

    private static bool m_PassingTriggersEnabled = false;

    public bool ReactionEnabled
    {
        get { return m_AbleToBallSave; }
    }

    private void OnTriggerExit(Collider lOther)
    {
    }

    private void OnTriggerEnter(Collider lOther)
    {     
    }

    /// <summary>
    /// Coroutine helper: it waits lDelay seconds only when the delay is positive, otherwise it
    /// continues in the same step, then invokes lAction if it is not null.
    /// </summary>
    private IEnumerator _DelayAction(float lDelay, Action lAction)
    {
        if (lDelay > 0)
        {
            yield return new WaitForSeconds(lDelay);
        }

        if (lAction != null)
        {
            lAction();
        }
    }

    //Static function to inform all GK Save Trigger that Passing is enabled
    public static void SetPassingEnabled(bool lEnabled)
    {
        m_PassingTriggersEnabled = lEnabled;
    }
}
