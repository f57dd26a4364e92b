/*
 * Singleton in-game debug panel with four tabs: on/off toggles, stepped variables, callable
 * functions and card stat sliders. Callers register entries through the Add methods, each of which
 * clones a template row under its tab, places it below earlier rows and keeps a matching struct in
 * a list. Toggle and function rows send clicks back through Toggle and CallFunction, which find
 * their entry by the row's object name. Sliders act like a spring-loaded stick: Update steps the
 * stored value while the thumb is held off centre, and a coroutine eases it back on release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Generic = MoonBug.Common.Utility.Generic;

public class DebugHUDMenu : SingletonMonoBehaviour< DebugHUDMenu >
{
    #region Public Types

    /// <summary>
    /// Entry for one on/off row. Active holds the current state, and OnValueChange receives the new
    /// state after each flip.
    /// </summary>
    [Serializable]
    public struct DebugToggle
    {
        public string ToggleLabel;
        public bool Active;
        public Action<bool> OnValueChange;
    }

    /// <summary>
    /// Entry for one stepped slider row, used for both variables and card stats. CurrentValue
    /// starts at BaseValue and moves by StepValue within MinValues to MaxValue. Thumb is the slider
    /// child whose drag Update watches, and CelebrationMode is read only for variables.
    /// </summary>
    [Serializable]
    public struct DebugVariable
    {
        public string SliderLabel;
        public float MaxValue;
        public float MinValues;
        public float BaseValue;
        public float MultiplyDifference;
        public float CurrentValue;
        public float StepValue;
        public GameObject Thumb;
        public Action<float> OnValueChange;
        public int CelebrationMode;
    }

    /// <summary>
    /// Entry for one button row; CallbackFunction runs on click when it is set.
    /// </summary>
    [Serializable]
    public struct DebugFunction
    {
        public string FunctionLabel;
        public Action CallbackFunction;
    }

    #endregion
    #region Private Fields

    [Header("- Toggles -")]
    [SerializeField]
    private GameObject m_ToggleTemplate;
    [SerializeField]
    private UISprite m_TogglesTabButton;
    [SerializeField]
    private GameObject m_TogglesList;

    [Header("- Variables -")]
    [SerializeField]
    private GameObject m_VariableTemplate;
    [SerializeField]
    private UISprite m_VariablesTabButton;
    [SerializeField]
    private GameObject m_VariablesList;

    [Header("- Functions -")]
    [SerializeField]
    private GameObject m_FunctionTemplate;
    [SerializeField]
    private UISprite m_FunctionsTabButton;
    [SerializeField]
    private GameObject m_FunctionsList;

    [Header("- Card Stats -")]
    [SerializeField]
    private GameObject m_CardStatsTemplate;
    [SerializeField]
    private UISprite m_CardStatsTabButton;
    [SerializeField]
    private GameObject m_CardStatsList;

    [Header("- Miscellaneous -")]
    [SerializeField]
    private GameObject m_DebugMenuObj;

    [SerializeField]
    private GameObject m_ScrollView;

    [SerializeField]
    private GameObject m_MenuTabs;

    [SerializeField]
    private Color m_ToggleEnabledColour;
    [SerializeField]
    private Color m_ToggleDisabledColour;
    [SerializeField]
    private Color m_TabInactiveColour;
    
    /// <summary>
    /// The entries are structs, so every change is made on a copy and written back into its list by
    /// index.
    /// </summary>
    private List<DebugToggle> m_Toggles;
    private List<DebugVariable> m_Variables;
    private List<DebugFunction> m_Functions;
    private List<DebugVariable> m_CardStats;

    /// <summary>
    /// Toggles, variables and card stats are placed at 200 - 200 * count, so successive rows sit at
    /// 200, 0, -200 and so on.
    /// </summary>
    private const float INIT_YPOSITION = 200f;
    /// <summary>
    /// Function rows use 200 - 100 * count, giving 200, 100, 0 and so on.
    /// </summary>
    private const float INIT_FUNCTION_YPOSITION = 100f;

    /// <summary>
    /// Holds the object that was selected when a drag was last seen. It stays set after release
    /// until the ease-back coroutine clears it.
    /// </summary>
    private GameObject m_DraggingObject;
    private bool m_IsDragging;

    /// <summary>
    /// A single timer shared by every slider; each value step waits until it reaches 0.25 seconds.
    /// </summary>
    private float UpdateCounter = 0f;
    #endregion
    #region Public Methods

    /// <summary>
    /// The lists are created here, so the Add methods rely on Awake having run first.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_Toggles = new List<DebugToggle>();
        m_Variables = new List<DebugVariable>();
        m_Functions = new List<DebugFunction>();
        m_CardStats = new List<DebugVariable>();
    }

    /// <summary>
    /// Adds a drag-input and a camera blocking level, which HideMenu removes in reverse order.
    /// Opening always selects the toggles tab, which SwitchTabs recognises only if m_TogglesList is
    /// named Toggles.
    /// </summary>
    public void ShowMenu()
    {
        m_DebugMenuObj.SetActive(true);
        m_ScrollView.SetActive(true);
        m_MenuTabs.SetActive(true);

        SingletonMonoBehaviour<DragInputController>.Instance.AddBlockingLevel();
        SingletonMonoBehaviour<MatchController>.Instance.MatchCamera.AddBlockingLevel();
        SwitchTabs(m_TogglesList);
    }

    public void HideMenu()
    {
        m_ScrollView.SetActive(false);

        SingletonMonoBehaviour<MatchController>.Instance.MatchCamera.RemoveBlockingLevel();
        SingletonMonoBehaviour<DragInputController>.Instance.RemoveBlockingLevel();
        m_DebugMenuObj.SetActive(false);
    }

    /// <summary>
    /// Toggle later finds this entry by the row's name, so the row object is named lName. The start
    /// state sets the first sprite without calling the callback.
    /// </summary>
    public void AddToggle(string lName, bool lIsActiveOnStart, Action<bool> lOnValueChange = null)
    {
        DebugToggle lToggle = new DebugToggle();
        lToggle.ToggleLabel = lName;
        lToggle.Active = lIsActiveOnStart;
        lToggle.OnValueChange = lOnValueChange;

        GameObject lToggleObject = GameObject.Instantiate(m_ToggleTemplate) as GameObject;
        Generic.ObjectAttach(lToggleObject.transform, m_TogglesList.transform);
        lToggleObject.name = lName;
        lToggleObject.transform.localPosition = new Vector3(0, INIT_YPOSITION - INIT_YPOSITION * m_Toggles.Count, 0);
        AlignInMenu(lToggleObject, m_TogglesList);
        UIWidget lToggleWidget = lToggleObject.GetComponent<UIWidget>();

        lToggleWidget.GetComponentInChildren<UILabel>().text = lName;
        
        // The click handler is bound by the method name "Toggle" and receives this row object as
        // its single parameter.
        EventDelegate lEventDelegate = new EventDelegate(this, "Toggle");
        lEventDelegate.parameters[0] = new EventDelegate.Parameter(lToggleObject, "lToggleObj");

        lToggleWidget.GetComponentInChildren<UIButton>().onClick.Add(lEventDelegate);
        lToggleWidget.GetComponentInChildren<UISprite>().spriteName = lIsActiveOnStart ? "grey_tick" : "close symbol";
        lToggleWidget.GetComponentInChildren<UISprite>().color = lIsActiveOnStart ? m_ToggleEnabledColour : m_ToggleDisabledColour;

        m_Toggles.Add(lToggle);
    }

    /// <summary>
    /// A lCelebrationMode of 0, 1 or 2 adds an animator name for the value's integer part to the
    /// label; other modes leave the template label text. A non-negative lStep is used as given;
    /// otherwise the step is derived from lMax.
    /// </summary>
    public void AddVariable(string lName, float lValue, float lMin, float lMax, Action<float> lOnValueChange = null, int lCelebrationMode = 0, int lStep = -1)
    {
        DebugVariable lVariable = new DebugVariable();
        lVariable.SliderLabel = lName;
        lVariable.MaxValue = lMax;
        lVariable.MinValues = lMin;
        lVariable.BaseValue = lValue;
        lVariable.OnValueChange = lOnValueChange;
        lVariable.CurrentValue = lValue;
        lVariable.CelebrationMode = lCelebrationMode;

        GameObject lVariableObject = GameObject.Instantiate(m_VariableTemplate) as GameObject;
        Generic.ObjectAttach(lVariableObject.transform, m_VariablesList.transform);
        lVariableObject.name = lName;
        lVariableObject.transform.localPosition = new Vector3(0, INIT_YPOSITION - INIT_YPOSITION * m_Variables.Count, 0);
        AlignInMenu(lVariableObject, m_VariablesList);

        UISlider lSlider = lVariableObject.GetComponentInChildren<UISlider>();
        UILabel[] lLabels = lVariableObject.GetComponentsInChildren<UILabel>();

        // The thumb is taken as the slider's third child, so the template's child order matters;
        // Update compares dragged objects against it.
        lVariable.Thumb = lSlider.transform.GetChild(2).gameObject;

        string lCelebrationName = string.Empty;

        switch ( lCelebrationMode )
        {
            case 0:
                // These calls read the first player of the first match team, so that player must
                // exist when mode 0 to 2 is used.
                lCelebrationName = SingletonMonoBehaviour< MatchController >.Instance.MatchTeams[ 0 ].Players[ 0 ].PlayerAnimator.GetCelebrationName( (int)lValue );
                lLabels[ 0 ].text = string.Format( "{0} {1}: {2:F2}", lName, lCelebrationName, lValue );
                break;
            case 1:
                lCelebrationName = SingletonMonoBehaviour< MatchController >.Instance.MatchTeams[ 0 ].Players[ 0 ].PlayerAnimator.GetGenericCelebrationName( (int)lValue );
                lLabels[ 0 ].text = string.Format( "{0} {1}: {2:F2}", lName, lCelebrationName, lValue );
                break;
            case 2:
                lCelebrationName = SingletonMonoBehaviour< MatchController >.Instance.MatchTeams[ 0 ].Players[ 0 ].PlayerAnimator.GetFailureName( (int)lValue );
                lLabels[ 0 ].text = string.Format( "{0} {1}: {2:F2}", lName, lCelebrationName, lValue );
                break;
            default:
                break;
        }

        // For lMax 100 the step is 1, for lMax 5 it is 0.1, and for an lMax of exactly 10 or of 1
        // or less it is 0.01.
        if (lStep > -1)
        {
            lVariable.StepValue = lStep;
        }
        else if (lMax > 10)
        {
            lVariable.StepValue = 1;
        }
        else if (lMax < 10 && lMax > 1)
        {
            lVariable.StepValue = 0.1f;
        }
        else
        {
            lVariable.StepValue = 0.01f;
        }

        // The slider starts centred, the neutral position at which Update leaves the value
        // unchanged.
        lSlider.Set(0.5f);

        m_Variables.Add(lVariable);
    }

    public void AddFunction(string lName, Action lCallback = null)
    {
        DebugFunction lFunction = new DebugFunction();
        lFunction.FunctionLabel = lName;
        lFunction.CallbackFunction = lCallback;

        GameObject lFunctionObject = GameObject.Instantiate(m_FunctionTemplate) as GameObject;
        Generic.ObjectAttach(lFunctionObject.transform, m_FunctionsList.transform);
        lFunctionObject.name = lName;
        lFunctionObject.transform.localPosition = new Vector3(0, INIT_YPOSITION - INIT_FUNCTION_YPOSITION * m_Functions.Count, 0);
        lFunctionObject.GetComponentInChildren<UILabel>().text = lName;
        AlignInMenu(lFunctionObject, m_FunctionsList);

        // Clicks reach CallFunction with this row object, which matches entries by name.
        EventDelegate lEventDelegate = new EventDelegate(this, "CallFunction");
        lEventDelegate.parameters[0] = new EventDelegate.Parameter(lFunctionObject, "lFunctionObj");
        lFunctionObject.GetComponentInChildren<UIButton>().onClick.Add(lEventDelegate);

        m_Functions.Add(lFunction);
    }

    /// <summary>
    /// Works like AddVariable without celebration names or an explicit step, and also fills the min
    /// and max labels. Indexes 0, 1 and 2 of lLabels rely on the template's label order.
    /// </summary>
    public void AddCardStat(string lName, float lValue, float lMin, float lMax, Action<float> lOnValueChange = null)
    {
        DebugVariable lVariable = new DebugVariable();
        lVariable.SliderLabel = lName;
        lVariable.MaxValue = lMax;
        lVariable.MinValues = lMin;
        lVariable.BaseValue = lValue;
        lVariable.OnValueChange = lOnValueChange;
        lVariable.CurrentValue = lValue;

        GameObject lVariableObject = GameObject.Instantiate(m_VariableTemplate) as GameObject;
        Generic.ObjectAttach(lVariableObject.transform, m_CardStatsList.transform);
        lVariableObject.name = lName;
        lVariableObject.transform.localPosition = new Vector3(0, INIT_YPOSITION - INIT_YPOSITION * m_CardStats.Count, 0);
        AlignInMenu(lVariableObject, m_CardStatsList);

        UISlider lSlider = lVariableObject.GetComponentInChildren<UISlider>();
        UILabel[] lLabels = lVariableObject.GetComponentsInChildren<UILabel>();

        lVariable.Thumb = lSlider.transform.GetChild(2).gameObject;

        lLabels[0].text = string.Format("{0}: {1:F2}", lName, lValue);
        // The argument is already a string, so the F2 in the format string has no effect and
        // ToString decides the digits.
        lLabels[1].text = string.Format("{0:F2}", lMin.ToString("F2"));
        // A max above 9.9 is shown with one decimal, anything else with two.
        if (lMax > 9.9f)
        {
            lLabels[2].text = string.Format("{0:F2}", lMax.ToString("F1"));
        }
        else
        {
            lLabels[2].text = string.Format("{0:F2}", lMax.ToString("F2"));
        }

        if (lMax > 10)
        {
            lVariable.StepValue = 1;
        }
        else if (lMax < 10 && lMax > 1)
        {
            lVariable.StepValue = 0.1f;
        }
        else
        {
            lVariable.StepValue = 0.01f;
        }

        lSlider.Set(0.5f);

        m_CardStats.Add(lVariable);
    }

    public void DeleteAllCardStats()
    {
        // Children are destroyed from last to first before the list is cleared; Unity removes the
        // objects at the end of the frame.
        int lStatObjectCount = m_CardStatsList.transform.childCount;

        for (int i = lStatObjectCount; i > 0; i--)
        {
            GameObject.Destroy(m_CardStatsList.transform.GetChild(i - 1).gameObject);
        }

        m_CardStats.Clear();
    }
    #endregion
    #region Private Methods

    void Update()
    {
        // Slider handling runs only while the panel's scroll view is active.
        if (m_ScrollView.activeInHierarchy)
        {
            // Any NGUI drag records the selected object; the loops below act only when that object
            // is a registered thumb.
            if (UICamera.dragCount > 0)
            {
                m_DraggingObject = UICamera.selectedObject;
                m_IsDragging = true;
            }
            else
            {
                m_IsDragging = false;
            }


            if (m_IsDragging && m_DraggingObject != null)
            {
                for (int i = 0; i < m_Variables.Count; i++)
                {
                    if (m_Variables[i].Thumb == m_DraggingObject)
                    {
                        UISlider lSlider = m_Variables[i].Thumb.transform.parent.GetComponent<UISlider>();
                        
                        UpdateCounter += Time.deltaTime;

                        // At 60 frames per second the counter reaches 0.25 after about 15 frames,
                        // so holding the thumb right of centre adds one step about four times a
                        // second.
                        if (UpdateCounter >= 0.25f)
                        {
                            // A slider exactly at 0.5 changes nothing but still resets the timer
                            // and refreshes the label.
                            if (lSlider.value > 0.5f)
                            {
                                DebugVariable lVariable = m_Variables[i];
                                // Clamping keeps the value at MinValues or MaxValue when held past
                                // a limit, and the callback still fires on each step.
                                lVariable.CurrentValue = Mathf.Clamp(lVariable.CurrentValue + lVariable.StepValue, lVariable.MinValues, lVariable.MaxValue);
                                m_Variables[i] = lVariable;
                                // The change callback is optional and is skipped when not set.
                                if (m_Variables[i].OnValueChange != null)
                                    m_Variables[i].OnValueChange(m_Variables[i].CurrentValue);
                            }
                            else if (lSlider.value < 0.5f)
                            {
                                DebugVariable lVariable = m_Variables[i];
                                lVariable.CurrentValue = Mathf.Clamp(lVariable.CurrentValue - lVariable.StepValue, lVariable.MinValues, lVariable.MaxValue);
                                m_Variables[i] = lVariable;
                                if (m_Variables[i].OnValueChange != null)
                                    m_Variables[i].OnValueChange(m_Variables[i].CurrentValue);
                            }

                            UpdateCounter = 0;
                            string lCelebrationName = string.Empty;

                            // The label refresh repeats AddVariable's naming for the integer part
                            // of the new value.
                            switch (m_Variables[i].CelebrationMode)
                            {
                                case 0:
                                    lCelebrationName = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[0].Players[0].PlayerAnimator.GetCelebrationName((int)m_Variables[i].CurrentValue);
                                    lSlider.transform.parent.GetComponentInChildren<UILabel>().text = string.Format("{0} {1}: {2:F2}", m_Variables[i].SliderLabel, lCelebrationName, m_Variables[i].CurrentValue);
                                    break;
                                case 1:
                                    lCelebrationName = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[0].Players[0].PlayerAnimator.GetGenericCelebrationName((int)m_Variables[i].CurrentValue);
                                    lSlider.transform.parent.GetComponentInChildren<UILabel>().text = string.Format("{0} {1}: {2:F2}", m_Variables[i].SliderLabel, lCelebrationName, m_Variables[i].CurrentValue);
                                    break;
                                case 2:
                                    lCelebrationName = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[0].Players[0].PlayerAnimator.GetFailureName((int)m_Variables[i].CurrentValue);
                                    lSlider.transform.parent.GetComponentInChildren<UILabel>().text = string.Format("{0} {1}: {2:F2}", m_Variables[i].SliderLabel, lCelebrationName, m_Variables[i].CurrentValue);
                                    break;
                                default:
                                    break;
                            }

                            
                        }

                        
                    }
                }

                // Card stats step the same way but are always relabelled as name and value.
                for (int i = 0; i < m_CardStats.Count; i++)
                {
                    if (m_CardStats[i].Thumb == m_DraggingObject)
                    {
                        UISlider lSlider = m_CardStats[i].Thumb.transform.parent.GetComponent<UISlider>();

                        UpdateCounter += Time.deltaTime;

                        if (UpdateCounter >= 0.25f)
                        {
                            if (lSlider.value > 0.5f)
                            {
                                DebugVariable lVariable = m_CardStats[i];
                                lVariable.CurrentValue = Mathf.Clamp(lVariable.CurrentValue + lVariable.StepValue, lVariable.MinValues, lVariable.MaxValue);
                                m_CardStats[i] = lVariable;
                                if (m_CardStats[i].OnValueChange != null)
                                    m_CardStats[i].OnValueChange(m_CardStats[i].CurrentValue);
                            }
                            else if (lSlider.value < 0.5f)
                            {
                                DebugVariable lVariable = m_CardStats[i];
                                lVariable.CurrentValue = Mathf.Clamp(lVariable.CurrentValue - lVariable.StepValue, lVariable.MinValues, lVariable.MaxValue);
                                m_CardStats[i] = lVariable;
                                if (m_CardStats[i].OnValueChange != null)
                                    m_CardStats[i].OnValueChange(m_CardStats[i].CurrentValue);
                            }

                            UpdateCounter = 0;
                            lSlider.transform.parent.GetComponentInChildren<UILabel>().text = string.Format("{0}: {1:F2}", m_CardStats[i].SliderLabel, m_CardStats[i].CurrentValue);
                        }
                    }

                }
            }
            else if (!m_IsDragging && m_DraggingObject != null)
            {
                // Once the drag ends, the released thumb's slider eases back to centre; the
                // coroutine clears m_DraggingObject when it finishes.
                for (int i = 0; i < m_Variables.Count; i++)
                {
                    if (m_Variables[i].Thumb == m_DraggingObject)
                    {
                        UISlider lSlider = m_Variables[i].Thumb.transform.parent.GetComponent<UISlider>();
                        StartCoroutine(LerpBackToMidPoint(lSlider));
                    }
                }

                for (int i = 0; i < m_CardStats.Count; i++)
                {
                    if (m_CardStats[i].Thumb == m_DraggingObject)
                    {
                        UISlider lSlider = m_CardStats[i].Thumb.transform.parent.GetComponent<UISlider>();
                        StartCoroutine(LerpBackToMidPoint(lSlider));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flips every entry whose label equals the row's name, passes the new state to its callback,
    /// then redraws the tick or cross.
    /// </summary>
    public void Toggle(GameObject lToggleObj)
    {
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].ToggleLabel == lToggleObj.name)
            {
                DebugToggle lToggle = m_Toggles[i];
                lToggle.Active = !m_Toggles[i].Active;
                m_Toggles[i] = lToggle;
                // Toggles registered without a callback only flip their state and sprite.
                if (m_Toggles[i].OnValueChange != null)
                    m_Toggles[i].OnValueChange(lToggle.Active);
                RefreshSprites(lToggleObj.GetComponentInChildren<UISprite>(), lToggle.Active);
            }
        }
    }

    /// <summary>
    /// Runs the callback of every function whose label equals the clicked row's name.
    /// </summary>
    public void CallFunction(GameObject lFunctionObj)
    {
        for (int i = 0; i < m_Functions.Count; i++)
        {
            if (m_Functions[i].FunctionLabel == lFunctionObj.name)
            {
                if (m_Functions[i].CallbackFunction != null)
                    m_Functions[i].CallbackFunction();
            }
        }
    }

    public void UpdateVariableValue(GameObject lSliderObj)
    {
        for (int i = 0; i < m_Variables.Count; i++)
        {
        }
    }

    /// <summary>
    /// Shows the list whose tab name matches lGO's name and tints the other tab buttons inactive; a
    /// name that matches none hides all four lists. The scroll view is then reset to its start
    /// position.
    /// </summary>
    public void SwitchTabs(GameObject lGO)
    {
        m_TogglesList.SetActive(lGO.name == "Toggles");
        m_TogglesTabButton.color = lGO.name == "Toggles" ? Color.white : m_TabInactiveColour;

        m_VariablesList.SetActive(lGO.name == "Variables");
        m_VariablesTabButton.color = lGO.name == "Variables" ? Color.white : m_TabInactiveColour;

        m_FunctionsList.SetActive(lGO.name == "Function");
        m_FunctionsTabButton.color = lGO.name == "Function" ? Color.white : m_TabInactiveColour;

        m_CardStatsList.SetActive(lGO.name == "CardMinMax");
        m_CardStatsTabButton.color = lGO.name == "CardMinMax" ? Color.white : m_TabInactiveColour;

        m_ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Uses the same sprite and colour choice as AddToggle does for the start state.
    /// </summary>
    private void RefreshSprites(UISprite lSprites, bool lControlValue)
    {
        lSprites.spriteName = lControlValue ? "grey_tick" : "close symbol";
        lSprites.color = lControlValue ? m_ToggleEnabledColour : m_ToggleDisabledColour;
    }

    /// <summary>
    /// Stretches the row across its list with an inset of 10 units on each side.
    /// </summary>
    private void AlignInMenu(GameObject lDebugObject, GameObject lObjectParent)
    {
        UIWidget lWidget = lDebugObject.GetComponent<UIWidget>();

        lWidget.leftAnchor.target = lObjectParent.transform;
        lWidget.rightAnchor.target = lObjectParent.transform;
        lWidget.leftAnchor.absolute = 10;
        lWidget.rightAnchor.absolute = -10;
    }

    /// <summary>
    /// Each frame lerps from the slider's current value with a weight that grows by elapsed time,
    /// so the slider closes in faster as the coroutine runs. After about one second it snaps to
    /// exactly 0.5.
    /// </summary>
    private IEnumerator LerpBackToMidPoint(UISlider lSliderObj)
    {
        float lCounter = 0;

        while (lCounter < 1)
        {
            lCounter += Time.deltaTime;
            lSliderObj.value = Mathf.Lerp(lSliderObj.value, 0.5f, lCounter);
            yield return null;
        }

        lSliderObj.value = 0.5f;

        m_DraggingObject = null;
    }

    #endregion
}
