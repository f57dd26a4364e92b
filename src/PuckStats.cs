/*
 * Serializable per-puck float tuning values, with linear drag friction held as a MinMaxValue pair.
 */
using System;
using Newtonsoft.Json;

[Serializable]
[JsonObject]
public struct PuckStats
{
    public float ShotPower;
    public float NudgePower;
    public float Stamina;
    public float Radius;
    public float ChipValueSpeed;
    public float ChipBarSize;
    public MinMaxValue LinearDragFrictionRange;
}
