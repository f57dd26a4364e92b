using UnityEngine;
using UnityEngine.EventSystems;

public abstract class FTUXEvent : MonoBehaviour, IEventSystemHandler
{
  /// <summary>
  /// FormerlySerializedAs keeps values saved under the old field name.
  /// </summary>
  [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("m_ButtonName")]
  private string m_EventName;

  [SerializeField]
  private bool m_IgnoreEvent = false;

  protected bool m_Active = false;

  public string FTUXEventName
  {
    get { return m_EventName; }
  }

  public bool IgnoreEvent
  {
    get { return m_IgnoreEvent; }
    set { m_IgnoreEvent = value; }
  }

  //call to inform FTUX manager that we're done with this event
  public virtual void CompleteFTUXEvent()
  {
    //stop the FTUX steo completely when this event has complete
    //do not pass to other events
    //NOTE - this will mean for steps like "press a button, and then
    //type in text" we must complete the FTUX stepa for the button
    //and the text complete field
    m_Active = false;
  }

  /// <summary>
  /// Stops the current highlight first, then becomes active only when the name matches and the
  /// event is not ignored.
  /// </summary>
  public virtual string OnFTUXStepUpdate(string lFTUXEventName, float lDisplayDelay)
  {
    if (m_Active)
    {
      OnFTUXStepStop();
    }

    if (!m_IgnoreEvent && lFTUXEventName == FTUXEventName)
    {
      m_Active = true;
    }
    else
    {
      m_Active = false;
    }

    return string.Empty;
  }

  //called once on each event after move onto next event
  //encase we need to cleanup after itself e.g. removing from collections
  public virtual void OnFTUXStepStop()
  {
    //called after step prompt auto hides, so inform off complete
    m_Active = false;
  }
}
