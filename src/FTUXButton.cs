/*
 * Turns a UI button into an FTUX tutorial target. On enable, it inserts a delegate at the front of
 * the button's onClick list so a click completes the active event. It then re-runs
 * OnFTUXStepUpdate with the manager's active event name until an empty name comes back. When the
 * event is active and the object is visible, it registers with the highlighter and shows the
 * tutorial pointer, either after a delay or at once. If the object is hidden, the step update
 * returns m_ButtonParent so the parent event name is tried next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using AdvancedInspector;

[Serializable]
[RequireComponent(typeof(UIButton))]
[AdvancedInspector(true)]
public class FTUXButton : FTUXEvent, IEventSystemHandler
{
  #region Private Variables
  private EventDelegate m_ButtonEventDelegate;

  [SerializeField, Restrict("GetParentButtonNameList")]
  private string m_ButtonParent = "None";

  [SerializeField]
  private TutorialPointerMarker m_TutorialPointerMarker;
  #endregion
  #region MonoBehaviour
  private void OnEnable()
  {
    m_ButtonEventDelegate = new EventDelegate(CompleteFTUXEvent);

    UIButton lAttachedButton = gameObject.GetComponent<UIButton>();
    if (lAttachedButton != null)
    {
      if (lAttachedButton.onClick == null)
      {
        lAttachedButton.onClick = new List<EventDelegate>();
      }
      // Inserting at index 0 makes the FTUX completion run before any other click handlers already
      // on the button.
      lAttachedButton.onClick.Insert(0, m_ButtonEventDelegate);
    }

    string lNextEventName = SingletonMonoBehaviour<FTUXManager>.Instance.ActiveFTUXEventName;
    // The loop ends only when OnFTUXStepUpdate returns null or empty; a non-empty return is the
    // parent name to evaluate next.
    do
    {
      //prevent children showing if parent calls a complete
      //i.e. highlight button to press won't be overridden by another button as child is automatically set to active
      lNextEventName = OnFTUXStepUpdate(lNextEventName, 0.5F);

    } while (!string.IsNullOrEmpty(lNextEventName));
  }

  private void OnDisable()
  {
    // This cancels any pending delayed pointer display so that it cannot appear after the button
    // has gone away.
    CancelInvoke("ShowTutorialPointer");
    UIButton lAttachedButton = gameObject.GetComponent<UIButton>();
    //Probably shouldn't search everytime :(
    if (lAttachedButton.onClick.Contains(m_ButtonEventDelegate))
    {
      lAttachedButton.onClick.Remove(m_ButtonEventDelegate);
      // Clearing the field means the next OnEnable always builds and inserts a fresh delegate.
      m_ButtonEventDelegate = null;
    }
  }
  #endregion
  #region Public Methods
  public override void CompleteFTUXEvent()
  {
    CancelInvoke("ShowTutorialPointer");
    // The m_Active guard means repeated clicks report completion to the manager only once per
    // activation.
    if (m_Active)
    {
      m_Active = false;
      SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Hide();
      if (m_TutorialPointerMarker != null)
      {
        m_TutorialPointerMarker.Hide();
      }
      SingletonMonoBehaviour<FTUXManager>.Instance.CompleteFTUXEvent(FTUXEventName);
    }
  }

  public override string OnFTUXStepUpdate(string lFTUXEventName, float lDisplayDelay)
  {
    base.OnFTUXStepUpdate(lFTUXEventName, lDisplayDelay);

    if (m_Active)
    {
      if (gameObject.activeInHierarchy)
      {
        if (m_TutorialPointerMarker != null)
        {
          SingletonMonoBehaviour<UIObjectHighlighter>.Instance.AddObject(gameObject);

          // OnEnable passes 0.5 s here; a delay of zero or less shows the pointer immediately.
          if (lDisplayDelay > 0)
          {
            Invoke("ShowTutorialPointer", lDisplayDelay);
          }
          else
          {
            ShowTutorialPointer();
          }
        }
      }
      else
      {
        //if we're not active - leave it to the manager to decide what to do next
        m_Active = false;
        // A hidden button gives up the step and returns its parent's event name, so the caller can
        // move to that event instead.
        return m_ButtonParent;
      }
    }

    return string.Empty;
  }

  private void ShowTutorialPointer()
  {
    SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Show();
    SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer(m_TutorialPointerMarker);
  }

  public override void OnFTUXStepStop()
  {
    CancelInvoke("ShowTutorialPointer");
    if (m_Active)
    {
      SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Hide();
      // This also releases the screen block, so input is not left blocked once the step ends.
      SingletonMonoBehaviour<UIObjectHighlighter>.Instance.BlockScreen(false);

      if (m_TutorialPointerMarker != null)
      {
        m_TutorialPointerMarker.Hide();
      }
    }

    base.OnFTUXStepStop();
  }

  //for AI inspector
  private IList GetParentButtonNameList()
  {
    // FindObjectsOfTypeAll also finds inactive objects, so buttons on disabled UI still appear in
    // the list.
    FTUXButton[] buttonList = (FTUXButton[])Resources.FindObjectsOfTypeAll(typeof(FTUXButton));
    List<string> nameList = new List<string>();

    for (int i = 0; i < buttonList.Length; ++i)
    {
      string eventName = buttonList[i].FTUXEventName;
      // Empty names, this button's own name and duplicates are skipped: with buttons named A, B
      // and A, and this one named C, the list is A, B.
      if (!string.IsNullOrEmpty(eventName) && eventName != FTUXEventName && !nameList.Contains(eventName))
      {
        nameList.Add(eventName);
      }
    }

    nameList.Sort((lA, lB) => { return lA.CompareTo(lB); });
    // A null entry goes first, so the inspector picker offers an empty choice ahead of the sorted
    // names.
    nameList.Insert(0, null);

    return nameList;
  }

  private void OnDrawGizmos()
  {
    Gizmos.color = new Color(1, 0, 1, 0.5F);
    Gizmos.DrawCube(transform.position, Vector3.one * 0.1F);
  }
  #endregion
}
