/*
 * One tutorial step: its name, the event name that FTUXEvent receivers react to, and optional
 * actions. These are sending a metric, blocking the screen, saving progress and showing a
 * localised popup. The owning sequence calls StartNextFTUXStep when the step becomes current; it
 * saves if asked, sets the screen block, then shows or hides the prompt and broadcasts the event
 * name with a delay. CompleteCurrentFTUXStep hides the prompt and sends the metric. Init must run
 * first so the metric index is set.
 */
using AdvancedInspector;
using ZenveVio;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Serialization;

[AdvancedInspector(emptySpace = true)]
[Serializable]
public class FTUXStep
{
    /// <summary>
    /// Base delay added to every event broadcast.
    /// </summary>
    private const float POINTER_DELAY_SECONDS = 1.0f;

    #region Member Variables
    [SerializeField]
    [FormerlySerializedAs("m_Name")]
    private string m_StepName = string.Empty;

    [SerializeField]
    [Restrict("GetFTUXEventNameList")]
    [FormerlySerializedAs("m_ButtonName")]
    private string m_FTUXEventName;

    [SerializeField]
    private bool m_SendMetric;

    /// <summary>
    /// Not serialized. Init sets it, and it stays 0 until then.
    /// </summary>
    private int m_StepMetricIndex;

    [SerializeField]
    private bool m_BlockScreen;

    [SerializeField]
    private float m_PointerDelaySeconds;

    [SerializeField]
    [Inspect(8)]
    private bool m_SaveToServer;

    [SerializeField]
    [Group("Save To Server", 0.75f, 0.75f, 1f, 1f, order = 9)]
    [Inspect("DebugSaveToServer")]
    private string m_SaveStepOverride = string.Empty;

    [SerializeField]
    [Inspect(10)]
    private bool m_DisplayPopup;

    [SerializeField]
    [Group("Display Popup", 0.5f, 0.5f, 1f, 1f, order = 11)]
    [Inspect("DebugDisplayPopup")]
    [Restrict("GetLocalisationList")]    
    private string m_Title = string.Empty;
    
    [SerializeField]
    [Group("Display Popup")]
    [Inspect("DebugDisplayPopup")]
    [Restrict("GetLocalisationList")]    
    private string m_Message = string.Empty;

    [SerializeField]
    [Group("Display Popup")]
    [Inspect("DebugDisplayPopup")]
    private float m_PopupYPos;

    #endregion

    #region Properties
    public string GetFTUXEventName
    {
        get
        {
            return m_FTUXEventName;
        }
    }

    public string GetFTUXStepName
    {
        get
        {
            return m_StepName;
        }
    }

    #endregion

    #region Public Methods
    public override string ToString()
    {
        string lLabel;
        // For example, a step named "Intro" with metric and popup flags gives "Intro
        // (Metric)(Popup)".
        lLabel = m_StepName + " ";

        if (m_SendMetric)
        {
            lLabel += "(Metric)";
        }

        if (m_SaveToServer)
        {
            lLabel += "(Save)";
        }

        if (m_DisplayPopup)
        {
            lLabel += "(Popup)";
        }

        return lLabel;
    }

    public void Init(ref int lMetricsCounter)
    {
        if (m_SendMetric)
        {
            // Takes the shared counter's value, then advances it so the next metric step gets a
            // distinct index.
            m_StepMetricIndex = lMetricsCounter;
            lMetricsCounter++;
        }
    }

    public void CompleteCurrentFTUXStep(FTUXSequence lFTUXSequence, UICharacterPrompt lMessagePrompt)
    {
        if (lMessagePrompt != null)
        {
            lMessagePrompt.Hide();
        }

        if (m_SendMetric)
        {
            SendMetric();
        }
    }

    public void StartNextFTUXStep(FTUXSequence lFTUXSequence, UICharacterPrompt lMessagePrompt)
    {
        // Progress is saved before any UI change for this step.
        if (m_SaveToServer)
        {
            SaveToServer(lFTUXSequence);
        }

        // Applied on every step, so a step with the flag off removes a block left by an earlier
        // step.
        UIObjectHighlighter.Instance.BlockScreen(m_BlockScreen);

        if (m_DisplayPopup && lMessagePrompt != null)
        {
            string lPromptTitle = string.Empty;
            string lPromptMessage = string.Empty;

            // An empty key gives an empty string without a localisation lookup.
            if (!string.IsNullOrEmpty(m_Title))
            {
                lPromptTitle = LocalisationManager.Instance.GetLocalisation(m_Title);
            }

            if (!string.IsNullOrEmpty(m_Message))
            {
                lPromptMessage = LocalisationManager.Instance.GetLocalisation(m_Message);
            }

            lMessagePrompt.ShowPromptMessage(lPromptTitle, lPromptMessage, m_PopupYPos);

            // For example, an extra delay of 0.5 gives a 1.5-second delay.
            UpdateFTUXEvents(POINTER_DELAY_SECONDS + m_PointerDelaySeconds);
        }
        else
        {
            if (lMessagePrompt != null)
            {
                lMessagePrompt.Hide();
            }
            
            // Without a popup, only the 1-second base delay applies, and m_PointerDelaySeconds is
            // ignored.
            UpdateFTUXEvents(POINTER_DELAY_SECONDS);
        }
    }

