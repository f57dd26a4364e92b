/*
 * Animates crowd shaders by pushing an accumulated time value and a height value into crowd
 * materials on each state update, driven by a small state machine over two serializable states. In
 * the normal state, the local and opponent materials share the controller's m_Time, which advances
 * by deltaTime times the state's Speed. In the goal-celebration state, the celebrating team's
 * material keeps advancing that shared m_Time at the celebrate state's own speed and height. The
 * other team's material runs on a separate timer using the normal state's speed and height.
 * InitialiseStates adds the states in StateEnum order, and SetState and CurrentState convert
 * between the enum and the machine's integer index.
 */
using System;
using UnityEngine;

public class CrowdShaderController : SingletonMonoBehaviour<CrowdShaderController>
{
  #region Public (State) Classes
  [Serializable]
  public abstract class CrowdShaderControllerState : State<CrowdShaderController>
  {
    /// <summary>
    /// Each concrete state has its own serialized Height and Speed, so the normal and celebrating
    /// crowds can be tuned separately.
    /// </summary>
    [SerializeField] private float m_Height = 0.1f;
    [SerializeField] private float m_Speed = 10.0f;

    public float Height { get { return m_Height; } }
    public float Speed { get { return m_Speed; } }
  }

  [Serializable]
  public sealed class CrowdShaderControllerNormalState : CrowdShaderControllerState
  {
    #region Public Methods
    public override void Update(CrowdShaderController lCrowdController)
    {
      base.Update(lCrowdController);

      // Speed scales the animation rate: with Speed 10 and a 0.016 s frame, m_Time grows by 0.16.
      lCrowdController.m_Time += Time.deltaTime * Speed;

      // Both materials receive the same time value, so the two crowds move in step.
      UpdateLocalCrowd(lCrowdController);
      UpdateOpponentCrowd(lCrowdController);
    }
    #endregion

    #region Private Methods
    private void UpdateLocalCrowd(CrowdShaderController lCrowdController)
    {
      lCrowdController.m_LocalCrowdMaterial.SetFloat(lCrowdController.id_CrowdTime, lCrowdController.m_Time);
      lCrowdController.m_LocalCrowdMaterial.SetFloat(lCrowdController.id_Height, Height);
    }

    private void UpdateOpponentCrowd(CrowdShaderController lCrowdController)
    {
      lCrowdController.m_OpponentCrowdMaterial.SetFloat(lCrowdController.id_CrowdTime, lCrowdController.m_Time);
      lCrowdController.m_OpponentCrowdMaterial.SetFloat(lCrowdController.id_Height, Height);
    }
    #endregion
  }

  [Serializable]
  public sealed class CrowdShaderControllerCelebrateGoalState : CrowdShaderControllerState
  {
    private float m_OtherTeamTime = 0.0f;

    #region Properties
    /// <summary>
    /// These are auto-properties that are not set anywhere in this class, so they must be assigned
    /// before Update runs or SetFloat is called on null.
    /// </summary>
    public Material TeamToCelebrateMaterial
    {
      get;
      set;
    }

    public Material OtherTeamMaterial
    {
      get;
      set;
    }
    #endregion

    #region Public Methods
    public override void Update(CrowdShaderController lController)
    {
      base.Update(lController);
      UpdateCelebrationCrowd(lController);
      UpdateOtherCrowd(lController);
    }
    #endregion

    #region Private Methods
    private void UpdateCelebrationCrowd(CrowdShaderController lCrowdController)
    {
      // This advances the controller's shared m_Time rather than a private timer, so the
      // celebrating crowd carries on from the normal state's time without a jump.
      lCrowdController.m_Time += Time.deltaTime * Speed;

      TeamToCelebrateMaterial.SetFloat(lCrowdController.id_CrowdTime, lCrowdController.m_Time);
      TeamToCelebrateMaterial.SetFloat(lCrowdController.id_Height, Height);
    }

    private void UpdateOtherCrowd(CrowdShaderController lCrowdController)
    {
      // The non-celebrating crowd uses the normal state's speed and height, so it keeps its usual
      // motion while the other side celebrates.
      m_OtherTeamTime += Time.deltaTime * lCrowdController.m_NormalState.Speed;

      OtherTeamMaterial.SetFloat(lCrowdController.id_CrowdTime, m_OtherTeamTime);
      OtherTeamMaterial.SetFloat(lCrowdController.id_Height, lCrowdController.m_NormalState.Height);
    }
    #endregion
  }
  #endregion

  #region Private Variables
  private int id_CrowdTime;
  private int id_Height;
  private int id_TeamA;
  private int id_TeamB;

  [Header("General")]
  [SerializeField] private Texture2D m_TeamATexture;
  [SerializeField] private Texture2D m_TeamBTexture;

  [Header("Materials")]
  [SerializeField, Tooltip("Material for the local crowd.")]
  private Material m_LocalCrowdMaterial;
  [SerializeField, Tooltip("Material for the opponent (remote) crowd.")]
  private Material m_OpponentCrowdMaterial;

  [Header("States")][SerializeField] private CrowdShaderControllerNormalState m_NormalState;
  [SerializeField] private CrowdShaderControllerCelebrateGoalState m_CelebrateGoalState;

  /// <summary>
  /// This accumulator is shared by both states and only grows; it is pushed to the shader as-is.
  /// </summary>
  private float m_Time = 0.0f;
  #endregion

  #region All States
  private enum StateEnum
  {
    NORMAL,
    CELEBRATE_GOAL_SCORED
  }

  private StateMachine<CrowdShaderController> m_StateMachine;
  #endregion

  #region Private Methods
  private void InitialiseStates()
  {
    // The null check makes initialisation run once; later calls leave the existing machine and its
    // current state alone.
    if (m_StateMachine == null)
    {
      // Capacity is the number of StateEnum names, here two, matching the two AddState calls
      // below.
      m_StateMachine = new StateMachine<CrowdShaderController>(this, Enum.GetNames(typeof(StateEnum)).Length);
      m_StateMachine.AddState(m_NormalState);
      m_StateMachine.AddState(m_CelebrateGoalState);

      SetState(StateEnum.NORMAL);
    }
  }

  private void SetState(StateEnum newState)
  {
    m_StateMachine.ChangeState((int)newState, false);
  }

  private StateEnum CurrentState
  {
    // This relies on the state indices lining up with StateEnum values, which comes from adding
    // the states in enum order.
    get { return (StateEnum)m_StateMachine.CurrentStateIndex; }
  }
  #endregion
}
