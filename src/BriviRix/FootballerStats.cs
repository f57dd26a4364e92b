/*
 * Serializable stat containers that pair each footballer's puck physics values with its card
 * ratings, all read-only after deserialization because every constructor is private. PuckStats
 * also derives a linear drag from the current stamina, scaling it between two fixed limits.
 */
using System;
using BriviRix.FixedMath;
using BriviRix.Validation;
using ZenveVio.Validation;
using UnityEngine;

namespace BriviRix
{
  [Serializable]
  public class FootballerStats
  {
    [SerializeField]
    [Validate]
    [NotNull]
    private PuckStats m_PuckStats;

    [SerializeField]
    [Validate]
    [NotNull]
    private CardStats m_CardStats;

    private FootballerStats() { }

    public PuckStats PuckStats
    {
      get { return m_PuckStats; }
    }

    public CardStats CardStats
    {
      get { return m_CardStats; }
    }
  }

  [Serializable]
  public class PuckStats
  {
    [SerializeField]
    private FpValue m_ShotPower;

    [SerializeField]
    private FpValue m_NudgePower;

    [SerializeField]
    private FpValue m_MaxStamina;

    [SerializeField]
    private FpValue m_Radius;

    private PuckStats() { }

    public FpValue ShotPower
    {
      get { return m_ShotPower; }
    }

    public FpValue NudgePower
    {
      get { return m_NudgePower; }
    }

    public FpValue MaxStamina
    {
      get
      {
        return m_MaxStamina;
      }
    }

    public FpValue Radius
    {
      get
      {
        return m_Radius;
      }
    }

    /// <summary>
    /// Each read parses a new fixed-point value from the string rather than caching one.
    /// </summary>
    public FpValue LinearDragMin
    {
      get
      {
        return new FpValue("0.8");
      }
    }

    public FpValue LinearDragMax
    {
      get
      {
        return new FpValue("6.5");
      }
    }

    /// <summary>
    /// Stamina is first taken as a fraction of MaxStamina and clamped to 0..1, then blended between
    /// the two limits, so more stamina gives more drag. For example, half stamina gives 0.8 + 0.5 ×
    /// 5.7 = 3.65, zero or negative stamina gives 0.8, and stamina above the maximum stays at 6.5.
    /// </summary>
    public FpValue LinearDrag(FpValue lStamina)
    {
      FpValue proportionalStamina = FpMath.Clamp01(lStamina / MaxStamina);
      return FpMath.Lerp(LinearDragMin, LinearDragMax, proportionalStamina);
    }
  }

  [Serializable]
  public class CardStats
  {
    /// <summary>
    /// Each card rating is held to the inclusive range 0 to 100 by the validation attributes, not
    /// by the getters.
    /// </summary>
    [SerializeField]
    [GteFpValue("0.0")]
    [LteFpValue("100.0")]
    private FpValue m_Attack;

    [SerializeField]
    [GteFpValue("0.0")]
    [LteFpValue("100.0")]
    private FpValue m_Defence;

    [SerializeField]
    [GteFpValue("0.0")]
    [LteFpValue("100.0")]
    private FpValue m_Fitness;

    [SerializeField]
    [GteFpValue("0.0")]
    [LteFpValue("100.0")]
    private FpValue m_Skill;

    private CardStats() { }

    public FpValue Attack
    {
      get { return m_Attack; }
    }

    public FpValue Defence
    {
      get { return m_Defence; }
    }

    public FpValue Fitness
    {
      get { return m_Fitness; }
    }

    public FpValue Skill
    {
      get { return m_Skill; }
    }
  }
}
