/*
 * Serializable value recording which shot kind was chosen: a low ball or a chip.
 */
using System;
using UnityEngine;
using BriviRix;

[Serializable]
public struct BallControlShotType

{
    public enum TypeEnum
    {
        LOW_BALL,
        CHIP,
    }

    public TypeEnum ShotType { get; set; }
}
