/*
 * Holds one animation request for a single player: the animation name, team and player numbers, an
 * optional bool or float parameter with flags saying which one applies, and a facing direction. It
 * derives from EvneDorSerialisable.
 */
using UnityEngine;
using EvneDor;

public class AnimationData : EvneDorSerialisable
{

    public string m_AnimationString;
    public int playerNumber;
    public int teamNumber;
    public bool m_boolSet;
    public bool m_BoolParameter;
    public bool m_FloatSet;
    public float m_FloatParameter;
    public Vector3 faceDirection;

    public AnimationData()
    {
        m_AnimationString = string.Empty;
        // Both indices start at -1 rather than 0, so a default instance does not point at team or
        // player zero.
        playerNumber = -1;
        teamNumber = -1;
        m_boolSet = false;
        m_BoolParameter = false;
        faceDirection = Vector3.zero;
        m_FloatParameter = 0f;
        m_FloatSet = false;
    }

    /// <summary>
    /// Bool variant. m_FloatSet and m_FloatParameter are not assigned and keep their defaults,
    /// false and 0.
    /// </summary>
    public AnimationData(string lAnimation, int lTeam, int lPlayerNumber, bool lIsBoolSet, Vector3 lDirection, bool lBoolSetParameter = false)
    {
        m_AnimationString = lAnimation;
        playerNumber = lPlayerNumber;
        teamNumber = lTeam;
        m_boolSet = lIsBoolSet;
        m_BoolParameter = lBoolSetParameter;
        faceDirection = lDirection;
    }

    /// <summary>
    /// Float variant. It sets m_FloatSet and clears m_boolSet, and faceDirection stays
    /// Vector3.zero.
    /// </summary>
    public AnimationData(string lAnimation, int lTeam, int lPlayerNumber, float lFloatSetParameter)
    {
        m_AnimationString = lAnimation;
        playerNumber = lPlayerNumber;
        teamNumber = lTeam;
        m_boolSet = false;
        m_FloatSet = true;
        m_FloatParameter = lFloatSetParameter;
    }

    /// <summary>
    /// Direction-only variant. m_AnimationString is not assigned and stays null, and both flags
    /// stay false.
    /// </summary>
    public AnimationData(int _team, int _playerNumber, Vector3 _direction)
    {
        playerNumber = _playerNumber;
        teamNumber = _team;
        faceDirection = _direction;
    }
}
