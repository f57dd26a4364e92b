/*
 * Contract for objects that take a FootballPositionUtils position through SetPosition.
 */
using UnityEngine;

public interface IPositionSensitive
{
    void SetPosition(FootballPositionUtils.Position lPosition);
}
