/*
 * Record of a force applied to one puck, identified by team and puck index, with its force vector
 * and percentage; the constructor sets every value.
 */
using EvneDor;
using UnityEngine;

public class ForceControllData : EvneDorSerialisable
{
    public ForceControllData(int lTeamIndex, int lPuckIndex, Vector3 lForce, float lPercentage)
    {
        puckIndex = lPuckIndex;
        teamIndex = lTeamIndex;
        force = lForce;
        forcePercentage = lPercentage;
    }

    public int puckIndex { get; private set; }
    public int teamIndex { get; private set; }
    public Vector3 force { get; private set; }
    public float forcePercentage { get; private set; }
}
