/*
 * Contract for objects that take a TeamController and, separately, a Color.
 */
using UnityEngine;

public interface ITeamSensitive
{
    void SetTeam(TeamController lTeam);
    void SetColour(Color lColour);
}
