/*
 * Completes an FTUX event on a configurable trigger: the object being enabled, being disabled, or
 * an external OnCallback call. When a step update makes this event active, the configured
 * m_CompleteState is armed in m_EventActiveState. The matching trigger then reports completion to
 * FTUXManager once.
 */
using System;
using UnityEngine;
using AdvancedInspector;

[Serializable]
[AdvancedInspector(true)]
public class FTUXObject : FTUXEvent
{
  private enum eCompleteState
  {
    None,
    OnEnable,
    OnDisable,
    OnCallback,
  }

  [SerializeField]
  private eCompleteState m_CompleteState = eCompleteState.OnDisable;

  private eCompleteState m_EventActiveState = eCompleteState.None;

  #region Public Methods
  public void OnEnable()
  {
    if (m_EventActiveState == eCompleteState.OnEnable)
    {
      CompleteFTUXEvent();
    }
  }

  public void OnDisable()
  {
    if (m_EventActiveState == eCompleteState.OnDisable)
    {
      CompleteFTUXEvent();
    }
  }

  public void OnCallback()
  {
    if (m_EventActiveState == eCompleteState.OnCallback)
    {
      CompleteFTUXEvent();
    }
  }

  public override void CompleteFTUXEvent()
  {
    if (m_Active)
    {
      m_Active = false;
      // Disarming here stops a later enable, disable or callback from completing again until the
      // next activation.
      m_EventActiveState = eCompleteState.None;
      SingletonMonoBehaviour<FTUXManager>.Instance.CompleteFTUXEvent(FTUXEventName);
    }
  }

  public override string OnFTUXStepUpdate(string lFTUXEventName, float lDisplayDelay)
  {
    base.OnFTUXStepUpdate(lFTUXEventName, lDisplayDelay);
    if (m_Active)
    {
      // With the default OnDisable, the event completes the next time this object is disabled.
      m_EventActiveState = m_CompleteState;
    }
    return string.Empty;
  }
  #endregion
}
