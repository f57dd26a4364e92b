/*
 * Runs a chain of tutorial sequences that are set in the inspector, keeping at most one as the
 * current sequence. LoadFTUX gives each sequence its Init call, then resumes the sequences found
 * in the saved player progress, or starts the starting sequence when none is saved. Button events
 * and requests come in through CompleteFTUXEvent, CompleteFTUXStep and CompleteFTUXRequest, and
 * each one advances the current sequence. When that sequence reports Finished, it is cleared and
 * every sequence is told its name, so follow-on sequences can set themselves up. Query methods
 * compare request names against the current or stored sequence state, and the debug methods serve
 * the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector(true)]
public class FTUXManager : SingletonMonoBehaviour<FTUXManager>
{
  /// <summary>
  /// The name of the sequence started when the saved progress is empty. An empty value starts
  /// nothing, because StartFTUXSequece ignores empty names.
  /// </summary>
  [SerializeField]
  private string m_StartingFTUXSequence;

  /// <summary>
  /// Passed to each sequence's Setup and CompleteFTUXStep. StopFTUX checks it for null before
  /// hiding it.
  /// </summary>
  [SerializeField]
  private UICharacterPrompt m_MessagePrompt;

  /// <summary>
  /// The array order sets the metric numbering in LoadFTUX and the order in which sequences are
  /// notified when one finishes. Entries may be null, and most loops skip them.
  /// </summary>
  [SerializeField, AdvancedInspector.Expandable, Help("DEBUG_Info")]
  private FTUXSequence[] m_Sequences;

  [HideInInspector]
  public const string FTUX_PROGRESS_SAVE_KEY = "FTUXProgress";

  /// <summary>
  /// Returns empty when nothing is running, so CompleteFTUXStep with a null name then fails its
  /// m_CurrentSequence check and does nothing.
  /// </summary>
  public string ActiveFTUXStepName
  {
    get
    {
      if (m_CurrentSequence != null)
      {
        return m_CurrentSequence.CurrentFTUXStepName;
      }
      return string.Empty;
    }
  }

  /// <summary>
  /// FTUXButton reads this when enabled to decide whether it should highlight itself.
  /// </summary>
  public string ActiveFTUXEventName
  {
    get
    {
      if (m_CurrentSequence != null)
      {
        return m_CurrentSequence.CurrentFTUXEventName;
      }
      return string.Empty;
    }
  }

  public bool IsRunning
  {
    get
    {
      return m_CurrentSequence != null;
    }
  }

  /// <summary>
  /// Null means no sequence is running. SetupFTUXSequece sets it, and OnFTUXSequenceCompleted and
  /// StopFTUX clear it.
  /// </summary>
  private FTUXSequence m_CurrentSequence;

  #region MonoBehaviour
  public void Start()
  {
  }
  #endregion
  #region Public Methods
  public void LoadFTUX()
  {
    if (m_Sequences == null)
    {
      Debug.LogError("FTUXManager: NoSequences");
      return;
    }

    int lMetricsCounter = 0;

    for (int i = 0; i < m_Sequences.Length; ++i)
    {
      if (m_Sequences[i] != null)
      {
        // The counter is passed by ref, so each sequence continues from where the previous one left
        // off. The array order sets the metric order.
        m_Sequences[i].Init(ref lMetricsCounter);
      }
      else
      {
        Debug.LogError(string.Format("FTUXManager: Sequence {0} is NULL", i));
      }
    }

    // Saved progress is used only when it is non-empty. Otherwise a new player starts from
    // m_StartingFTUXSequence.
    if (ZenveVio.Singleton<ServerData.ServerDataController>.Instance.PlayerData.Data.FTUXProgress.Count > 0)
    {
      // Each saved pair maps a sequence name to a step name, and the step is passed to Setup so
      // the sequence resumes there. This path does not save the progress again.
      foreach (KeyValuePair<string, string> item in ZenveVio.Singleton<ServerData.ServerDataController>.Instance.PlayerData.Data.FTUXProgress)
      {
        SetupFTUXSequece(item.Key, item.Value);
      }
    }
    else
    {
      // Unlike the resume path, this also saves the progress at once.
      StartFTUXSequece(m_StartingFTUXSequence);
    }
  }

  public void StartFTUXSequece(string lSequenceName)
  {
    if (!string.IsNullOrEmpty(lSequenceName))
    {
      SetupFTUXSequece(lSequenceName);
      SaveFTUXProgress();
    }
  }

  private void SetupFTUXSequece(string lSequenceName, string lStepName = "")
  {
    for (int i = 0; i < m_Sequences.Length; ++i)
    {
      // Every matching sequence is set up; the last one still in progress becomes current. If none
      // is in progress, m_CurrentSequence is left unchanged.
      if (m_Sequences[i] != null && m_Sequences[i].SequenceName == lSequenceName)
      {
        // When started fresh the step name is the default empty string, which leaves the starting
        // step up to the sequence's Setup.
        FTUXSequence.eFTUXSequenceState lSequenceState = m_Sequences[i].Setup(lStepName, m_MessagePrompt);

        if (lSequenceState == FTUXSequence.eFTUXSequenceState.InProgress)
        {
          m_CurrentSequence = m_Sequences[i];
        }
      }
    }
  }

  public void CompleteFTUXEvent(string lFTUXEventName)
  {
    // A completion is ignored unless it names the current event. This drops stale clicks from
    // buttons of earlier steps.
    if (m_CurrentSequence != null && !string.IsNullOrEmpty(lFTUXEventName) && lFTUXEventName == m_CurrentSequence.CurrentFTUXEventName)
    {
      m_CurrentSequence.CompleteFTUXStep(m_MessagePrompt);
      // Runs after every completed step, but only acts when that step finished the sequence.
      OnFTUXSequenceCompleted();
    }
  }

  public void CompleteFTUXStep(string lStepName = null)
  {
    // Null means "the current step"; an empty string does not count as null here.
    if (lStepName == null)
    {
      lStepName = ActiveFTUXStepName;
    }

    // For example, if the current step is B, CompleteFTUXStep("A") does nothing, while
    // CompleteFTUXStep() or CompleteFTUXStep("B") advances it.
    if (m_CurrentSequence != null && lStepName == ActiveFTUXStepName)
    {
      m_CurrentSequence.CompleteFTUXStep(m_MessagePrompt);
      OnFTUXSequenceCompleted();
    }
  }

  private void OnFTUXSequenceCompleted()
  {
    // An unfinished sequence stays current, so the next step's event is the one accepted.
    if (m_CurrentSequence.GetFTUXSequenceState == FTUXSequence.eFTUXSequenceState.Finished)
    {
      string lLastSequence = m_CurrentSequence.SequenceName;
      // Cleared before notifying, so a sequence fired by this completion can become current
      // without being overwritten.
      m_CurrentSequence = null;

      //NOTE: all need calling as additional sequences may fire
      for (int i = 0; i < m_Sequences.Length; ++i)
      {
        if (m_Sequences[i] != null)
        {
          // Non-null sequences hear the finished name in array order, and any that set themselves
          // up in response may become current through SetupFTUXSequece.
          m_Sequences[i].OnFTUXSequenceCompleted(lLastSequence);
        }
      }
    }
  }

  public void SaveFTUXProgress()
  {
    for (int i = 0; i < m_Sequences.Length; ++i)
    {
      if (m_Sequences[i] != null)
      {
        string step = m_Sequences[i].GetFTUXStepSaveProgress;
        if (!string.IsNullOrEmpty(step))
        {
          // Only sequences with progress are written. Entries for other sequences already in
          // FTUXProgress are kept.
          ZenveVio.Singleton<ServerData.ServerDataController>.Instance.PlayerData.Data.FTUXProgress[m_Sequences[i].SequenceName] = step;
        }
      }
    }

    // Save is called even when no entry was written.
    ZenveVio.Singleton<ServerData.ServerDataController>.Instance.Save(ZenveVio.Singleton<ServerData.ServerDataController>.Instance.PlayerData);
  }

  public bool IsFTUXRequestActive(FTUXRequest lFTUXRequest)
  {
    // Active means that both the sequence name and the step name match the current state.
    if (!string.IsNullOrEmpty(lFTUXRequest.FTUXSequenceName) &&
        m_CurrentSequence != null &&
        m_CurrentSequence.SequenceName == lFTUXRequest.FTUXSequenceName &&
        ActiveFTUXStepName == lFTUXRequest.FTUXStepName)
    {
      return true;
    }

    return false;
  }

  public bool IsFTUXRequestComplete(FTUXRequest lFTUXRequest)
  {
    if (!string.IsNullOrEmpty(lFTUXRequest.FTUXSequenceName))
    {
      for (int i = 0; i < m_Sequences.Length; ++i)
      {
        if (m_Sequences[i] != null && m_Sequences[i].SequenceName == lFTUXRequest.FTUXSequenceName)
        {
          // The first sequence with that name decides the answer, even if a later entry shares the
          // name.
          return m_Sequences[i].IsFTUXStepComplete(lFTUXRequest.FTUXStepName);
        }
      }
    }

    return false;
  }

  public bool IsFTUXRequestSequenceActive(FTUXRequest lFTUXRequest)
  {
    if (!string.IsNullOrEmpty(lFTUXRequest.FTUXSequenceName) &&
        m_CurrentSequence != null &&
        m_CurrentSequence.SequenceName == lFTUXRequest.FTUXSequenceName)
    {
      // A current sequence that is not InProgress makes this return false even when its name
      // matches.
      return m_CurrentSequence.GetFTUXSequenceState == FTUXSequence.eFTUXSequenceState.InProgress;
    }

    return false;
  }

  public bool IsFTUXRequestSequenceComplete(FTUXRequest lFTUXRequest)
  {
    if (!string.IsNullOrEmpty(lFTUXRequest.FTUXSequenceName))
    {
      for (int i = 0; i < m_Sequences.Length; ++i)
      {
        // Any entry with that name that is Finished makes this true.
        if (m_Sequences[i] != null && m_Sequences[i].SequenceName == lFTUXRequest.FTUXSequenceName &&
            m_Sequences[i].GetFTUXSequenceState == FTUXSequence.eFTUXSequenceState.Finished)
        {
          return true;
        }
      }
    }

    return false;
  }

  public void CompleteFTUXRequest(FTUXRequest lFTUXRequest)
  {
    // The work goes through CompleteFTUXStep, so a null step name in the request means the current
    // step, and a different step name is ignored.
    if (!string.IsNullOrEmpty(lFTUXRequest.FTUXSequenceName) &&
        m_CurrentSequence != null &&
        m_CurrentSequence.SequenceName == lFTUXRequest.FTUXSequenceName)
    {
      CompleteFTUXStep(lFTUXRequest.FTUXStepName);
    }
  }

  public void StartFTUXRequestSequece(FTUXRequest lFTUXRequest)
  {
    if (!string.IsNullOrEmpty(lFTUXRequest.FTUXSequenceName))
    {
      StartFTUXSequece(lFTUXRequest.FTUXSequenceName);
    }
  }

  #endregion
  #region DEBUG Functions
  [Inspect, Group("Debug", "", "", 100, 1, 0.75F, 0.75F, 1)]
  public void StopFTUX()
  {
    // Nothing is saved, so the saved progress is unchanged.
    m_CurrentSequence = null;

    if (m_MessagePrompt != null)
    {
      m_MessagePrompt.Hide();
    }

    GameObject lUIRoot = NGUITools.GetRoot(SingletonMonoBehaviour<UI>.Instance.gameObject);
    // Every FTUXEvent found under the UI root gets OnFTUXStepStop, so each clears its own
    // highlight and pointer.
    ZenveVio.UnknowReceiverExtension.UnknownReceiver<FTUXEvent>(lUIRoot, (lReciver) =>
    {
      if (lReciver != null)
      {
        lReciver.OnFTUXStepStop();
      }
    }, true);
 
    // The shared highlighter is reset here as well, even when no receiver was active.
    SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Hide();
    SingletonMonoBehaviour<UIObjectHighlighter>.Instance.BlockScreen(false);
  }

  public HelpItem DEBUG_Info()
  {
    string lInfo;
    if (m_CurrentSequence == null)
    {
      lInfo = "No Sequence";
    }
    else
    {
      // Shown in the inspector through the Help attribute on m_Sequences.
      lInfo = string.Format("Current Sequence : {0}\nCurrent Step : {1}\nCurrent Event : {2}", m_CurrentSequence.SequenceName, m_CurrentSequence.CurrentFTUXStepName, m_CurrentSequence.CurrentFTUXEventName);
    }

    return new HelpItem(HelpType.Info, lInfo, HelpPosition.Top);
  }

  public void DEBUG_ForceCurrentStep(FTUXStep lStep)
  {
  }

  public void DEBUG_ForceCurrentSequence(FTUXSequence lSequence)
  {
  }

  public List<string> DEBUG_GetFTUXSequenceList()
  {
    List<string> sequenceList = new List<string>();

    for (int i = 0; i < m_Sequences.Length; ++i)
    {
      // Unlike the other methods, this does not skip null array entries.
      sequenceList.Add(m_Sequences[i].SequenceName);
    }

    return sequenceList;
  }

  public List<string> DEBUG_GetFTUXStepList(string lFTUXSequence)
  {
    for (int i = 0; i < m_Sequences.Length; ++i)
    {
      // Returns the first match by name, or an empty list when no sequence has that name.
      if (m_Sequences[i].SequenceName == lFTUXSequence)
      {
        return m_Sequences[i].DEBUG_GetFTUXStepList();
      }
    }

    return new List<string>();
  }
  #endregion
}