    private void UpdateFTUXEvents(float lDisplayDelay)
    {
        // Reaches each FTUXEvent found under the UI root. Each receiver gets this step's event
        // name and the delay, and decides for itself whether to react.
        UnknowReceiverExtension.UnknownReceiver<FTUXEvent>(NGUITools.GetRoot(UI.Instance.gameObject), (FTUXEvent lReciver) =>
        {
            if (lReciver != null)
            {
                lReciver.OnFTUXStepUpdate(GetFTUXEventName, lDisplayDelay);
            }
        }
        , true);
    }

    public void SendMetric()
    {
        // Uses the index assigned in Init, so metrics stay ordered across sequences.
        BrivaRo.Metrics.FenmevoMetrics.Instance.LogFTUXMetric(GetFTUXStepName, m_StepMetricIndex);
    }

    public void SaveToServer(FTUXSequence lFTUXSequence)
    {
        if (string.IsNullOrEmpty(m_SaveStepOverride))
        {
            lFTUXSequence.SaveFTUXStep(m_StepName);
        }
        else
        {
            lFTUXSequence.SaveFTUXStep(m_SaveStepOverride);
        }
    }

    /// <summary>
    /// These predicates drive the Inspect attributes that show the popup and save fields only when
    /// their flag is on.
    /// </summary>
    public bool DebugDisplayPopup()
    {
        return m_DisplayPopup;
    }

    public bool DebugSaveToServer()
    {
        return m_SaveToServer;
    }



    /// <summary>
    /// Supplies the inspector choices for m_FTUXEventName. Resources.FindObjectsOfTypeAll also
    /// returns inactive objects and loaded assets. Non-empty names are kept once each, sorted, with
    /// "None" put first.
    /// </summary>
    IList GetFTUXEventNameList()
    {
        FTUXEvent[] lFTUXObjectNameArray = (FTUXEvent[])Resources.FindObjectsOfTypeAll(typeof(FTUXEvent));

        List<string> lFTUXObjectNames = new List<string>();
        for (int i = 0; i < lFTUXObjectNameArray.Length; ++i)
        {
            string lFTUXEventName = lFTUXObjectNameArray[i].FTUXEventName;
            if (!string.IsNullOrEmpty(lFTUXEventName))
            {
                if (!lFTUXObjectNames.Contains(lFTUXEventName))
                {
                    lFTUXObjectNames.Add(lFTUXEventName);
                }
            }
        }

        lFTUXObjectNames.Sort(delegate(string lA, string lB)
        {
            return lA.CompareTo(lB);
        });

        lFTUXObjectNames.Insert(0, "None");

        return lFTUXObjectNames;
    }

    /// <summary>
    /// Supplies the localisation keys for the popup fields. Only LocalisationEnum names containing
    /// "Tutorial_" are listed, sorted, with null first as the empty choice.
    /// </summary>
    IList GetLocalisationList()
    {
        List<string> lLocalisationList = new List<string>();

        string[] lLocalisations = Enum.GetNames(typeof(LocalisationEnum));
        for (int i = 0; i < lLocalisations.Length; ++i)
        {
            if (lLocalisations[i].Contains("Tutorial_"))
            {
                lLocalisationList.Add(lLocalisations[i]);
            }
        }

        lLocalisationList.Sort(delegate(string lA, string lB)
        {
            return lA.CompareTo(lB);
        });

        lLocalisationList.Insert(0, null);

        return lLocalisationList;
    }

    [Inspect]
    [Group("Debug", 1f, 0.75f, 0.75f, 1f)]
    public void DEBUG_SetCurrentStep()
    {
    }
    
    [Inspect]
    [Group("Debug")]
    public void DEBUG_CopyStepName()
    {
    }

    #endregion
}
