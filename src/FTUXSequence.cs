/*
 * Runs an ordered tutorial made of FTUXStep entries, tracked by a step index and a state. Init
 * resets the cursor and hands out metric indices. Setup restores the position from a saved step
 * name and starts that step. CompleteFTUXStep finishes the current step and advances: it either
 * starts the next step, or marks the sequence finished and saves COMPLETE. The save string is
 * updated through SaveFTUXStep, which calls FTUXManager.SaveFTUXProgress only when the value
 * changes. The expected order is Init, then Setup, then CompleteFTUXStep calls.
 */
using AdvancedInspector;
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(fileName = "FTUXSequence.asset", menuName = "Fenmevo/FTUX Sequence")]
[AdvancedInspector(emptySpace = true)]
[Serializable]
public class FTUXSequence : ScriptableObject
{
    public enum eFTUXSequenceState
    {
        NotStarted,
        InProgress,
        Finished,
    };

    [HideInInspector]
    public const string COMPLETE_NAME = "COMPLETE";

    [SerializeField]
    private string m_SequenceName;

    [SerializeField]
    private FTUXRequest m_FTUXRequest_Activation;

    [SerializeField]
    [Expandable(autoExpand = true)]
    private FTUXStep[] m_Sequence;

    [SerializeField]
    [Group("Debug"),Help("DEBUG_Info")]
    private bool m_Completed;

    /// <summary>
    /// Ranges from 0 to m_Sequence.Length. A value equal to Length means past the last step.
    /// </summary>
    private int m_CurrentStepIndex;
    private eFTUXSequenceState m_FTUXSequenceState;
    private string m_FTUXStepSaveProgress = string.Empty;

    #region Properties

    public string CurrentFTUXStepName
    {
        get
        {
            // Once the index has moved past the end, the sentinel name is reported instead of
            // indexing out of range.
            if (m_CurrentStepIndex >= m_Sequence.Length)
            {
                return COMPLETE_NAME;
            }
            return m_Sequence[m_CurrentStepIndex].GetFTUXStepName;
        }
    }

    public string CurrentFTUXEventName
    {
        get
        {
            if (m_CurrentStepIndex < m_Sequence.Length )
            {
                return m_Sequence[m_CurrentStepIndex].GetFTUXEventName;
            }
            return string.Empty;
        }
    }

    public string SequenceName
    {
        get
        {
            return m_SequenceName;
        }
    }

    public eFTUXSequenceState GetFTUXSequenceState
    {
        get
        {
            return m_FTUXSequenceState;
        }
    }

    public string GetFTUXStepSaveProgress
    {
        get
        {
            return m_FTUXStepSaveProgress;
        }
    }


    #endregion

    #region Public Methods

    public override string ToString()
    {
        return m_SequenceName;
    }

    /// <summary>
    /// The counter is passed by ref so that it can be shared across sequences. For example, with
    /// the counter at 3 and metric steps at positions 0 and 2, those steps get indices 3 and 4, and
    /// the counter leaves as 5.
    /// </summary>
    public void Init(ref int lMetricsCounter)
    {
        m_CurrentStepIndex = 0;
        m_FTUXSequenceState = eFTUXSequenceState.NotStarted;
        m_FTUXStepSaveProgress = string.Empty;

        for (int i = 0; i < m_Sequence.Length; ++i)
        {
            m_Sequence[i].Init(ref lMetricsCounter);
        }
    }

    public eFTUXSequenceState Setup(string lCurrentStep, UICharacterPrompt lMessagePrompt)
    {
        if (m_Completed)
        {
            lCurrentStep = COMPLETE_NAME;
        }

        // An empty saved step means a fresh start at step 0. This needs at least one step in the
        // sequence.
        if (string.IsNullOrEmpty(lCurrentStep))
        {
            m_CurrentStepIndex = 0;
            m_FTUXSequenceState = eFTUXSequenceState.InProgress;
            // The state is set before SetupSaveProgress because that method switches on the state.
            SetupSaveProgress();

            m_Sequence[m_CurrentStepIndex].StartNextFTUXStep(this, lMessagePrompt);
        }
        else if (lCurrentStep == COMPLETE_NAME)
        {
            m_CurrentStepIndex = m_Sequence.Length;
            m_FTUXSequenceState = eFTUXSequenceState.Finished;
            SetupSaveProgress();
        }
        else
        {
            // If no step has the saved name, the index and state keep their values from Init, and
            // that state is returned.
            for (int i = 0; i < m_Sequence.Length; ++i)
            {
                if (m_Sequence[i].GetFTUXStepName == lCurrentStep)
                {
                    m_CurrentStepIndex = i;

                    if (m_CurrentStepIndex >= m_Sequence.Length)
                    {
                        m_FTUXSequenceState = eFTUXSequenceState.Finished;
                        SetupSaveProgress();
                    }
                    else
                    {
                        m_FTUXSequenceState = eFTUXSequenceState.InProgress;
                        SetupSaveProgress();

                        m_Sequence[m_CurrentStepIndex].StartNextFTUXStep(this, lMessagePrompt);
                    }
                    break;
                }
            }
        }

        return m_FTUXSequenceState;
    }

