/*
 * Stores the setup for one tutorial scenario: localisation keys for the prompt and its heading, a
 * finger hint vector, fixed-point positions for the ball and both sides' pucks, a scripted
 * opponent shot, and two flags that control the flow. All values are set in the inspector and
 * exposed through read-only properties. The two prompt properties run their key through
 * GetPromptString each time they are read.
 */
using UnityEngine;
using BriviRix.FixedMath;

[CreateAssetMenu(fileName = "ScenarioData.asset", menuName = "Fenmevo/Tutorial Scenario")]
public class ScenarioData : ScriptableObject
{
    [Header("UI Prompts")]
    [SerializeField, Tooltip("On-Screen instruction prompt when this scenario starts.")]
    private string m_InstructionPrompt = null;

    [SerializeField, Tooltip("Heading for the scenarios instructional prompt.")]
    private string m_PromptHeading = null;

    [SerializeField, Tooltip("Movement vector for a finger hint originating on the players puck. set to zero for no display.")]
    private Vector3 m_FingerDrag = Vector3.zero;

    [Header("Pitch Pieces")]
    [SerializeField, Tooltip("Position of the ball for this scenario.")]
    private FpVector2 m_BallPosition = FpVector2.zero;

    [SerializeField, Tooltip("Position of players pucks for this scenario.")]
    private FpVector2[] m_PlayerPucks = default;

    [SerializeField, Tooltip("Positions of opponent pucks for this scenario.")]
    private FpVector2[] m_OpponentPucks = default;

    [Header("OpponentShot")]
    [SerializeField]
    ScenarioShot m_OpponentShot = new ScenarioShot();

    [Header("Misc.")]
    [SerializeField, Tooltip("Is this scenario the players shot, or the opponents? AKA is it a shot tutorial, or a nudge tutorial.")]
    private bool m_PlayerShot = false;

    [SerializeField, Tooltip("If true, scenario will return to main menu on completion (via end screen). If false, next scenario is triggered.")]
    private bool m_ReturnToMenu = false;

    /// <summary>
    /// Holds the scripted shot as a puck index and a fixed-point shot vector, serialised inline so
    /// it can be edited on the asset.
    /// </summary>
    [System.Serializable]
    public struct ScenarioShot
    {
        public int puckIndex;
        public FpVector2 shotVector;
    }

    public bool IsRegularShot { get { return m_PlayerShot; } }
    public Vector3 FingerDrag { get { return m_FingerDrag; } }
    public string InstructionPrompt { get { return GetPromptString(m_InstructionPrompt); } }
    public string PromptHeading { get { return GetPromptString(m_PromptHeading); } }
    public bool ReturnToMenu { get { return m_ReturnToMenu; } }
    /// <summary>
    /// Arrays are reference types, so callers receive the asset's own arrays rather than copies,
    /// and any change they make alters the asset's data.
    /// </summary>
    public FpVector2[] PlayerPositions { get { return m_PlayerPucks; } }
    public FpVector2[] OpponentPositions { get { return m_OpponentPucks; } }
    public FpVector2 BallPosition { get { return m_BallPosition; } }
    public ScenarioShot OpponentShot { get { return m_OpponentShot; } }

    /// <summary>
    /// A null or empty key gives null. When a LocalisationManager instance exists, the key is
    /// looked up through it. When none exists, the raw key is returned as it is, so a key "TUT_1"
    /// would display as "TUT_1".
    /// </summary>
    private string GetPromptString(string lKey)
    {
        if (string.IsNullOrEmpty(lKey))
        {
            return null;
        }
        else if (LocalisationManager.Instance != null)
        {
            return LocalisationManager.Instance.GetLocalisation(lKey);
        }
        return lKey;
    }

}
