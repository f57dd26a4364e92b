/*
 * Per-level match stats held as FpValue fields: the same four stats as CardStats, plus shot power,
 * radius, chip speed and bar size, drag friction, stamina and nudge power, with an integer
 * TeamLevel.
 */
using BriviRix.FixedMath;
using UnityEngine;

public struct LevelStats
{
    public FpValue Attack;
    public FpValue Defence;
    public FpValue Fitness;
    public FpValue Skill;

    public FpValue ShotPower;
    public FpValue Radius;

    public FpValue ChipValueSpeed;
    public FpValue ChipBarSize;

    public FpValue LinearDragFriction;
    public FpValue Stamina;

    public FpValue NudgePower;

    public int TeamLevel;
}