    private void SetupSaveProgress()
    {
        switch (m_FTUXSequenceState)
        {
            case eFTUXSequenceState.NotStarted:
                m_FTUXStepSaveProgress = string.Empty;
                break;

            case eFTUXSequenceState.InProgress:
                // Records the current step's own name, not its save override.
                m_FTUXStepSaveProgress = m_Sequence[m_CurrentStepIndex].GetFTUXStepName;
                break;

            case eFTUXSequenceState.Finished:
                m_FTUXStepSaveProgress = COMPLETE_NAME;
                break;
        }
    }

    public void CompleteFTUXStep(UICharacterPrompt lMessagePrompt)
    {
        // Calls in any other state are ignored, so completing again after the end does nothing.
        if (m_FTUXSequenceState == eFTUXSequenceState.InProgress)
        {
            // The old step is finished before the index moves, so its metric and prompt-hide
            // happen before the next step starts.
            m_Sequence[m_CurrentStepIndex].CompleteCurrentFTUXStep(this, lMessagePrompt);

            m_CurrentStepIndex++;
            if (m_CurrentStepIndex >= m_Sequence.Length)
            {
                m_FTUXSequenceState = eFTUXSequenceState.Finished;
                // No further step will set the screen block, so the highlight and block are
                // cleared here.
                UIObjectHighlighter.Instance.Hide();
                UIObjectHighlighter.Instance.BlockScreen(false);
                // Goes through SaveFTUXStep so the manager is asked to save, not just the field
                // updated.
                SaveFTUXStep(COMPLETE_NAME);

            }
            else
            {
                m_Sequence[m_CurrentStepIndex].StartNextFTUXStep(this, lMessagePrompt);
            }
        }
    }

    /// <summary>
    /// A step counts as complete only if it comes before the current one. The current step, and any
    /// name not found, return false while in progress. Every name returns true once finished.
    /// </summary>
    public bool IsFTUXStepComplete(string lStepName)
    {
        if (m_FTUXSequenceState == eFTUXSequenceState.InProgress)
        {
            for (int i = 0; i < m_Sequence.Length; ++i)
            {
                if (m_Sequence[i].GetFTUXStepName == lStepName)
                {
                    if (i < m_CurrentStepIndex)
                    {
                        return true;
                    }
                    break;
                }
            }
        }
        else if(m_FTUXSequenceState == eFTUXSequenceState.Finished)
        {
            return true;
        }        
        
        return false;
    }

    public void SaveFTUXStep(string lFTUXStep)
    {
        // The comparison skips a redundant manager save when the same value is written twice in a
        // row.
        if (m_FTUXStepSaveProgress != lFTUXStep)
        {
            m_FTUXStepSaveProgress = lFTUXStep;
            FTUXManager.Instance.SaveFTUXProgress();
        }
    }

    public void OnFTUXSequenceCompleted(string lSequenceName)
    {
        // Chains sequences: this one starts when its activation request names the completed
        // sequence and targets the COMPLETE step.
        if (m_FTUXRequest_Activation != null && m_FTUXRequest_Activation.FTUXSequenceName == lSequenceName && m_FTUXRequest_Activation.FTUXStepName == COMPLETE_NAME)
        {
            FTUXManager.Instance.StartFTUXSequece(this.SequenceName);
        }
    }

    #endregion

    #region Debugging

    /// <summary>
    /// Builds the read-only status text for the inspector help box.
    /// </summary>
    public HelpItem DEBUG_Info()
    {
        string lReadOnlyInfo = string.Empty;
        switch (m_FTUXSequenceState)
        {
            case eFTUXSequenceState.NotStarted:
                lReadOnlyInfo = "Not Started";
                break;
            case eFTUXSequenceState.InProgress:
                lReadOnlyInfo = string.Format("Current Step : {0}\nCurrent Event : {1}", CurrentFTUXStepName, CurrentFTUXEventName);
                break;
            case eFTUXSequenceState.Finished:
                lReadOnlyInfo = "Finished";
                break;
        }
        return new HelpItem(HelpType.ReadOnly, lReadOnlyInfo, HelpPosition.IfPropertyDisabled);
    }

    [Inspect]
    [Group("Debug", 1f, 0.75f, 0.75f, 1f)]
    public void SetCurrentSequence()
    {
    }
    
    [Inspect]
    [Group("Debug")]
    public void CompleteCurrentStep()
    {
    }

    /// <summary>
    /// Returns the step names in sequence order.
    /// </summary>
    public List<string> DEBUG_GetFTUXStepList()
    {
        List<string> lStepList = new List<string>();
        for (int i = 0; i < m_Sequence.Length; ++i)
        {
            lStepList.Add(m_Sequence[i].GetFTUXStepName);
        }
        return lStepList;
    }
    #endregion
}
